namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments
{
    /// <summary>
    /// Información del proveedor
    /// </summary>
    /// <remarks></remarks>
    public class InformacionProveedor : InformacionParte
    {
        /// <summary>
        /// Constructor InformacionProveedor
        /// </summary>
        /// <param name="order"></param>
        /// <param name="separator"></param>
        /// <remarks></remarks>
        public InformacionProveedor(int order, string separator) : base(order, separator)
        {
            // "PRO" identifies the supplier.
            Identifier = "PRO";
            // The supplier defaults to document type "6" and country "PE". These values fit the
            // patterns `^[0-9]{0,1}$` and `^.{0,2}$`.
            TipoDocumentoIdentificacion.Value = "6";
            PaisCodigoPostal.Value = "PE";
        }
    }
}
