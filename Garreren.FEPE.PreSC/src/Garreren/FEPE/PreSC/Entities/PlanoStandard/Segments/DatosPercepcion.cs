/*
 * Holds a perception item's figures under identifier "DPE": the amount perceived and its currency,
 * the perception date, and the amount to collect and its currency, at positions 1 to 5. Both
 * currency codes start as "PEN", so a caller working in that currency only has to set the amounts
 * and the date.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments
{
    /// <summary>
    /// Resumen Bruto de la Percepción de un ítem
    /// </summary>
    /// <remarks></remarks>
    public class DatosPercepcion : FEPE_Standard_Base
    {
        public FEPE_DecimalElement ImportePercibido { get; set; }

        public FEPE_StringElement CodigoMonedaImportePercibido { get; set; }

        public FEPE_DateTimeElement FechaPercepcion { get; set; }

        public FEPE_DecimalElement ImporteCobrar { get; set; }

        public FEPE_StringElement CodigoMonedaImporteCobrar { get; set; }
        /// <summary>
        /// Constructor DatosPercepcion
        /// </summary>
        /// <param name="order"></param>
        /// <param name="separator"></param>
        /// <remarks></remarks>
        public DatosPercepcion(int order, string separator)
            : base(order, separator)
        {
            Identifier = "DPE";
            // Amounts allow up to 12 integer digits and two decimals, so "250.00" passes and
            // "250.000" fails.
            ImportePercibido = new FEPE_DecimalElement(1, @"^\d{0,12}([\.]\d{1,2})?$");
            CodigoMonedaImportePercibido = new FEPE_StringElement(2, @"^.{0,3}$");
            CodigoMonedaImportePercibido.Value = "PEN";
            // The date element gets an empty pattern, unlike the regex-checked string and decimal
            // elements around it.
            FechaPercepcion = new FEPE_DateTimeElement(3, string.Empty);
            ImporteCobrar = new FEPE_DecimalElement(4, @"^\d{0,12}([\.]\d{1,2})?$");
            CodigoMonedaImporteCobrar = new FEPE_StringElement(5, @"^.{0,3}$");
            CodigoMonedaImporteCobrar.Value = "PEN";
        }
    }
}
