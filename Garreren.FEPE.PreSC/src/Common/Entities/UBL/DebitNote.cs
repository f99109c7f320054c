/*
 * Builds a UBL 2.0 debit note for SUNAT from a parsed ERP file by reading mapped fields section by
 * section. GetXMLSUNAT stores the file and its mappings on the instance, then GetXMLDebitNote
 * creates the empty document nodes, fills header, footer and issuer data through FillMainXMLNodes,
 * and adds legends, monetary totals, references, tax totals and the lines built by
 * FillRegistrosItems. Two UBL extensions are assembled: the standard additional information and a
 * Garreren extension, whose per-item entries are filled as a side effect of building the lines.
 * Every section lookup goes through FiltrarListas, which overwrites the shared mapeosSeccion and
 * camposSUNATSeccion fields, so each filler works on the section it filtered last. Problems
 * reported by the field readers are gathered in Errores and copied to the caller's list at the
 * end.
 */
using Common.Entities.Esquema;
using Common.Entities.Parser;
using Common.Support;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;


namespace Common.Entities.UBL
{
    /// <summary>
    /// Depends on state inherited from GenericNote: FileData and Mapeos must be set before any
    /// filler runs, and Errores collects field problems across all sections of one build.
    /// </summary>
    public class DebitNote : GenericNote
    {
        /// <summary>
        /// Entry point: sets FileData and Mapeos, builds the whole note, then appends the errors
        /// gathered during the build to the caller's list. The returned note is produced even when
        /// errors were recorded, so callers must check errores themselves.
        /// </summary>
        public UBL20.DebitNoteType GetXMLSUNAT(ERPFile fileData, ref CampoSUNATErrores errores)
        {
            // FileData must be set before the build because FillRegistrosItems reads
            // FileData.Registros[0] and the field readers depend on the mappings taken from it.
            FileData = fileData;
            Mapeos = fileData.Mapa.Mapeos;

            UBL20.DebitNoteType debitNote = GetXMLDebitNote();

            // Errors are appended with AddRange, not assigned, so anything already in the caller's
            // list is kept alongside this build's errors.
            errores.AddRange(this.Errores);
            return (debitNote);
        }
        private UBL20.DebitNoteType GetXMLDebitNote()
        {
            // These nodes are created before any filling because FillMainXMLNodes passes
            // IssueDate, ID, UBLVersionID, CustomizationID and DocumentCurrencyCode to
            // FillDatosComunes, which writes into the existing objects.
            UBL20.DebitNoteType debitNote = new UBL20.DebitNoteType();
            debitNote.IssueDate = new UBL20.IssueDateType();
            debitNote.ID = new UBL20.IDType();
            debitNote.UBLVersionID = new UBL20.UBLVersionIDType();
            debitNote.CustomizationID = new UBL20.CustomizationIDType();
            debitNote.DocumentCurrencyCode = new UBL20.DocumentCurrencyCodeType();
            // A single Note slot; the CODIGO_PLANTILLA field either fills Note[0] or sets Note to
            // null so no note element is produced.
            debitNote.Note = new UBL20.NoteType[1];
            UBL20.SupplierPartyType supplierParty = new UBL20.SupplierPartyType();
            UBL20.CustomerPartyType customerParty = new UBL20.CustomerPartyType();
            // GenerarObjetosUBLMainNodes supplies the party objects through its out parameters,
            // and these are the objects that FillDatosEmisor and FillDatosReceptor later write
            // into.
            GenerarObjetosUBLMainNodes(out supplierParty, out customerParty);
            debitNote.AccountingSupplierParty = supplierParty;
            debitNote.AccountingCustomerParty = customerParty;
            // One empty response is prepared so single-value note fields have a target at index 0;
            // FillMainXMLNodes rebuilds this array when a note field yields several values.
            debitNote.DiscrepancyResponse = new UBL20.ResponseType[] { new UBL20.ResponseType() };

            // Sections are filled in this order, header, footer, then issuer data; all three write
            // into the same note object, so a node set in one section can be overwritten by a
            // later one.
            FillMainXMLNodes(debitNote, Constantes.SECCIONES_SUNAT.HEADER);
            FillMainXMLNodes(debitNote, Constantes.SECCIONES_SUNAT.FOOTER);
            FillMainXMLNodes(debitNote, Constantes.SECCIONES_SUNAT.INFORMACION_EMISOR);

            // IssueTime is only added when issuerHourValid is set and CDP carries a non-empty
            // hour, and the ?? keeps any IssueTime that filling may already have assigned.
            if (issuerHourValid)
            {
                if (!string.IsNullOrEmpty(CDP.HoraEmision))
                {
                    debitNote.IssueTime = debitNote.IssueTime
                                        ?? new UBL20.IssueTimeType
                                        {
                                            Value = CDP.HoraEmision
                                        };
                }
            }

            #region UBLExtension de Leyendas, Maps y Totales

            UBL20.AdditionalInformationType1 additionalInformation = new UBL20.AdditionalInformationType1();
            List<UBL20.AdditionalPropertyType> listaAdditionalProperty = new List<UBL20.AdditionalPropertyType>();
            // Legends become the AdditionalProperty entries of the standard extension.
            listaAdditionalProperty.AddRange(FillRegistroAdditionalProperty(Constantes.SECCIONES_SUNAT.LEYENDAS));
            additionalInformation.AdditionalProperty = listaAdditionalProperty.ToArray();

            List<UBL20.AdditionalMonetaryTotalType> listaAdditionalMonetaryTotal = new List<UBL20.AdditionalMonetaryTotalType>();
            // The header section contributes the document-level amount; its first entry is either
            // tagged or dropped just below.
            listaAdditionalMonetaryTotal.AddRange(FillRegistroAdditionalMonetaryTotal(Constantes.SECCIONES_SUNAT.HEADER, false));
            if (listaAdditionalMonetaryTotal.Count > 0)
            {
                // The first entry is kept and given ID "2005" when its PayableAmount value
                // converts to non-empty text; otherwise it is removed, so only the section totals
                // added next remain.
                if (!string.IsNullOrEmpty(listaAdditionalMonetaryTotal[0].PayableAmount.Value.ToString() ?? ""))
                {
                    listaAdditionalMonetaryTotal[0].ID = listaAdditionalMonetaryTotal[0].ID ?? new UBL20.IDType();
                    listaAdditionalMonetaryTotal[0].ID.Value = "2005";
                }
                else
                {
                    listaAdditionalMonetaryTotal.Remove(listaAdditionalMonetaryTotal[0]);
                }
            }
            // The entries appear in the extension in call order: taxed, unaffected and exempt
            // totals, perception, other tax concepts, total discounts, then discounts and charges.
            listaAdditionalMonetaryTotal.AddRange(FillRegistroAdditionalMonetaryTotal(Constantes.SECCIONES_SUNAT.TOTAL_GRAVADO, false));
            listaAdditionalMonetaryTotal.AddRange(FillRegistroAdditionalMonetaryTotal(Constantes.SECCIONES_SUNAT.TOTAL_INAFECTO, false));
            listaAdditionalMonetaryTotal.AddRange(FillRegistroAdditionalMonetaryTotal(Constantes.SECCIONES_SUNAT.TOTAL_EXONERADO, false));
            listaAdditionalMonetaryTotal.AddRange(FillRegistroAdditionalMonetaryTotal(Constantes.SECCIONES_SUNAT.PERCEPCION, false));
            listaAdditionalMonetaryTotal.AddRange(FillRegistroAdditionalMonetaryTotal(Constantes.SECCIONES_SUNAT.OTROS_CONCEPTOS_TRIBUTARIOS, false));
            listaAdditionalMonetaryTotal.AddRange(FillRegistroAdditionalMonetaryTotal(Constantes.SECCIONES_SUNAT.TOTAL_DESCUENTOS, false));
            listaAdditionalMonetaryTotal.AddRange(FillRegistroAdditionalMonetaryTotal(Constantes.SECCIONES_SUNAT.DESCUENTOS_CARGOS, false));
            additionalInformation.AdditionalMonetaryTotal = listaAdditionalMonetaryTotal.ToArray();

            // No embedded despatch advice is written into the standard extension.
            additionalInformation.SUNATEmbededDespatchAdvice = null;

            #endregion UBLExtension de Leyendas, Maps y Totales

            #region UBLExtension del Garreren Document Information

            // The Garreren extension receives header data, notes and document-level discounts and
            // charges here; its Items array is filled later by FillRegistrosItems.
            AdditionalDocumentInformation garrerenAdditionalDocumentInformation = new AdditionalDocumentInformation();
            FillAddInfoForGarrerenUblExtension(garrerenAdditionalDocumentInformation, Constantes.SECCIONES_SUNAT.HEADER);
            FillNotesForGarrerenUblExtension(garrerenAdditionalDocumentInformation, Constantes.SECCIONES_SUNAT.NOTAS);
            CreateSummaryChargesAndDiscountsElementsInGarrerenUblExtension(garrerenAdditionalDocumentInformation, Constantes.SECCIONES_SUNAT.DESCUENTOS_CARGOS);

            #endregion UBLExtension del Garreren Document Information

            #region General Document

            List<UBL20.DocumentReferenceType> listaDocumentReferenceType = new List<UBL20.DocumentReferenceType>();
            // Despatch guide references from the GUIAS section become DespatchDocumentReference
            // entries.
            listaDocumentReferenceType = FillRegistroReferencias(Constantes.SECCIONES_SUNAT.GUIAS);
            debitNote.DespatchDocumentReference = listaDocumentReferenceType.ToArray();

            List<UBL20.DocumentReferenceType> listaADRT = new List<UBL20.DocumentReferenceType>();
            listaADRT = FillRegistroReferencias(Constantes.SECCIONES_SUNAT.OTRO_DOCUMENTO_RELACIONADO);
            // Other related documents become AdditionalDocumentReference entries.
            debitNote.AdditionalDocumentReference = listaADRT.ToArray();

            // The response code read here comes from the first DiscrepancyResponse only, even when
            // note fields produced several responses.
            int responseCode = 0;
            if (debitNote.DiscrepancyResponse != null && debitNote.DiscrepancyResponse[0].ResponseCode != null)
            {
                // Convert.ToInt32 needs a numeric code; a code such as "01" gives 1 and is then
                // compared with PENALIDADES. A non-numeric code makes it throw, and when
                // ResponseCode is null BillingReference is never set.
                responseCode = Convert.ToInt32(debitNote.DiscrepancyResponse[0].ResponseCode.Value);
                if (responseCode != (int)Constantes.TiposNotaDebito.PENALIDADES)
                    debitNote.BillingReference = GetDocumentoRelacionado();
            }

            // Tax totals are listed in this order: IGV, then ISC, then other taxes.
            List<UBL20.TaxTotalType> listaTotalesImpuesto = new List<UBL20.TaxTotalType>();
            listaTotalesImpuesto.AddRange(FillRegistroImpuestos(Constantes.SECCIONES_SUNAT.TOTAL_IGV));
            listaTotalesImpuesto.AddRange(FillRegistroImpuestos(Constantes.SECCIONES_SUNAT.TOTAL_ISC));
            listaTotalesImpuesto.AddRange(FillRegistroImpuestos(Constantes.SECCIONES_SUNAT.TOTAL_OTROS_TRIBUTOS));
            debitNote.TaxTotal = listaTotalesImpuesto.ToArray();

            List<UBL20.DebitNoteLineType> lista = new List<UBL20.DebitNoteLineType>();
            // Line items must be built before the Garreren extension is serialized, because
            // FillRegistrosItems adds the item entries to garrerenAdditionalDocumentInformation.
            lista.AddRange(FillRegistrosItems(Constantes.SECCIONES_SUNAT.ITEMS, garrerenAdditionalDocumentInformation));
            // FillRegistrosItems also fills garrerenAdditionalDocumentInformation.Items, which is
            // why it must run before that extension is serialized below.
            debitNote.DebitNoteLine = lista.ToArray();

            UBL20.UBLExtensionType ublExtensionOtros = new UBL20.UBLExtensionType();
            // additionalInformation is serialized here, so any change to it after this line would
            // not reach the extension content.
            ublExtensionOtros.ExtensionContent = UBLCreateAdditionalInformation(additionalInformation);

            //creando y poblando el ExtensionContent para el nuevo UBLExtension "Garreren UBL"
            UBL20.UBLExtensionType ublExtensionGarreren = new UBL20.UBLExtensionType();
            ublExtensionGarreren.ExtensionContent = UBLCreateAdditionalInformationGarreren(garrerenAdditionalDocumentInformation);

            //asignando todas las extensiones en el Document Extension UBL
            List<UBL20.UBLExtensionType> ublExtensions = new List<UBL20.UBLExtensionType>();
            // The extensions are written in this order: the standard additional information first,
            // then the Garreren extension.
            ublExtensions.Add(ublExtensionOtros);
            ublExtensions.Add(ublExtensionGarreren);
            debitNote.UBLExtensions = ublExtensions.ToArray();

            // The signature needs CustomerAssignedAccountID and the first PartyLegalEntity's
            // RegistrationName to be filled by the issuer section; if either is missing this line
            // throws.
            debitNote.Signature = GetSignature(debitNote.AccountingSupplierParty.CustomerAssignedAccountID.Value,
                debitNote.AccountingSupplierParty.Party.PartyLegalEntity[0].RegistrationName.Value);

            if (debitNote.AccountingSupplierParty.Party.PostalAddress != null)
            {
                // When the postal address ID is null or empty, both the ID and the Country are
                // cleared, so the address does not carry an empty location code.
                if (string.IsNullOrEmpty(debitNote.AccountingSupplierParty.Party.PostalAddress.ID.Value))
                {
                    debitNote.AccountingSupplierParty.Party.PostalAddress.ID = null;
                    debitNote.AccountingSupplierParty.Party.PostalAddress.Country = null;
                }
            }
            //Agregando AgencyName UBIGEOS
            if (debitNote.AccountingSupplierParty.Party.PartyLegalEntity[0] != null
                && debitNote.AccountingSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress != null
                && debitNote.AccountingSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress.ID != null)
            {
                // The scheme attributes are only added when an issuer registration address ID
                // exists.
                debitNote.AccountingSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress.ID.schemeAgencyName = "PE:INEI";
                debitNote.AccountingSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress.ID.schemeName = "Ubigeos";
            }

            //Corrigiendo atributos listAgencyName listname listId
            if (debitNote.AccountingSupplierParty.Party.PartyLegalEntity[0] != null
                && debitNote.AccountingSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress != null
                && debitNote.AccountingSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress.Country != null
                && debitNote.AccountingSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress.Country.IdentificationCode != null)
            {
                // The country code list attributes are set only when the issuer's registration
                // address already has a country code.
                debitNote.AccountingSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress.Country.IdentificationCode.listID = "ISO 3166-1";
                debitNote.AccountingSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress.Country.IdentificationCode.listAgencyName = "United Nations Economic Commission for Europe";
                debitNote.AccountingSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress.Country.IdentificationCode.listName = "Country";
                
                
            }
            // The total's currency is set last, after every section has run, so it applies whether
            // the total came from FillMonetaryTotal or from TOTAL_SIN_IMPUESTOS, and uses the
            // final DocumentCurrencyCode.
            if (debitNote.RequestedMonetaryTotal != null && debitNote.RequestedMonetaryTotal.TaxInclusiveAmount != null)
            {
                debitNote.RequestedMonetaryTotal.TaxInclusiveAmount.currencyID = CDPSUNAT.GetMonedaCurrencyCode(debitNote.DocumentCurrencyCode.Value);
            }
            #endregion General Document

            return (debitNote);
        }

        /// <summary>
        /// Builds one debit note line per record of the given section, fills each from the mapped
        /// fields, then attaches per-line tax totals and adds Garreren item entries from the item
        /// subrecords. Returns an empty list when the section has no records, in which case the
        /// Garreren Items are left unset.
        /// </summary>
        protected IEnumerable<UBL20.DebitNoteLineType> FillRegistrosItems(
            Constantes.SECCIONES_SUNAT seccion,
            AdditionalDocumentInformation garrerenAdditionalDocumentInformation)
        {
            List<UBL20.DebitNoteLineType> listaLineItems = new List<UBL20.DebitNoteLineType>();
            List<UBL20.PricingReferenceType> prt = new List<UBL20.PricingReferenceType>();

            // Indexes into each line's two-slot AlternativeConditionPrice array: slot 0 holds the
            // unit price, slot 1 the reference value.
            int posVPU = 0; //P.Unitario
            int posVREF = 1; //V.Referencial
            // FiltrarListas replaces the shared mapeosSeccion and camposSUNATSeccion fields with
            // this section's mappings and fields.
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            #region RECUPERAR LOS REGISTROS
            int cantidadRegistrosSeccion = GetCantidadRegistros(
                mapeosSeccion, camposSUNATSeccion);
            // With zero records the method returns before the subrecord step, so no line tax
            // totals and no Garreren items are produced.
            if (cantidadRegistrosSeccion == 0)
                return (listaLineItems);

            // Lines and pricing references are created up front, one per record, so every field
            // below can index them by record position regardless of the order fields arrive in.
            for (int i = 0; i < cantidadRegistrosSeccion; i++)
            {
                listaLineItems.Add(new UBL20.DebitNoteLineType());

                UBL20.PricingReferenceType prAlternadaItem = new UBL20.PricingReferenceType();
                //preparar referencia de valor alterno 
                prAlternadaItem.AlternativeConditionPrice = new UBL20.PriceType[2];
                prt.Add(prAlternadaItem);
            }

            // Fields are processed one at a time across all records; a field that yields no values
            // is skipped, and one that reports errors contributes its errors and writes nothing.
            foreach (CampoSUNAT cs in camposSUNATSeccion)
            {
                CampoSUNATErrores errLocal = new CampoSUNATErrores();
                List<string> valores = GetValoresCampoSUNAT(cantidadRegistrosSeccion, mapeosSeccion, cs, ref errLocal);
                if (valores.Count == 0)
                    continue;

                if (errLocal.Count != 0)
                {
                    Errores.AddRange(errLocal);
                    continue;
                }

                for (int i = 0; i < cantidadRegistrosSeccion; i++)
                {
                    // When a field yields fewer values than records, the first value is used for
                    // every record; with 3 records and 1 value all three lines get valores[0].
                    // With more values than records only the first ones are read.
                    string valor = valores[valores.Count < cantidadRegistrosSeccion ? 0 : i];
                    switch (cs.Campo)
                    {
                        case "UNIDAD_MEDIDA":
                        case "CANTIDAD":
                            // Unit and quantity share DebitedQuantity, which is created with 0.000
                            // by whichever field comes first so the other does not overwrite it.
                            if (listaLineItems[i].DebitedQuantity == null)
                            {
                                listaLineItems[i].DebitedQuantity = new UBL20.DebitedQuantityType();
                                listaLineItems[i].DebitedQuantity.Value = 0.000M;
                            }
                            if (cs.Campo == "UNIDAD_MEDIDA")
                            {
                                try
                                {
                                    // Enum member names cannot start with a digit, so a code like
                                    // "4A" is looked up as "Item4A". An empty value makes
                                    // Substring throw, which lands in the catch and is reported as
                                    // an invalid unit.
                                    if (Char.IsDigit(char.Parse(valor.Substring(0, 1))))
                                        valor = "Item" + valor;
                                    listaLineItems[i].DebitedQuantity.unitCode = (UBL20.UnitCodeContentType)Enum.Parse(
                                        typeof(UBL20.UnitCodeContentType), valor);
                                    listaLineItems[i].DebitedQuantity.unitCodeSpecified = true;
                                }
                                catch (Exception)
                                {
                                    // The index in the message is the zero-based record position,
                                    // so the first line is reported as item #0.
                                    Errores.Add(cs, "Error item #" + i +
                                       ": la unidad de medida no se corresponde con una de las permitidas (UN/ECE Recommendation 20 Revision 4 - Catálogo Nº 3). Se recibe valor: [" + valor + "]");
                                }
                            }
                            else
                            {
                                short cantidadDecimales = GetDecimalAmount();
                                // ToDecimal converts the text value; the configured decimal count
                                // read above is not applied to it.
                                listaLineItems[i].DebitedQuantity.Value = valor.ToDecimal();
                            }
                            break;
                        case "DESCRIPCION":
                            if (listaLineItems[i].Item == null)
                                listaLineItems[i].Item = new UBL20.ItemType();

                            if (listaLineItems[i].Item.Description == null)
                                listaLineItems[i].Item.Description = new UBL20.DescriptionType[2];

                            // Description slot 0 takes the description and slot 1 the additional
                            // information; if only one of them is mapped, the other slot stays
                            // null.
                            listaLineItems[i].Item.Description[0] = new UBL20.DescriptionType { Value = valor };
                            break;
                        case "INFORMACION_ADICIONAL":
                            if (listaLineItems[i].Item == null)
                                listaLineItems[i].Item = new UBL20.ItemType();

                            if (listaLineItems[i].Item.Description == null)
                                listaLineItems[i].Item.Description = new UBL20.DescriptionType[2];

                            listaLineItems[i].Item.Description[1] = new UBL20.DescriptionType { Value = valor };
                            break;
                        // The mapped value is ignored: the line ID is the one-based record
                        // position, so the third record gets ID "3".
                        case "NUMERO":
                            listaLineItems[i].ID = new UBL20.IDType();
                            listaLineItems[i].ID.Value = (i + 1).ToString();
                            break;
                        case "CODIGO":
                            if (listaLineItems[i].Item == null)
                                listaLineItems[i].Item = new UBL20.ItemType();

                            // Each CODIGO value replaces the whole seller item identification.
                            listaLineItems[i].Item.SellersItemIdentification = new UBL20.ItemIdentificationType();
                            listaLineItems[i].Item.SellersItemIdentification.ID = new UBL20.IDType();
                            listaLineItems[i].Item.SellersItemIdentification.ID.Value = valor;
                            break;
                        // The pricing reference is attached to the line only by the unit price and
                        // reference value fields; currency and code fields alone fill prt[i]
                        // without attaching it. Since prt[i] is the same object, changes made
                        // before or after attachment all show in the line.
                        case "PRECIO_UNITARIO_GRAVADO":
                            if (prt[i].AlternativeConditionPrice[posVPU] == null)
                                prt[i].AlternativeConditionPrice[posVPU] = new UBL20.PriceType();
                            if (prt[i].AlternativeConditionPrice[posVPU].PriceAmount == null)
                                prt[i].AlternativeConditionPrice[posVPU].PriceAmount = new UBL20.PriceAmountType();

                            short cantidadDecimal = GetDecimalAmount();
                            prt[i].AlternativeConditionPrice[posVPU].PriceAmount.Value = valor.ToDecimal();
                            listaLineItems[i].PricingReference = prt[i];
                            break;
                        case "PRECIO_UNITARIO_GRAVADO_MONEDA":
                            if (prt[i].AlternativeConditionPrice[posVPU] == null)
                                prt[i].AlternativeConditionPrice[posVPU] = new UBL20.PriceType();
                            if (prt[i].AlternativeConditionPrice[posVPU].PriceAmount == null)
                                prt[i].AlternativeConditionPrice[posVPU].PriceAmount = new UBL20.PriceAmountType();

                            // The currency text is converted by CDPSUNAT.GetMonedaCurrencyCode
                            // before being stored.
                            prt[i].AlternativeConditionPrice[posVPU].PriceAmount.currencyID = CDPSUNAT.GetMonedaCurrencyCode(valor);
                            break;
                        case "PRECIO_CODIGO":
                            if (prt[i].AlternativeConditionPrice[posVPU] == null)
                                prt[i].AlternativeConditionPrice[posVPU] = new UBL20.PriceType();
                            if (prt[i].AlternativeConditionPrice[posVPU].PriceTypeCode == null)
                                prt[i].AlternativeConditionPrice[posVPU].PriceTypeCode = new UBL20.PriceTypeCodeType();

                            prt[i].AlternativeConditionPrice[posVPU].PriceTypeCode.Value = valor;
                            break;
                        case "VALOR_REFERENCIAL":
                            if (prt[i].AlternativeConditionPrice[posVREF] == null)
                                prt[i].AlternativeConditionPrice[posVREF] = new UBL20.PriceType();
                            if (prt[i].AlternativeConditionPrice[posVREF].PriceAmount == null)
                                prt[i].AlternativeConditionPrice[posVREF].PriceAmount = new UBL20.PriceAmountType();

                            prt[i].AlternativeConditionPrice[posVREF].PriceAmount.Value = valor.ToDecimal();
                            listaLineItems[i].PricingReference = prt[i];
                            break;
                        case "VALOR_REFERENCIAL_MONEDA":
                            if (prt[i].AlternativeConditionPrice[posVREF] == null)
                                prt[i].AlternativeConditionPrice[posVREF] = new UBL20.PriceType();
                            if (prt[i].AlternativeConditionPrice[posVREF].PriceAmount == null)
                                prt[i].AlternativeConditionPrice[posVREF].PriceAmount = new UBL20.PriceAmountType();

                            prt[i].AlternativeConditionPrice[posVREF].PriceAmount.currencyID = CDPSUNAT.GetMonedaCurrencyCode(valor);
                            break;
                        case "VALOR_REFERENCIAL_CODIGO":
                            if (prt[i].AlternativeConditionPrice[posVREF] == null)
                                prt[i].AlternativeConditionPrice[posVREF] = new UBL20.PriceType();
                            if (prt[i].AlternativeConditionPrice[posVREF].PriceTypeCode == null)
                                prt[i].AlternativeConditionPrice[posVREF].PriceTypeCode = new UBL20.PriceTypeCodeType();

                            prt[i].AlternativeConditionPrice[posVREF].PriceTypeCode.Value = valor;
                            break;
                        // The amount is taken from the mapped value, but the currency always comes
                        // from TipoMoneda.
                        case "PRECIO_UNITARIO_NO_GRAVADO":
                            //Para el tag PriceAmount de "/DebitNote/DebitNoteLine/Price/PriceAmount"
                            if (listaLineItems[i].Price == null)
                                listaLineItems[i].Price = new UBL20.PriceType();
                            if (listaLineItems[i].Price.PriceAmount == null)
                                listaLineItems[i].Price.PriceAmount = new UBL20.PriceAmountType();

                            short cantidadDecimalesNG = GetDecimalAmount();
                            listaLineItems[i].Price.PriceAmount.Value = valor.ToDecimal();
                            listaLineItems[i].Price.PriceAmount.currencyID = TipoMoneda;
                            break;
                        case "PRECIO_UNITARIO_NO_GRAVADO_MONEDA":
                            //Para el tag currencyID de "/DebitNote/Line/Price/PriceAmount/@currencyID"
                            if (listaLineItems[i].Price == null)
                                listaLineItems[i].Price = new UBL20.PriceType();
                            if (listaLineItems[i].Price.PriceAmount == null)
                                listaLineItems[i].Price.PriceAmount = new UBL20.PriceAmountType();

                            // The mapped value is not read here; the currency is set from
                            // TipoMoneda just as for the amount field.
                            listaLineItems[i].Price.PriceAmount.currencyID = TipoMoneda;
                            break;
                        // The gross price becomes the line's LineExtensionAmount, with its
                        // currency from TipoMoneda.
                        case "PRECIO_BRUTO":
                            if (listaLineItems[i].LineExtensionAmount == null)
                                listaLineItems[i].LineExtensionAmount = new UBL20.LineExtensionAmountType();
                            listaLineItems[i].LineExtensionAmount.Value = valor.ToDecimal();
                            listaLineItems[i].LineExtensionAmount.currencyID = TipoMoneda;

                            break;
                        case "PRECIO_BRUTO_MONEDA":
                            if (listaLineItems[i].LineExtensionAmount == null)
                                listaLineItems[i].LineExtensionAmount = new UBL20.LineExtensionAmountType();

                            listaLineItems[i].LineExtensionAmount.currencyID = TipoMoneda;
                            break;
                        // Empty values are skipped; otherwise the classification chain is created
                        // only where missing and a single classification code is written.
                        case "CODIGO_PRODUCTO_SUNAT":
                            if (!string.IsNullOrEmpty(valor))
                            {
                                listaLineItems[i].Item = listaLineItems[i].Item
                                        ?? new UBL20.ItemType();

                                listaLineItems[i].Item.CommodityClassification = listaLineItems[i].Item.CommodityClassification
                                        ?? new UBL20.CommodityClassificationType[1];

                                listaLineItems[i].Item.CommodityClassification[0] = listaLineItems[i].Item.CommodityClassification[0]
                                        ?? new UBL20.CommodityClassificationType();

                                listaLineItems[i].Item.CommodityClassification[0].ItemClassificationCode = listaLineItems[i].Item.CommodityClassification[0].ItemClassificationCode
                                        ?? new UBL20.ItemClassificationCodeType();

                                listaLineItems[i].Item.CommodityClassification[0].ItemClassificationCode.Value = valor;

                            }
                            break;
                        // Contract number and grant date share DocumentReference[0], so both
                        // fields end up in the same reference whichever comes first.
                        case "NUMERO_CONTRATO":
                            if (!string.IsNullOrEmpty(valor))
                            {
                                listaLineItems[i].DocumentReference = listaLineItems[i].DocumentReference
                                        ?? new UBL20.DocumentReferenceType[1];

                                listaLineItems[i].DocumentReference[0] = listaLineItems[i].DocumentReference[0]
                                        ?? new UBL20.DocumentReferenceType();

                                listaLineItems[i].DocumentReference[0].ID = listaLineItems[i].DocumentReference[0].ID
                                        ?? new UBL20.IDType();

                                listaLineItems[i].DocumentReference[0].ID.Value = valor;
                            }
                            break;
                        case "FECHA_OTORGAMIENTO":
                            if (!string.IsNullOrEmpty(valor))
                            {
                                listaLineItems[i].DocumentReference = listaLineItems[i].DocumentReference
                                        ?? new UBL20.DocumentReferenceType[1];

                                listaLineItems[i].DocumentReference[0] = listaLineItems[i].DocumentReference[0]
                                        ?? new UBL20.DocumentReferenceType();

                                listaLineItems[i].DocumentReference[0].IssueDate = listaLineItems[i].DocumentReference[0].IssueDate
                                        ?? new UBL20.IssueDateType();

                                // DateTime.Parse uses the current culture, so the accepted date
                                // format depends on the machine's settings, and an unparsable
                                // value throws out of this method.
                                listaLineItems[i].DocumentReference[0].IssueDate.Value = DateTime.Parse(valor);
                            }
                            break;
                        case "CODIGO_PRODUCTO_SG1":
                            if (!string.IsNullOrEmpty(valor))
                            {
                                listaLineItems[i].Item = listaLineItems[i].Item
                                        ?? new UBL20.ItemType();

                                listaLineItems[i].Item.StandardItemIdentification = listaLineItems[i].Item.StandardItemIdentification
                                        ?? new UBL20.ItemIdentificationType();

                                listaLineItems[i].Item.StandardItemIdentification.ID = listaLineItems[i].Item.StandardItemIdentification.ID
                                        ?? new UBL20.IDType();

                                listaLineItems[i].Item.StandardItemIdentification.ID.Value = valor;
                            }
                            break;
                        // The GTIN type goes into schemeID of the same StandardItemIdentification
                        // ID whose value CODIGO_PRODUCTO_SG1 sets.
                        case "CODIGO_PRODUCTO_SG1_TIPO_GTIN":
                            if (!string.IsNullOrEmpty(valor))
                            {
                                listaLineItems[i].Item = listaLineItems[i].Item
                                        ?? new UBL20.ItemType();

                                listaLineItems[i].Item.StandardItemIdentification = listaLineItems[i].Item.StandardItemIdentification
                                        ?? new UBL20.ItemIdentificationType();

                                listaLineItems[i].Item.StandardItemIdentification.ID = listaLineItems[i].Item.StandardItemIdentification.ID
                                        ?? new UBL20.IDType();

                                listaLineItems[i].Item.StandardItemIdentification.ID.schemeID = valor;
                            }
                            break;
                        // Inside the record loop this continue moves to the next record, so an
                        // unlisted field is passed over for every record without writing anything.
                        default:
                            //avance al siguiente campo
                            continue;
                    }
                }
            }
            #endregion RECUPERAR LOS REGISTROS

            #region Registros de los subregistros
            // Taxes and charges per line are read from the item subrecords of the first ERP
            // record. They are matched to line items by position, so this runs only when the
            // number of item subrecords equals the number of records in the item section.
            // Otherwise no line gets a TaxTotal and the Garreren extension gets no Items.
            IEnumerable<ERPRecord> l1 = FileData.Registros[0].Subregistros.Where(h => h.Esquema.EsItem);
            // Counting the filtered subrecords enumerates them; the same filtered sequence is
            // enumerated again by the foreach below.
            if (l1.Count() == cantidadRegistrosSeccion)
            {
                // i ties each item subrecord to the line at the same position, so subrecord order
                // must match record order.
                int i = 0; //garrerenUBL: item index
                List<AdditionalDocumentInformationItem> garrerenUblItems = new List<AdditionalDocumentInformationItem>();
                foreach (ERPRecord sr in l1)
                {
                    List<UBL20.TaxTotalType> listaTotalesImpuestoItem = new List<UBL20.TaxTotalType>();
                    List<AdditionalDocumentInformationItemDiscountCharge> garrerenUblItemDiscountCharges = new List<AdditionalDocumentInformationItemDiscountCharge>();
                    List<UBL20.AllowanceChargeType> listaCargosDescuentosItem = new List<UBL20.AllowanceChargeType>();
                    AdditionalDocumentInformationItem garrerenUblInfo = new AdditionalDocumentInformationItem();
                    // Taxes and discount-charges are read only when the item subrecord has its own
                    // subrecords; otherwise the Garreren entry still gets line number and product
                    // ID.
                    if (sr.Subregistros.Count > 0)
                    {
                        listaTotalesImpuestoItem.AddRange(FillSubRegistrosItemsImpuestos(
                            Constantes.SECCIONES_SUNAT.ITEM_IGV, sr.Subregistros));
                        listaTotalesImpuestoItem.AddRange(FillSubRegistrosItemsImpuestos(
                            Constantes.SECCIONES_SUNAT.ITEM_ISC, sr.Subregistros));
                        listaTotalesImpuestoItem.AddRange(FillSubRegistrosItemsImpuestos(
                            Constantes.SECCIONES_SUNAT.ITEM_IMPUESTOS, sr.Subregistros));

                        garrerenUblItemDiscountCharges.AddRange(
                            CreateItemDiscountChargeElementsInGarrerenUblExtension(false, garrerenUblInfo,
                            Constantes.SECCIONES_SUNAT.ITEM_DESCUENTOS_CARGOS, sr.Subregistros));
                    }

                    // Line number and product ID are copied from the line built above, so they are
                    // only present when NUMERO and CODIGO were mapped.
                    if (listaLineItems[i].ID != null)
                        garrerenUblInfo.LineNumber = listaLineItems[i].ID.Value;
                    if (listaLineItems[i].Item != null && listaLineItems[i].Item.SellersItemIdentification != null
                        && listaLineItems[i].Item.SellersItemIdentification.ID != null)
                        garrerenUblInfo.ProductID = listaLineItems[i].Item.SellersItemIdentification.ID.Value;
                    // TaxTotal is set only when at least one item tax was found, leaving it null
                    // rather than an empty array.
                    if (listaTotalesImpuestoItem.Count > 0)
                        listaLineItems[i].TaxTotal = listaTotalesImpuestoItem.ToArray();
                    if (garrerenUblItemDiscountCharges.Count > 0)
                        garrerenUblInfo.DiscountCharge = garrerenUblItemDiscountCharges.ToArray();

                    garrerenUblItems.Add(garrerenUblInfo);
                    i++;
                }
                // Items is assigned only here, so a count mismatch leaves any earlier Items value
                // in place.
                garrerenAdditionalDocumentInformation.Items = garrerenUblItems.ToArray();
            }

            #endregion Registros de los subregistros
            return (listaLineItems);
        }

        /// <summary>
        /// Reads the custom decimal count from the Cantidad_Personalizada_Decimales_Valores app
        /// setting, falling back to 10. "4" gives 4, "0" or "15" give 10, text that Convert.ToInt16
        /// cannot parse gives 10 because the exception is swallowed, and a negative value such as
        /// "-2" is returned as it is.
        /// </summary>
        private short GetDecimalAmount()
        {
            short cantidadDecimales = 10;
            if (ConfigurationManager.AppSettings["Cantidad_Personalizada_Decimales_Valores"] != null)
            {
                try
                {
                    cantidadDecimales = Convert.ToInt16(ConfigurationManager.AppSettings["Cantidad_Personalizada_Decimales_Valores"]);
                    // Zero and values above 10 are replaced by the default 10.
                    if (cantidadDecimales == 0 || cantidadDecimales > 10) cantidadDecimales = 10;
                }
                catch { }
            }
            return cantidadDecimales;
        }

        /// <summary>
        /// Fills the document-level nodes for one section: each field of the section is read, and
        /// any errors it reports are recorded and the field skipped; otherwise it is routed by its
        /// flags in a fixed order: issuer, receiver, common data, totals, notes, then a switch for
        /// the remaining field names. A field carrying several flags is handled only by the first
        /// matching branch.
        /// </summary>
        private void FillMainXMLNodes(UBL20.DebitNoteType debitNote, Constantes.SECCIONES_SUNAT seccion)
        {
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            List<UBL20.ResponseType> lstResponseType = new List<UBL20.ResponseType>();
            foreach (CampoSUNAT cs in camposSUNATSeccion)
            {
                CampoSUNATErrores errLocal = new CampoSUNATErrores();
                string valorStr = string.Empty;
                List<string> valores = new List<string>();
                // In the section whose enum value is 0, the affected document, note type and
                // reason fields are read as value lists so a note can refer to several documents;
                // every other field is read as a single value.
                if ((int)seccion == 0 && (cs.Campo == "CDP_AFECTADO" || cs.Campo == "TIPO_NOTA" || cs.Campo == "MOTIVO"))
                {
                    valores = GetValoresCampoSUNAT(0, mapeosSeccion, cs, ref errLocal);
                }
                else
                {
                    valorStr = GetValorCampoSUNAT(cs, ref errLocal);
                }

                if (errLocal.Count != 0)
                {
                    Errores.AddRange(errLocal);
                    continue;
                }
                // valorStr is empty for fields read as lists, so the issuer, receiver, common and
                // total branches only receive values read through GetValorCampoSUNAT.
                if (cs.esNodoEmisor)
                {
                    FillDatosEmisor(cs.Campo, valorStr, debitNote.AccountingSupplierParty);
                }
                else if (cs.esNodoReceptor)
                {
                    FillDatosReceptor(cs.Campo, valorStr, debitNote.AccountingCustomerParty);
                }
                else if (cs.esDatoComun)
                {
                    // The common-data nodes created in GetXMLDebitNote are passed in and filled in
                    // place, so they must not be null when this runs.
                    FillDatosComunes(cs.Campo, valorStr, debitNote.IssueDate, debitNote.ID, debitNote.UBLVersionID,
                        debitNote.CustomizationID, debitNote.DocumentCurrencyCode);
                }
                else if (cs.esTotal)
                {
                    // The total node is created on first use, so later total fields and
                    // TOTAL_SIN_IMPUESTOS write into the same object.
                    if (debitNote.RequestedMonetaryTotal == null)
                        debitNote.RequestedMonetaryTotal = new UBL20.MonetaryTotalType();

                    FillMonetaryTotal(cs.Campo, valorStr, debitNote.RequestedMonetaryTotal, true);
                }
                else if (cs.esDatoNotas)
                {
                    if (valores.Count > 0)
                    {
                        // When the value count differs from the current number of responses, the
                        // array is rebuilt with fresh responses; with two affected documents there
                        // are two responses, each filled with its own value. A later field with a
                        // different count rebuilds it again and discards what earlier fields
                        // wrote.
                        if (debitNote.DiscrepancyResponse.Length != valores.Count)
                        {
                            debitNote.DiscrepancyResponse = new UBL20.ResponseType[valores.Count];
                            for (int i = 0; i < valores.Count; i++)
                                debitNote.DiscrepancyResponse[i] = new UBL20.ResponseType();
                        }
                        for (int i = 0; i < valores.Count; i++)
                        {
                            FillDatosNotas(cs.Campo, valores[i], debitNote.DiscrepancyResponse[i]);
                        }
                    }
                    else
                    {
                        // Without a value list the single value goes to the first response; this
                        // includes a list field that returned no values, which then passes an
                        // empty valorStr.
                        FillDatosNotas(cs.Campo, valorStr, debitNote.DiscrepancyResponse[0]);
                    }                    
                }
                else
                {
                    switch (cs.Campo)
                    {
                        // A non-empty template code fills Note[0]; an empty one sets Note to null,
                        // so the note carries no Note element.
                        case "CODIGO_PLANTILLA":
                            if (!string.IsNullOrEmpty(valorStr))
                            {
                                debitNote.Note[0] = new UBL20.NoteType();
                                debitNote.Note[0].Value = valorStr;
                                continue;
                            }
                            debitNote.Note = null;
                            continue;
                        // The order reference is created only for a non-empty value; an empty
                        // value leaves any existing reference untouched.
                        case "ORDEN_DE_COMPRA":
                            {
                                if (!valorStr.IsNullOrEmpty())
                                {
                                    debitNote.OrderReference = new UBL20.OrderReferenceType();
                                    debitNote.OrderReference.ID = new UBL20.IDType();
                                    debitNote.OrderReference.ID.Value = valorStr;
                                }
                                continue;
                            }
                        case "CODIGO_ANEXO_OPERACION":
                            if (!valorStr.IsNullOrEmpty())
                            {
                                // This expects the issuer's first PartyLegalEntity and its
                                // RegistrationAddress to exist when the field is reached.
                                debitNote.AccountingSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress.AddressTypeCode = 
                                        new UBL20.AddressTypeCodeType { Value = valorStr };
                            }
                            continue;
                        case "TOTAL_SIN_IMPUESTOS":
                            if (!valorStr.IsNullOrEmpty())
                            {
                                // RequestedMonetaryTotal is created here when no total field
                                // has been processed before this one.
                                if (debitNote.RequestedMonetaryTotal == null)
                                    debitNote.RequestedMonetaryTotal = new UBL20.MonetaryTotalType();
                                // Only the amount is set here; its currency is assigned at the end
                                // of GetXMLDebitNote from the document currency.
                                if (debitNote.RequestedMonetaryTotal.TaxInclusiveAmount == null)
                                    debitNote.RequestedMonetaryTotal.TaxInclusiveAmount = new UBL20.TaxInclusiveAmountType();

                                debitNote.RequestedMonetaryTotal.TaxInclusiveAmount.Value = valorStr.ToDecimal();
                            }
                            continue;
                        default:
                            //avance al siguiente campo
                            continue;
                    }
                }
            }
        }
    }
}
