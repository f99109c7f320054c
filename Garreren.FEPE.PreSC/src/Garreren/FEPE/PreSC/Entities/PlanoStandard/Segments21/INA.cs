using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21
{
    /// <summary>
    /// Goods-transfer record, written with identifier INA and pipe separators; each element's first
    /// constructor argument is its field position, followed by a format pattern and a required
    /// flag.
    /// </summary>
    public class INA : FEPE_Standard_Base
    {
        /// <summary>
        /// Codigo de Motivo de Traslado
        /// </summary>
        public FEPE_StringElement CodigoMotivo { get; set; }

        /// <summary>
        /// Peso Bruto Total
        /// </summary>
        public FEPE_IntElement PesoBrutoTotal { get; set; }

        /// <summary>
        /// Unidad de Medida de Peso Bruto
        /// </summary>
        public FEPE_StringElement KGM { get; set; }

        /// <summary>
        /// Modalidad de Transporte
        /// </summary>
        public FEPE_StringElement ModalidadTransporte { get; set; }

        /// <summary>
        /// Fecha de Inicio del Traslado o Fecha de Entrega de Bienes al Transportistas
        /// </summary>
        public FEPE_DateTimeElement FechaInicioOEntrega { get; set; }

        /// <summary>
        /// Número de Documentos del Transportista
        /// </summary>
        public FEPE_StringElement NumeroDocumentoTransportista { get; set; }

        /// <summary>
        /// Tipo de Documentos de Identidad del Transportista
        /// </summary>
        public FEPE_StringElement TipoDocumentoTransportista { get; set; }

        /// <summary>
        /// Nombres y Apellidos o Denominación o Razón Social del Transportista
        /// </summary>
        public FEPE_StringElement NombreTransportista { get; set; }

        /// <summary>
        /// Numero de Registro MTC del Transportista
        /// </summary>
        public FEPE_StringElement RegistroMTCTransportista { get; set; }

        /// <summary>
        /// Número de Constancia de Inscripción o Certificado de Habilitación Vehicular
        /// </summary>
        public FEPE_StringElement ConstanciaCertificadoVehicular { get; set; }

        /// <summary>
        /// Placa de Vehículo Principal
        /// </summary>
        public FEPE_StringElement PlacaVehiculoPrincipal { get; set; }

        /// <summary>
        /// (0..*) Placa de Vehículo Secundario
        /// </summary>
        public FEPE_StringElement PlacaVehiculoSecundarios { get; set; }

        /// <summary>
        /// Numero de Documento de Conductor
        /// </summary>
        public FEPE_IntElement DocumentoIdentidadConductor { get; set; }

        /// <summary>
        /// Tipo de Documento de Identidad de Conductor
        /// </summary>
        public FEPE_StringElement TipoDocumentoConductor { get; set; }

        /// <summary>
        /// (0..*) Código de Ubigeo del Punto de Llegada
        /// </summary>
        public FEPE_StringElement CodigoUbigeoLlegada { get; set; }

        /// <summary>
        /// (0..*) Dirección completa y detallada del punto de llegada.
        /// </summary>
        public FEPE_StringElement DireccionLlegada { get; set; }

        /// <summary>
        /// (0..*) Código de Ubigeo del Punto de Partida
        /// </summary>
        public FEPE_StringElement CodigoUbigeoPartida { get; set; }

        /// <summary>
        /// (0..*) Dirección completa y detallada del punto de partida.
        /// </summary>
        public FEPE_StringElement DireccionPartida { get; set; }

        /// <summary>
        /// (0..*) Indicador de Subcontratación
        /// </summary>
        public FEPE_StringElement EsSubcontratacion { get; set; }

        /// <summary>
        /// (0..*) Número de Identidad del Destinatario
        /// </summary>
        public FEPE_StringElement NumeroIdentidadDestinatario { get; set; }

        /// <summary>
        /// (0..*) Tipo de Documento del Destinatario(*)
        /// </summary>
        public FEPE_StringElement TipoDocumentoDestinatario { get; set; }

        /// <summary>
        /// (0..*) Apellidos y Nombres, Denominación o Razón Social
        /// del Destinatario
        /// </summary>
        public FEPE_StringElement RazonSocialDestinatario { get; set; }

        /// <summary>
        /// (0..*) Serie y Número de Comprobante de Pago de
        /// Referencia
        /// </summary>
        public FEPE_StringElement SerieNumeroReferencia { get; set; }

        /// <summary>
        /// (0..*) Tipo de Comprobante de Pago de Referencia(**)
        /// </summary>
        public FEPE_StringElement TipoCOmprobanteReferencia { get; set; }


        public INA()
            : base()
        {
            // The identifier and separator are set here, so every instance starts its line with
            // INA and uses the pipe between fields.
            this.Identifier = "INA";
            this.Separator = "|";

            // Positions must stay in sequence from 1 to 24, because the position number, not the
            // property order, fixes where each field sits in the line.
            CodigoMotivo = new FEPE_StringElement(1, @"^.{0,2}$", false);

            // This is the only required field in the record; the pattern allows up to 16 digits
            // and no decimal point, so a fractional weight fails the format.
            PesoBrutoTotal = new FEPE_IntElement(2, @"^[0-9]{0,16}$", true);

            KGM = new FEPE_StringElement(3, @"^.{0,3}$", false);

            ModalidadTransporte = new FEPE_StringElement(4, @"^.{0,2}$", false);

            // An empty pattern is passed for dates, so any date rule comes from the date element
            // itself rather than from this record.
            FechaInicioOEntrega = new FEPE_DateTimeElement(5, "", false);

            NumeroDocumentoTransportista = new FEPE_StringElement(6, @"^.{0,11}$", false);

            TipoDocumentoTransportista = new FEPE_StringElement(7, @"^.{0,1}$", false);

            NombreTransportista = new FEPE_StringElement(8, @"^.{0,200}$", false);

            RegistroMTCTransportista = new FEPE_StringElement(9, @"^.{0,20}$", false);

            ConstanciaCertificadoVehicular = new FEPE_StringElement(10, @"^.{0,40}$", false);

            PlacaVehiculoPrincipal = new FEPE_StringElement(11, @"^.{0,8}$", false);

            PlacaVehiculoSecundarios = new FEPE_StringElement(12, @"^.{0,8}$", false);

            // The driver document is held as an integer element with up to 11 digits, so a value
            // with letters or leading symbols does not match.
            DocumentoIdentidadConductor = new FEPE_IntElement(13, @"^[0-9]{0,11}$", false);

            TipoDocumentoConductor = new FEPE_StringElement(14, @"^.{0,2}$", false);

            CodigoUbigeoLlegada = new FEPE_StringElement(15, @"^.{0,6}$", false);
            
            DireccionLlegada = new FEPE_StringElement(16, @"^.{0,200}$", false);

            CodigoUbigeoPartida = new FEPE_StringElement(17, @"^.{0,6}$", false);

            DireccionPartida = new FEPE_StringElement(18, @"^.{0,200}$", false);

            // Unlike the other optional fields, this pattern has no zero-length branch: only true
            // or false in any letter case matches, so an empty string does not.
            EsSubcontratacion = new FEPE_StringElement(19, @"^([Tt][Rr][Uu][Ee]|[Ff][Aa][Ll][Ss][Ee])$", false);

            NumeroIdentidadDestinatario = new FEPE_StringElement(20, @"^.{0,15}$", false);

            TipoDocumentoDestinatario = new FEPE_StringElement(21, @"^.{0,1}$", false);

            RazonSocialDestinatario = new FEPE_StringElement(22, @"^.{0,200}$", false);

            SerieNumeroReferencia = new FEPE_StringElement(23, @"^.{0,13}$", false);

            TipoCOmprobanteReferencia = new FEPE_StringElement(24, @"^.{0,2}$", false);

        }
    }
}
