/*
 * Builds a UBL perception document from one parsed ERP file and then validates the input for each
 * related document. Each SUNAT field of the perception schema is mapped onto its matching XML
 * node. GetXMLSUNAT stores the file and its mappings in inherited state and gets the document from
 * GetXMLPerception. It then derives the sections to validate from the related-document references,
 * runs validation and copies the collected errors to the caller. GetXMLPerception fills, in order,
 * the header extensions, issuer, customer, common header fields, perception totals and one
 * reference per related-document record. Most section methods first call FiltrarListas, which
 * overwrites the inherited mapeosSeccion and camposSUNATSeccion shared by all of them, while field
 * lookup errors are added to Errores rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Serialization;
using Common.Support;
using UBL20;
using Common.Entities.UBL;
using System.Globalization;
using Common.Entities.Parser;
using Common.Entities.Esquema;

namespace Common.Entities.UBL
{
    /// <summary>
    /// Per-document state lives in inherited members (FileData, Mapeos, Errores, Hash, CDP) and in
    /// the extension list below. That list is never cleared, so a second GetXMLSUNAT call on the
    /// same instance would start with the entries left by the first call.
    /// </summary>
    public class Perception : CDPSUNAT
    {        
        /// <summary>
        /// Collects extension entries in the order the header methods append them.
        /// FillMainXmlNodesEncabezado adds index 0 and FillMainXmlNodesAddtionalInformation adds
        /// index 1, before GetXMLPerception copies the list into perception.UBLExtensions.
        /// </summary>
        private List<UBLExtensionType> ublExtensionsList = new List<UBLExtensionType>();
        /// <summary>
        /// Default section list, holding one entry for each of the four per-reference sections.
        /// GetXMLSUNAT replaces it only when the built document yields at least one section name.
        /// </summary>
        private string[] seccionesaValidar = new string[] { Constantes.SECCIONES_SUNAT.COMPROBANTE_RELACIONADO_ITEM.ToString(), Constantes.SECCIONES_SUNAT.COBRO.ToString(), Constantes.SECCIONES_SUNAT.PERCEPCION.ToString(), Constantes.SECCIONES_SUNAT.TIPO_CAMBIO.ToString() };
        /// <summary>
        /// Loads the field schema for the perception document into the inherited Campos. Every
        /// later FiltrarListas call selects its section's fields from that schema, so the
        /// constructor must run before any fill method.
        /// </summary>
        public Perception()
        {
            SvcCampoSUNAT svc = new SvcCampoSUNAT();
            Campos = svc.GetEsquema(Constantes.ESQUEMAS.COMPROBANTE_PERCEPCION);
        }
        /// <summary>
        /// Entry point. It sets FileData and Mapeos before building anything, because every field
        /// lookup made while building reads them. The document is built, the validation section
        /// list is derived from its references, validation runs, and every error gathered so far is
        /// appended to the caller's errores. The document is returned whether or not errors were
        /// found, so callers must inspect errores themselves.
        /// </summary>
        public PerceptionType GetXMLSUNAT(ERPFile fileData, ref CampoSUNATErrores errores)
        {
            FileData = fileData;
            // The file's own map supplies the mappings, so two files with different maps resolve
            // the same SUNAT field to different ERP positions.
            Mapeos = fileData.Mapa.Mapeos;

            // Receives three or four section names per related-document reference. Names repeat,
            // one group for each reference, so validation can walk the references in order.
            List<string> lista = new List<string>();
            PerceptionType perception = GetXMLPerception();

            // Example with two references, where only the first has an exchange rate: lista
            // becomes item, cobro, percepcion, tipo cambio, item, cobro, percepcion, for seven
            // names in all. With no references the loop adds nothing.
            for(int i= 0; i < perception.SUNATPerceptionDocumentReference.Length; i++)
            {
                lista.Add(Constantes.SECCIONES_SUNAT.COMPROBANTE_RELACIONADO_ITEM.ToString());
                lista.Add(Constantes.SECCIONES_SUNAT.COBRO.ToString());
                lista.Add(Constantes.SECCIONES_SUNAT.PERCEPCION.ToString());

                // ExchangeRate is non-null only when FillRegistrosItemsComprobanteRelacionado met
                // a TCA subrecord with a non-empty ERP line. Exchange-rate validation is therefore
                // requested exactly for those references.
                if(perception.SUNATPerceptionDocumentReference[i].SUNATPerceptionInformation.ExchangeRate != null)
                {
                    lista.Add(Constantes.SECCIONES_SUNAT.TIPO_CAMBIO.ToString());
                }
            }

            
            // The array is resized to the number of names, and each name is written into its own
            // slot. With no names the default array stays as it is.
            int cont = 0;
            foreach (string el in lista)
            {
                if (cont == 0) Array.Resize(ref seccionesaValidar, lista.Count);
                seccionesaValidar[cont] = el;
                cont++;
            }

                  
            // Validation uses the section list prepared above. Its errors join, in the inherited
            // Errores, the ones the fill methods already recorded while building.
            ValidarDatosDeEntradaPorComprobante(seccionesaValidar);
            // Errores holds both build-time and validation errors at this point, so the caller
            // receives all of them in one list.
            errores.AddRange(Errores);
            
            return perception;
        }

        #region Metodos

        /// <summary>
        /// Assembles the whole document. The order matters in two places. The two header methods
        /// must fill ublExtensionsList before it is copied into UBLExtensions. The issuer section
        /// must run before the signature is built, because the signature reads the issuer's
        /// identification and legal name.
        /// </summary>
        private PerceptionType GetXMLPerception()
        {
            PerceptionType perception = new PerceptionType();
            // Both parties get their identification slot and ID object before any field is read.
            // This lets the issuer and customer methods assign ID.Value and schemeID directly, and
            // gives the signature step a non-null ID even when no identification field is mapped.
            perception.AgentParty = new PartyType();
            perception.ReceiverParty = new PartyType();
            // This single-entry array is temporary, because it is replaced by the list copy a few
            // lines below.
            perception.UBLExtensions = new UBLExtensionType[1];
            perception.UBLExtensions[0] = new UBLExtensionType();

            perception.AgentParty.PartyIdentification = new PartyIdentificationType[1];
            perception.ReceiverParty.PartyIdentification = new PartyIdentificationType[1];
            perception.AgentParty.PartyIdentification[0] = new PartyIdentificationType();
            perception.ReceiverParty.PartyIdentification[0] = new PartyIdentificationType();
            perception.AgentParty.PartyIdentification[0].ID = new IDType();
            perception.ReceiverParty.PartyIdentification[0].ID = new IDType();

            // Appends the first extension entry, built from the header fields such as cancel flag,
            // resolution number, template, copies and printer.
            FillMainXmlNodesEncabezado(perception, Constantes.SECCIONES_SUNAT.HEADER);
            // Appends the second extension entry, built from the note code and value fields of the
            // header section.
            FillMainXmlNodesAddtionalInformation(perception, Constantes.SECCIONES_SUNAT.HEADER);
            // After this copy UBLExtensions has two entries, in the order the two calls above
            // added them.
            perception.UBLExtensions = ublExtensionsList.ToArray();

            // Each of these four calls filters its own section first, overwriting the shared
            // section lists. None of them reads what another one left there.
            FillMainXmlNodesInformacionEmisor(perception, Constantes.SECCIONES_SUNAT.INFORMACION_EMISOR);
            FillMainXmlNodesInformacionCliente(perception, Constantes.SECCIONES_SUNAT.INFORMACION_CLIENTE);
            FillMainXmlNodesComunes(perception, Constantes.SECCIONES_SUNAT.HEADER);
            FillMainXmlNodesPercepcionComprobante(perception, Constantes.SECCIONES_SUNAT.PERCEPCION_COMPROBANTE);
            
            List<AdditionalPropertyType> notes = new List<AdditionalPropertyType>();
            // Collects header and note data that is serialized into the first extension entry
            // below.
            AdditionalDocumentInformation adi = new AdditionalDocumentInformation();
            // Garreren Agrega datos en la UBLExtension
            base.FillAddInfoForGarrerenUblExtension(adi, Constantes.SECCIONES_SUNAT.HEADER);
            FillNotesForGarrerenUblExtension(adi, Constantes.SECCIONES_SUNAT.NOTA_ADICIONAL);

            // Takes the entry added by FillMainXmlNodesEncabezado. Its content is replaced by the
            // serialized adi, while the second entry keeps the additional-information content.
            UBLExtensionType uBLExtensions = perception.UBLExtensions[0];
            // Genera el UBLExtension de Garreren
            uBLExtensions.ExtensionContent = UBLCreateAdditionalInformationGarreren(adi);

            List<SUNATPerceptionDocumentReferenceType> spdrtList = new List<SUNATPerceptionDocumentReferenceType>();

            // Sobreescribimos el UBlExtension con los datos de Garreren
            perception.UBLExtensions[0] = uBLExtensions;

            // Related documents are built last. Their exchange-rate checks call FiltrarListas for
            // the exchange-rate section, and nothing after this point reads the shared section
            // lists.
            spdrtList.AddRange(FillRegistrosItemsComprobanteRelacionado(perception));
            perception.SUNATPerceptionDocumentReference = spdrtList.ToArray();

            // The signature uses the issuer's RUC and legal name. PartyLegalEntity comes from the
            // NOMBRE field; without it the name stays empty.
            perception.Signature = GetSignature(
                                perception.AgentParty.PartyIdentification[0].ID.Value,
                                perception.AgentParty.PartyLegalEntity == null ? null : perception.AgentParty.PartyLegalEntity[0].RegistrationName.Value);

            return perception;
        }

        /// <summary>
        /// Builds one document reference for each CRE subrecord of the first ERP record. The CRE
        /// fields fill the reference's ID, date and total. Its DCO children fill the payment, DPE
        /// children fill the perception amounts and TCA children fill the exchange rate. Before
        /// each reference is built, the exchange-rate fields are checked for that record's index.
        /// Any exception is rethrown with the related-document section message.
        /// </summary>
        private List<SUNATPerceptionDocumentReferenceType> FillRegistrosItemsComprobanteRelacionado(PerceptionType perception)
        {
            try
            {
                // Zero-based index of the current CRE record. It is passed to the exchange-rate
                // lookup so that each reference is checked against its own rows.
                int cont = 0;
                List<SUNATPerceptionDocumentReferenceType> spdrtlist = new List<SUNATPerceptionDocumentReferenceType>();
                // Only Registros[0] is searched. An empty Registros makes this throw inside the
                // try, and the catch reports it as a related-document error.
                IEnumerable<ERPRecord> registrosCRE = FileData.Registros[0].Subregistros.Where(h => h.Esquema.Prefijo == "CRE");

                foreach (ERPRecord registroCRE in registrosCRE)
                {
                        // Validaciones
                        Constantes.SECCIONES_SUNAT seccionSUNAT = Constantes.SECCIONES_SUNAT.TIPO_CAMBIO;
                        // Loads the exchange-rate section's mappings and fields into the shared
                        // lists for the check that follows. This happens again for every CRE
                        // record.
                        FiltrarListas(seccionSUNAT.ToString(), out mapeosSeccion, out camposSUNATSeccion);

                        foreach (CampoSUNAT campoSUNAT in camposSUNATSeccion)
                        {
                            CampoSUNATErrores errores = new CampoSUNATErrores();
                            string valorCampoSUNAT = GetValorCampoSUNATTipoCambio(campoSUNAT, ref errores, cont);

                            if (errores.Count != 0)
                            {
                                Errores.AddRange(errores);
                                // Stops at the first exchange-rate field that has errors, so each
                                // record contributes the errors of at most one field.
                                break;
                            }
                        }

                    // ID, IssueDate and TotalInvoiceAmount are created before the fields are read,
                    // because the setter methods assign their Value and currencyID without null
                    // checks. They stay in the document even when no matching field exists.
                    SUNATPerceptionDocumentReferenceType spdrt = new SUNATPerceptionDocumentReferenceType();
                    spdrt.ID = new IDType();
                    spdrt.IssueDate = new IssueDateType();
                    spdrt.TotalInvoiceAmount = new TotalInvoiceAmountType();
                    // Every field of the CRE record is offered to the setter by name. Names
                    // without a case there are ignored.
                    foreach (ERPField registroBiblioteca in registroCRE.Campos)
                    {
                        FillMainXmlNodesComprobanteRelacionado(registroBiblioteca.CampoID.Nombre, registroBiblioteca.Valor, spdrt);
                    }

                    // Payment and perception-information objects are also created empty up front,
                    // for the same no-null-check reason. ExchangeRate is left null until a TCA row
                    // with data appears.
                    spdrt.Payment = new PaymentType();
                    spdrt.Payment.ID = new IDType();
                    spdrt.Payment.PaidAmount = new PaidAmountType();
                    spdrt.Payment.PaidDate = new PaidDateType();

                    spdrt.SUNATPerceptionInformation = new SUNATPerceptionInformationType();
                    spdrt.SUNATPerceptionInformation.SUNATPerceptionAmount = new AmountType1();
                    spdrt.SUNATPerceptionInformation.SUNATPerceptionDate = new SUNATPerceptionDateType();
                    spdrt.SUNATPerceptionInformation.SUNATNetTotalCashed = new AmountType1();

                    // Children are dispatched by schema prefix. Prefixes other than DCO, DPE and
                    // TCA are skipped.
                    foreach (ERPRecord subregistro in registroCRE.Subregistros)
                    {
                        foreach (ERPField campoGlosa in subregistro.Campos)
                        {
                            if (subregistro.Esquema.Prefijo.Equals("DCO"))
                            {
                                FillMainXmlNodesCobro(campoGlosa.CampoID.Nombre, campoGlosa.Valor, spdrt);
                            }
                            else if (subregistro.Esquema.Prefijo.Equals("DPE"))
                            {
                                FillMainXmlNodesDatosPercepcion(campoGlosa.CampoID.Nombre, campoGlosa.Valor, spdrt);
                            }
                            else if (subregistro.Esquema.Prefijo.Equals("TCA")) {

                                // A TCA subrecord with an empty ERP line is ignored completely.
                                // ExchangeRate then stays null, and GetXMLSUNAT does not request
                                // exchange-rate validation for this reference.
                                if (!String.IsNullOrEmpty(subregistro.lineaERP))
                                {
                              
                                    // Created once per reference, so every field of that
                                    // reference's TCA rows fills the same ExchangeRate object.
                                    if (spdrt.SUNATPerceptionInformation.ExchangeRate == null)
                                    {
                                        spdrt.SUNATPerceptionInformation.ExchangeRate = new ExchangeRateType();
                                    }
                                    FillMainXmlNodesTipoCambio(campoGlosa.CampoID.Nombre, campoGlosa.Valor, spdrt);

                                }
                                
                            }
                        }
                    
                    }

                    // References are added in CRE record order, which is the order GetXMLSUNAT
                    // later walks when building the section list.
                    spdrtlist.Add(spdrt);
                    cont++;
                }

                return spdrtlist;               
            }
            catch (Exception ex)
            {
                // The original exception's text, including its stack trace, is appended to the new
                // message. It is not kept as an InnerException.
                throw new Exception("Error en la asignacion de items de comprobante relacionado : " + ex);
            }
        }
        #endregion

        #region Metodos para Llenar el Documento

        /// <summary>
        /// Reads the header fields into a notes header and serializes it into one new extension
        /// entry appended to ublExtensionsList. A field whose lookup reports errors is recorded and
        /// skipped, so the remaining header fields are still processed.
        /// </summary>
        private void FillMainXmlNodesEncabezado(PerceptionType perception, Constantes.SECCIONES_SUNAT seccion)
        {
            AdditionalDocumentInformation notes = new AdditionalDocumentInformation();
            notes.Header = new AdditionalDocumentInformationHeader();
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);

            foreach (CampoSUNAT campoSUNAT in camposSUNATSeccion)
            {
                try
                {
                    CampoSUNATErrores errores = new CampoSUNATErrores();
                    string valorCampoSUNAT = GetValorCampoSUNAT(campoSUNAT, ref errores);
                    if (errores.Count != 0)
                    {
                        Errores.AddRange(errores);
                        continue;
                    }
                    // Cancel flag, cancel reason and resolution number are assigned even when
                    // empty. Template, copies and printer are assigned only when a value exists.
                    switch (campoSUNAT.Campo)
                    {
                        case "TIPO_ACCION_COMPROBANTE":
                            notes.Header.isCancel = valorCampoSUNAT;
                            break;
                        case "MOTIVO_BAJA":
                            notes.Header.CancelReason = valorCampoSUNAT;
                            break;
                        case "NUMERO_RESOLUCION":
                            notes.Header.TaxAuthorityResolutionNumber = valorCampoSUNAT;
                            break;
                        case "CODIGO_PLANTILLA":
                            if (!String.IsNullOrEmpty(valorCampoSUNAT)) notes.Header.PDFTemplate = valorCampoSUNAT;
                            break;
                        case "CANTIDAD_COPIAS":
                            if (!String.IsNullOrEmpty(valorCampoSUNAT)) notes.Header.Copies = valorCampoSUNAT;
                            break;
                        case "CODIGO_IMPRESORA":
                            if (!String.IsNullOrEmpty(valorCampoSUNAT)) notes.Header.Printer = valorCampoSUNAT;
                            break;
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Error en la asignacion en la seccion ENCABEZADO: " + ex);
                }
            }
            // The entry is appended whether or not any field was found. GetXMLPerception relies on
            // this entry being at index 0.
            UBLExtensionType uBLExtensions = new UBLExtensionType();
            // Genera el UBLExtension de Garreren
            uBLExtensions.ExtensionContent = UBLCreateAdditionalInformationGarreren(notes);
            ublExtensionsList.Add(uBLExtensions);
        }
        /// <summary>
        /// Fills the document number, UBL and customization versions, and issue date and time. The
        /// number, date and time are also copied into the inherited Hash, and the number parts into
        /// CDP.
        /// </summary>
        private void FillMainXmlNodesComunes(PerceptionType perception, Constantes.SECCIONES_SUNAT comun)
        {
            string campo = null;
            FiltrarListas(comun.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            foreach (CampoSUNAT campoSUNAT in camposSUNATSeccion)
            {
                try
                {
                    CampoSUNATErrores errores = new CampoSUNATErrores();
                    string valorCampoSUNAT = GetValorCampoSUNAT(campoSUNAT, ref errores);
                    if (errores.Count != 0)
                    {
                        Errores.AddRange(errores);
                        continue;
                    }
                    switch (campoSUNAT.Campo)
                    {
                        // The number is split at its first hyphen. For example, "B001-00045" gives
                        // series "B001" and correlative "00045", and "A-B-C" gives series "A" and
                        // correlative "B-C". A value without a hyphen makes Substring throw, which
                        // the catch turns into a new exception.
                        case "NUMERO_DOCUMENTO":
                            if (!String.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                Hash.Numero_serie = valorCampoSUNAT.Substring(0, valorCampoSUNAT.IndexOf('-'));
                                Hash.Numero_correlativo = valorCampoSUNAT.Substring(valorCampoSUNAT.IndexOf('-') + 1);
                                CDP.Serie = Hash.Numero_serie;
                                CDP.Numero = Hash.Numero_correlativo;
                                perception.ID = new IDType();
                                perception.ID.Value = valorCampoSUNAT;
                            }
                            break;
                        case "VERSION_UBL":
                            if (!String.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                perception.UBLVersionID = new UBLVersionIDType
                                {
                                    Value = valorCampoSUNAT,
                                };
                            }
                            break;
                        case "VERSION_ESTRUCTURA_DOCUMENTO":
                            if (!String.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                perception.CustomizationID = new CustomizationIDType
                                {
                                    Value = valorCampoSUNAT,
                                };
                            }
                            break;
                        case "FECHA_EMISION":
                            if (!String.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                // Hash receives the raw text, while the document receives the
                                // parsed date. Convert.ToDateTime parses with the current culture
                                // and throws on text it cannot read.
                                Hash.FechaEmision = valorCampoSUNAT;
                                perception.IssueDate = new IssueDateType();
                                perception.IssueDate.Value = Convert.ToDateTime(valorCampoSUNAT);
                            }
                            break;
                        case "HORA_EMISION":
                            if (!String.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                // The time is kept as text in both places, without any parsing or
                                // format check.
                                Hash.HoraEmision = valorCampoSUNAT;
                                perception.IssueTime = new IssueTimeType
                                {
                                    Value = valorCampoSUNAT
                                };
                            }
                            break;
                        default:
                            break;
                    }
                }
                catch (Exception)
                {
                    throw new Exception(campo);
                }
            }
        }
        /// <summary>
        /// Fills the issuer party and copies the issuer's identification into Hash and CDP. Address
        /// parts are written only when a value exists.
        /// </summary>
        private void FillMainXmlNodesInformacionEmisor(PerceptionType perception, Constantes.SECCIONES_SUNAT seccion)
        {
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            foreach (CampoSUNAT campoSUNAT in camposSUNATSeccion)
            {

                try
                {
                    CampoSUNATErrores errores = new CampoSUNATErrores();
                    string valorCampoSUNAT = GetValorCampoSUNAT(campoSUNAT, ref errores);
                    if (errores.Count != 0)
                    {
                        // When the NOMBRE lookup reports errors, the legal entity is still created
                        // with whatever value came back, before the errors are recorded. Every
                        // other failing field is simply skipped.
                        if (campoSUNAT.Campo == "NOMBRE")
                        {
                            if (perception.AgentParty.PartyLegalEntity == null) perception.AgentParty.PartyLegalEntity = new PartyLegalEntityType[1];
                            perception.AgentParty.PartyLegalEntity[0] = new PartyLegalEntityType();
                            perception.AgentParty.PartyLegalEntity[0].RegistrationName = new RegistrationNameType();
                            (perception.AgentParty.PartyLegalEntity[0].RegistrationName).Value = valorCampoSUNAT;                          
                        }
                        Errores.AddRange(errores);
                        continue;
                    }
                    switch (campoSUNAT.Campo)
                    {
                        case "DOCUMENTO_IDENTIFICACION":
                            // The same identification value goes to Hash, CDP and the document,
                            // without any empty check.
                            Hash.RUCEmisor = valorCampoSUNAT;
                            CDP.RUCemisor = valorCampoSUNAT;
                            perception.AgentParty.PartyIdentification[0].ID.Value = valorCampoSUNAT;
                            break;
                        case "TIPO_IDENTIFICACION":
                            // A fixed scheme ID is written whatever the field holds. The field's
                            // presence in the section is what triggers it.
                            perception.AgentParty.PartyIdentification[0].ID.schemeID = "6";
                            break;
                        case "NOMBRE":
                            // An empty name leaves PartyLegalEntity as it was. The signature step
                            // then passes a null name.
                            if (valorCampoSUNAT.IsNullOrEmpty()) break;
                            perception.AgentParty.PartyLegalEntity = new PartyLegalEntityType[1];
                            perception.AgentParty.PartyLegalEntity[0] = new PartyLegalEntityType();
                            perception.AgentParty.PartyLegalEntity[0].RegistrationName = new RegistrationNameType();
                            (perception.AgentParty.PartyLegalEntity[0].RegistrationName).Value = valorCampoSUNAT;
                            break;
                        case "NOMBRE_COMERCIAL":
                            if (valorCampoSUNAT.IsNullOrEmpty()) break;
                            perception.AgentParty.PartyName = new PartyNameType[1];
                            perception.AgentParty.PartyName[0] = new PartyNameType();
                            perception.AgentParty.PartyName[0].Name = new NameType1();
                            (perception.AgentParty.PartyName[0].Name).Value = valorCampoSUNAT;
                            break;
                        case "CODIGO_UBICACION":
                            if (valorCampoSUNAT.IsNullOrEmpty()) break;
                            // PostalAddress is created by the first address field that has a
                            // value, and later fields reuse it. A party with no address values
                            // gets no PostalAddress at all.
                            if (perception.AgentParty.PostalAddress == null) perception.AgentParty.PostalAddress = new AddressType();
                            perception.AgentParty.PostalAddress.ID = new IDType();
                            perception.AgentParty.PostalAddress.ID.Value = valorCampoSUNAT;

                            break;
                        case "DIRECCION":
                            if (valorCampoSUNAT.IsNullOrEmpty()) break;
                            if (perception.AgentParty.PostalAddress == null) perception.AgentParty.PostalAddress = new AddressType();
                            perception.AgentParty.PostalAddress.StreetName = new StreetNameType();
                            (perception.AgentParty.PostalAddress.StreetName).Value = valorCampoSUNAT;

                            break;
                        case "URBANIZACION":
                            if (valorCampoSUNAT.IsNullOrEmpty()) break;
                            if (perception.AgentParty.PostalAddress == null) perception.AgentParty.PostalAddress = new AddressType();
                            perception.AgentParty.PostalAddress.CitySubdivisionName = new CitySubdivisionNameType();
                            (perception.AgentParty.PostalAddress.CitySubdivisionName).Value = valorCampoSUNAT;

                            break;
                        case "PROVINCIA":
                            if (valorCampoSUNAT.IsNullOrEmpty()) break;
                            if (perception.AgentParty.PostalAddress == null) perception.AgentParty.PostalAddress = new AddressType();
                            perception.AgentParty.PostalAddress.CityName = new CityNameType();
                            (perception.AgentParty.PostalAddress.CityName).Value = valorCampoSUNAT;

                            break;
                        case "DEPARTAMENTO":
                            if (valorCampoSUNAT.IsNullOrEmpty()) break;
                            if (perception.AgentParty.PostalAddress == null) perception.AgentParty.PostalAddress = new AddressType();
                            perception.AgentParty.PostalAddress.CountrySubentity = new CountrySubentityType();
                            (perception.AgentParty.PostalAddress.CountrySubentity).Value = valorCampoSUNAT;
                            break;
                        case "DISTRITO":
                            if (valorCampoSUNAT.IsNullOrEmpty()) break;
                            if (perception.AgentParty.PostalAddress == null) perception.AgentParty.PostalAddress = new AddressType();
                            perception.AgentParty.PostalAddress.District = new DistrictType();
                            (perception.AgentParty.PostalAddress.District).Value = valorCampoSUNAT;

                            break;
                        case "CODIGO_POSTAL":
                            if (valorCampoSUNAT.IsNullOrEmpty()) break;
                            if (perception.AgentParty.PostalAddress == null) perception.AgentParty.PostalAddress = new AddressType();
                            // The postal-code field is written to the country's identification
                            // code.
                            perception.AgentParty.PostalAddress.Country = new CountryType();
                            perception.AgentParty.PostalAddress.Country.IdentificationCode = new IdentificationCodeType();
                            (perception.AgentParty.PostalAddress.Country.IdentificationCode).Value = valorCampoSUNAT;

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
        /// Fills the customer party the same way as the issuer, with two differences. The
        /// identification type comes from the data and is also copied to Hash and CDP, and an
        /// optional e-mail contact is added.
        /// </summary>
        private void FillMainXmlNodesInformacionCliente(PerceptionType perception, Constantes.SECCIONES_SUNAT seccion)
        {
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            foreach (CampoSUNAT campoSUNAT in camposSUNATSeccion)
            {
                try
                {
                    CampoSUNATErrores errores = new CampoSUNATErrores();
                    string valorCampoSUNAT = GetValorCampoSUNAT(campoSUNAT, ref errores);
                    if (errores.Count != 0)
                    {
                        Errores.AddRange(errores);
                        continue;
                    }
                    switch (campoSUNAT.Campo)
                    {
                        case "DOCUMENTO_IDENTIFICACION":
                            Hash.NumeroDocumentoReceptor = valorCampoSUNAT;
                            CDP.NroDocReceptor = valorCampoSUNAT;
                            // The customer ID is written even when empty, because the slot was
                            // created in GetXMLPerception.
                            perception.ReceiverParty.PartyIdentification[0].ID.Value = valorCampoSUNAT;
                            break;
                        case "TIPO_IDENTIFICACION":
                            Hash.TipoDocumentoReceptor = valorCampoSUNAT;
                            CDP.CodDocReceptor = valorCampoSUNAT;
                            perception.ReceiverParty.PartyIdentification[0].ID.schemeID = valorCampoSUNAT;
                            break;
                        case "NOMBRE":
                            if (valorCampoSUNAT.IsNullOrEmpty()) break;
                            perception.ReceiverParty.PartyLegalEntity = new PartyLegalEntityType[1];
                            perception.ReceiverParty.PartyLegalEntity[0] = new PartyLegalEntityType();
                            perception.ReceiverParty.PartyLegalEntity[0].RegistrationName = new RegistrationNameType();
                            (perception.ReceiverParty.PartyLegalEntity[0].RegistrationName).Value = valorCampoSUNAT;
                            break;
                        case "NOMBRE_COMERCIAL":
                            if (valorCampoSUNAT.IsNullOrEmpty()) break;
                            perception.ReceiverParty.PartyName = new PartyNameType[1];
                            perception.ReceiverParty.PartyName[0] = new PartyNameType();
                            perception.ReceiverParty.PartyName[0].Name = new NameType1();
                            (perception.ReceiverParty.PartyName[0].Name).Value = valorCampoSUNAT;
                            break;
                        case "CODIGO_UBICACION":
                            if (valorCampoSUNAT.IsNullOrEmpty()) break;
                            if (perception.ReceiverParty.PostalAddress == null) perception.ReceiverParty.PostalAddress = new AddressType();
                            perception.ReceiverParty.PostalAddress.ID = new IDType()
                            {
                                Value = valorCampoSUNAT,
                            };
                            break;
                        case "DIRECCION":
                            if (valorCampoSUNAT.IsNullOrEmpty()) break;
                            if (perception.ReceiverParty.PostalAddress == null) perception.ReceiverParty.PostalAddress = new AddressType();
                            perception.ReceiverParty.PostalAddress.StreetName = new StreetNameType()
                            {
                                Value = valorCampoSUNAT,
                            };
                            break;
                        case "URBANIZACION":
                            if (valorCampoSUNAT.IsNullOrEmpty()) break;
                            if (perception.ReceiverParty.PostalAddress == null) perception.ReceiverParty.PostalAddress = new AddressType();
                            perception.ReceiverParty.PostalAddress.CitySubdivisionName = new CitySubdivisionNameType()
                            {
                                Value = valorCampoSUNAT,
                            };
                            break;
                        case "PROVINCIA":
                            if (valorCampoSUNAT.IsNullOrEmpty()) break;
                            if (perception.ReceiverParty.PostalAddress == null) perception.ReceiverParty.PostalAddress = new AddressType();
                            perception.ReceiverParty.PostalAddress.CityName = new CityNameType()
                            {
                                Value = valorCampoSUNAT,
                            };
                            break;
                        case "DEPARTAMENTO":
                            if (valorCampoSUNAT.IsNullOrEmpty()) break;
                            if (perception.ReceiverParty.PostalAddress == null) perception.ReceiverParty.PostalAddress = new AddressType();
                            perception.ReceiverParty.PostalAddress.CountrySubentity = new CountrySubentityType()
                            {
                                Value = valorCampoSUNAT,
                            };
                            break;
                        case "DISTRITO":
                            if (valorCampoSUNAT.IsNullOrEmpty()) break;
                            if (perception.ReceiverParty.PostalAddress == null) perception.ReceiverParty.PostalAddress = new AddressType();
                            perception.ReceiverParty.PostalAddress.District = new DistrictType()
                            {
                                Value = valorCampoSUNAT,
                            };
                            break;
                        case "CODIGO_POSTAL":
                            if (valorCampoSUNAT.IsNullOrEmpty()) break;
                            if (perception.ReceiverParty.PostalAddress == null) perception.ReceiverParty.PostalAddress = new AddressType();
                            perception.ReceiverParty.PostalAddress.Country = new CountryType()
                            {
                                IdentificationCode = new IdentificationCodeType()
                                {
                                    Value = valorCampoSUNAT,
                                },
                            };
                            break;
                        case "CORREO_ELECTRONICO":
                            if (valorCampoSUNAT.IsNullOrEmpty()) break;
                            perception.ReceiverParty.Contact = new ContactType()
                            {
                                ElectronicMail = new ElectronicMailType()
                                {
                                    Value = valorCampoSUNAT,
                                }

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
        /// Fills the perception regime, rate, totals, note and rounding amount. The two total
        /// objects are created before the loop, so the amount and currency cases can set their
        /// members directly, and both objects exist even when no field supplies a value.
        /// </summary>
        private void FillMainXmlNodesPercepcionComprobante(PerceptionType perception, Constantes.SECCIONES_SUNAT seccion)
        {
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);

            perception.SUNATTotalCashed = new AmountType1();
            perception.TotalInvoiceAmount = new TotalInvoiceAmountType();

            foreach (CampoSUNAT campoSUNAT in camposSUNATSeccion)
            {
                try
                {
                    CampoSUNATErrores errores = new CampoSUNATErrores();
                    string valorCampoSUNAT = GetValorCampoSUNAT(campoSUNAT, ref errores);
                    if (errores.Count != 0)
                    {
                        Errores.AddRange(errores);
                        continue;
                    }
                    switch (campoSUNAT.Campo)
                    {
                        case "REGIMEN_PERCEPCION":
                            if (!String.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                perception.SUNATPerceptionSystemCode = new IDType();
                                perception.SUNATPerceptionSystemCode.Value = valorCampoSUNAT;
                            }
                            break;
                        case "TASA_PERCEPCION":
                            if(!String.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                perception.SUNATPerceptionPercent = new PercentType();
                                // ToDecimal is the string extension used throughout this class.
                                // Any parse failure it raises is wrapped by the catch below.
                                perception.SUNATPerceptionPercent.Value = valorCampoSUNAT.ToDecimal();
                            }
                            break;
                        case "IMPORTE_TOTAL_PERCIBIDO":
                            if (!valorCampoSUNAT.Equals(String.Empty))
                            {
                                perception.TotalInvoiceAmount.Value = valorCampoSUNAT.ToDecimal();
                            }
                            break;
                        case "MONEDA_IMPORTE_TOTAL":
                            if (!valorCampoSUNAT.IsNullOrEmpty())
                            {
                                // Any non-empty currency field sets PEN. The field's text only
                                // decides whether a currency is written, not which one.
                                perception.TotalInvoiceAmount.currencyID = CurrencyCodeContentType.PEN;
                            }
                            break;
                        case "IMPORTE_TOTAL_COBRADO":
                            if (!valorCampoSUNAT.IsNullOrEmpty())
                            {
                                perception.SUNATTotalCashed.Value = valorCampoSUNAT.ToDecimal();
                            }
                            break;
                        case "MONEDA_IMPORTE_COBRADO":
                            if (!valorCampoSUNAT.IsNullOrEmpty())
                            {
                                perception.SUNATTotalCashed.currencyID = CurrencyCodeContentType.PEN;
                            }
                            break;
                        case "OBSERVACIONES":
                            if (!valorCampoSUNAT.IsNullOrEmpty())
                            {
                                perception.Note = new NoteType();
                                perception.Note.Value = valorCampoSUNAT;
                            }
                            break;
                        case "MONTO_REDONDEO_IMPORTE_TOTAL":
                            if (!valorCampoSUNAT.IsNullOrEmpty())
                            {
                                perception.PayableRoundingAmount = new PayableRoundingAmountType()
                                {
                                    Value = valorCampoSUNAT.ToDecimal(),
                                };
                            }
                            break;
                        case "TIPO_MONEDA_MONTO_REDONDEO":
                            // Takes effect only when the rounding amount field came earlier in
                            // camposSUNATSeccion. If it comes later, no currency is set on the
                            // rounding amount.
                            if (perception.PayableRoundingAmount != null)
                            {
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
        /// Sets the exceptional-issue indicator from its section, only when the value is non-empty.
        /// Failing fields are recorded in Errores and skipped.
        /// </summary>
        private void FillMainXmlNodesInformationAdditional(PerceptionType perception, Constantes.SECCIONES_SUNAT seccion)
        {
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            foreach (CampoSUNAT campoSUNAT in camposSUNATSeccion)
            {
                try
                {
                    CampoSUNATErrores errores = new CampoSUNATErrores();
                    string valorCampoSUNAT = GetValorCampoSUNAT(campoSUNAT, ref errores);
                    if (errores.Count != 0)
                    {
                        Errores.AddRange(errores);
                        continue;
                    }
                    switch (campoSUNAT.Campo)
                    {
                        case "INDICADOR_EMISION_EXCEPCIONAL":
                            if (!String.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                perception.ExceptionalIndicator = new TextType();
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
        /// Applies one CRE field to a reference. The ID, IssueDate and TotalInvoiceAmount objects
        /// it writes into must already exist, which FillRegistrosItemsComprobanteRelacionado
        /// ensures.
        /// </summary>
        private void FillMainXmlNodesComprobanteRelacionado(string campoSUNAT, string valor, SUNATPerceptionDocumentReferenceType cre)
        {
            try
            {
                switch (campoSUNAT)
                {
                    case "TIPO_DOCUMENTO":
                        if (!String.IsNullOrEmpty(valor))
                        {
                            // CDP keeps a single document type, so after several references it
                            // holds the type of the last one that had this field.
                            CDP.IdTipoComprobante = valor;
                            cre.ID.schemeID = valor;
                        }
                        break;

                    case "NUMERO_DOCUMENTO":
                        if (!String.IsNullOrEmpty(valor)) cre.ID.Value = valor;
                        break;

                    case "FECHA_EMISION":
                        if (!valor.Equals(String.Empty)) cre.IssueDate.Value = Convert.ToDateTime(valor);
                        break;

                    case "IMPORTE_TOTAL":
                        if (!String.IsNullOrEmpty(valor)) cre.TotalInvoiceAmount.Value = valor.ToDecimal();
                        break;

                    case "CODIGO_MONEDA":
                        // Enum.Parse is case-sensitive and accepts only an exact member name or a
                        // numeric value. Any other code throws, and the catch rewraps the
                        // exception with this section's message.
                        if (!String.IsNullOrEmpty(valor)) cre.TotalInvoiceAmount.currencyID = (CurrencyCodeContentType)Enum.Parse(typeof(CurrencyCodeContentType), valor);
                        break;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error en la asignacion en la seccion DATOS DEL COMPROBANTE RELACIONADO: " + ex);
            }
            
        }

        /// <summary>
        /// Applies one DCO field to the reference's payment. The payment and its ID, amount and
        /// date objects are created by the caller before any field arrives.
        /// </summary>
        private void FillMainXmlNodesCobro(string campoSUNAT, string valor, SUNATPerceptionDocumentReferenceType cpe)
        {
            try
            {
                switch (campoSUNAT)
                {
                    case "FECHA_COBRO":
                        if (!String.IsNullOrEmpty(valor))
                            cpe.Payment.PaidDate.Value = Convert.ToDateTime(valor);
                        break;

                    case "NUMERO_COBRO":
                        if (!String.IsNullOrEmpty(valor)) cpe.Payment.ID.Value = valor;
                        break;

                    case "IMPORTE_COBRO":
                        if (!valor.Equals(String.Empty)) cpe.Payment.PaidAmount.Value = valor.ToDecimal();
                        break;

                    case "CODIGO_MONEDA":
                        // The currency comes from the data here, unlike the perception amounts,
                        // which are always set to PEN.
                        if (!valor.IsNullOrEmpty()) cpe.Payment.PaidAmount.currencyID = (CurrencyCodeContentType)Enum.Parse(typeof(CurrencyCodeContentType), valor);
                        break;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error en la asignacion en la seccion DATOS DEL COBRO: " + ex);
            }
        }

        /// <summary>
        /// Applies one DPE field to the perception information. The perceived amount, perception
        /// date and net total cashed objects are created by the caller.
        /// </summary>
        private void FillMainXmlNodesDatosPercepcion(string campoSUNAT, string valor, SUNATPerceptionDocumentReferenceType cpe)
        {
            try {
                switch (campoSUNAT)
                {
                    case "IMPORTE_PERCIBIDO":
                        if (!String.IsNullOrEmpty(valor)) cpe.SUNATPerceptionInformation.SUNATPerceptionAmount.Value = valor.ToDecimal();
                        break;

                    case "CODIGO_MONEDA_PERCIBIDO":
                        if (!String.IsNullOrEmpty(valor)) cpe.SUNATPerceptionInformation.SUNATPerceptionAmount.currencyID = CurrencyCodeContentType.PEN;
                        break;

                    case "FECHA_PERCEPCION":
                        if (!valor.Equals(String.Empty)) cpe.SUNATPerceptionInformation.SUNATPerceptionDate.Value = Convert.ToDateTime(valor);
                        break;

                    // The total is written to Hash as text with two decimals and a dot separator,
                    // for example 1234.5 gives "1234.50". The decimal value goes to CDP and the
                    // net total cashed. With several references, Hash and CDP end up holding the
                    // last reference's total.
                    case "IMPORTE_TOTAL":
                        if (!valor.IsNullOrEmpty())
                        {
                            decimal total = valor.ToDecimal();

                            Hash.Total = total.ToString("F02", new CultureInfo("en-us"));
                            CDP.Total = total = valor.ToDecimal();
                            cpe.SUNATPerceptionInformation.SUNATNetTotalCashed.Value = total = valor.ToDecimal();

                            cpe.SUNATPerceptionInformation.SUNATNetTotalCashed.Value = valor.ToDecimal();
                        }
                        break;

                    case "CODIGO_MONEDA_TOTAL":
                        if (!valor.IsNullOrEmpty()) cpe.SUNATPerceptionInformation.SUNATNetTotalCashed.currencyID = CurrencyCodeContentType.PEN;
                        break;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error en la asignacion en la seccion DATOS PERCEPCION: " + ex);
            }
        }

        /// <summary>
        /// Applies one TCA field to the exchange rate. This requires that ExchangeRate is already
        /// non-null, which the caller guarantees before each call.
        /// </summary>
        private void FillMainXmlNodesTipoCambio(string campoSUNAT, string valor, SUNATPerceptionDocumentReferenceType cpe)
        {
            try
            {
                switch (campoSUNAT)
                {
                    case "CODIGO_MONEDA":
                        if (!String.IsNullOrEmpty(valor))
                        {
                            cpe.SUNATPerceptionInformation.ExchangeRate.SourceCurrencyCode = new SourceCurrencyCodeType();
                            cpe.SUNATPerceptionInformation.ExchangeRate.SourceCurrencyCode.Value = valor;
                        }
                        break;

                    case "CODIGO_MONEDA_OBJETIVO":
                        if (!String.IsNullOrEmpty(valor))
                        {
                            cpe.SUNATPerceptionInformation.ExchangeRate.TargetCurrencyCode = new TargetCurrencyCodeType();
                            cpe.SUNATPerceptionInformation.ExchangeRate.TargetCurrencyCode.Value = valor;
                        }
                        break;

                    case "VALOR_CAMBIO":
                        if (!valor.Equals(String.Empty))
                        {
                            cpe.SUNATPerceptionInformation.ExchangeRate.CalculationRate = new CalculationRateType();
                            cpe.SUNATPerceptionInformation.ExchangeRate.CalculationRate.Value = valor.ToDecimal();
                        }
                        break;

                    case "FECHA_CAMBIO":
                        if (!valor.Equals(String.Empty))
                        {
                            cpe.SUNATPerceptionInformation.ExchangeRate.Date = new DateType();
                            cpe.SUNATPerceptionInformation.ExchangeRate.Date.Value = Convert.ToDateTime(valor);
                        }
                        break;
                }
            }
            catch(Exception ex)
            {
                throw new Exception("Error en la asignacion en la seccion TIPO DE CAMBIO: " + ex);
            }
            
        }

        /// <summary>
        /// For each record position in the section, refills a single additional property and
        /// serializes it as a new extension entry. perception.UBLExtensions is then reset to the
        /// whole list, so the document ends up with one extra entry per record.
        /// </summary>
        private void FillMainXmlNodesAddtionalInformationNot(PerceptionType perception, Constantes.SECCIONES_SUNAT section)
        {
            UBL20.AdditionalInformationType1 additionalInformation = new UBL20.AdditionalInformationType1();
            FiltrarListas(section.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            // Counts the section's records from the mappings just filtered. Zero records leave
            // both the list and the document unchanged.
            int cantRegistros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);
            for (int pos = 0; pos < cantRegistros; pos++)
            {
                // Garreren Agrega datos en la UBLExtension
                FillAddInfoForGarrerenUblExtensionNOTA(additionalInformation, section, cantRegistros, pos);

                UBLExtensionType ublExtensions = new UBLExtensionType();
                // Genera el UBLExtension de Garreren
                int tamano = additionalInformation.AdditionalProperty.Length;

                 ublExtensions.ExtensionContent = UBLCreateAdditionalInformation(additionalInformation);
                 ublExtensionsList.Add(ublExtensions);

                 perception.UBLExtensions = ublExtensionsList.ToArray();

            }
        }
        /// <summary>
        /// Builds an additional-information block from the HEADER fields and appends it as one
        /// extension entry. GetXMLPerception calls this right after the header notes entry, so this
        /// entry lands at index 1.
        /// </summary>
        private void FillMainXmlNodesAddtionalInformation(PerceptionType perception, Constantes.SECCIONES_SUNAT section)
        {
            UBL20.AdditionalInformationType1 additionalInformation = new UBL20.AdditionalInformationType1();

            // Garreren Agrega datos en la UBLExtension
            FillAddInfoForGarrerenUblExtension(additionalInformation, Constantes.SECCIONES_SUNAT.HEADER);

            UBLExtensionType ublExtensions = new UBLExtensionType();
            // Genera el UBLExtension de Garreren
            ublExtensions.ExtensionContent = UBLCreateAdditionalInformation(additionalInformation);
            ublExtensionsList.Add(ublExtensions);

        }
        /// <summary>
        /// Starts a single additional property and sets its ID from the note code fields and its
        /// Value from the note value or amount-in-words fields. When a section has several records,
        /// each iteration overwrites the same property, so the last record's value is the one kept.
        /// </summary>
        protected void FillAddInfoForGarrerenUblExtension(UBL20.AdditionalInformationType1 additionalDocumentInformation, Constantes.SECCIONES_SUNAT seccion)
        {
            try
            {
                FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
                int cantRegistros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);
                additionalDocumentInformation.AdditionalProperty = new AdditionalPropertyType[1];
                additionalDocumentInformation.AdditionalProperty[0] = new AdditionalPropertyType();

                foreach (CampoSUNAT campoSUNAT in camposSUNATSeccion)
                {
                    CampoSUNATErrores errores = new CampoSUNATErrores();
                    List<string> valoresEncontrados = GetValoresCampoSUNAT(cantRegistros, mapeosSeccion, campoSUNAT, ref errores);
                    // A field with no values is skipped before its errors are looked at.
                    if (valoresEncontrados.Count == 0) continue;
                    if (errores.Count != 0)
                    {
                        Errores.AddRange(errores);
                        continue;
                    }
                    for (int i = 0; i < cantRegistros; i++)
                    {
                        // With fewer values than records, index 0 is used each time. For example,
                        // 3 records and values a, b, c give c, while 3 records and the single
                        // value a give a.
                        string campo = valoresEncontrados[valoresEncontrados.Count < cantRegistros ? 0 : i];
                        switch (campoSUNAT.Campo)
                        {
                            case "CODIGO_NOTA":
                            case "CODIGO_NOTA_ADICIONAL":
                                additionalDocumentInformation.AdditionalProperty[0].ID = new UBL20.IDType();
                                (additionalDocumentInformation.AdditionalProperty[0].ID).Value = campo;
                                break;
                            case "VALOR_NOTA_ADICIONAL":
                            case "IMPORTE_TOTAL_LETRAS":
                                additionalDocumentInformation.AdditionalProperty[0].Value = new UBL20.ValueType();
                                additionalDocumentInformation.AdditionalProperty[0].Value.Value = campo;
                                break;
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
        /// Fills the property from the value at position pos. It relies on the caller having
        /// filtered the section, because it reads mapeosSeccion and camposSUNATSeccion without
        /// filtering them itself.
        /// </summary>
        protected void FillAddInfoForGarrerenUblExtensionNOTA(UBL20.AdditionalInformationType1 additionalDocumentInformation, Constantes.SECCIONES_SUNAT seccion, int cantRegistros, int pos)
        {
            try
            {
                // A fresh property is created on each call. An empty note code therefore leaves ID
                // null instead of keeping an earlier record's code.
                additionalDocumentInformation.AdditionalProperty = new AdditionalPropertyType[1];
                additionalDocumentInformation.AdditionalProperty[0] = new AdditionalPropertyType();
                foreach (CampoSUNAT campoSUNAT in camposSUNATSeccion)
                {
                    CampoSUNATErrores errores = new CampoSUNATErrores();
                    List<string> valoresEncontrados = GetValoresCampoSUNAT(cantRegistros, mapeosSeccion, campoSUNAT, ref errores);
                    if (valoresEncontrados.Count == 0) continue;
                    if (errores.Count != 0)
                    {
                        Errores.AddRange(errores);
                        continue;
                    }
                    for (int i = 0; i < cantRegistros; i++)
                    {
                        // Needs at least pos + 1 values for the field. Fewer values make the index
                        // throw, and the catch below wraps that exception.
                        string campo = valoresEncontrados[pos];
                        switch (campoSUNAT.Campo)
                        {
                            case "CODIGO_NOTA":
                            case "CODIGO_NOTA_ADICIONAL":
                                if (!String.IsNullOrEmpty(campo))
                                {
                                    additionalDocumentInformation.AdditionalProperty[0].ID = new UBL20.IDType();
                                    (additionalDocumentInformation.AdditionalProperty[0].ID).Value = campo;
                                }
                                break;
                            case "VALOR_NOTA_ADICIONAL":
                            case "IMPORTE_TOTAL_LETRAS":
                                // The value is assigned even when empty, unlike the note code
                                // above.
                                additionalDocumentInformation.AdditionalProperty[0].Value = new UBL20.ValueType();
                                additionalDocumentInformation.AdditionalProperty[0].Value.Value = campo;
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error en la asignacion en la seccion UBL-Extension  PERCEPCION (CODIGO-NOTA, IMPORTE-TOTAL-LETRAS,VALOR_NOTA_ADICIONAL): " + ex);
            }
        }
        #endregion
    }
}
