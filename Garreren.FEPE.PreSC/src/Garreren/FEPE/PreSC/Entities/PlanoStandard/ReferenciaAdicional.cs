/*
 * Holds one related-document reference as three elements built in the constructor: two are checked
 * by length patterns, and the date is given no pattern.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard
{
    /// <summary>
    /// Additional related document, tagged "REF": number and type are required, the issue date is
    /// optional.
    /// </summary>
    public class ReferenciaAdicional : FEPE_Standard_Base
    {
        [FEPE_Element_Data(Name = "Número del documento relacionado")]
        public FEPE_StringElement NumeroDocumento { get; set; }
        [FEPE_Element_Data(Name = "Tipo del documento relacionado")]
        public FEPE_StringElement TipoDocumento { get; set; }
        [FEPE_Element_Data(Name = "Fecha de emisión del documento relacionado")]
        public FEPE_DateTimeElement FechaEmision { get; set; }

        public ReferenciaAdicional()
        {
            this.Identifier = "REF";
            this.Separator = ",";
            // Allows up to 30 characters for the number and 0 to 2 for the type code, so "01" fits
            // and "001" does not.
            this.NumeroDocumento = new FEPE_StringElement(1, "^.{0,30}$", true);
            this.TipoDocumento = new FEPE_StringElement(2, "^.{0,2}$", true);
            this.FechaEmision = new FEPE_DateTimeElement(3, "", false);
        }
    }
}
