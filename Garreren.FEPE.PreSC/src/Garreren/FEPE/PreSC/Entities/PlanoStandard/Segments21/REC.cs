using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21
{
    /// <summary>
    /// Recipient record, identifier REC; the first four fields are required and the rest are
    /// optional.
    /// </summary>
    public class REC : FEPE_Standard_Base
    {
        /// <summary>
        /// Id Receptor(*)
        /// </summary>
        public FEPE_StringElement IDReceptor { get; set; }

        /// <summary>
        /// RUC del receptor (**)
        /// </summary>
        public FEPE_StringElement RUCReceptor { get; set; }

        /// <summary>
        /// Tipo de documento del receptor(***)
        /// </summary>
        public FEPE_StringElement TipoDocumentoReceptor { get; set; }

        /// <summary>
        /// Nombre del receptor
        /// </summary>
        public FEPE_StringElement NombreReceptor { get; set; }

        /// <summary>
        /// Código de Ubigeo del Receptor
        /// </summary>
        public FEPE_StringElement CodigoUbigeoReceptor { get; set; }

        /// <summary>
        /// Dirección del receptor
        /// </summary>
        public FEPE_StringElement DireccionReceptor { get; set; }

        /// <summary>
        /// Urbanización del Receptor
        /// </summary>
        public FEPE_StringElement UrbanizacionReceptor { get; set; }

        /// <summary>
        /// Departamento del receptor
        /// </summary>
        public FEPE_StringElement DepartamentoReceptor { get; set; }

        /// <summary>
        /// Provincia del receptor
        /// </summary>
        public FEPE_StringElement ProvinciaReceptor { get; set; }

        /// <summary>
        /// Distrito del Receptor
        /// </summary>
        public FEPE_StringElement DistritoReceptor { get; set; }

        /// <summary>
        /// Código de País del Receptor(****)
        /// </summary>
        public FEPE_StringElement CodigoPaisReceptor { get; set; }

        /// <summary>
        /// Correo Electrónico del Receptor
        /// </summary>
        public FEPE_StringElement CorreoElectronicoReceptor { get; set; }

        /// <summary>
        /// Número de documentos de Otros Participantes
        /// </summary>
        public FEPE_StringElement DocumentosOtrosParticipantes { get; set; }

        /// <summary>
        /// Tipo de documento de Otros Participantes (*****)
        /// </summary>
        public FEPE_StringElement TipoDocumentoOtrosParticipante { get; set; }

        /// <summary>
        /// Nombres Completos de Otros Participantes
        /// </summary>
        public FEPE_StringElement NombresOtrosParticipantes { get; set; }


        public REC() 
            : base()
        {
            this.Identifier = "REC";
            this.Separator = "|";


            // The identifier and the tax number share the same limit of 15 characters.
            IDReceptor = new FEPE_StringElement(1, @"^.{0,15}$", true);

            RUCReceptor = new FEPE_StringElement(2, @"^.{0,15}$", true);

            // The document type is one character at most, so a two-character code fails the
            // pattern.
            TipoDocumentoReceptor = new FEPE_StringElement(3, @"^.{0,1}$", true);

            NombreReceptor = new FEPE_StringElement(4, @"^.{0,150}$", true);

            CodigoUbigeoReceptor = new FEPE_StringElement(5, @"^.{0,6}$", false);

            DireccionReceptor = new FEPE_StringElement(6, @"^.{0,200}$", false);

            UrbanizacionReceptor = new FEPE_StringElement(7, @"^.{0,25}$", false);

            DepartamentoReceptor = new FEPE_StringElement(8, @"^.{0,30}$", false);

            ProvinciaReceptor = new FEPE_StringElement(9, @"^.{0,30}$", false);

            DistritoReceptor = new FEPE_StringElement(10, @"^.{0,30}$", false);

            CodigoPaisReceptor = new FEPE_StringElement(11, @"^.{0,2}$", false);

            // The email field allows 1280 characters, which leaves room for more than one address
            // in a single field.
            CorreoElectronicoReceptor = new FEPE_StringElement(12, @"^.{0,1280}$", false);

            DocumentosOtrosParticipantes = new FEPE_StringElement(13, @"^.{0,15}$", false);

            TipoDocumentoOtrosParticipante = new FEPE_StringElement(14, @"^.{0,1}$", false);

            // Names of other participants may take up to 1500 characters, the longest limit in
            // this record.
            NombresOtrosParticipantes = new FEPE_StringElement(15, @"^.{0,1500}$", false);
        }

    }
}
