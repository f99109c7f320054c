/*
 * Builds UBL 2.1 objects from the field values of one SUNAT section, fills single emitter and
 * receiver fields into party nodes, and serializes extension objects into XmlElements. Each list
 * builder follows the same steps. FiltrarListas loads the section's mappings into the shared
 * fields mapeosSeccion and camposSUNATSeccion, and GetCantidadRegistros counts the records. One
 * empty object is then created per record, and each field's values are spread across those
 * objects. Each call overwrites those shared fields, so a builder must be done with them before
 * another section is filtered. FillDatosEmisor and FillDatosReceptor take one field name and value
 * per call and write into a party node whose inner arrays the caller must already have built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Common.Entities.Mapeo;
using Common.Entities.Esquema;
using Common.Entities.UBL;
using System.Xml.Serialization;
using Common.Support;

namespace Common.Entities.UBL.ParsersUBL21
{
    public partial class CDPSUNAT
    {
        /// <summary>
        /// crea la lista de tipo AdditionalPropertyType acorde con los datos registrados en la seccion CODIGO_PROPIO
        /// </summary>
        /// <param name="seccion">datos de la seccion enviada</param>
        protected List<UBL21.AdditionalPropertyType> FillRegistroAdditionalProperty(Constantes.SECCIONES_SUNAT seccion)
        {
            // FiltrarListas assigns the section's mappings and SUNAT field definitions to the
            // shared fields mapeosSeccion and camposSUNATSeccion, replacing whatever an earlier
            // builder left there; every step below reads those fields.
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            // The record count fixes how many property entries exist; every field's values are
            // later spread over exactly this many entries.
            int cantRegs = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);

            List<UBL21.AdditionalPropertyType> properties = new List<UBL21.AdditionalPropertyType>();
            // A section without records yields an empty list rather than null, so callers can use
            // the result without a null check.
            if (cantRegs == 0) return properties;

            // Entries are created up front so each field below can write into properties[aux] by index
            // without checking whether the entry exists.
            for (int i = 0; i < cantRegs; i++)
                properties.Add(new UBL21.AdditionalPropertyType());

            // Fields are applied one after another, and each writes only its own member of every
            // entry, so the order of camposSUNATSeccion does not change the result here.
            foreach (CampoSUNAT campoSUNAT in camposSUNATSeccion)
            {
                // A fresh error collection per field keeps one field's errors separate from the
                // next field's.
                CampoSUNATErrores erroresGV = new CampoSUNATErrores();
                // Values are requested for cantRegs records, but the returned list may be shorter;
                // the index rule in the loop below handles that.
                List<string> valoresCampoSUNAT = GetValoresCampoSUNAT(cantRegs, mapeosSeccion, campoSUNAT, ref erroresGV, false);

                // A field with no values leaves its member unset in every entry.
                if (valoresCampoSUNAT.Count == 0) { continue; }

                // Because the empty check runs first, a field's errors are only copied when it
                // returned at least one value.
                if (erroresGV.Count != 0)
                {
                    // Errors go into the instance-wide Errores list and the field is skipped, so
                    // its member stays unset while later fields still fill in.
                    this.Errores.AddRange(erroresGV);
                    continue;
                }

                for (int aux = 0; aux < cantRegs; aux++)
                {
                    int valorIndex = aux;
                    // When a field has fewer values than records, every record takes the first
                    // value. Example: cantRegs = 3 with values ["A"] gives A, A, A; values
                    // ["A","B","C"] gives A, B, C; values ["A","B"] also gives A, A, A because 2 <
                    // 3. Values past index cantRegs - 1 are never read.
                    if (valoresCampoSUNAT.Count < cantRegs)
                        valorIndex = 0;

                    switch (campoSUNAT.Campo)
                    {
                        // CODIGO_PROPIO becomes the entry's ID; a new IDType is created each time,
                        // so any earlier ID object is replaced.
                        case "CODIGO_PROPIO":
                            properties[aux].ID = new UBL21.IDType();
                            properties[aux].ID.Value = valoresCampoSUNAT[valorIndex];
                            break;
                        case "VALOR_CODIGO_PROPIO":
                            break;
                        default:
                            break;
                    }
                }
            }

            // Entries whose CODIGO_PROPIO had no values or had errors are returned with a null ID.
            return properties;
        }

        /// <summary>
        /// crea la lista de tipo ReferenceType acorde con los datos registrados en la seccion recibida
        /// </summary>
        /// <param name="seccion">datos de la seccion enviada</param>
        protected List<UBL21.DocumentReferenceType> FillRegistroReferencias(Constantes.SECCIONES_SUNAT seccion)
        {
            // The list is created before filtering so the early return below still hands back an
            // empty list, never null.
            List<UBL21.DocumentReferenceType> ret = new List<UBL21.DocumentReferenceType>();

            // Same shared-state step as in FillRegistroAdditionalProperty: the section's mappings
            // replace those of any earlier call.
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            int cantRegs = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);

            if (cantRegs == 0) return ret;

            // One reference object per record; the field loop below writes into them by index.
            for (int i = 0; i < cantRegs; i++)
                ret.Add(new UBL21.DocumentReferenceType());

            foreach (CampoSUNAT campoSUNAT in camposSUNATSeccion)
            {
                CampoSUNATErrores erroresGV = new CampoSUNATErrores();
                List<string> valoresCampoSUNAT = new List<string>();
                // In DOCUMENTO_RELACIONADO, NUMERO, TIPO and FECHA are requested with a count of 0
                // instead of cantRegs; all other fields, and these fields in other sections, use
                // cantRegs. The loop below still reads at most cantRegs values, so only that many
                // references are filled.
                if (seccion == Constantes.SECCIONES_SUNAT.DOCUMENTO_RELACIONADO && (campoSUNAT.Campo == "NUMERO" || campoSUNAT.Campo == "TIPO" || campoSUNAT.Campo == "FECHA"))
                {
                    //los campos NUMERO, TIPO y FECHA pueden ir en multiples ocurrencias en una misma seccion
                    valoresCampoSUNAT = GetValoresCampoSUNAT(0, mapeosSeccion, campoSUNAT, ref erroresGV, false);
                }
                else
                {
                    valoresCampoSUNAT = GetValoresCampoSUNAT(cantRegs, mapeosSeccion, campoSUNAT, ref erroresGV, false);
                }
                // A field without values leaves its member null in every reference.
                if (valoresCampoSUNAT.Count == 0) { continue; }

                // Errors are reported only when values came back, since the empty check above
                // returns first.
                if (erroresGV.Count != 0)
                {
                    // The erroneous field is skipped entirely; the references keep whatever
                    // earlier fields wrote.
                    this.Errores.AddRange(erroresGV);
                    continue;
                }

                for (int aux = 0; aux < cantRegs; aux++)
                {
                    int valorIndex = aux;
                    // Same broadcast rule as in FillRegistroAdditionalProperty: with fewer values
                    // than references, every reference takes value 0. For example, 2 references
                    // and one TIPO value give both references that type.
                    if (valoresCampoSUNAT.Count < cantRegs)
                        valorIndex = 0;
                    switch (campoSUNAT.Campo)
                    {
                        // NUMERO becomes the reference ID; a new IDType replaces any existing one.
                        case "NUMERO":
                            ret[aux].ID = new UBL21.IDType();
                            ret[aux].ID.Value = valoresCampoSUNAT[valorIndex];
                            break;
                        case "TIPO":
                            ret[aux].DocumentTypeCode = new UBL21.DocumentTypeCodeType();
                            ret[aux].DocumentTypeCode.Value = valoresCampoSUNAT[valorIndex];

                            // The code list attributes depend on the section. GUIAS gets the
                            // catalog 12 URI with listName "Documento Relacionado", and every
                            // other section gets the catalog 01 URI with "Tipo de Documento". The
                            // agency name is PE:SUNAT either way.
                            if (seccion == Constantes.SECCIONES_SUNAT.GUIAS)
                            {
                                ret[aux].DocumentTypeCode.listAgencyName = "PE:SUNAT";
                                ret[aux].DocumentTypeCode.listName = "Documento Relacionado";
                                ret[aux].DocumentTypeCode.listURI = "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo12";
                            }
                            else
                            {
                                ret[aux].DocumentTypeCode.listAgencyName = "PE:SUNAT";
                                ret[aux].DocumentTypeCode.listName = "Tipo de Documento";
                                ret[aux].DocumentTypeCode.listURI = "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo01";
                            }

                            break;
                        case "FECHA":
                            string valFecha = valoresCampoSUNAT[valorIndex];
                            // An empty or null date leaves IssueDate null instead of failing.
                            if (!string.IsNullOrEmpty(valFecha))
                            {
                                ret[aux].IssueDate = new UBL21.IssueDateType();
                                // DateTime.Parse uses the current culture and throws
                                // FormatException for text it cannot read; nothing here catches
                                // it, so the exception leaves the method and the list is not
                                // returned.
                                ret[aux].IssueDate.Value = DateTime.Parse(valFecha);
                            }

                            break;
                        case "HORA":
                            string valHora = valoresCampoSUNAT[valorIndex];
                            // The time is copied as text, with no parsing or format check; empty
                            // leaves IssueTime null.
                            if (!string.IsNullOrEmpty(valHora))
                            {
                                ret[aux].IssueTime = new UBL21.IssueTimeType();
                                ret[aux].IssueTime.Value = valHora;
                            }

                            break;
                        case "DESCRIPCION_DOC":
                            // A non-empty description becomes a one-element DocumentDescription
                            // array; any earlier array on the reference is replaced.
                            if (!string.IsNullOrEmpty(valoresCampoSUNAT[valorIndex]))
                            {
                                ret[aux].DocumentDescription = new UBL21.DocumentDescriptionType[1];
                                ret[aux].DocumentDescription[0] = new UBL21.DocumentDescriptionType();
                                ret[aux].DocumentDescription[0].Value = valoresCampoSUNAT[valorIndex];
                            }
                            break;
                        default:
                            break;
                    }
                }
            }

            // Members of any field that was empty or had errors stay null in every reference.
            return ret;
        }

        /// <summary>
        /// crea la lista de tipo ReferenceType acorde con los datos registrados en la seccion recibida
        /// </summary>
        /// <param name="seccion">datos de la seccion enviada</param>
        /// <param name="documentType">true:document type code, false: cbc:id document</param>
        protected List<UBL21.DocumentReferenceType> FillRegistroReferencias(Constantes.SECCIONES_SUNAT seccion, bool documentType)
        {
            // Same steps as the one-parameter overload; the only difference in the field handling
            // is how TIPO is labelled.
            List<UBL21.DocumentReferenceType> ret = new List<UBL21.DocumentReferenceType>();

            // Overwrites the shared mapeosSeccion and camposSUNATSeccion fields with this
            // section's data.
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            int cantRegs = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);

            if (cantRegs == 0) return ret;

            for (int i = 0; i < cantRegs; i++)
                ret.Add(new UBL21.DocumentReferenceType());

            foreach (CampoSUNAT campoSUNAT in camposSUNATSeccion)
            {
                CampoSUNATErrores erroresGV = new CampoSUNATErrores();
                List<string> valoresCampoSUNAT = new List<string>();
                // DOCUMENTO_RELACIONADO again requests NUMERO, TIPO and FECHA with a count of 0;
                // only the first cantRegs returned values are used.
                if(seccion == Constantes.SECCIONES_SUNAT.DOCUMENTO_RELACIONADO && (campoSUNAT.Campo == "NUMERO" || campoSUNAT.Campo == "TIPO" || campoSUNAT.Campo == "FECHA"))
                {
                    //los campos NUMERO, TIPO y FECHA pueden ir en multiples ocurrencias en una misma seccion
                    valoresCampoSUNAT = GetValoresCampoSUNAT(0, mapeosSeccion, campoSUNAT, ref erroresGV, false);
                }
                else
                {
                    valoresCampoSUNAT = GetValoresCampoSUNAT(cantRegs, mapeosSeccion, campoSUNAT, ref erroresGV, false);
                }
                // Empty fields are skipped before errors are looked at, as in the other overload.
                if (valoresCampoSUNAT.Count == 0) { continue; }

                if (erroresGV.Count != 0)
                {
                    this.Errores.AddRange(erroresGV);
                    continue;
                }

                for (int aux = 0; aux < cantRegs; aux++)
                {
                    int valorIndex = aux;
                    // With fewer values than references, every reference takes the first value.
                    if (valoresCampoSUNAT.Count < cantRegs)
                        valorIndex = 0;
                    switch (campoSUNAT.Campo)
                    {
                        case "NUMERO":
                            ret[aux].ID = new UBL21.IDType();
                            ret[aux].ID.Value = valoresCampoSUNAT[valorIndex];
                            break;
                        // Unlike the other overload, TIPO always gets the catalog 01 attributes
                        // with "Tipo de Documento", even when the section is GUIAS.
                        case "TIPO":
                            ret[aux].DocumentTypeCode = new UBL21.DocumentTypeCodeType();
                            ret[aux].DocumentTypeCode.Value = valoresCampoSUNAT[valorIndex];
                            ret[aux].DocumentTypeCode.listAgencyName = "PE:SUNAT";
                            ret[aux].DocumentTypeCode.listName = "Tipo de Documento";
                            ret[aux].DocumentTypeCode.listURI = "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo01";
                            break;
                        case "FECHA":
                            string valFecha = valoresCampoSUNAT[valorIndex];
                            // Empty dates are skipped; unreadable ones make DateTime.Parse throw
                            // FormatException out of this method.
                            if (!string.IsNullOrEmpty(valFecha))
                            {
                                ret[aux].IssueDate = new UBL21.IssueDateType();
                                ret[aux].IssueDate.Value = DateTime.Parse(valFecha);
                            }

                            break;
                        case "HORA":
                            string valHora = valoresCampoSUNAT[valorIndex];
                            // HORA is stored as given, without parsing.
                            if (!string.IsNullOrEmpty(valHora))
                            {
                                ret[aux].IssueTime = new UBL21.IssueTimeType();
                                ret[aux].IssueTime.Value = valHora;
                            }

                            break;
                        case "DESCRIPCION_DOC":
                            // A non-empty description replaces DocumentDescription with a single
                            // entry.
                            if (!string.IsNullOrEmpty(valoresCampoSUNAT[valorIndex]))
                            {
                                ret[aux].DocumentDescription = new UBL21.DocumentDescriptionType[1];
                                ret[aux].DocumentDescription[0] = new UBL21.DocumentDescriptionType();
                                ret[aux].DocumentDescription[0].Value = valoresCampoSUNAT[valorIndex];
                            }
                            break;
                        default:
                            break;
                    }
                }
            }

            // References are returned in record order, one per record counted by
            // GetCantidadRegistros.
            return ret;
        }

        #region NODOS_EXTENSIONES_SUNAT
        /// <summary>
        /// Metodo que genera el nodo AdditionalInformation de la extensión
        /// </summary>
        /// <param name="additionalInformation">datos del nodo a crear</param>
        protected XmlElement UBLCreateAdditionalInformation(UBL21.AdditionalInformationType1 additionalInformation)
        {
            // Registering the "sac" prefix for the aggregate-components namespace makes the
            // serialized element carry that prefix.
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("sac", Constantes.UBL_NS_SUNAT_AGGREGATE_COMPONENTS);
            // The serializer returns a whole XmlDocument; only its root element is handed back.
            XmlDocument returnNodo = ClassSerializer.SerializeWithNameSpace(additionalInformation, typeof(UBL21.AdditionalInformationType1), ns);
            // The element's OwnerDocument is returnNodo, so a caller has to import it with
            // ImportNode before appending it into another XmlDocument.
            return returnNodo.DocumentElement;
        }

        /// <summary>
        /// Metodo que genera la sección de la guía de remisión SunatEmbededDespatchAdvice
        /// </summary>
        /// <param name="sunatEmbededDespatchAdvice">datos del nodo a crear</param>
        /// <returns></returns>
        protected XmlElement UBLCreateSunatEmbededDespatchAdvice(UBL21.SUNATEmbededDespatchAdviceType sunatEmbededDespatchAdvice)
        {
            // Same serialization as UBLCreateAdditionalInformation, but through the overload that
            // takes the prefix and namespace directly.
            XmlDocument returnNodo = ClassSerializer.SerializeWithNameSpace(sunatEmbededDespatchAdvice, typeof(UBL21.SUNATEmbededDespatchAdviceType), "sac", Constantes.UBL_NS_SUNAT_AGGREGATE_COMPONENTS);
            // The returned root belongs to its own XmlDocument and must be imported before it is
            // appended elsewhere.
            return returnNodo.DocumentElement;
        }

        /// <summary>
        /// Metodo que genera la sección de la guía de remisión SunatShipmentStage
        /// </summary>
        /// <param name="sunatShipmentStage">datos del nodo a crear</param>
        /// <returns></returns>
        protected XmlElement UBLCreateSunatShipmentStage(UBL21.SUNATShipmentStageType sunatShipmentStage)
        {
            // Serializes the shipment stage with the "sac" prefix, the same way as the despatch
            // advice.
            XmlDocument returnNodo = ClassSerializer.SerializeWithNameSpace(sunatShipmentStage, typeof(UBL21.SUNATShipmentStageType), "sac", Constantes.UBL_NS_SUNAT_AGGREGATE_COMPONENTS);
            // As with the other extension nodes, the caller must import this element into the
            // target document.
            return returnNodo.DocumentElement;
        }

        /// <summary>
        /// Metodo que genera la sección de la guía de remisión AdditionalInformationGarreren
        /// </summary>
        /// <param name="addDocInfoGarreren">datos del nodo a crear</param>
        /// <returns></returns>
        protected XmlElement UBLCreateAdditionalInformationGarreren(AdditionalDocumentInformation addDocInfoGarreren)
        {
            // Uses the "cts" prefix and the Garreren namespace, not the SUNAT one. The element is
            // owned by a separate XmlDocument and must be imported before it is appended
            // elsewhere.
            XmlDocument returnNodo = ClassSerializer.SerializeWithNameSpace(addDocInfoGarreren, typeof(AdditionalDocumentInformation), "cts", Constantes.UBL_NS_GARREREN_AGGREGATE_COMPONENTS);
            return returnNodo.DocumentElement;
        }

        #endregion

        #region FillDatos

        /// <summary>
        /// método que se encarga de poblar el nodo de suplier (emisor) del xml con el que será firmado
        /// </summary>
        /// <param name="campoSUNAT">datos registrados en el campo</param>
        /// <param name="valor">valor registrado en el campo</param>
        /// <param name="nodoEmisor">datos del nodo emisor del xml a firmar</param>
        protected void FillDatosEmisor(string campoSUNAT, string valor, UBL21.SupplierPartyType nodoEmisor)
        {
            // Each call handles one field name and its value; names not listed fall to default and
            // change nothing. Every case reaches PartyIdentification[0] or PartyLegalEntity[0] and
            // its RegistrationAddress without null checks. The caller must therefore pass a node
            // whose arrays, first entries and registration address already exist.
            switch (campoSUNAT)
            {
                case "EMISOR_RUC":
                    // The RUC is kept in three places: Hash.RUCEmisor, CDP.RUCemisor and the party
                    // ID.
                    Hash.RUCEmisor = valor;
                    this.CDP.RUCemisor = valor;
                    // A new IDType is created here, which drops any scheme attributes already set.
                    // EMISOR_RUC must therefore be applied before TIPO_IDENTIFICACION_EMISOR.
                    nodoEmisor.Party.PartyIdentification[0].ID = new UBL21.IDType();
                    nodoEmisor.Party.PartyIdentification[0].ID.Value = valor;
                    break;
                case "TIPO_IDENTIFICACION_EMISOR":
                    // These attributes are written onto the existing ID. If that ID is null,
                    // because EMISOR_RUC has not been applied yet and nothing else created it,
                    // this line throws NullReferenceException.
                    nodoEmisor.Party.PartyIdentification[0].ID.schemeID = valor;
                    nodoEmisor.Party.PartyIdentification[0].ID.schemeAgencyName = "PE:SUNAT";
                    nodoEmisor.Party.PartyIdentification[0].ID.schemeName = "Documento de Identidad";
                    nodoEmisor.Party.PartyIdentification[0].ID.schemeURI = "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo06";
                    break;
                case "EMISOR_NOMBRE_COMERCIAL":
                    // The trade name is written only for a non-empty value, and it replaces
                    // PartyName with a new one-element array.
                    if (!valor.IsNullOrEmpty())
                    {
                        nodoEmisor.Party.PartyName = new UBL21.PartyNameType[1];

                        nodoEmisor.Party.PartyName[0] = new UBL21.PartyNameType();
                        nodoEmisor.Party.PartyName[0].Name = new UBL21.NameType1();
                        nodoEmisor.Party.PartyName[0].Name.Value = valor;
                    }
                    break;
                case "EMISOR_RAZON_SOCIAL":
                    // There is no empty check here, so an empty legal name still produces a
                    // RegistrationName element carrying that value.
                    nodoEmisor.Party.PartyLegalEntity[0].RegistrationName = new UBL21.RegistrationNameType();
                    nodoEmisor.Party.PartyLegalEntity[0].RegistrationName.Value = valor;
                    break;
                case "EMISOR_DIRECCION_COMPLETA":
                    // A non-empty address replaces the whole AddressLine array with a single line.
                    if (!valor.IsNullOrEmpty())
                    {
                        nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress.AddressLine = new UBL21.AddressLineType[1];

                        nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress.AddressLine[0] = new UBL21.AddressLineType();
                        nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress.AddressLine[0].Line = new UBL21.LineType();
                        nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress.AddressLine[0].Line.Value = valor;
                    }
                    break;
                case "EMISOR_URBANIZACION":
                    // Urbanization, department, province and district each map to one
                    // registration-address element. Each skips empty values, leaving that element
                    // as it was.
                    if (!valor.IsNullOrEmpty())
                    {
                        nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress.CitySubdivisionName = new UBL21.CitySubdivisionNameType();
                        nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress.CitySubdivisionName.Value = valor;
                    }
                    break;
                case "EMISOR_DEPARTAMENTO":
                    if (!valor.IsNullOrEmpty())
                    {
                        nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress.CountrySubentity = new UBL21.CountrySubentityType();
                        nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress.CountrySubentity.Value = valor;
                    }
                    break;
                case "EMISOR_PROVINCIA":
                    if (!valor.IsNullOrEmpty())
                    {
                        nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress.CityName = new UBL21.CityNameType();
                        nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress.CityName.Value = valor;
                    }
                    break;
                case "EMISOR_DISTRITO":
                    if (!valor.IsNullOrEmpty())
                    {
                        nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress.District = new UBL21.DistrictType();
                        nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress.District.Value = valor;
                    }
                    break;
                case "EMISOR_PAIS":
                    // The country code gets fixed ISO 3166-1 list attributes naming the United
                    // Nations Economic Commission for Europe as agency; the receiver cases below
                    // use the same attributes.
                    if (!valor.IsNullOrEmpty())
                    {
                        nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress.Country = new UBL21.CountryType();
                        nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress.Country.IdentificationCode = new UBL21.IdentificationCodeType();
                        nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress.Country.IdentificationCode.Value = valor;
                        nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress.Country.IdentificationCode.listID = "ISO 3166-1";
                        nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress.Country.IdentificationCode.listAgencyName = "United Nations Economic Commission for Europe";
                        nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress.Country.IdentificationCode.listName = "Country";
                    }
                    break;
                case "EMISOR_CODIGO_UBIGEO":
                    // The ubigeo code becomes the registration address ID, tagged with the PE:INEI
                    // agency and the "Ubigeos" scheme name.
                    if (!valor.IsNullOrEmpty())
                    {
                        nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress.ID = new UBL21.IDType();
                        nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress.ID.Value = valor;
                        nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress.ID.schemeAgencyName = "PE:INEI";
                        nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress.ID.schemeName = "Ubigeos";
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// método que se encarga de poblar el nodo de costumer (receptor) del xml con el que será firmado
        /// </summary>
        /// <param name="campoSUNAT">datos registrados en el campo</param>
        /// <param name="valor">valor registrado en el campo</param>
        /// <param name="nodoReceptor">datos del nodo receptor del xml a firmar</param>
        protected void FillDatosReceptor(string campoSUNAT, string valor, UBL21.CustomerPartyType nodoReceptor)
        {
            // Every case ignores null or empty values. The DIRECCION_COMPLETA_* fields write to
            // Party.PhysicalLocation.Address, which is created on demand. The RECEPTOR_* fields
            // write to PartyLegalEntity[0].RegistrationAddress, which must already exist except in
            // RECEPTOR_DIRECCION.
            switch (campoSUNAT)
            {
                case "CODIGO_USUARIO_ZOFRATACNA_VALOR":
                    // The value is stored in Hash.TipoDocumentoReceptor and CDP.CodDocReceptor,
                    // and as a one-element AdditionalAccountID whose schemeID is fixed to "1".
                    if (!string.IsNullOrEmpty(valor))
                    {
                        this.Hash.TipoDocumentoReceptor = valor;
                        this.CDP.CodDocReceptor = valor;
                        nodoReceptor.AdditionalAccountID = new UBL21.AdditionalAccountIDType[1];
                        nodoReceptor.AdditionalAccountID[0] = new UBL21.AdditionalAccountIDType();
                        nodoReceptor.AdditionalAccountID[0].Value = valor;
                        nodoReceptor.AdditionalAccountID[0].schemeID = "1";
                    }
                    break;
                case "DIRECCION_COMPLETA_DETALLADA":
                    if (!string.IsNullOrEmpty(valor))
                    {
                        // The first DIRECCION_COMPLETA field to arrive builds the location and
                        // address; in this case the block also allocates the one-slot AddressLine
                        // array.
                        if (nodoReceptor.Party.PhysicalLocation == null)
                        {
                            nodoReceptor.Party.PhysicalLocation = new UBL21.LocationType1();
                            nodoReceptor.Party.PhysicalLocation.Address = new UBL21.AddressType();
                            nodoReceptor.Party.PhysicalLocation.Address.AddressLine = new UBL21.AddressLineType[1];
                        }

                        // This second check is needed because the other DIRECCION_COMPLETA cases
                        // create Address without AddressLine; if one of them ran first,
                        // AddressLine is null here.
                        if (nodoReceptor.Party.PhysicalLocation.Address.AddressLine == null)
                            nodoReceptor.Party.PhysicalLocation.Address.AddressLine = new UBL21.AddressLineType[1];

                        // Slot 0 is rebuilt on every call, so a later value for this field
                        // replaces an earlier one.
                        nodoReceptor.Party.PhysicalLocation.Address.AddressLine[0] = new UBL21.AddressLineType();
                        nodoReceptor.Party.PhysicalLocation.Address.AddressLine[0].Line = new UBL21.LineType();
                        nodoReceptor.Party.PhysicalLocation.Address.AddressLine[0].Line.Value = valor;
                    }

                    break;
                case "DIRECCION_COMPLETA_URBANIZACION":
                    if (!string.IsNullOrEmpty(valor))
                    {
                        // Only the location and address are created; an existing PhysicalLocation
                        // is assumed to already have an Address.
                        if (nodoReceptor.Party.PhysicalLocation == null)
                        {
                            nodoReceptor.Party.PhysicalLocation = new UBL21.LocationType1();
                            nodoReceptor.Party.PhysicalLocation.Address = new UBL21.AddressType();
                        }

                        // Replaces any earlier urbanization value on the physical address.
                        nodoReceptor.Party.PhysicalLocation.Address.CitySubdivisionName = new UBL21.CitySubdivisionNameType();
                        nodoReceptor.Party.PhysicalLocation.Address.CitySubdivisionName.Value = valor;
                    }

                    break;
                case "DIRECCION_COMPLETA_PROVINCIA":
                    if (!string.IsNullOrEmpty(valor))
                    {
                        if (nodoReceptor.Party.PhysicalLocation == null)
                        {
                            nodoReceptor.Party.PhysicalLocation = new UBL21.LocationType1();
                            nodoReceptor.Party.PhysicalLocation.Address = new UBL21.AddressType();
                        }

                        // The province goes to CityName of the physical address, mirroring the
                        // registration-address mapping.
                        nodoReceptor.Party.PhysicalLocation.Address.CityName = new UBL21.CityNameType();
                        nodoReceptor.Party.PhysicalLocation.Address.CityName.Value = valor;
                    }

                    break;
                case "DIRECCION_COMPLETA_CODIGO_UBIGEO":
                    if (!string.IsNullOrEmpty(valor))
                    {
                        if (nodoReceptor.Party.PhysicalLocation == null)
                        {
                            nodoReceptor.Party.PhysicalLocation = new UBL21.LocationType1();
                            nodoReceptor.Party.PhysicalLocation.Address = new UBL21.AddressType();
                        }

                        // The physical-address ubigeo gets the same INEI scheme attributes as the
                        // registration-address ubigeo.
                        nodoReceptor.Party.PhysicalLocation.Address.ID = new UBL21.IDType();
                        nodoReceptor.Party.PhysicalLocation.Address.ID.Value = valor;
                        nodoReceptor.Party.PhysicalLocation.Address.ID.schemeAgencyName = "PE:INEI";
                        nodoReceptor.Party.PhysicalLocation.Address.ID.schemeName = "Ubigeos";
                    }
                    break;
                case "DIRECCION_COMPLETA_DEPARTAMENTO":
                    if (!string.IsNullOrEmpty(valor))
                    {
                        if (nodoReceptor.Party.PhysicalLocation == null)
                        {
                            nodoReceptor.Party.PhysicalLocation = new UBL21.LocationType1();
                            nodoReceptor.Party.PhysicalLocation.Address = new UBL21.AddressType();
                        }

                        // The department is stored as CountrySubentity, as on the emitter side.
                        nodoReceptor.Party.PhysicalLocation.Address.CountrySubentity = new UBL21.CountrySubentityType();
                        nodoReceptor.Party.PhysicalLocation.Address.CountrySubentity.Value = valor;
                    }
                    break;
                case "DIRECCION_COMPLETA_DISTRITO":
                    if (!string.IsNullOrEmpty(valor))
                    {
                        if (nodoReceptor.Party.PhysicalLocation == null)
                        {
                            nodoReceptor.Party.PhysicalLocation = new UBL21.LocationType1();
                            nodoReceptor.Party.PhysicalLocation.Address = new UBL21.AddressType();
                        }

                        // The district replaces any earlier District element on the physical
                        // address.
                        nodoReceptor.Party.PhysicalLocation.Address.District = new UBL21.DistrictType();
                        nodoReceptor.Party.PhysicalLocation.Address.District.Value = valor;
                    }
                    break;
                case "DIRECCION_COMPLETA_CODIGO_PAIS":
                    if (!string.IsNullOrEmpty(valor))
                    {
                        if (nodoReceptor.Party.PhysicalLocation == null)
                        {
                            nodoReceptor.Party.PhysicalLocation = new UBL21.LocationType1();
                            nodoReceptor.Party.PhysicalLocation.Address = new UBL21.AddressType();
                        }

                        // The country code gets the same ISO 3166-1 list attributes as the
                        // emitter's country.
                        nodoReceptor.Party.PhysicalLocation.Address.Country = new UBL21.CountryType();
                        nodoReceptor.Party.PhysicalLocation.Address.Country.IdentificationCode = new UBL21.IdentificationCodeType();
                        nodoReceptor.Party.PhysicalLocation.Address.Country.IdentificationCode.Value = valor;
                        nodoReceptor.Party.PhysicalLocation.Address.Country.IdentificationCode.listID = "ISO 3166-1";
                        nodoReceptor.Party.PhysicalLocation.Address.Country.IdentificationCode.listAgencyName = "United Nations Economic Commission for Europe";
                        nodoReceptor.Party.PhysicalLocation.Address.Country.IdentificationCode.listName = "Country";
                    }
                    break;
                case "RECEPTOR_CODIGO_UBIGEO":
                    if (!string.IsNullOrEmpty(valor))
                    {
                        // Unlike DIRECCION_COMPLETA_CODIGO_UBIGEO, this case targets the
                        // registration address, which must already exist.
                        nodoReceptor.Party.PartyLegalEntity[0].RegistrationAddress.ID = new UBL21.IDType();
                        nodoReceptor.Party.PartyLegalEntity[0].RegistrationAddress.ID.Value = valor;
                        nodoReceptor.Party.PartyLegalEntity[0].RegistrationAddress.ID.schemeAgencyName = "PE:INEI";
                        nodoReceptor.Party.PartyLegalEntity[0].RegistrationAddress.ID.schemeName = "Ubigeos";
                    }
                    break;
                case "RECEPTOR_DIRECCION":
                    if (!string.IsNullOrEmpty(valor))
                    {
                        // Only a null slot 0 is handled: the entity, its address and one address
                        // line are built. The PartyLegalEntity array itself must exist with at
                        // least one slot. If the entity already exists, its RegistrationAddress
                        // and AddressLine[0] must exist too.
                        if(nodoReceptor.Party.PartyLegalEntity[0] == null)
                        {
                            nodoReceptor.Party.PartyLegalEntity[0] = new UBL21.PartyLegalEntityType();
                            nodoReceptor.Party.PartyLegalEntity[0].RegistrationAddress = new UBL21.AddressType();
                            nodoReceptor.Party.PartyLegalEntity[0].RegistrationAddress.AddressLine = new UBL21.AddressLineType[1];
                            nodoReceptor.Party.PartyLegalEntity[0].RegistrationAddress.AddressLine[0] = new UBL21.AddressLineType();
                        }

                        // The Line is replaced on every call, so the last non-empty address wins.
                        nodoReceptor.Party.PartyLegalEntity[0].RegistrationAddress.AddressLine[0].Line = new UBL21.LineType();
                        nodoReceptor.Party.PartyLegalEntity[0].RegistrationAddress.AddressLine[0].Line.Value = valor;
                    }
                    break;
                case "RECEPTOR_URBANIZACION":
                    if (!string.IsNullOrEmpty(valor))
                    {
                        // The remaining RECEPTOR_* cases mirror the emitter's address cases and
                        // assume PartyLegalEntity[0].RegistrationAddress is already present.
                        nodoReceptor.Party.PartyLegalEntity[0].RegistrationAddress.CitySubdivisionName = new UBL21.CitySubdivisionNameType();
                        nodoReceptor.Party.PartyLegalEntity[0].RegistrationAddress.CitySubdivisionName.Value = valor;
                    }
                    break;
                case "RECEPTOR_DEPARTAMENTO":
                    if (!string.IsNullOrEmpty(valor))
                    {
                        nodoReceptor.Party.PartyLegalEntity[0].RegistrationAddress.CountrySubentity = new UBL21.CountrySubentityType();
                        nodoReceptor.Party.PartyLegalEntity[0].RegistrationAddress.CountrySubentity.Value = valor;
                    }
                    break;
                case "RECEPTOR_PROVINCIA":
                    if (!string.IsNullOrEmpty(valor))
                    {
                        nodoReceptor.Party.PartyLegalEntity[0].RegistrationAddress.CityName = new UBL21.CityNameType();
                        nodoReceptor.Party.PartyLegalEntity[0].RegistrationAddress.CityName.Value = valor;
                    }
                    break;
                case "RECEPTOR_DISTRITO":
                    if (!string.IsNullOrEmpty(valor))
                    {
                        nodoReceptor.Party.PartyLegalEntity[0].RegistrationAddress.District = new UBL21.DistrictType();
                        nodoReceptor.Party.PartyLegalEntity[0].RegistrationAddress.District.Value = valor;
                    }
                    break;
                case "RECEPTOR_CODIGO_PAIS":
                    if (!string.IsNullOrEmpty(valor))
                    {
                        // The receiver's country uses the same ISO 3166-1 list attributes as its
                        // physical-address country.
                        nodoReceptor.Party.PartyLegalEntity[0].RegistrationAddress.Country = new UBL21.CountryType();
                        nodoReceptor.Party.PartyLegalEntity[0].RegistrationAddress.Country.IdentificationCode = new UBL21.IdentificationCodeType();
                        nodoReceptor.Party.PartyLegalEntity[0].RegistrationAddress.Country.IdentificationCode.Value = valor;
                        nodoReceptor.Party.PartyLegalEntity[0].RegistrationAddress.Country.IdentificationCode.listID = "ISO 3166-1";
                        nodoReceptor.Party.PartyLegalEntity[0].RegistrationAddress.Country.IdentificationCode.listAgencyName = "United Nations Economic Commission for Europe";
                        nodoReceptor.Party.PartyLegalEntity[0].RegistrationAddress.Country.IdentificationCode.listName = "Country";
                    }
                    break;
                case "DOCUMENTO_IDENTIDAD_OTROS_PARTICIPANTES":
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
