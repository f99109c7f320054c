namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21
{
    /// <summary>
    /// Clase de segmento Oca
    /// </summary>
    public class OCA : Elements.FEPE_Standard_Base
    {
        /// <summary>
        /// Numero de documento de Usuario de servicio publico
        /// </summary>
        public Elements.FEPE_StringElement NumeroDocumentoUsuario { get; set; }

        /// <summary>
        /// Tipo de documento del Usuario de servicio publico
        /// </summary>
        public Elements.FEPE_StringElement TipoDocumentoUsuario { get; set; }
        /// <summary>
        /// The OCA record has two optional fields. The document number allows at most 15 characters
        /// and the type allows at most 1.
        /// </summary>
        public OCA()
        {
            this.Identifier = "OCA";
            this.Separator = "|";

            this.NumeroDocumentoUsuario = new Elements.FEPE_StringElement(1, @"^.{0,15}$", false);
            // A one-character limit means a type code like "01" would fail this pattern.
            this.TipoDocumentoUsuario = new Elements.FEPE_StringElement(2, @"^.{0,1}$", false);
        }
    }
}
