using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments
{
    /// <summary>
    /// Encabezado
    /// </summary>
    /// <remarks></remarks>
    public class Encabezado : FEPE_Standard_Base
    {
        /// <summary>
        /// Tipo documento
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public FEPE_Tipo_DocumentoElement TipoDocumento { get; set; }
        /// <summary>
        /// Identificación de empresa compradora
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public FEPE_StringElement IdentificacionEmpresaCompradora { get; set; }
        /// <summary>
        /// Identificación de empresa proveedora
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public FEPE_StringElement IdentificacionEmpresaProveedora { get; set; }
        /// <summary>
        /// Tipo de acción a realizar
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public FEPE_IntElement TipoAccion { get; set; }
        /// <summary>
        /// Motivo de Reversión
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public FEPE_StringElement MotivoReversion { get; set; }
        /// <summary>
        /// Número único de comprobante
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public FEPE_StringElement NumeroUnicoComprobante { get; set; }
        /// <summary>
        /// Fecha de emisión del comprobante en formato YYYY-MM-DD
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public FEPE_DateTimeElement FechaEmisionComprobante { get; set; }
        /// <summary>
        /// Número de resolución que otorga la SUNAT
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public FEPE_StringElement NumeroResolucionSunat { get; set; }
        /// <summary>
        /// Código de plantilla
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public FEPE_StringElement CodigoPlantilla { get; set; }
        /// <summary>
        /// Cantidad de copias
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public FEPE_IntElement CantidadCopias { get; set; }
        /// <summary>
        /// Código de la impresora
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public FEPE_StringElement CodigoImpresora { get; set; }
        /// <summary>
        /// Correo electrónico del receptor del mensaje de este comprobante
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public FEPE_StringElement CorreoElectronico { get; set; }
        /// <summary>
        /// Versión UBL
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public FEPE_StringElement VersionUBL { get; }
        /// <summary>
        /// Versión de estructura
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public FEPE_StringElement VersionEstructura { get; }
        /// <summary>
        /// Contenido de firma digital
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public FEPE_StringElement FirmaDigital { get; set; }
        /// <summary>
        /// Valor numérico que identifica el código de la nota
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public FEPE_StringElement CodigoNota { get; set; }
        /// <summary>
        /// Expresión alfanumérica del importe total
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public FEPE_StringElement ImporteTotalEnLetras { get; set; }
        /// <summary>
        /// Hora de emisión en formato HH:MM:SS
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public FEPE_StringElement HoraEmision { get; set; }

        /// <summary>
        /// Constructor encabezado
        /// </summary>
        /// <param name="order"></param>
        /// <param name="separator"></param>
        /// <remarks></remarks>
        public Encabezado(int order, string separator) : base(order, separator)
        {
            // "ENC" identifies the header, and the fields below are numbered 1 to 18 in output
            // order.
            Identifier = "ENC";
            TipoDocumento = new FEPE_Tipo_DocumentoElement(1, string.Empty);
            // The buyer and supplier identifications each allow up to 15 characters.
            IdentificacionEmpresaCompradora = new FEPE_StringElement(2, @"^.{0,15}$");
            IdentificacionEmpresaProveedora = new FEPE_StringElement(3, @"^.{0,15}$");
            // A single digit or an empty value is accepted.
            TipoAccion = new FEPE_IntElement(4, @"^[0-9]{0,1}$");
            // The reversal reason is passed false, and so are the copies, printer, email,
            // signature, note code, amount in words and time fields.
            MotivoReversion = new FEPE_StringElement(5, @"^.{0,100}$", false);
            // This holds at most 13 characters, matching NumeroDocumento in
            // DatosComprobanteRelacionado.
            NumeroUnicoComprobante = new FEPE_StringElement(6, @"^.{0,13}$");
            FechaEmisionComprobante = new FEPE_DateTimeElement(7, string.Empty);
            NumeroResolucionSunat = new FEPE_StringElement(8, @"^.{0,25}$");
            CodigoPlantilla = new FEPE_StringElement(9, @"^.{0,10}$");
            // This accepts up to 5 digits, so the largest count is 99999.
            CantidadCopias = new FEPE_IntElement(10, @"^[0-9]{0,5}$", false);
            CodigoImpresora = new FEPE_StringElement(11, @"^.{0,5}$", false);
            // The email field allows up to 1280 characters.
            CorreoElectronico = new FEPE_StringElement(12, @"^.{0,1280}$", false);
            // VersionUBL and VersionEstructura have no setter. They can only change through their
            // Value, which is fixed here to "2.0" and "1.0".
            VersionUBL = new FEPE_StringElement(13, @"^.{0,3}$");
            VersionUBL.Value = "2.0";
            VersionEstructura = new FEPE_StringElement(14, @"^.{0,3}$");
            VersionEstructura.Value = "1.0";
            // The signature content allows up to 3000 characters.
            FirmaDigital = new FEPE_StringElement(15, @"^.{0,3000}$", false);
            CodigoNota = new FEPE_StringElement(16, @"^.{0,4}$", false);
            // The note code defaults to "0040", which fills all 4 allowed characters.
            CodigoNota.Value = "0040";
            ImporteTotalEnLetras = new FEPE_StringElement(17, @"^.{0,100}$", false);
            // The hour must be 00 to 23, and the minutes and seconds 00 to 59. For example,
            // "23:59:59" matches, but "24:00:00" and "9:05:00" do not, because two digits are
            // required. Unlike the other patterns, an empty string does not match this one.
            HoraEmision = new FEPE_StringElement(18, @"^([0-1][0-9]|2[0-3])(:)([0-5][0-9])(:)([0-5][0-9])$", false);
        }
    }
}
