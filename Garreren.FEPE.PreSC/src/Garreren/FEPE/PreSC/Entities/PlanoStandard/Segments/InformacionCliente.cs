namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments
{
    /// <summary>
    /// Información del cliente
    /// </summary>
    /// <remarks></remarks>
    public class InformacionCliente : InformacionParte
    {
        /// <summary>
        /// Constructor InformacionCliente
        /// </summary>
        /// <param name="order"></param>
        /// <param name="separator"></param>
        /// <remarks></remarks>
        public InformacionCliente(int order, string separator) : base(order, separator)
        {
            // Only the identifier differs from InformacionParte. Unlike EMI and PRO, the client
            // sets no default document type or country.
            Identifier = "CLI";
        }
    }
}
