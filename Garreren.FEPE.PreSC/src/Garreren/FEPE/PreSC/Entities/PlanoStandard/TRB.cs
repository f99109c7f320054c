/*
 * Defines the record tagged "TRB" as twenty-four positioned elements: a referenced document and
 * its issuer, the recipient, gross weight, transport mode and date, the contracting carrier,
 * vehicles, driver, arrival and departure ubigeo codes and addresses, and a subcontracting flag.
 * Unlike the other records here, its order and separator come in through the constructor and go to
 * the base constructor. Every element except the last gets false as third argument, and most
 * patterns are plain length limits.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard
{
    public class TRB : FEPE_Standard_Base
    {
        public FEPE_StringElement NumeroDocumento { get; set; }
        public FEPE_StringElement TipoDocumento { get; set; }
        public FEPE_StringElement EmisorDocumentoReferencia { get; set; }
        public FEPE_StringElement RazonSocialEmisor { get; set; }
        public FEPE_StringElement DocumentoIdentidadDestinatario { get; set; }
        public FEPE_StringElement CodigoTipoDocumentoDestinatario { get; set; }
        public FEPE_StringElement RazonSocialDestinatario { get; set; }
        public FEPE_StringElement SujetoTrasladoFGRemitente { get; set; }
        public FEPE_StringElement PesoBrutoTotal { get; set; }
        public FEPE_IntElement PesoBrutoTotalKGM { get; set; }
        public FEPE_StringElement ModalidadTransporte { get; set; }
        public FEPE_DateTimeElement FechaTrasladoOFechaEntrega { get; set; }
        public FEPE_IntElement TransportistaContratante { get; set; }
        public FEPE_StringElement TipoDocumentoTransportistaContratante { get; set; }
        public FEPE_StringElement NumeroPlacaVehiculoPrincipal { get; set; }
        public FEPE_StringElement NumeroPlacaVehiculoSecundario { get; set; }
        public FEPE_StringElement InformacionVehiculoSecundario { get; set; }
        public FEPE_IntElement NumeroDocumentoConductor { get; set; }
        public FEPE_StringElement TipoDocumentoConductor { get; set; }
        public FEPE_StringElement CodigoUbigeoLLegada { get; set; }
        public FEPE_StringElement DireccionCompletaPuntoLlegada { get; set; }
        public FEPE_StringElement CodigoUbigeoPartida { get; set; }
        public FEPE_StringElement DireccionCompletaPuntoPartida { get; set; }
        public FEPE_StringElement IndicadorSubcontratacion { get; set; }

        /// <summary>
        /// The separator argument is passed to the base constructor, but the Separator property is
        /// then set to a comma. After construction it therefore reads "," whatever was passed, ";"
        /// included.
        /// </summary>
        public TRB(int order, string separator)
            : base(order, separator)
        {

            this.Identifier = "TRB";

            Separator = ",";

            NumeroDocumento = new FEPE_StringElement(
                1,
                "^.{0,13}$",
                false);
            TipoDocumento = new FEPE_StringElement(
               2,
               "^.{0,2}$",
               false);
            EmisorDocumentoReferencia = new FEPE_StringElement(
               3,
               "^.{0,11}$",
               false);
            RazonSocialEmisor = new FEPE_StringElement(
               4,
               "^.{0,100}$",
               false);
            DocumentoIdentidadDestinatario = new FEPE_StringElement(
               5,
               "^.{0,15}$",
               false);
            // Single-character field: "1" or "A" match, "10" does not.
            CodigoTipoDocumentoDestinatario = new FEPE_StringElement(
               6,
               "^.{0,1}$",
               false);
            RazonSocialDestinatario = new FEPE_StringElement(
               7,
               "^.{0,100}$",
               false);
            SujetoTrasladoFGRemitente = new FEPE_StringElement(
               8,
               "^.{0,2}$",
               false);
            PesoBrutoTotal = new FEPE_StringElement(
               9,
               "^.{0,16}$",
               false);
            // PesoBrutoTotalKGM is an integer element of up to four digits: "1250" matches, while
            // "12500" and "12.5" do not. PesoBrutoTotal above takes any text of up to 16
            // characters. The {0,4} range also lets the empty string through.
            PesoBrutoTotalKGM = new FEPE_IntElement(
               10,
               "^[0-9]{0,4}$",
               false);
            ModalidadTransporte = new FEPE_StringElement(
               11,
               "^.{0,2}$",
               false);
            // The date element gets an empty pattern, unlike every other element here.
            FechaTrasladoOFechaEntrega = new FEPE_DateTimeElement(
               12,
               "",
               false);
            // This element and NumeroDocumentoConductor both accept 0 to 11 digits, for example
            // "20123456789", and no letters or separators.
            TransportistaContratante = new FEPE_IntElement(
               13,
               "^[0-9]{0,11}$",
               false);
            TipoDocumentoTransportistaContratante = new FEPE_StringElement(
               14,
               "^.{0,2}$",
               false);
            NumeroPlacaVehiculoPrincipal = new FEPE_StringElement(
               15,
               "^.{0,8}$",
               false);
            NumeroPlacaVehiculoSecundario = new FEPE_StringElement(
               16,
               "^.{0,8}$",
               false);
            InformacionVehiculoSecundario = new FEPE_StringElement(
               17,
               "^.{0,8}$",
               false);
            NumeroDocumentoConductor = new FEPE_IntElement(
               18,
               "^[0-9]{0,11}$",
               false);
            TipoDocumentoConductor = new FEPE_StringElement(
               19,
               "^.{0,2}$",
               false);
            CodigoUbigeoLLegada = new FEPE_StringElement(
               20,
               "^.{0,8}$",
               false);
            DireccionCompletaPuntoLlegada = new FEPE_StringElement(
               21,
               "^.{0,100}$",
               false);
            CodigoUbigeoPartida = new FEPE_StringElement(
               22,
               "^.{0,8}$",
               false);
            DireccionCompletaPuntoPartida = new FEPE_StringElement(
               23,
               "^.{0,100}$",
               false);
            // The only element with true as third argument. The pattern accepts just the words
            // true and false in any letter case, such as "True" or "FALSE", and rejects "", "1"
            // and "yes".
            IndicadorSubcontratacion = new FEPE_StringElement(
               24,
               "^([Tt][Rr][Uu][Ee]|[Ff][Aa][Ll][Ss][Ee])$",
               true);



        }


    }
}
