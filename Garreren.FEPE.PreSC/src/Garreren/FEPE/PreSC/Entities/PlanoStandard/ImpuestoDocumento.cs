/*
 * Describes one document-level tax line of the flat record with four fields. Each field is checked
 * against a length or number pattern, and all four are marked required.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard
{
    /// <summary>
    /// Document-level tax total, tagged "IMP": tax id, name and type code (SUNAT catálogo 05) and
    /// the amount.
    /// </summary>
    public class ImpuestoDocumento : FEPE_Standard_Base
    {
        [FEPE_Element_Data(Name = "Identificación del tributo")]
        public FEPE_StringElement IdTributo { get; set; }
        [FEPE_Element_Data(Name = "Nombre del tributo")]
        public FEPE_StringElement NombreTributo { get; set; }
        [FEPE_Element_Data(Name = "Código del tipo de tributo")]
        public FEPE_StringElement CodigoTipoTributo { get; set; }
        [FEPE_Element_Data(Name = "Importe del tributo")]
        public FEPE_DecimalElement Importe { get; set; }

        public ImpuestoDocumento()
        {
            this.Identifier = "IMP";
            this.Separator = ",";
            // ^.{0,4}$ accepts any text of up to four characters, and the pattern alone also
            // accepts empty text.
            this.IdTributo = new FEPE_StringElement(1, "^.{0,4}$", true);
            this.NombreTributo = new FEPE_StringElement(2, "^.{0,6}$", true);
            this.CodigoTipoTributo = new FEPE_StringElement(3, "^.{0,3}$", true);
            // Allows up to 12 integer digits and an optional decimal part of one or two digits, so
            // "1500.50" and ".5" pass but "1500.505" fails.
            this.Importe = new FEPE_DecimalElement(4, "^\\d{0,12}([\\.]\\d{1,2})?$", true);
        }
    }
}
