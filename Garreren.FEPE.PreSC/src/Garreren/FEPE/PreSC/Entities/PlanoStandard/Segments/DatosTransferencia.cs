/*
 * Serves as the base for the payment and collection segments. It places the date, the number (up
 * to nine characters) and the currency at positions 1, 2 and 4, and leaves position 3 to DatosPago
 * and DatosCobro for their amount. It sets no Identifier, which each subclass supplies.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments
{
    /// <summary>
    /// Copia del Comprobante Retenido / Percibido
    /// </summary>
    /// <remarks></remarks>
    public class DatosTransferencia : FEPE_Standard_Base
    {
        public FEPE_DateTimeElement Fecha { get; set; }
        public FEPE_StringElement Numero { get; set; }
        public FEPE_StringElement CodigoMoneda { get; set; }

        public DatosTransferencia(int order, string separator) : base(order, separator)
        {
            Fecha = new FEPE_DateTimeElement(1, string.Empty);
            Numero = new FEPE_StringElement(2, @"^.{0,9}$");
            CodigoMoneda = new FEPE_StringElement(4, @"^.{0,3}$");

        }

    }
}
