using Common.Entities.Esquema;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Common.Entities.UBL
{
    public class GenericNote : CDPSUNAT
    {
        public GenericNote()
        {
            //Llenar el arreglo de campos 
            Esquema.SvcCampoSUNAT campos = new Esquema.SvcCampoSUNAT();
            // The field list for notes comes from the database schema when the object is built.
            Campos = campos.GetEsquema(Constantes.ESQUEMAS.NOTAS);
        }
        /// <summary>
        /// Copies one schema field into the note's type or into the discrepancy response; unknown
        /// fields are ignored.
        /// </summary>
        internal void FillDatosNotas(string campoSUNAT, string valor, UBL20.ResponseType DiscrepancyResponse)
        {
            switch (campoSUNAT)
            {
                case "CDP_TIPO": //Tipo de CDP al que apunta la nota
                    this.Hash.TipoComprobante = valor;
                    this.CDP.IdTipoComprobante = valor;
                    break;
                case "TIPO_NOTA": //Tipo de Nota NC ND
                    DiscrepancyResponse.ResponseCode = new UBL20.ResponseCodeType(){ Value = valor };
                    break;
                case "CDP_AFECTADO": //CDP que se esta afectando
                    DiscrepancyResponse.ReferenceID = new UBL20.ReferenceIDType() { Value = valor };
                    break;
                case "CDP_AFECTADO_NOTA":
                    DiscrepancyResponse.ReferenceID = new UBL20.ReferenceIDType() { Value = valor };
                    break;
                case "MOTIVO": //Descripción de la Nota de CR/DB - Motivo de la emisión
                    UBL20.DescriptionType description = new UBL20.DescriptionType();
                    description.Value = valor;
                    DiscrepancyResponse.Description = new UBL20.DescriptionType[] { description };
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns one billing reference per registered related document, in the same order, or
        /// null when there are none.
        /// </summary>
        internal UBL20.BillingReferenceType[] GetDocumentoRelacionado()
        {
            List<UBL20.DocumentReferenceType> listDocumentoReferencia = new List<UBL20.DocumentReferenceType>();
            listDocumentoReferencia = FillRegistroReferencias(Constantes.SECCIONES_SUNAT.DOCUMENTO_RELACIONADO);

            //Estas variables se utilizan para evaluar si estamos afectando una FACTURA o una Boleta
            this.CDP.EsNotaBoleta = false;

            if (listDocumentoReferencia.Count > 0)
            {
                try
                {
                    UBL20.BillingReferenceType[] retDocumentoRelacionado = new UBL20.BillingReferenceType[listDocumentoReferencia.Count];

                    for (int cont = 0; cont < listDocumentoReferencia.Count; cont++)
                    {
                        retDocumentoRelacionado[cont] = new UBL20.BillingReferenceType();
                        retDocumentoRelacionado[cont].InvoiceDocumentReference = listDocumentoReferencia[cont];
                    }

                    // Only the first reference's type decides EsNotaBoleta, so a receipt listed
                    // after an invoice leaves the flag false.
                    string tipoCDP = retDocumentoRelacionado[0].InvoiceDocumentReference.DocumentTypeCode.Value;

                    //Primero se evalua si es o no una boleta por medio del campo DocumentReference->DocumentTypeCode
                    string TIPO_BOLETA = ((int)Constantes.CDP_TIPOS.BOLETA).ToString("00");
                    string TIPO_FACTURA = ((int)Constantes.CDP_TIPOS.FACTURA).ToString("00");

                    if (tipoCDP == TIPO_BOLETA) this.CDP.EsNotaBoleta = true;

                    //Padre - Si es BOLETA o FACTURA - - - - - - - - -
                    foreach (UBL20.DocumentReferenceType documentoReferencia in listDocumentoReferencia)
                    {
                        tipoCDP = documentoReferencia.DocumentTypeCode.Value;
                        List<string> tiposComprobantes = new List<string>() { TIPO_BOLETA, TIPO_FACTURA };

                        // Only invoices and receipts are registered as referenced documents; other
                        // types stay in the returned array but are not recorded.
                        if (tiposComprobantes.Contains(tipoCDP))
                        {
                            //Extraer numero de serie y consecutivo
                            string Serie = documentoReferencia.ID.Value.Substring(0, documentoReferencia.ID.Value.IndexOf('-'));
                            string numeroTexto = documentoReferencia.ID.Value.Substring(documentoReferencia.ID.Value.IndexOf('-') + 1);

                            int Consecutivo = 0;
                            // A number that fails to parse is recorded as 0 rather than rejected,
                            // e.g. "F001-ABC" gives series "F001" and number 0.
                            int.TryParse(numeroTexto, out Consecutivo);

                            //Esta funcion forma parte de las clase base CDPSUNAT
                            this.CDP.AdicionarDocumentoReferencia(tipoCDP, Serie, Consecutivo);
                        }
                    }

                    return retDocumentoRelacionado;
                }
                catch (Exception e)
                {
                    throw e; //Se relanza la excepción - Aqui no se guarda Nada
                }
            }
            else
                return null;
        }

    }
}
