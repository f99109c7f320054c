using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments
{
    /// <summary>
    /// El comprobante que menciona la percepción
    /// </summary>
    /// <remarks></remarks>
    public class DatosCobro : DatosTransferencia
    {
        /// <summary>
        /// Valor importe sin percepción
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public FEPE_DecimalElement ImporteSinPercepcion { get; set; }
        /// <summary>
        /// Constructor DatosCobro
        /// </summary>
        /// <param name="order"></param>
        /// <param name="separator"></param>
        /// <remarks></remarks>
        public DatosCobro(int order, string separator) : base(order, separator)
        {
            // "DCO" identifies the collection data.
            Identifier = "DCO";
            // Order 3 fills the slot that DatosTransferencia leaves between Numero (2) and
            // CodigoMoneda (4). This gives the sequence date, number, amount, currency.
            ImporteSinPercepcion = new FEPE_DecimalElement(3, @"^\d{0,12}([\.]\d{1,2})?$");
        }
    }
}
