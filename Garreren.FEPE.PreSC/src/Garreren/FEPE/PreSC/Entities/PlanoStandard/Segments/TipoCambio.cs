/*
 * Holds the exchange-rate data of an item under identifier "TCA": the origin and destination
 * currencies, the applied rate and the date of the exchange, each built with false as a third
 * argument. HasData is overridden so that only the two currency codes decide whether the segment
 * has data.
 */
using Common;
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments
{
    /// <summary>
    /// Donde está el monto de percepción en cada ítem recibido en el comprobante
    /// </summary>
    /// <remarks></remarks>
    public class TipoCambio : FEPE_Standard_Base
    {
        public FEPE_StringElement CodigoMonedaOrigen { get; set; }

        public FEPE_StringElement CodigoMonedaDestino { get; set; }

        public FEPE_DecimalElement ValorAplicado { get; set; }

        public FEPE_DateTimeElement FechaDeCambio { get; set; }

        /// <summary>
        /// Constructor TipoCambio
        /// </summary>
        /// <param name="order"></param>
        /// <param name="separator"></param>
        /// <remarks></remarks>
        public TipoCambio(int order, string separator)
            : base(order, separator)
        {
            Identifier = "TCA";
            CodigoMonedaOrigen = new FEPE_StringElement(1, @"^.{0,3}$", false);
            CodigoMonedaDestino = new FEPE_StringElement(2, @"^.{0,3}$", false);
            // The rate allows up to four integer digits and six decimals, so "3.756400" passes and
            // "12345" fails.
            ValorAplicado = new FEPE_DecimalElement(3, @"^\d{0,4}([\.]\d{1,6})?$", false);
            FechaDeCambio = new FEPE_DateTimeElement(4, string.Empty, false);
        }

        public override bool HasData()
        {
            // Both codes must be non-null and non-empty; an origin of "USD" with an empty
            // destination gives false, whatever the rate and date hold.
            return !string.IsNullOrEmpty(CodigoMonedaOrigen.Value) && !string.IsNullOrEmpty(CodigoMonedaDestino.Value);
        }
    }
}
