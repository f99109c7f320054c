/*
 * Carries the retention totals of a whole voucher under identifier "DAT": the regime, the rate,
 * and the total retained and total paid with their currencies, then remarks and rounding fields.
 * It mirrors DatosPercepcionComprobante position by position and differs in the amounts it names
 * and in having a regime default.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments
{
    /// <summary>
    /// Resumen Bruto de la Retención del Comprobante
    /// </summary>
    /// <remarks></remarks>
    public class DatosRetencionComprobante : FEPE_Standard_Base
    {
        public FEPE_StringElement RegimenRetencion { get; set; }
        public FEPE_DecimalElement ValorTasaRetencion { get; set; }
        public FEPE_DecimalElement ImporteTotalRetenido { get; set; }
        public FEPE_StringElement MonedaImporteTotalRetenido { get; set; }
        public FEPE_DecimalElement ImporteTotalPagado { get; set; }
        public FEPE_StringElement MonedaImporteTotalPagado { get; set; }
        public FEPE_StringElement Observaciones { get; set; }
        public FEPE_DecimalElement MontoRedondeoImporteTotal { get; set; }
        public FEPE_StringElement MonedaMontoRedondeoImporteTotal { get; set; }

        /// <summary>
        /// Constructor DatosRetencionComprobante
        /// </summary>
        /// <param name="order"></param>
        /// <param name="separator"></param>
        /// <remarks></remarks>
        public DatosRetencionComprobante(int order, string separator)
            : base(order, separator)
        {
            Identifier = "DAT";
            RegimenRetencion = new FEPE_StringElement(1, @"^.{0,2}$");
            // The regime starts as "01", which the caller may replace; the pattern allows at most
            // two characters.
            RegimenRetencion.Value = "01";
            // Allows one integer digit and up to two decimals, so "3.00" passes and "30" fails.
            ValorTasaRetencion = new FEPE_DecimalElement(2, @"^\d{0,1}([\.]\d{1,2})?$");
            ImporteTotalRetenido = new FEPE_DecimalElement(3, @"^\d{0,12}([\.]\d{1,2})?$");
            MonedaImporteTotalRetenido = new FEPE_StringElement(4, @"^.{0,3}$");
            MonedaImporteTotalRetenido.Value = "PEN";

            ImporteTotalPagado = new FEPE_DecimalElement(5, @"^\d{0,12}([\.]\d{1,2})?$");
            MonedaImporteTotalPagado = new FEPE_StringElement(6, @"^.{0,3}$");
            // Both total currencies start as "PEN"; the rounding amount's currency at position 9
            // gets no default.
            MonedaImporteTotalPagado.Value = "PEN";

            // The remarks take up to 250 characters; these last three elements alone take false as
            // a third argument.
            Observaciones = new FEPE_StringElement(7, @"^.{0,250}$", false);
            MontoRedondeoImporteTotal = new FEPE_DecimalElement(8, @"^\d{0,12}([\.]\d{1,2})?$", false);
            MonedaMontoRedondeoImporteTotal = new FEPE_StringElement(9, @"^.{0,3}$", false);
        }
    }
}
