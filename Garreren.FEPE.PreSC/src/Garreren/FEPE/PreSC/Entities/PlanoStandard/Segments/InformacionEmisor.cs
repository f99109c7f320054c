namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments
{
    /// <summary>
    /// Información del emisor
    /// </summary>
    /// <remarks></remarks>
    public class InformacionEmisor : InformacionParte
    {
        /// <summary>
        /// Constructor InformacionEmisor
        /// </summary>
        /// <param name="order"></param>
        /// <param name="separator"></param>
        /// <remarks></remarks>
        public InformacionEmisor(int order, string separator) : base(order, separator)
        {
            // "EMI" identifies the issuer.
            Identifier = "EMI";
            // The issuer gets the same defaults as the supplier: type "6" and country "PE".
            TipoDocumentoIdentificacion.Value = "6";
            PaisCodigoPostal.Value = "PE";
        }
    }
}
