/*
 * Builds a perception document (PerceptionType) from a parsed ERP file and collects field errors
 * along the way. GetXMLSUNAT stores the file and its mappings, lets GetXMLPerception fill the
 * document section by section, then validates a list of section names derived from the related
 * documents it produced, and hands the recorded errors back through its ref argument. Most section
 * fillers call FiltrarListas, which overwrites the shared mapeosSeccion and camposSUNATSeccion
 * fields, then read each field's value, record its errors in Errores and write the value into the
 * document, Hash and CDP. Extension blocks pile up in the ublExtensionsList field and reach the
 * document only when that list is copied into UBLExtensions, so the call order in GetXMLPerception
 * matters. Related documents come from CRE subrecords of the first record, each with nested DCO,
 * DPE and TCA subrecords.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Entities;
using Common.Entities.Esquema;
using Common.Entities.Parser;
using Common.Entities.UBL;
using Common.Entities.UBL.ParsersUBL20;
using Common.Support;
using Exportar = Common.Entities.UBL.ParsersUBL20.ExportacionSUNAT;
using log4net;
using Sunat = Common.Entities.UBL.ParsersUBL20;
using Garreren = Common.Entities.UBL.ParsersUBL21;
using UBL20;
using UD = Common.Support.UtilsDates;
using U = Common.Support.UtilsDecimals;
using UI = Common.Support.UtilsIntegers;
using US = Common.Support.UtilsStrings;
using Common.Entities.Eventos;

namespace Common.Entities.UBL.ParsersUBL21
{
    /// <summary>
    /// Inherited members FileData, Mapeos, Campos, Errores, Hash, CDP, mapeosSeccion and
    /// camposSUNATSeccion act as state shared by every method below. ublExtensionsList is never
    /// cleared in this class, so a second build on the same instance appends to the first build's
    /// extensions; seccionesaValidar likewise starts from what the previous call left in it.
    /// </summary>
    public class Perception : CDPSUNAT
    {
        /// <summary>
        /// Extension blocks in append order: on a fresh instance the header block comes first, then
        /// the additional-information and note blocks. The document sees them only through the
        /// ToArray copies assigned to UBLExtensions.
        /// </summary>
        List<UBLExtensionType> ublExtensionsList = new List<UBLExtensionType>();
        /// <summary>
        /// Section names handed to ValidarDatosDeEntradaPorComprobante. These four initial names
        /// stay only when a build yields no related documents; otherwise GetXMLSUNAT overwrites
        /// them with the names it derives and trims the array to that count.
        /// </summary>
        string[] seccionesaValidar = { Constantes.SECCIONES_SUNAT.COMPROBANTE_RELACIONADO_ITEM.ToString(), 
                                             Constantes.SECCIONES_SUNAT.COBRO.ToString(), Constantes.SECCIONES_SUNAT.PERCEPCION.ToString(), Constantes.SECCIONES_SUNAT.TIPO_CAMBIO.ToString()};
        

        public Perception()
        {
            // Loads the schema for COMPROBANTE_PERCEPCION into the inherited Campos when the
            // instance is created, so every build on this instance works from the same schema.
            SvcCampoSUNAT campoSunatTrx = new SvcCampoSUNAT();
            Campos = campoSunatTrx.GetEsquema(Constantes.ESQUEMAS.COMPROBANTE_PERCEPCION);
        }

        /// <summary>
        /// Returns the built document even when errors were found, so callers must check errores to
        /// tell success from failure. The ref list receives the whole content of Errores after both
        /// the section fillers and the validation step have run.
        /// </summary>
        public PerceptionType GetXMLSUNAT(ERPFile fileData, ref CampoSUNATErrores errores)
        {
            // FileData and Mapeos must be set before GetXMLPerception runs, because the
            // related-document pass reads FileData.Registros directly.
            FileData = fileData;
            Mapeos = fileData.Mapa.Mapeos;
            List<String> seccionesaValidar2 = new List<String>();

            PerceptionType xmlPercepcionPreSC = GetXMLPerception();

            // One group of names per related document: three fixed names, plus TIPO_CAMBIO for
            // documents that got an exchange rate. Names repeat for each document, so two
            // documents give six or seven entries.
            for (int i = 0; i < xmlPercepcionPreSC.SUNATPerceptionDocumentReference.Length; i++)
            {
                seccionesaValidar2.Add(Constantes.SECCIONES_SUNAT.COMPROBANTE_RELACIONADO_ITEM.ToString());
                seccionesaValidar2.Add(Constantes.SECCIONES_SUNAT.COBRO.ToString());
                seccionesaValidar2.Add(Constantes.SECCIONES_SUNAT.PERCEPCION.ToString());
                // ExchangeRate is non-null only when the document had a TCA subrecord with a
                // non-empty lineaERP and at least one field, because it is created inside the
                // field loop of FillRegistrosItemsComprobanteRelacionado.
                if (xmlPercepcionPreSC.SUNATPerceptionDocumentReference[i].SUNATPerceptionInformation.ExchangeRate != null)
                {
                    seccionesaValidar2.Add(Constantes.SECCIONES_SUNAT.TIPO_CAMBIO.ToString());
                }
            }

            // Writes name j into slot j, growing the array only when it is full. When any names
            // were written, the array is then trimmed to exactly those names.
            int j = 0;
            foreach (var item in seccionesaValidar2)
            {
                if (j == seccionesaValidar.Length)
                    Array.Resize(ref seccionesaValidar, seccionesaValidar.Length + 1);
                seccionesaValidar[j] = item;
                j++;
            }
            // Example: two related documents, the second with an exchange rate, give seven names;
            // the first four overwrite the initial slots, three resizes grow the array to seven
            // and this trim keeps seven. One document without a rate gives three names, and the
            // trim drops the leftover fourth slot. With no related documents nothing is written
            // and the array keeps its previous contents.
            if (j > 0)
                Array.Resize(ref seccionesaValidar, j);

            // Runs only after the whole document is built, because the name list depends on the
            // related documents and exchange rates that the build produced.
            ValidarDatosDeEntradaPorComprobante(seccionesaValidar);
            // Errores is copied as a whole, so anything already in it before this call is passed
            // on too.
            errores.AddRange(this.Errores);
            return xmlPercepcionPreSC;
        }

        
        /// <summary>
        /// Fills the document in a fixed section order. Party identification nodes are created up
        /// front so the issuer and client fillers can set ID.Value and schemeID without null
        /// checks, and GetSignature at the end can read the agent's ID node even when no
        /// identification field was filled; its Value then stays unset.
        /// </summary>
        private PerceptionType GetXMLPerception()
        {
            PerceptionType perception = new PerceptionType();
            perception.AgentParty = new PartyType();
            perception.ReceiverParty = new PartyType();
            // This one-element placeholder is replaced by the copy of ublExtensionsList made just
            // after the header and first additional-information blocks are appended.
            perception.UBLExtensions = new UBLExtensionType[1];
            perception.UBLExtensions[0] = new UBLExtensionType();
            perception.AgentParty.PartyIdentification = new PartyIdentificationType[1];
            perception.ReceiverParty.PartyIdentification = new PartyIdentificationType[1];
            perception.AgentParty.PartyIdentification[0] = new PartyIdentificationType();
            perception.ReceiverParty.PartyIdentification[0] = new PartyIdentificationType();
            perception.AgentParty.PartyIdentification[0].ID = new IDType();
            perception.ReceiverParty.PartyIdentification[0].ID = new IDType();

            // On a fresh instance the header block becomes extension 0 and the first
            // additional-information block extension 1; the array copy right after captures
            // exactly these two.
            FillMainXmlNodesEncabezado(perception, Constantes.SECCIONES_SUNAT.HEADER);
            FillMainXmlNodesAddtionalInformation(perception, Constantes.SECCIONES_SUNAT.HEADER);
            perception.UBLExtensions = ublExtensionsList.ToArray();

            FillMainXmlNodesInformacionEmisor(perception, Constantes.SECCIONES_SUNAT.INFORMACION_EMISOR);
            FillMainXmlNodesInformacionCliente(perception, Constantes.SECCIONES_SUNAT.INFORMACION_CLIENTE);
            // Also filters the HEADER section, but writes the document number, versions, issue
            // date and time instead of extension content, and splits the number into series and
            // correlative for Hash and CDP.
            FillMainXmlNodesComunes(perception, Constantes.SECCIONES_SUNAT.HEADER);
            // Appends a second additional-information block built from HEADER again. It reaches
            // UBLExtensions only if the note section below has at least one record, since that
            // method re-copies the list; with no note records the document keeps the two-element
            // array from above.
            FillMainXmlNodesAddtionalInformation(perception, Constantes.SECCIONES_SUNAT.HEADER);
            FillMainXmlNodesPercepcionComprobante(perception, Constantes.SECCIONES_SUNAT.PERCEPCION_COMPROBANTE);
            FillMainXmlNodesInformationAdditional(perception, Constantes.SECCIONES_SUNAT.INFORMACION_ADICIONAL);
            FillMainXmlNodesAddtionalInformationNot(perception, Constantes.SECCIONES_SUNAT.NOTA_ADICIONAL);
            List<SUNATPerceptionDocumentReferenceType> cpeListaItems = new List<SUNATPerceptionDocumentReferenceType>();
            // Related documents are built last and copied into an array whose Length GetXMLSUNAT
            // reads; an exception in the filler propagates out of this method.
            cpeListaItems.AddRange(FillRegistrosItemsComprobanteRelacionado(perception));
            perception.SUNATPerceptionDocumentReference = cpeListaItems.ToArray();

            // AgentParty.PartyLegalEntity exists only if the issuer section filled NOMBRE; without
            // it the name stays empty.
            perception.Signature = GetSignature(perception.AgentParty.PartyIdentification[0].ID.Value, perception.AgentParty.PartyLegalEntity == null ? null : perception.AgentParty.PartyLegalEntity[0].RegistrationName.Value);
            return perception;
        }
        
        /// <summary>
        /// Turns each CRE subrecord of the first ERP record into one related-document node, with
        /// payment data from DCO, perception data from DPE and exchange-rate data from TCA
        /// subrecords. These values come straight from the subrecord fields by field name, not
        /// through GetValorCampoSUNAT, so no per-field errors are recorded for them. Nodes are
        /// returned in subrecord order.
        /// </summary>
        private IEnumerable<SUNATPerceptionDocumentReferenceType> FillRegistrosItemsComprobanteRelacionado(PerceptionType perception)
        {
            try
            {
                //Validar campos del encabezado del item
                var seccionGlobal = Constantes.SECCIONES_SUNAT.TIPO_CAMBIO;
                // Reads the TIPO_CAMBIO section only to collect errors; the values are discarded,
                // and the exchange rates are filled later from TCA subrecords.
                FiltrarListas(seccionGlobal.ToString(), out mapeosSeccion, out camposSUNATSeccion);
                foreach (var campoSUNAT in camposSUNATSeccion)
                {
                    var errores = new CampoSUNATErrores();

                    var valorCampoSUNAT = this.GetValorCampoSUNAT(campoSUNAT, ref errores);

                    if (errores.Count != 0)
                    {
                        this.Errores.AddRange(errores);
                        // Stops at the first field with errors, so at most one field's errors from
                        // this section are recorded per build.
                        break;
                    }
                }
                List<SUNATPerceptionDocumentReferenceType> cpeListaItems = new List<SUNATPerceptionDocumentReferenceType>();

                //Recorrer itemes del CRE(comprobante relacionado)
                var spRelatedDocumentList =
                    this.FileData.Registros[0].Subregistros.Where(h => h.Esquema.Prefijo == "CRE");

                // Only subrecords of Registros[0] with prefix CRE are used; an empty Registros
                // makes Registros[0] throw, which the catch below wraps.
                foreach (var spRelatedDocument in spRelatedDocumentList)
                {
                    // The nodes the field fillers write into are created before any field is read,
                    // so the fillers set only Value or attributes; fields that never appear leave
                    // these nodes empty rather than absent.
                    var cre = new SUNATPerceptionDocumentReferenceType();
                    cre.ID = new IDType();
                    cre.IssueDate = new IssueDateType();
                    cre.TotalInvoiceAmount = new TotalInvoiceAmountType();
                    foreach (var campo in spRelatedDocument.Campos)
                    {
                        // Each field is routed by its schema field name; names that match no case
                        // in FillMainXmlNodesComprobanteRelacionado are ignored.
                        FillMainXmlNodesComprobanteRelacionado(campo.CampoID.Nombre, campo.Valor, cre);
                    }

                    //Datos de cobro (DCO)
                    cre.Payment = new PaymentType();
                    // The payment sub-nodes exist for each related document even when it has no
                    // DCO subrecord.
                    cre.Payment.ID = new IDType();
                    cre.Payment.PaidAmount = new PaidAmountType();
                    cre.Payment.PaidDate = new PaidDateType();

                    //Datos de la percepcion(DPE)
                    cre.SUNATPerceptionInformation = new SUNATPerceptionInformationType();
                    // Likewise the perception amount, date and net total exist for each document;
                    // only ExchangeRate is created on demand, and GetXMLSUNAT uses its presence to
                    // decide whether TIPO_CAMBIO is validated.
                    cre.SUNATPerceptionInformation.SUNATPerceptionAmount = new AmountType1();
                    cre.SUNATPerceptionInformation.SUNATPerceptionDate = new SUNATPerceptionDateType();
                    cre.SUNATPerceptionInformation.SUNATNetTotalCashed = new AmountType1();
                    

                    foreach (var subrec in spRelatedDocument.Subregistros)
                    {
                        foreach (var campo in subrec.Campos)
                        {
                            // The subrecord prefix decides which filler gets the field, and
                            // subrecords with any other prefix contribute nothing. Field names
                            // such as CODIGO_MONEDA occur in several fillers, so the prefix, not
                            // the name, picks the target node.
                            if (subrec.Esquema.Prefijo.Equals("DCO"))
                                FillMainXmlNodesCobro(campo.CampoID.Nombre, campo.Valor, cre);
                            else if (subrec.Esquema.Prefijo.Equals("DPE"))
                                FillMainXmlNodesDatosPercepcion(campo.CampoID.Nombre, campo.Valor, cre);
                            else if (subrec.Esquema.Prefijo.Equals("TCA"))
                            {
                                // A TCA subrecord with an empty lineaERP is skipped and leaves
                                // ExchangeRate null. The rate node is created by the first field
                                // of the first qualifying TCA subrecord; later TCA fields and
                                // subrecords write into that same node and overwrite earlier
                                // values.
                                if (!string.IsNullOrEmpty(subrec.lineaERP))
                                {
                                    if (cre.SUNATPerceptionInformation.ExchangeRate == null)
                                    {
                                        cre.SUNATPerceptionInformation.ExchangeRate = new ExchangeRateType();
                                    }
                                    FillMainXmlNodesTipoCambio(campo.CampoID.Nombre, campo.Valor, cre);
                                }
                            }
                        }
                    }

                  
                    cpeListaItems.Add(cre);

                }

                return cpeListaItems;

            }
            catch (Exception ex)
            {

                // Any failure, including a bad date, amount or currency from the fillers, ends the
                // whole related-document pass; the original exception's full text, stack trace
                // included, goes into the new message rather than being attached as
                // InnerException.
                throw new Exception("Error en la asignacion de items de comprobante relacionado : " + ex);
            }
        }

        /// <summary>
        /// Turns the header fields into the first extension, a Garreren additional-information
        /// block. The perception argument is not used here. Fields with errors are recorded and
        /// skipped. Any other exception ends the whole section.
        /// </summary>
        private void FillMainXmlNodesEncabezado(PerceptionType perception, Constantes.SECCIONES_SUNAT seccion)
        {
            AdditionalDocumentInformation AdditionalDocumentInformation = new AdditionalDocumentInformation();
            AdditionalDocumentInformation.Header = new AdditionalDocumentInformationHeader();

            // Replaces the shared mapeosSeccion and camposSUNATSeccion; each section filler does
            // this first, so these fields describe only the section currently being filled.
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            foreach (var campoSUNAT in camposSUNATSeccion)
            {
                try
                {
                    var errores = new CampoSUNATErrores();
                    var valorCampoSUNAT = this.GetValorCampoSUNAT(campoSUNAT, ref errores);

                    if (errores.Count != 0)
                    {
                        this.Errores.AddRange(errores);
                        continue;
                    }

                    switch (campoSUNAT.Campo)
                    {
                        case Constantes.CAMPOS_SUNAT.TIPO_ACCION_COMPROBANTE:
                            AdditionalDocumentInformation.Header.isCancel = valorCampoSUNAT;
                            break;
                        case Constantes.CAMPOS_SUNAT.MOTIVO_BAJA:
                           AdditionalDocumentInformation.Header.CancelReason =valorCampoSUNAT;
                            break;
                        case Constantes.CAMPOS_SUNAT.NUMERO_RESOLUCION:
                            AdditionalDocumentInformation.Header.TaxAuthorityResolutionNumber =valorCampoSUNAT;
                            break;
                        case Constantes.CAMPOS_SUNAT.CODIGO_PLANTILLA:
                            AdditionalDocumentInformation.Header.PDFTemplate = valorCampoSUNAT;
                            break;
                        case Constantes.CAMPOS_SUNAT.CANTIDAD_COPIAS:
                             AdditionalDocumentInformation.Header.Copies =valorCampoSUNAT;
                            break;
                        case Constantes.CAMPOS_SUNAT.CODIGO_IMPRESORA:
                            AdditionalDocumentInformation.Header.Printer = valorCampoSUNAT;
                            break;
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Error en la asignacion en la seccion ENCABEZADO: " + ex);
                }
            }

            // The block is appended even when every field failed, giving an extension with an
            // empty header. As the first append of a build on a fresh instance, it ends up as
            // extension 0.
            UBLExtensionType oUBLExtensionType = new UBLExtensionType();
            oUBLExtensionType.ExtensionContent =UBLCreateAdditionalInformationGarreren(AdditionalDocumentInformation);
            ublExtensionsList.Add(oUBLExtensionType);
        }

        /// <summary>
        /// Fills the document identity from HEADER: number, UBL version, customization, issue date
        /// and time. An empty value leaves the matching node null, and fields with errors are
        /// recorded and skipped.
        /// </summary>
        private void FillMainXmlNodesComunes(PerceptionType perception, Constantes.SECCIONES_SUNAT comun)
        {
            string msgError = null;
            FiltrarListas(comun.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            foreach (var campoSUNAT in camposSUNATSeccion)
            {
                try
                {
                    var errores = new CampoSUNATErrores();
                    var valorCampoSUNAT = this.GetValorCampoSUNAT(campoSUNAT, ref errores);

                    if (errores.Count != 0)
                    {
                        this.Errores.AddRange(errores);
                        continue;
                    }

                    switch (campoSUNAT.Campo)
                    {
                        case Constantes.CAMPOS_SUNAT.NUMERO_DOCUMENTO:
                            if (!string.IsNullOrEmpty(valorCampoSUNAT))
                            {

                                // Splits at the first '-': "F001-123" gives series "F001" and
                                // correlative "123", and "F001-12-3" gives "F001" and "12-3". A
                                // number without '-' makes IndexOf return -1, Substring(0, -1)
                                // throws, and the catch below ends the section.
                                Hash.Numero_serie = valorCampoSUNAT.Substring(0, valorCampoSUNAT.IndexOf('-'));
                                Hash.Numero_correlativo = valorCampoSUNAT.Substring(valorCampoSUNAT.IndexOf('-') + 1);

                                this.CDP.Serie = Hash.Numero_serie;
                                this.CDP.Numero = Hash.Numero_correlativo;
                                perception.ID = new IDType();
                                perception.ID.Value = valorCampoSUNAT;
                            }
                            break;
                        case Constantes.CAMPOS_SUNAT.VERSION_UBL:
                            if (!string.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                perception.UBLVersionID = new UBLVersionIDType();
                                perception.UBLVersionID.Value = valorCampoSUNAT;
                            }
                            break;
                        case Constantes.CAMPOS_SUNAT.VERSION_ESTRUCTURA_DOCUMENTO:
                            if (!string.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                perception.CustomizationID = new CustomizationIDType();
                                perception.CustomizationID.Value = valorCampoSUNAT;
                            }
                            break;
                        case Constantes.CAMPOS_SUNAT.FECHA_EMISION:
                            if (!string.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                Hash.FechaEmision = valorCampoSUNAT;
                                perception.IssueDate = new IssueDateType();
                                // Convert.ToDateTime parses with the current culture, so which
                                // date layouts are accepted depends on the machine's settings;
                                // Hash.FechaEmision keeps the raw text, not the parsed date.
                                perception.IssueDate.Value = Convert.ToDateTime(valorCampoSUNAT);
                            }
                            break;
                        case Constantes.CAMPOS_SUNAT.HORA_EMISION:
                            if (!string.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                Hash.HoraEmision = valorCampoSUNAT;
                                // The issue time is kept as the raw text; it is not parsed.
                                perception.IssueTime = new IssueTimeType
                                {
                                    Value = valorCampoSUNAT
                                };
                            }
                            break;
                    }
                    
                }
                catch (Exception)
                {

                    // Any exception here, including the Substring and date-parsing failures above,
                    // ends the section and is replaced by a new exception that does not carry the
                    // original one.
                    throw new Exception(msgError);
                }
                
            }
        }

        /// <summary>
        /// Fills the agent party from INFORMACION_EMISOR. Identification goes into the ID node
        /// created in GetXMLPerception; name, trade name and address nodes are created only for
        /// non-empty values. Fields with errors are recorded and skipped, except NOMBRE, whose
        /// non-empty value is stored despite its errors.
        /// </summary>
        private void FillMainXmlNodesInformacionEmisor(PerceptionType perception, Constantes.SECCIONES_SUNAT seccion)
        {
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);

            foreach (var campoSUNAT in camposSUNATSeccion)
            {
                try
                {
                    var errores = new CampoSUNATErrores();

                    var valorCampoSUNAT = this.GetValorCampoSUNAT(campoSUNAT, ref errores);

                    if (errores.Count != 0)
                    {
                        // A non-empty NOMBRE is stored even when it has errors, so GetSignature
                        // still receives the name; its errors are recorded all the same.
                        if (campoSUNAT.Campo == Constantes.CAMPOS_SUNAT.NOMBRE)
                        {
                            if (US.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                // An empty NOMBRE stores nothing; its errors are recorded and the
                                // remaining issuer fields are still read.
                                this.Errores.AddRange(errores);
                                continue;
                            }
                            perception.AgentParty.PartyLegalEntity = new PartyLegalEntityType[1];
                            perception.AgentParty.PartyLegalEntity[0] = new PartyLegalEntityType();
                            perception.AgentParty.PartyLegalEntity[0].RegistrationName = new RegistrationNameType();
                            perception.AgentParty.PartyLegalEntity[0].RegistrationName.Value = valorCampoSUNAT;
                        }
                        this.Errores.AddRange(errores);
                        continue;
                    }

                    switch (campoSUNAT.Campo)
                    {
                        case Constantes.CAMPOS_SUNAT.DOCUMENTO_IDENTIFICACION:
                            // The issuer identification feeds Hash, CDP and the agent ID that
                            // GetSignature receives. If this field has errors, all three stay
                            // unset and GetSignature gets a null ID value.
                            Hash.RUCEmisor = valorCampoSUNAT;
                            this.CDP.RUCemisor = valorCampoSUNAT;
                            perception.AgentParty.PartyIdentification[0].ID.Value = valorCampoSUNAT;
                            break;
                        case Constantes.CAMPOS_SUNAT.TIPO_IDENTIFICACION:
                           // The scheme attribute is set to a fixed value whenever this field is
                           // free of errors; the field's own value is not used.
                           perception.AgentParty.PartyIdentification[0].ID.schemeID ="6";
                            break;
                        case Constantes.CAMPOS_SUNAT.NOMBRE:
                            // continue moves on to the next field; nothing follows the switch, so
                            // it acts like break here.
                            if (US.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                continue;
                            }
                            perception.AgentParty.PartyLegalEntity = new PartyLegalEntityType[1];
                            perception.AgentParty.PartyLegalEntity[0] = new PartyLegalEntityType();
                            perception.AgentParty.PartyLegalEntity[0].RegistrationName = new RegistrationNameType();
                            perception.AgentParty.PartyLegalEntity[0].RegistrationName.Value = valorCampoSUNAT;
                            break;
                        case Constantes.CAMPOS_SUNAT.NOMBRE_COMERCIAL:
                            if (US.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                continue;
                            }
                            perception.AgentParty.PartyName = new PartyNameType[1];
                            perception.AgentParty.PartyName[0] = new PartyNameType();
                            perception.AgentParty.PartyName[0].Name = new NameType1();
                            perception.AgentParty.PartyName[0].Name.Value = valorCampoSUNAT;
                            break;
                        case Constantes.CAMPOS_SUNAT.CODIGO_UBICACION:
                            if (US.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                continue;
                            }
                            // Address fields share one PostalAddress, created by whichever
                            // non-empty address field comes first; each field then replaces only
                            // its own sub-node, so a repeated field keeps its last value.
                            if (perception.AgentParty.PostalAddress == null)
                                perception.AgentParty.PostalAddress = new AddressType();
                            perception.AgentParty.PostalAddress.ID = new IDType();
                            perception.AgentParty.PostalAddress.ID.Value = valorCampoSUNAT;
                            break;
                        case Constantes.CAMPOS_SUNAT.DIRECCION:
                            if (US.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                continue;
                            }
                            if (perception.AgentParty.PostalAddress == null)
                                perception.AgentParty.PostalAddress = new AddressType();
                            perception.AgentParty.PostalAddress.StreetName = new StreetNameType();
                            perception.AgentParty.PostalAddress.StreetName.Value = valorCampoSUNAT;
                            break;
                        case Constantes.CAMPOS_SUNAT.URBANIZACION:
                            if (US.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                continue;
                            }
                            if (perception.AgentParty.PostalAddress == null)
                                perception.AgentParty.PostalAddress = new AddressType();
                            perception.AgentParty.PostalAddress.CitySubdivisionName = new CitySubdivisionNameType();
                            perception.AgentParty.PostalAddress.CitySubdivisionName.Value = valorCampoSUNAT;
                            break;
                        case Constantes.CAMPOS_SUNAT.PROVINCIA:
                            if (US.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                continue;
                            }
                            if (perception.AgentParty.PostalAddress == null)
                                perception.AgentParty.PostalAddress = new AddressType();
                            perception.AgentParty.PostalAddress.CityName = new CityNameType();
                            perception.AgentParty.PostalAddress.CityName.Value = valorCampoSUNAT;
                            break;
                        case Constantes.CAMPOS_SUNAT.DEPARTAMENTO:
                            if (US.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                continue;
                            }
                            if (perception.AgentParty.PostalAddress == null)
                                perception.AgentParty.PostalAddress = new AddressType();
                            perception.AgentParty.PostalAddress.CountrySubentity = new CountrySubentityType();
                            perception.AgentParty.PostalAddress.CountrySubentity.Value = valorCampoSUNAT;
                            break;
                        case Constantes.CAMPOS_SUNAT.DISTRITO:
                            if (US.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                continue;
                            }
                            if (perception.AgentParty.PostalAddress == null)
                                perception.AgentParty.PostalAddress = new AddressType();
                            perception.AgentParty.PostalAddress.District = new DistrictType();
                            perception.AgentParty.PostalAddress.District.Value = valorCampoSUNAT;
                            break;
                        case Constantes.CAMPOS_SUNAT.CODIGO_POSTAL:
                            if (US.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                continue;
                            }
                            if (perception.AgentParty.PostalAddress == null)
                                perception.AgentParty.PostalAddress = new AddressType();
                            // CODIGO_POSTAL is written into Country.IdentificationCode.
                            perception.AgentParty.PostalAddress.Country = new CountryType();
                            perception.AgentParty.PostalAddress.Country.IdentificationCode = new IdentificationCodeType();
                            perception.AgentParty.PostalAddress.Country.IdentificationCode.Value = valorCampoSUNAT;
                            break;
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Error en la asignacion en la seccion INFORMACION DEL EMISOR: " + ex);
                } 
            }
        }

        /// <summary>
        /// Fills the receiver party from INFORMACION_CLIENTE like the issuer section, with these
        /// differences: NOMBRE with errors is skipped like any other field, the identification
        /// type's own value becomes the scheme attribute and also goes to Hash and CDP, and an
        /// e-mail field adds a Contact.
        /// </summary>
        private void FillMainXmlNodesInformacionCliente(PerceptionType perception, Constantes.SECCIONES_SUNAT seccion)
        {
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);

            foreach (var campoSUNAT in camposSUNATSeccion)
            {
                try
                {
                    var errores = new CampoSUNATErrores();
                    var valorCampoSUNAT = this.GetValorCampoSUNAT(campoSUNAT, ref errores);

                    if (errores.Count != 0)
                    {
                        this.Errores.AddRange(errores);
                        continue;
                    }

                    switch (campoSUNAT.Campo)
                    {
                        case Constantes.CAMPOS_SUNAT.DOCUMENTO_IDENTIFICACION:
                            Hash.NumeroDocumentoReceptor = valorCampoSUNAT;
                            this.CDP.NroDocReceptor = valorCampoSUNAT;
                            perception.ReceiverParty.PartyIdentification[0].ID.Value = valorCampoSUNAT;
                            break;
                        case Constantes.CAMPOS_SUNAT.TIPO_IDENTIFICACION:
                            Hash.TipoDocumentoReceptor = valorCampoSUNAT;
                            this.CDP.CodDocReceptor = valorCampoSUNAT;
                            perception.ReceiverParty.PartyIdentification[0].ID.schemeID = valorCampoSUNAT;
                            break;
                        case Constantes.CAMPOS_SUNAT.NOMBRE:
                            if (US.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                continue;
                            }
                            perception.ReceiverParty.PartyLegalEntity = new PartyLegalEntityType[1];
                            perception.ReceiverParty.PartyLegalEntity[0] = new PartyLegalEntityType();
                            perception.ReceiverParty.PartyLegalEntity[0].RegistrationName = new RegistrationNameType();
                            perception.ReceiverParty.PartyLegalEntity[0].RegistrationName.Value = valorCampoSUNAT;
                            break;
                        case Constantes.CAMPOS_SUNAT.NOMBRE_COMERCIAL:
                            if (US.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                continue;
                            }
                            perception.ReceiverParty.PartyName = new PartyNameType[1];
                            perception.ReceiverParty.PartyName[0] = new PartyNameType();
                            perception.ReceiverParty.PartyName[0].Name = new NameType1();
                            perception.ReceiverParty.PartyName[0].Name.Value = valorCampoSUNAT;
                            break;
                        case Constantes.CAMPOS_SUNAT.CODIGO_UBICACION:
                            if (US.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                continue;
                            }
                            // Same shared-address rule as for the issuer: the first non-empty
                            // address field creates PostalAddress, later ones fill their own
                            // sub-nodes.
                            if(perception.ReceiverParty.PostalAddress==null)
                                perception.ReceiverParty.PostalAddress = new AddressType();
                            perception.ReceiverParty.PostalAddress.ID = new IDType();
                            perception.ReceiverParty.PostalAddress.ID.Value = valorCampoSUNAT;
                            break;
                        case Constantes.CAMPOS_SUNAT.DIRECCION:
                            if (US.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                continue;
                            }
                            if (perception.ReceiverParty.PostalAddress == null)
                                perception.ReceiverParty.PostalAddress = new AddressType();
                            perception.ReceiverParty.PostalAddress.StreetName = new StreetNameType();
                            perception.ReceiverParty.PostalAddress.StreetName.Value = valorCampoSUNAT;
                            break;
                        case Constantes.CAMPOS_SUNAT.URBANIZACION:
                            if (US.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                continue;
                            }
                            if (perception.ReceiverParty.PostalAddress == null)
                                perception.ReceiverParty.PostalAddress = new AddressType();
                            perception.ReceiverParty.PostalAddress.CitySubdivisionName = new CitySubdivisionNameType();
                            perception.ReceiverParty.PostalAddress.CitySubdivisionName.Value = valorCampoSUNAT;
                            break;
                        case Constantes.CAMPOS_SUNAT.PROVINCIA:
                            if (US.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                continue;
                            }
                            if (perception.ReceiverParty.PostalAddress == null)
                                perception.ReceiverParty.PostalAddress = new AddressType();
                            perception.ReceiverParty.PostalAddress.CityName = new CityNameType();
                            perception.ReceiverParty.PostalAddress.CityName.Value = valorCampoSUNAT;
                            break;
                        case Constantes.CAMPOS_SUNAT.DEPARTAMENTO:
                            if (US.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                continue;
                            }
                            if (perception.ReceiverParty.PostalAddress == null)
                                perception.ReceiverParty.PostalAddress = new AddressType();
                            perception.ReceiverParty.PostalAddress.CountrySubentity = new CountrySubentityType
                            {
                                Value = valorCampoSUNAT
                            };
                            break;
                        case Constantes.CAMPOS_SUNAT.DISTRITO:
                            if (US.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                continue;
                            }
                            if (perception.ReceiverParty.PostalAddress == null)
                                perception.ReceiverParty.PostalAddress = new AddressType();
                            perception.ReceiverParty.PostalAddress.District = new DistrictType
                            {
                                Value = valorCampoSUNAT
                            };
                            break;
                        case Constantes.CAMPOS_SUNAT.CODIGO_POSTAL:
                            if (US.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                continue;
                            }
                            if (perception.ReceiverParty.PostalAddress == null)
                                perception.ReceiverParty.PostalAddress = new AddressType();
                            perception.ReceiverParty.PostalAddress.Country = new CountryType();
                            perception.ReceiverParty.PostalAddress.Country.IdentificationCode = new IdentificationCodeType();
                            perception.ReceiverParty.PostalAddress.Country.IdentificationCode.Value = valorCampoSUNAT;
                            break;
                        case Constantes.CAMPOS_SUNAT.CORREO_ELECTRONICO:
                            if (US.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                continue;
                            }

                            // Contact is created afresh for the e-mail, so a repeated e-mail field
                            // replaces the earlier Contact.
                            perception.ReceiverParty.Contact = new ContactType();
                            perception.ReceiverParty.Contact.ElectronicMail = new ElectronicMailType
                            {
                                Value = valorCampoSUNAT
                            };
                            break;
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Error en la asignacion en la seccion INFORMACION DEL CLIENTE: " + ex);
                } 
            }
        }

        /// <summary>
        /// Builds one note extension per record of the NOTA_ADICIONAL section. The same
        /// AdditionalInformationType1 object is refilled for each record position and passed to
        /// UBLCreateAdditionalInformation before the next position refills it. After each append
        /// the whole list is copied into UBLExtensions, which is also how the second HEADER block
        /// appended earlier reaches the document. With zero records nothing is appended and
        /// UBLExtensions stays as it was.
        /// </summary>
        private void FillMainXmlNodesAddtionalInformationNot(PerceptionType perception, Constantes.SECCIONES_SUNAT section)
        {
            AdditionalInformationType1 additionalInformation= new AdditionalInformationType1();
            FiltrarListas(section.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            //Fill Addtional Information
            int cantRegistros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);
            // Example: on a fresh instance the list already holds three blocks, so two note
            // records leave UBLExtensions with five entries.
            for (int pos = 0; pos < cantRegistros; pos++)
            {

                // Relies on the mapeosSeccion and camposSUNATSeccion set by FiltrarListas above;
                // any filtering between these calls would change which fields are read.
                FillAddInfoForGarrerenUblExtensionNOTA(additionalInformation, section, cantRegistros, pos);
                UBLExtensionType oUBLExtensionType = new UBLExtensionType();
                oUBLExtensionType.ExtensionContent = UBLCreateAdditionalInformation(additionalInformation);
                ublExtensionsList.Add(oUBLExtensionType);
                perception.UBLExtensions = ublExtensionsList.ToArray();
            }
        }
        
        // Nota devengado 
        protected void FillAddInfoForGarrerenUblExtensionNOTA(AdditionalInformationType1 additionalDocumentInformation, Constantes.SECCIONES_SUNAT seccion, int cantRegistros, int pos)
        {
            // Fills the single property of additionalDocumentInformation from record position pos
            // of the section the caller filtered. A field with an empty value list is skipped, and
            // one with errors is recorded without being stored. The property array is recreated on
            // each call, so nothing from a previous position carries over.
            try
            {
                additionalDocumentInformation.AdditionalProperty = new AdditionalPropertyType[1];
                additionalDocumentInformation.AdditionalProperty[0] = new AdditionalPropertyType();
                foreach (var campoSUNAT in camposSUNATSeccion)
                {
                    var errores = new CampoSUNATErrores();
                    // GetValoresCampoSUNAT returns a list of values per field; pos must lie within
                    // that list, otherwise the index throws and the catch below wraps it.
                    var valorCampoSUNAT = this.GetValoresCampoSUNAT(cantRegistros, mapeosSeccion, campoSUNAT, ref errores);

                    // The empty-list check comes first, so a field with no values is skipped even
                    // if errores holds entries for it.
                    if (valorCampoSUNAT.Count == 0)
                    {
                        continue;
                    }
                    else if (errores.Count != 0)
                    {
                        this.Errores.AddRange(errores);
                    }
                    else
                    {
                        //just 1 record asuming it would have the same information in all the record

                        for (int i = 0; i < cantRegistros; i++)
                        {
                            // Every pass reads the same index pos, so the repeated assignments
                            // leave the value of record pos. CODIGO_NOTA and CODIGO_NOTA_ADICIONAL
                            // both land in the ID, VALOR_NOTA_ADICIONAL and IMPORTE_TOTAL_LETRAS
                            // both in Value; when both fields of a pair have values, the one later
                            // in field order wins.
                            var fieldValue = valorCampoSUNAT[pos];
                            switch (campoSUNAT.Campo)
                            {
                                case Constantes.CAMPOS_SUNAT.CODIGO_NOTA:
                                case Constantes.CAMPOS_SUNAT.CODIGO_NOTA_ADICIONAL:
                                    additionalDocumentInformation.AdditionalProperty[0].ID = new IDType();
                                    additionalDocumentInformation.AdditionalProperty[0].ID.Value = fieldValue;
                                    break;
                                case Constantes.CAMPOS_SUNAT.VALOR_NOTA_ADICIONAL:
                                case Constantes.CAMPOS_SUNAT.IMPORTE_TOTAL_LETRAS:
                                    additionalDocumentInformation.AdditionalProperty[0].Value = new ValueType();
                                    additionalDocumentInformation.AdditionalProperty[0].Value.Value = fieldValue;
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                throw new Exception("Error en la asignacion en la seccion UBL-Extension  PERCEPCION (CODIGO-NOTA, IMPORTE-TOTAL-LETRAS,VALOR_NOTA_ADICIONAL): " + ex);
            }
        }

        /// <summary>
        /// Sets the exceptional-issue indicator from INFORMACION_ADICIONAL.
        /// </summary>
        private void FillMainXmlNodesInformationAdditional(PerceptionType perception, Constantes.SECCIONES_SUNAT seccion)
        {
           
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            // The indicator node is created before any field is read, so the document carries it
            // without a value when the field is empty, missing or has errors.
            perception.ExceptionalIndicator = new TextType();

            foreach (var campoSUNAT in camposSUNATSeccion)
            {
                try
                {
                    var errores = new CampoSUNATErrores();
                    var valorCampoSUNAT = this.GetValorCampoSUNAT(campoSUNAT, ref errores);

                    if (errores.Count != 0)
                    {


                        this.Errores.AddRange(errores);

                        continue;
                    }

                    switch (campoSUNAT.Campo)
                    {
                        case Constantes.CAMPOS_SUNAT.INDICADOR_EMISION_EXCEPCIONAL:

                            if (!string.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                perception.ExceptionalIndicator.Value = valorCampoSUNAT;
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Error en la asignacion en la seccion PERCEPCION SUNATExceptionalIndicator: " + ex);
                }
            }
        }
        /// <summary>
        /// Fills the totals, perception regime, percent, note and rounding amount from
        /// PERCEPCION_COMPROBANTE. Each currency field with a non-empty value sets PEN, whatever
        /// code it contains; the code itself is not read.
        /// </summary>
        private void FillMainXmlNodesPercepcionComprobante(PerceptionType perception, Constantes.SECCIONES_SUNAT seccion)
        {
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            // Both total nodes exist before any field is read, so their amount and currency fields
            // can arrive in any order; the rounding amount below is different.
            perception.SUNATTotalCashed= new AmountType1();
            perception.TotalInvoiceAmount = new TotalInvoiceAmountType();
            foreach (var campoSUNAT in camposSUNATSeccion)
            {
                try
                {
                    var errores = new CampoSUNATErrores();
                    var valorCampoSUNAT = this.GetValorCampoSUNAT(campoSUNAT, ref errores);

                    if (errores.Count != 0)
                    {


                        this.Errores.AddRange(errores);

                        continue;
                    }

                    switch (campoSUNAT.Campo)
                    {
                        case Constantes.CAMPOS_SUNAT.REGIMEN_PERCEPCION:
                            
                            if (!string.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                
                                perception.SUNATPerceptionSystemCode= new IDType();
                                perception.SUNATPerceptionSystemCode.Value = valorCampoSUNAT;
                            }
                            break;
                        case Constantes.CAMPOS_SUNAT.TASA_PERCEPCION:

                            if (!string.IsNullOrEmpty(valorCampoSUNAT))
                            {

                                perception.SUNATPerceptionPercent = new PercentType();
                                perception.SUNATPerceptionPercent.Value = US.ToDecimal(valorCampoSUNAT);
                            }
                            break;
                        case Constantes.CAMPOS_SUNAT.IMPORTE_TOTAL_PERCIBIDO:
                            // Unlike the IsNullOrEmpty tests, this calls Equals on the value, so a
                            // null value throws and the catch wraps it. The amount from
                            // IMPORTE_TOTAL_PERCIBIDO is stored in TotalInvoiceAmount.
                            if (!valorCampoSUNAT.Equals(string.Empty))
                            {
                                perception.TotalInvoiceAmount.Value = US.ToDecimal(valorCampoSUNAT);
                            }
                            break;
                        case Constantes.CAMPOS_SUNAT.MONEDA_IMPORTE_TOTAL:

                            if (!US.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                
                                perception.TotalInvoiceAmount.currencyID = CurrencyCodeContentType.PEN;
                            }
                            break;
                        case Constantes.CAMPOS_SUNAT.IMPORTE_TOTAL_COBRADO:

                            if (!US.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                
                                perception.SUNATTotalCashed.Value = US.ToDecimal(valorCampoSUNAT);
                            }
                            break;
                        case Constantes.CAMPOS_SUNAT.MONEDA_IMPORTE_COBRADO:

                            if (!US.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                
                                perception.SUNATTotalCashed.currencyID = CurrencyCodeContentType.PEN;
                            }
                            break;
                        case Constantes.CAMPOS_SUNAT.OBSERVACIONES:

                            if (!US.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                perception.Note = new NoteType();
                                perception.Note.Value = valorCampoSUNAT;
                            }
                            break;

                        case Constantes.CAMPOS_SUNAT.MONTO_REDONDEO_IMPORTE_TOTAL:

                            if (!US.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                
                                // PayableRoundingAmount is created only here, so
                                // TIPO_MONEDA_MONTO_REDONDEO sets a currency only when it comes
                                // after this field in the section's field order.
                                if (perception.PayableRoundingAmount == null)
                                    perception.PayableRoundingAmount = new PayableRoundingAmountType();
                                perception.PayableRoundingAmount.Value = US.ToDecimal(valorCampoSUNAT);
                            }
                            break;

                        case Constantes.CAMPOS_SUNAT.TIPO_MONEDA_MONTO_REDONDEO:

                            if (!US.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                
                                // Without a rounding amount from MONTO_REDONDEO_IMPORTE_TOTAL no
                                // currency is set.
                                if (perception.PayableRoundingAmount != null)
                                    perception.PayableRoundingAmount.currencyID = CurrencyCodeContentType.PEN;
                            }
                            break;
                        
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Error en la asignacion en la seccion PERCEPCION COMPROBANTE: " + ex);
                }
            }
        }
        /// <summary>
        /// Writes one CRE field into the related-document node by field name; the ID, IssueDate and
        /// TotalInvoiceAmount nodes must already exist, which the caller ensures. Empty values are
        /// ignored.
        /// </summary>
        private void FillMainXmlNodesComprobanteRelacionado(string campoSUNAT, string valor, SUNATPerceptionDocumentReferenceType cre)
        {
            try
            {
                switch (campoSUNAT)
                {
                    case Constantes.CAMPOS_SUNAT.TIPO_DOCUMENTO:
                        if (!string.IsNullOrEmpty(valor))
                        {
                            // Hash.TipoComprobante and CDP.IdTipoComprobante are overwritten for
                            // each related document, so after several CRE subrecords they hold the
                            // last document's type.
                            Hash.TipoComprobante = valor;
                            this.CDP.IdTipoComprobante = valor;
                            cre.ID.schemeID = valor;
                        }
                        break;
                    case Constantes.CAMPOS_SUNAT.NUMERO_DOCUMENTO:
                        if (!string.IsNullOrEmpty(valor))
                        {
                            cre.ID.Value = valor;
                        }
                        break;
                    case Constantes.CAMPOS_SUNAT.FECHA_EMISION:
                        // Equals on a null value throws here, where the other cases accept null; a
                        // non-empty date is parsed with the current culture.
                        if (!valor.Equals(string.Empty))
                        {
                            cre.IssueDate.Value = Convert.ToDateTime(valor);
                        }
                        break;
                    
                   case Constantes.CAMPOS_SUNAT.IMPORTE_TOTAL:

                        if (!string.IsNullOrEmpty(valor))
                        {
                            cre.TotalInvoiceAmount.Value = US.ToDecimal(valor);
                        }
                        break;
                    case Constantes.CAMPOS_SUNAT.CODIGO_MONEDA:
                        if (!string.IsNullOrEmpty(valor))
                        {
                            // Enum.Parse without ignoreCase needs the exact member name or a
                            // numeric value; other text throws ArgumentException, which the catch
                            // wraps. Unlike the perception and total currencies, this one takes
                            // its code from the data.
                            cre.TotalInvoiceAmount.currencyID = (CurrencyCodeContentType)Enum.Parse(typeof(CurrencyCodeContentType), valor);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error en la asignacion en la seccion DATOS DEL COMPROBANTE RELACIONADO: " + ex);
            }
        }

        /// <summary>
        /// Writes one DCO field into the payment node of the related document: date, number, amount
        /// and currency. The payment sub-nodes are created by the caller; empty values are ignored,
        /// and with several DCO subrecords later values overwrite earlier ones.
        /// </summary>
        private void FillMainXmlNodesCobro(string campoSUNAT, string valor, SUNATPerceptionDocumentReferenceType cpe)
        {
            try
            {
                switch (campoSUNAT)
                {
                    
                    case Constantes.CAMPOS_SUNAT.FECHA_COBRO:
                        if (!string.IsNullOrEmpty(valor))
                        {
                            cpe.Payment.PaidDate.Value = Convert.ToDateTime(valor);
                        }
                        break;
                    case Constantes.CAMPOS_SUNAT.NUMERO_COBRO:
                        if (!string.IsNullOrEmpty(valor))
                        {
                            cpe.Payment.ID.Value = valor;
                        }
                        break;
                    case Constantes.CAMPOS_SUNAT.IMPORTE_COBRO:
                        if (!valor.Equals(string.Empty))
                        {
                            cpe.Payment.PaidAmount.Value = US.ToDecimal(valor);
                        }
                        break;
                    case Constantes.CAMPOS_SUNAT.CODIGO_MONEDA:
                        if (!US.IsNullOrEmpty(valor))
                        {
                            // The payment currency is parsed from the value with the same
                            // exact-name rule as the related document's currency.
                            cpe.Payment.PaidAmount.currencyID = (CurrencyCodeContentType)Enum.Parse(typeof(CurrencyCodeContentType), valor);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error en la asignacion en la seccion DATOS DEL COBRO: " + ex);
            }
        }

        /// <summary>
        /// Writes one DPE field into the perception information: perceived amount, perception date
        /// and net total cashed, plus their currencies, which are set to PEN whenever the value is
        /// non-empty.
        /// </summary>
        private void FillMainXmlNodesDatosPercepcion(string campoSUNAT, string valor, SUNATPerceptionDocumentReferenceType cpe)
        {
            try
            {
                switch (campoSUNAT)
                {
                    
                    case Constantes.CAMPOS_SUNAT.IMPORTE_PERCIBIDO:
                        if (!string.IsNullOrEmpty(valor))
                        {
                            cpe.SUNATPerceptionInformation.SUNATPerceptionAmount.Value = US.ToDecimal(valor);
                        }
                        break;
                    case Constantes.CAMPOS_SUNAT.CODIGO_MONEDA_PERCIBIDO:
                        if (!string.IsNullOrEmpty(valor))
                        {
                            cpe.SUNATPerceptionInformation.SUNATPerceptionAmount.currencyID = CurrencyCodeContentType.PEN;
                        }
                        break;
                    case Constantes.CAMPOS_SUNAT.FECHA_PERCEPCION:
                        if (!valor.Equals(string.Empty))
                        {
                            cpe.SUNATPerceptionInformation.SUNATPerceptionDate.Value = Convert.ToDateTime(valor);
                        }
                        break;
                    case Constantes.CAMPOS_SUNAT.IMPORTE_TOTAL:
                        if (!US.IsNullOrEmpty(valor))
                        {
                            // The net total also feeds Hash.Total, formatted with two decimals and
                            // a period separator: 1234.5 becomes "1234.50". Each related document
                            // overwrites it, so Hash.Total and CDP.Total end up with the last
                            // document's net total, not a sum.
                            this.Hash.Total = US.ToDecimal(valor).ToString("F02", new System.Globalization.CultureInfo("en-us"));
                            // The chained assignment stores the parsed value in both the node and
                            // CDP.Total; the following statement stores the same value in the node
                            // again.
                            this.CDP.Total = cpe.SUNATPerceptionInformation.SUNATNetTotalCashed.Value = US.ToDecimal(valor);
                            cpe.SUNATPerceptionInformation.SUNATNetTotalCashed.Value = US.ToDecimal(valor);
                        }
                        break;
                    case Constantes.CAMPOS_SUNAT.CODIGO_MONEDA_TOTAL:
                        if (!US.IsNullOrEmpty(valor))
                        {
                            cpe.SUNATPerceptionInformation.SUNATNetTotalCashed.currencyID = CurrencyCodeContentType.PEN;
                        }
                        break;
                   
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error en la asignacion en la seccion DATOS PERCEPCION: " + ex);
            }
        }

        /// <summary>
        /// Writes one TCA field into ExchangeRate, which the caller creates before the first call:
        /// source and target currency codes as text, the rate as a decimal and the date parsed with
        /// the current culture. Each field replaces its own sub-node.
        /// </summary>
        private void FillMainXmlNodesTipoCambio(string campoSUNAT, string valor, SUNATPerceptionDocumentReferenceType cpe)
        {
            try
            {
                switch (campoSUNAT)
                {
                    case Constantes.CAMPOS_SUNAT.CODIGO_MONEDA:
                        if (!string.IsNullOrEmpty(valor))
                        {
                            cpe.SUNATPerceptionInformation.ExchangeRate.SourceCurrencyCode = new SourceCurrencyCodeType();
                            cpe.SUNATPerceptionInformation.ExchangeRate.SourceCurrencyCode.Value = valor;
                        }
                        break;
                    case Constantes.CAMPOS_SUNAT.CODIGO_MONEDA_OBJETIVO:
                        if (!string.IsNullOrEmpty(valor))
                        {
                            cpe.SUNATPerceptionInformation.ExchangeRate.TargetCurrencyCode = new TargetCurrencyCodeType();
                            cpe.SUNATPerceptionInformation.ExchangeRate.TargetCurrencyCode.Value = valor;
                        }
                        break;
                    case Constantes.CAMPOS_SUNAT.VALOR_CAMBIO:
                        if (!valor.Equals(string.Empty))
                        {
                            cpe.SUNATPerceptionInformation.ExchangeRate.CalculationRate = new CalculationRateType();
                            cpe.SUNATPerceptionInformation.ExchangeRate.CalculationRate.Value = US.ToDecimal(valor);
                        }
                        break;
                    case Constantes.CAMPOS_SUNAT.FECHA_CAMBIO:
                        if (!valor.Equals(string.Empty))
                        {
                            cpe.SUNATPerceptionInformation.ExchangeRate.Date = new DateType();
                            cpe.SUNATPerceptionInformation.ExchangeRate.Date.Value = Convert.ToDateTime(valor);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error en la asignacion en la seccion TIPO DE CAMBIO: " + ex);
            }
        }

        /// <summary>
        /// Appends one additional-information extension built from the HEADER section.
        /// GetXMLPerception calls this twice, so two such blocks are appended per build.
        /// </summary>
        private void FillMainXmlNodesAddtionalInformation(PerceptionType perception, Constantes.SECCIONES_SUNAT section)
        {


            AdditionalInformationType1 additionalInformation = new AdditionalInformationType1();

            FillAddInfoForGarrerenUblExtension(additionalInformation, Constantes.SECCIONES_SUNAT.HEADER);

            UBLExtensionType oUBLExtensionType = new UBLExtensionType();
            oUBLExtensionType.ExtensionContent = UBLCreateAdditionalInformation(additionalInformation);
            ublExtensionsList.Add(oUBLExtensionType);

        }

        /// <summary>
        /// Fills the single property from the section named by seccion: CODIGO_NOTA or
        /// CODIGO_NOTA_ADICIONAL into the ID, VALOR_NOTA_ADICIONAL into Value. As in the note
        /// variant, empty value lists are skipped before errors are checked, and errors are
        /// recorded without storing the value.
        /// </summary>
        protected void FillAddInfoForGarrerenUblExtension(AdditionalInformationType1 additionalDocumentInformation, Constantes.SECCIONES_SUNAT seccion)
        {
            try
            {

                // This replaces the shared mapeosSeccion and camposSUNATSeccion, so whatever
                // section was filtered before this call is no longer current afterwards.
                FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
                var cantRegistros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);
                additionalDocumentInformation.AdditionalProperty = new AdditionalPropertyType[1];
                additionalDocumentInformation.AdditionalProperty[0] = new AdditionalPropertyType();


                foreach (var campoSUNAT in camposSUNATSeccion)
                {

                    var errores = new CampoSUNATErrores();
                    var valorCampoSUNAT = this.GetValoresCampoSUNAT(cantRegistros, mapeosSeccion, campoSUNAT, ref errores);

                    if (valorCampoSUNAT.Count == 0)
                    {

                        continue;
                    }
                    else if (errores.Count != 0)
                    {
                        this.Errores.AddRange(errores);
                    }
                    else
                    {
                        for (int i = 0; i < cantRegistros; i++)
                        {
                            // When a field has fewer values than there are records, every pass
                            // uses the first value; otherwise pass i uses value i. Each pass
                            // overwrites the same property, so the last pass decides: with three
                            // records and values A, B, C the property ends as C, and with the
                            // single value A it ends as A.
                            var fieldValue = valorCampoSUNAT[valorCampoSUNAT.Count < cantRegistros ? 0 : i];
                            switch (campoSUNAT.Campo)
                            {
                                case Constantes.CAMPOS_SUNAT.CODIGO_NOTA:
                                case Constantes.CAMPOS_SUNAT.CODIGO_NOTA_ADICIONAL:
                                    additionalDocumentInformation.AdditionalProperty[0].ID = new IDType();
                                    
                                    additionalDocumentInformation.AdditionalProperty[0].ID.Value = fieldValue;
                                   
                                    break;
                                case Constantes.CAMPOS_SUNAT.VALOR_NOTA_ADICIONAL:

                                    additionalDocumentInformation.AdditionalProperty[0].Value= new ValueType();
                                    additionalDocumentInformation.AdditionalProperty[0].Value.Value = fieldValue;
                                    break;

                            }

                        }

                    }
                }
            }
            catch (Exception ex)
            {

                throw new Exception("Error en la asignacion en la seccion UBL-Extension  PERCEPCION (CODIGO-NOTA, IMPORTE-TOTAL-LETRAS): " + ex);
            }
        }
    }
}
