/*
 * Describes one related document inside a retention or perception item, under identifier "CRE". It
 * holds the document's type, number, issue date, total amount and currency, in positions 1 to 5 of
 * the segment. The static using brings the Tipo_Documento enum into scope for the default below.
 */
using static Common.Entities.FEPE_Document_Enums;
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments
{
    /// <summary>
    /// El comprobante que menciona la percepción
    /// </summary>
    /// <remarks></remarks>
    public class DatosComprobanteRelacionado : FEPE_Standard_Base
    {
        public FEPE_Tipo_DocumentoElement TipoDocumento { get; set; }
        public FEPE_StringElement NumeroDocumento { get; set; }
        public FEPE_DateTimeElement FechaEmision { get; set; }
        public FEPE_DecimalElement ImporteTotal { get; set; }
        public FEPE_StringElement MonedaImporteTotal { get; set; }
 
        /// <summary>
        /// Constructor DatosComprobanteRelacionado
        /// </summary>
        /// <param name="order"></param>
        /// <param name="separator"></param>
        /// <remarks></remarks>
        public DatosComprobanteRelacionado(int order, string separator) : base(order, separator)
        {
            Identifier = "CRE";
            TipoDocumento = new FEPE_Tipo_DocumentoElement(1, string.Empty);
            // Starts the type as NoAsignado, so it holds a defined value until the caller sets
            // one.
            TipoDocumento.Value = Tipo_Documento.NoAsignado;
            NumeroDocumento = new FEPE_StringElement(2, @"^.{0,13}$");
            FechaEmision = new FEPE_DateTimeElement(3, string.Empty);
            // Allows up to 12 integer digits and at most two decimals, so "1500.50" passes and
            // "1500.505" does not.
            ImporteTotal = new FEPE_DecimalElement(4, @"^\d{0,12}([\.]\d{1,2})?$");
            MonedaImporteTotal = new FEPE_StringElement(5, @"^.{0,3}$");
        }
    }
}
