/*
 * Holds a retention item's figures under identifier "DRE": the amount retained with its currency,
 * the retention date, and the amount paid with its currency, at positions 1 to 5. The layout
 * mirrors DatosPercepcion.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments
{
    /// <summary>
    /// Resumen Bruto de la Retención de un ítem
    /// </summary>
    /// <remarks></remarks>
    public class DatosRetencion : FEPE_Standard_Base
    {
        public FEPE_DecimalElement ImporteRetenido { get; set; }

        public FEPE_StringElement CodigoMonedaImporteRetenido { get; set; }

        public FEPE_DateTimeElement FechaRetenido { get; set; }

        public FEPE_DecimalElement ImportePagado { get; set; }

        public FEPE_StringElement CodigoMonedaImportePagado { get; set; }

        public DatosRetencion(int order, string separator) : base(order, separator)
        {
            Identifier = "DRE";
            ImporteRetenido = new FEPE_DecimalElement(1, @"^\d{0,12}([\.]\d{1,2})?$");
            CodigoMonedaImporteRetenido = new FEPE_StringElement(2, @"^.{0,3}$");
            // Both currency codes default to "PEN" and can be overwritten by the caller.
            CodigoMonedaImporteRetenido.Value = "PEN";
            FechaRetenido = new FEPE_DateTimeElement(3, string.Empty);
            // Uses the same amount rule as the retained amount, at most 12 integer digits and two
            // decimals, so "99.9" passes and "99.999" fails.
            ImportePagado = new FEPE_DecimalElement(4, @"^\d{0,12}([\.]\d{1,2})?$");
            CodigoMonedaImportePagado = new FEPE_StringElement(5, @"^.{0,3}$");
            CodigoMonedaImportePagado.Value = "PEN";
        }
    }
}
