/*
 * Carries the perception totals of a whole voucher under identifier "DAT", the same identifier
 * that DatosRetencionComprobante uses. It holds the regime, the rate, and the total perceived and
 * total collected with their currencies, then remarks and rounding fields at positions 7 to 9.
 * Both total currencies start as "PEN".
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments
{
    /// <summary>
    /// Resumen Bruto de la Percepción del Comprobante
    /// </summary>
    /// <remarks></remarks>
    public class DatosPercepcionComprobante : FEPE_Standard_Base
    {
        public FEPE_StringElement RegimenPercepcion { get; set; }
        public FEPE_DecimalElement ValorTasaPercepcion { get; set; }
        public FEPE_DecimalElement ImporteTotalPercibido { get; set; }
        public FEPE_StringElement MonedaImporteTotalPercibido { get; set; }
        public FEPE_DecimalElement ImporteTotalCobrado { get; set; }
        public FEPE_StringElement MonedaImporteTotalCobrado { get; set; }
        public FEPE_StringElement Observaciones { get; set; }
        public FEPE_DecimalElement MontoRedondeoImporteTotal { get; set; }
        public FEPE_StringElement MonedaMontoRedondeoImporteTotal { get; set; }

        /// <summary>
        /// Constructo DatosPercepcionComprobante
        /// </summary>
        /// <param name="order"></param>
        /// <param name="separator"></param>
        /// <remarks></remarks>
        public DatosPercepcionComprobante(int order, string separator)
            : base(order, separator)
        {
            Identifier = "DAT";
            // No default regime is set here, unlike the retention summary, which starts at "01".
            RegimenPercepcion = new FEPE_StringElement(1, @"^.{0,2}$");

            // The rate allows a single integer digit, so "2.00" or ".5" pass and "10" does not.
            ValorTasaPercepcion = new FEPE_DecimalElement(2, @"^\d{0,1}([\.]\d{1,2})?$");
            ImporteTotalPercibido = new FEPE_DecimalElement(3, @"^\d{0,12}([\.]\d{1,2})?$");
            MonedaImporteTotalPercibido = new FEPE_StringElement(4, @"^.{0,3}$");
            MonedaImporteTotalPercibido.Value = "PEN";

            ImporteTotalCobrado = new FEPE_DecimalElement(5, @"^\d{0,12}([\.]\d{1,2})?$");
            MonedaImporteTotalCobrado = new FEPE_StringElement(6, @"^.{0,3}$");
            MonedaImporteTotalCobrado.Value = "PEN";

            // Positions 7 to 9 pass false as a third constructor argument, which no other element
            // in this segment does; the remarks may hold up to 250 characters.
            Observaciones = new FEPE_StringElement(7, @"^.{0,250}$", false);
            MontoRedondeoImporteTotal = new FEPE_DecimalElement(8, @"^\d{0,12}([\.]\d{1,2})?$", false);
            MonedaMontoRedondeoImporteTotal = new FEPE_StringElement(9, @"^.{0,3}$", false);
        }
    }
}
