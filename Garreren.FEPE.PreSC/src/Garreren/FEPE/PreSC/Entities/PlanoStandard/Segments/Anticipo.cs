namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments
{
    /// <summary>
    /// Anticipo
    /// </summary>
    /// <remarks></remarks>
    public class Anticipo : Elements.FEPE_Standard_Base
    {
        /// <summary>
        /// Monto de anticipo recibido
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public Elements.FEPE_DecimalElement ValorAnticipo { get; set; }
        /// <summary>
        /// Tipo de Documento
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public Elements.FEPE_Documentos_Relacionados_Tributarios TipoDocumento { get; set; }
        /// <summary>
        /// Serie y Correlativo del documento
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public Elements.FEPE_StringElement SerieCorrelativo { get; set; }
        /// <summary>
        /// Tipo de identificación del emisor del anticipo
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public Elements.FEPE_StringElement TipoIdentificacionEmisor { get; set; }
        /// <summary>
        /// Número de identificación del emisor de anticipo
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public Elements.FEPE_StringElement NumeroIdentificacionEmisor { get; set; }
        /// <summary>
        /// Constructor Anticipo
        /// </summary>
        /// <remarks></remarks>
        public Anticipo()
        {
            // "ANT" is the segment identifier for advance payments. This constructor takes no
            // order or separator, unlike the other segments.
            Identifier = "ANT";
            // This allows up to 15 integer digits and an optional dot with 1 or 2 decimals. For
            // example, "1500.5" and ".75" match, but "1500.505" does not.
            ValorAnticipo = new Elements.FEPE_DecimalElement(1, @"^\d{0,15}([\.]\d{1,2})?$");
            // An empty pattern is passed; the element type carries the allowed values.
            TipoDocumento = new Elements.FEPE_Documentos_Relacionados_Tributarios(2, string.Empty);
            // This holds at most 20 characters. The empty string also matches the pattern.
            SerieCorrelativo = new Elements.FEPE_StringElement(3, @"^.{0,20}$");
            TipoIdentificacionEmisor = new Elements.FEPE_StringElement(4, @"^.{0,2}$");
            // This holds at most 11 characters, the same limit used for the party identification
            // number.
            NumeroIdentificacionEmisor = new Elements.FEPE_StringElement(5, @"^.{0,11}$");
        }
    }
}
