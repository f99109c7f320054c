/*
 * Builds a UBL 2.0 InvoiceType for one ERP file. It reads the schema fields section by section
 * from the file's mappings and writes each value into the matching UBL node. GetXMLSUNAT stores
 * the file and its mappings on the instance, then GetXMLInvoice calls the Fill helpers in a fixed
 * order. Each helper starts by calling FiltrarListas, which overwrites the shared mapeosSeccion
 * and camposSUNATSeccion fields through its out arguments, so a helper must finish with them
 * before the next one runs. Most field problems go into Errores and the build goes on, while a few
 * rule breaks throw and end the build.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Support;

namespace Common.Entities.UBL
{
    #region Segmentos
    /// <summary>
    /// The invoice builder is derived from CDPSUNAT and relies on inherited state: Campos,
    /// FileData, Mapeos, Errores, CDP, issuerHourValid and the two section fields. It also uses the
    /// inherited helpers that read mapped values.
    /// </summary>
    public class Invoice : CDPSUNAT
    {
        /// <summary>
        /// Fills Campos with the schema returned for Constantes.ESQUEMAS.FACTURA_BOLETA when the
        /// object is created, before any file data is set on it.
        /// </summary>
        public Invoice()
        {
            //Campos
            Esquema.SvcCampoSUNAT SvcCampoSUNAT = new Esquema.SvcCampoSUNAT();
            Campos = SvcCampoSUNAT.GetEsquema(Constantes.ESQUEMAS.FACTURA_BOLETA);
        }

        /// <summary>
        /// Entry point for one ERP file. FileData and Mapeos must be set before GetXMLInvoice runs,
        /// because the item pass reads FileData.Registros directly. The invoice is returned whether
        /// or not some fields reported errors. The only sign of skipped fields is what gets
        /// appended to errores, while broken rules such as a duplicated vehicle plate or partial
        /// prepaid data throw out of this method instead.
        /// </summary>
        public UBL20.InvoiceType GetXMLSUNAT(Common.Entities.Parser.ERPFile fileData, ref Esquema.CampoSUNATErrores errores)
        {
            this.FileData = fileData;
            // Mapeos is taken from the map of the file passed in, so each file is processed with
            // its own mappings.
            this.Mapeos = fileData.Mapa.Mapeos;

            UBL20.InvoiceType invoice = GetXMLInvoice();

            // The errors gathered on this.Errores during the build are copied to the caller's list
            // after the invoice is complete.
            errores.AddRange(this.Errores);
            return invoice;
        }

        /// <summary>
        /// Busca en los mapeos ERP, los que son justamente del tipo documento 01 (Factura)
        ///  y luego ordena los XML del documento en bloques por Segmentos identificados previamente, los cuales mapediantes la libreria
        ///  y API de UBL Builder en Factura, generan como objetos distintos de C#, los cuales pasan a llenar el InvoiceTypeUBL el cual
        ///  finalmente retorna la función.
        /// </summary>
        /// <returns></returns>
        private UBL20.InvoiceType GetXMLInvoice()
        {
            // The scalar header nodes are created here, along with one-slot arrays for Note,
            // PaymentMeans and PaymentTerms. FillMainXMLNodes writes into these objects and into
            // index 0 of these arrays rather than creating them. An array slot that gets no data
            // stays null.
            UBL20.InvoiceType invoice = new UBL20.InvoiceType();
            invoice.IssueDate = new UBL20.IssueDateType();
            invoice.ID = new UBL20.IDType();
            invoice.UBLVersionID = new UBL20.UBLVersionIDType();
            invoice.CustomizationID = new UBL20.CustomizationIDType();
            invoice.DocumentCurrencyCode = new UBL20.DocumentCurrencyCodeType();
            invoice.Note = new UBL20.NoteType[1];
            invoice.PaymentMeans = new UBL20.PaymentMeansType[1];
            invoice.PaymentTerms = new UBL20.PaymentTermsType[1];
            // Both party objects made here are replaced by the out values of
            // GenerarObjetosUBLMainNodes before they are attached to the invoice.
            UBL20.SupplierPartyType supplierParty = new UBL20.SupplierPartyType();
            UBL20.CustomerPartyType customerParty = new UBL20.CustomerPartyType();
            GenerarObjetosUBLMainNodes(out supplierParty, out customerParty);
            invoice.AccountingSupplierParty = supplierParty;
            invoice.AccountingCustomerParty = customerParty;
            
            // The seller party comes from the INFORMACION_ADICIONAL section and is filled before
            // the main node pass. It only sets invoice.SellerSupplierParty.
            FillSellerSupplierParty(Constantes.SECCIONES_SUNAT.INFORMACION_ADICIONAL, invoice);

            // numeroFactura receives the log text that FillMainXMLNodes builds for the HEADER
            // section, one line per field, not a single field value.
            string numeroFactura = FillMainXMLNodes(invoice, Constantes.SECCIONES_SUNAT.HEADER);
            // The later sections use the same routing. When two sections map the same field, the
            // one handled later replaces what the earlier one set.
            FillMainXMLNodes(invoice, Constantes.SECCIONES_SUNAT.INFORMACION_ADICIONAL);
            FillMainXMLNodes(invoice, Constantes.SECCIONES_SUNAT.FOOTER);
            FillMainXMLNodes(invoice, Constantes.SECCIONES_SUNAT.INFORMACION_EMISOR);

            FillMainXMLNodes(invoice, Constantes.SECCIONES_SUNAT.INFORMACION_RECEPTOR_DIRECCION);
            FillMainXMLNodes(invoice, Constantes.SECCIONES_SUNAT.INFORMACION_RECEPTOR_DIRECCION);

            // The issue time is added only when issuerHourValid is set and CDP.HoraEmision has
            // text. The ?? operator keeps any IssueTime already on the invoice.
            if (issuerHourValid)
            {
                // Verifico que el elemento hora venga en el documento
                if (!string.IsNullOrEmpty(CDP.HoraEmision))
                {
                    invoice.IssueTime = invoice.IssueTime ?? new UBL20.IssueTimeType
                    {
                        Value = CDP.HoraEmision
                    };
                }
            }

            // These steps make sure the customer's first legal entity has a registration address
            // with one address line. Each level is created only when it is missing, so the Line
            // check below can read AddressLine[0]. PartyLegalEntity[0] itself must already exist
            // at this point.
            invoice.AccountingCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress = invoice.AccountingCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress ?? new UBL20.AddressType();
            invoice.AccountingCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress.AddressLine = invoice.AccountingCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress.AddressLine ?? new UBL20.AddressLineType[1];
            invoice.AccountingCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress.AddressLine[0] = invoice.AccountingCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress.AddressLine[0] ?? new UBL20.AddressLineType();

            // The address line gets a value only when nothing set it earlier, and that value is
            // the invoice ID value. For example, an ID value of X with no mapped line leaves
            // Line.Value equal to X, while a line already filled by the receptor address fields is
            // kept.
            if (invoice.AccountingCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress.AddressLine[0].Line == null && invoice.ID != null)
            {
                invoice.AccountingCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress.AddressLine[0].Line = new UBL20.LineType()
                {
                    Value = invoice.ID.Value
                };
            }

            // This object becomes the content of the first UBL extension. The calls below add
            // properties, the transaction type, monetary totals, despatch data and deductions to
            // it before it is wrapped.
            UBL20.AdditionalInformationType1 additionalInformationType = new UBL20.AdditionalInformationType1();

            // Additional properties are gathered from five sections. ToArray keeps this section
            // order in the output, and a section that returns nothing adds no entries.
            var adittionalProperty = new System.Collections.Generic.List<UBL20.AdditionalPropertyType>();
            adittionalProperty.AddRange(FillRegistroAdditionalProperty(Constantes.SECCIONES_SUNAT.LEYENDAS));
            adittionalProperty.AddRange(FillRegistroAdditionalProperty(Constantes.SECCIONES_SUNAT.RECURSOS_HIDROBIOLOGICOS));
            adittionalProperty.AddRange(FillRegistroAdditionalProperty(Constantes.SECCIONES_SUNAT.TRANSPORTE_TERRESTRE_BIENES));
            adittionalProperty.AddRange(FillRegistroAdditionalProperty(Constantes.SECCIONES_SUNAT.BENEFICIO_HOSPEDAJES));
            adittionalProperty.AddRange(FillRegistroAdditionalProperty(Constantes.SECCIONES_SUNAT.DETRACCIONES));
            additionalInformationType.AdditionalProperty = adittionalProperty.ToArray();

            // The transaction type from the HEADER section goes into the same
            // additionalInformationType object.
            FillSUNATTransaction(Constantes.SECCIONES_SUNAT.HEADER, additionalInformationType);

            // Builds invoice.PayeeParty from the DEDUCCION_PERSONA_NATURAL section. When that
            // section has no records, PayeeParty is left untouched and the clean-up at the end
            // skips it.
            FillDPNSecction(invoice, Constantes.SECCIONES_SUNAT.DEDUCCION_PERSONA_NATURAL);

            var additionalMonetaryTotal = new System.Collections.Generic.List<UBL20.AdditionalMonetaryTotalType>();
            additionalMonetaryTotal.AddRange(FillRegistroAdditionalMonetaryTotal(Constantes.SECCIONES_SUNAT.HEADER, esERPComun: false));
            // Only the first HEADER monetary total is tested, and this happens before any other
            // section is appended. It is kept when its PayableAmount value turns into a non-empty
            // string, and then its ID is set to 2005, creating the ID if needed. Otherwise it is
            // removed. For example, with two HEADER entries the first gets ID 2005 and the second
            // stays as returned, untested.
            if (additionalMonetaryTotal.Count > 0)
            {
                if (!string.IsNullOrEmpty(additionalMonetaryTotal[0].PayableAmount.Value.ToString() ?? ""))
                {
                    additionalMonetaryTotal[0].ID = additionalMonetaryTotal[0].ID ?? new UBL20.IDType();
                    additionalMonetaryTotal[0].ID.Value = "2005";
                }
                else
                {
                    additionalMonetaryTotal.Remove(additionalMonetaryTotal[0]);
                }
            }
            // The remaining total sections follow in this fixed order. Only
            // OTROS_CONCEPTOS_TRIBUTARIOS is read with esERPComun true.
            additionalMonetaryTotal.AddRange(FillRegistroAdditionalMonetaryTotal(Constantes.SECCIONES_SUNAT.HEADERIMP, esERPComun: false));
            additionalMonetaryTotal.AddRange(FillRegistroAdditionalMonetaryTotal(Constantes.SECCIONES_SUNAT.TOTAL_GRAVADO, esERPComun: false));
            additionalMonetaryTotal.AddRange(FillRegistroAdditionalMonetaryTotal(Constantes.SECCIONES_SUNAT.TOTAL_INAFECTO, esERPComun: false));
            additionalMonetaryTotal.AddRange(FillRegistroAdditionalMonetaryTotal(Constantes.SECCIONES_SUNAT.TOTAL_EXONERADO, esERPComun: false));
            additionalMonetaryTotal.AddRange(FillRegistroAdditionalMonetaryTotal(Constantes.SECCIONES_SUNAT.TOTAL_OPERACIONES_GRATUITAS, esERPComun: false));
            additionalMonetaryTotal.AddRange(FillRegistroAdditionalMonetaryTotal(Constantes.SECCIONES_SUNAT.PERCEPCION, esERPComun: false));
            additionalMonetaryTotal.AddRange(FillRegistroAdditionalMonetaryTotal(Constantes.SECCIONES_SUNAT.OTROS_CONCEPTOS_TRIBUTARIOS, esERPComun: true));
            additionalMonetaryTotal.AddRange(FillRegistroAdditionalMonetaryTotal(Constantes.SECCIONES_SUNAT.TOTAL_DESCUENTOS, esERPComun: false));
            additionalMonetaryTotal.AddRange(FillRegistroAdditionalMonetaryTotal(Constantes.SECCIONES_SUNAT.DESCUENTOS_CARGOS, esERPComun: false));
            additionalMonetaryTotal.AddRange(FillRegistroAdditionalMonetaryTotal(Constantes.SECCIONES_SUNAT.FOOTER, esERPComun: false));
            additionalInformationType.AdditionalMonetaryTotal = additionalMonetaryTotal.ToArray();

            // Despatch and deduction details are added to the same additional information object
            // after the totals, so all of them end up together in the first extension.
            FillSUNATEmbededDespatchAdvice(Constantes.SECCIONES_SUNAT.TRASLADO_BIENES, additionalInformationType);

            FillSUNATDeductions(Constantes.SECCIONES_SUNAT.INFORMACION_ADICIONAL_DETRACCIONES, additionalInformationType);

            //Garreren Addition Info
            Entities.UBL.AdditionalDocumentInformation garrerenAdditionalDocumentInformation = new AdditionalDocumentInformation();
            // The Garreren information object gets header data and notes here. FillRegistrosItems
            // adds its Items array later, so its extension must be built after the items.
            FillAddInfoForGarrerenUblExtension(garrerenAdditionalDocumentInformation, Constantes.SECCIONES_SUNAT.HEADER);
            FillNotesForGarrerenUblExtension(garrerenAdditionalDocumentInformation, Constantes.SECCIONES_SUNAT.NOTAS);

            var despachReference = new System.Collections.Generic.List<UBL20.DocumentReferenceType>();
            // Each reference array holds whatever FillRegistroReferencias returns for its section,
            // GUIAS for despatch and DOCUMENTO_RELACIONADO for related documents. An empty result
            // gives an empty array rather than null.
            despachReference = FillRegistroReferencias(Constantes.SECCIONES_SUNAT.GUIAS);
            invoice.DespatchDocumentReference = despachReference.ToArray();

            System.Collections.Generic.List<UBL20.DocumentReferenceType> RelatedDocReference = new System.Collections.Generic.List<UBL20.DocumentReferenceType>();
            RelatedDocReference = FillRegistroReferencias(Constantes.SECCIONES_SUNAT.DOCUMENTO_RELACIONADO);
            invoice.AdditionalDocumentReference = RelatedDocReference.ToArray();
            this.CDP.EsNotaBoleta = false;

            // Tax totals are gathered from seven sections in this order. TOTAL_EXONERADO,
            // TOTAL_INAFECTO and TOTAL_OPERACIONES_GRATUITAS are also read above for monetary
            // totals, so one section can feed both arrays.
            var taxTotal = new System.Collections.Generic.List<UBL20.TaxTotalType>();
            taxTotal.AddRange(FillRegistroImpuestos(Constantes.SECCIONES_SUNAT.TOTAL_IGV));
            taxTotal.AddRange(FillRegistroImpuestos(Constantes.SECCIONES_SUNAT.TOTAL_ISC));
            taxTotal.AddRange(FillRegistroImpuestos(Constantes.SECCIONES_SUNAT.TOTAL_OTROS_TRIBUTOS));
            taxTotal.AddRange(FillRegistroImpuestos(Constantes.SECCIONES_SUNAT.TOTAL_EXONERADO));
            taxTotal.AddRange(FillRegistroImpuestos(Constantes.SECCIONES_SUNAT.TOTAL_INAFECTO));
            taxTotal.AddRange(FillRegistroImpuestos(Constantes.SECCIONES_SUNAT.TOTAL_EXPORTACION));
            taxTotal.AddRange(FillRegistroImpuestos(Constantes.SECCIONES_SUNAT.TOTAL_OPERACIONES_GRATUITAS));

            invoice.TaxTotal = taxTotal.ToArray();

            // Prepaid payments come from the ANTICIPOS section. FillPrepaidAmounts throws when the
            // prepaid data is only partly given, which ends the whole build before the items are
            // read.
            System.Collections.Generic.List<UBL20.PaymentType> prepaidAmounts = new Base.List<UBL20.PaymentType>();
            prepaidAmounts.AddRange(FillPrepaidAmounts(Constantes.SECCIONES_SUNAT.ANTICIPOS));
            invoice.PrepaidPayment = prepaidAmounts.ToArray();

            var items = new System.Collections.Generic.List<UBL20.InvoiceLineType>();
            // Items must exist before the additional-information pass at 169, which writes into
            // InvoiceLine[0]. Filling the items also fills
            // garrerenAdditionalDocumentInformation.Items.
            items.AddRange(FillRegistrosItems(Constantes.SECCIONES_SUNAT.ITEMS, garrerenAdditionalDocumentInformation));

            invoice.InvoiceLine = items.ToArray();

            // The vehicle plate from INFORMACION_ADICIONAL is written into the first invoice line.
            // This runs after InvoiceLine is assigned so that the duplicate-plate check can see
            // identifications already on every line.
            FillItemsWithAdditionalInformationSegment(Constantes.SECCIONES_SUNAT.INFORMACION_ADICIONAL, invoice.InvoiceLine);

            // The order of the extensions is fixed: the additional information first, then the
            // Garreren block.
            UBL20.UBLExtensionType InvoiceBuilderExtension = new UBL20.UBLExtensionType
            {
                ExtensionContent = UBLCreateAdditionalInformation(additionalInformationType)
            };

            UBL20.UBLExtensionType InvoiceGarrerenExtension = new UBL20.UBLExtensionType
            {
                ExtensionContent = UBLCreateAdditionalInformationGarreren(garrerenAdditionalDocumentInformation)
            };

            var extensions = new System.Collections.Generic.List<UBL20.UBLExtensionType>();

            // The order added here is the order the extensions appear in invoice.UBLExtensions.
            extensions.Add(InvoiceBuilderExtension);
            extensions.Add(InvoiceGarrerenExtension);

            invoice.UBLExtensions = extensions.ToArray();

            // The signature is built from the supplier's CustomerAssignedAccountID value and the
            // RegistrationName of its first legal entity, so both must already be set by the
            // emitter fields.
            invoice.Signature = GetSignature(invoice.AccountingSupplierParty.CustomerAssignedAccountID.Value, invoice.AccountingSupplierParty.Party.PartyLegalEntity[0].RegistrationName.Value);

            // An empty supplier postal address ID is replaced by null, so no ID with an empty
            // value is kept. The address itself stays.
            if (invoice.AccountingSupplierParty.Party.PostalAddress != null)
            {
                if (string.IsNullOrEmpty(invoice.AccountingSupplierParty.Party.PostalAddress.ID.Value))
                {
                    invoice.AccountingSupplierParty.Party.PostalAddress.ID = null;
                }
            }

            // Clean-up of PayeeParty names. An empty PartyName array becomes null, and any entry
            // without a Name becomes a null slot. The length check comes first, so the loop only
            // sees non-empty arrays. For example, with three names where only the second has a
            // Name, slots 0 and 2 become null and slot 1 stays.
            if (invoice.PayeeParty != null && invoice.PayeeParty.PartyName != null && invoice.PayeeParty.PartyName.Length == 0)
            {
                invoice.PayeeParty.PartyName = null;
            }
            if (invoice.PayeeParty != null && invoice.PayeeParty.PartyName != null && invoice.PayeeParty.PartyName.Length != 0)
            {
                for (int i = 0; i < invoice.PayeeParty.PartyName.Length; i++)
                {
                    if (invoice.PayeeParty.PartyName[i].Name == null)
                    {
                        invoice.PayeeParty.PartyName[i] = null;
                    }
                }
            }
            // The same clean-up is applied to PartyIdentification, where entries whose ID was
            // never created become null slots. An entry that only received a document type still
            // has an ID carrying the schemeID, so it is kept.
            if (invoice.PayeeParty != null && invoice.PayeeParty.PartyIdentification != null && invoice.PayeeParty.PartyIdentification.Length == 0)
            {
                invoice.PayeeParty.PartyIdentification = null;
            }
            if (invoice.PayeeParty != null && invoice.PayeeParty.PartyIdentification != null && invoice.PayeeParty.PartyIdentification.Length != 0)
            {
                for (int i = 0; i < invoice.PayeeParty.PartyIdentification.Length; i++)
                {
                    if (invoice.PayeeParty.PartyIdentification[i].ID == null)
                    {
                        invoice.PayeeParty.PartyIdentification[i] = null;
                    }
                }
            }

            return invoice;
        }

        /// <summary>
        /// Reads the INFORMACION_ADICIONAL section again and writes NUMERO_PLACA_VEHICULO into
        /// AdditionalItemIdentification[0].ID of the first line, creating Item, the one-element
        /// array and the ID on demand. It throws if any line already carries a value there before
        /// this method writes one, since a plate may come from the item or from this section but
        /// not both. With records present, items needs at least one line.
        /// </summary>
        private void FillItemsWithAdditionalInformationSegment(Constantes.SECCIONES_SUNAT seccion, UBL20.InvoiceLineType[] items)
        {
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            //ERP Mapper
            int cantidadRegistros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);
            // With no records there is no plate to place, and items[0] is never read.
            if (cantidadRegistros == 0)
                return;

            UBL20.InvoiceLineType itemInfo = items[0];
            // Campos de la seccion
            foreach (Esquema.CampoSUNAT c in camposSUNATSeccion)
            {
                Esquema.CampoSUNATErrores errores = new Esquema.CampoSUNATErrores();
                List<string> dataList = GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, c, ref errores);
                // A field with no values is skipped before its errors are looked at, so errors are
                // recorded only for fields that returned values. A field with values and errors is
                // skipped after recording them, so one bad field does not block the others.
                if (dataList.Count == 0) continue;

                if (errores.Count != 0)
                {
                    this.Errores.AddRange(errores);
                    continue;
                }

                // placaAsignada is reset for each field and set after the first write. Without it,
                // the duplicate scan for the next record would find the plate this loop just wrote
                // and throw. The if statement guards only the foreach scan, not the writes below
                // it.
                bool placaAsignada = false;
                for (int ii = 0; ii < cantidadRegistros; ii++)
                {
                    // When a field has fewer values than records, its first value is used for
                    // every record. For example, 3 records and 1 value read index 0 three times,
                    // while 3 values read indexes 0, 1 and 2.
                    string data = dataList[dataList.Count < cantidadRegistros ? 0 : ii];
                    if (UtilsStrings.IsNullOrEmpty(data)) continue;
                    switch (c.Campo)
                    {
                        case "NUMERO_PLACA_VEHICULO":
                            if (string.IsNullOrEmpty(data)) continue;
                            if (!placaAsignada)
                            foreach (UBL20.InvoiceLineType invoiceLine in items)
                            {
                                if (invoiceLine.Item != null && invoiceLine.Item.AdditionalItemIdentification != null && invoiceLine.Item.AdditionalItemIdentification.Length > 0 && invoiceLine.Item.AdditionalItemIdentification[0].ID != null && !string.IsNullOrEmpty(invoiceLine.Item.AdditionalItemIdentification[0].ID.Value))
                                    throw new Exception("El documento tiene un número de placa de vehículo en los campos ITE+10 y ADI+1, utilice solo uno de los dos.");
                            }
                            // Every record writes the same first line, so with several non-empty
                            // plate values the last one wins. For example, values P1 then P2 leave
                            // P2.
                            if (itemInfo.Item == null)
                                itemInfo.Item = new UBL20.ItemType();
                            if (itemInfo.Item.AdditionalItemIdentification == null)
                                itemInfo.Item.AdditionalItemIdentification = new UBL20.ItemIdentificationType[1] { new UBL20.ItemIdentificationType() };
                            if (itemInfo.Item.AdditionalItemIdentification[0].ID == null)
                                itemInfo.Item.AdditionalItemIdentification[0].ID = new UBL20.IDType();
                            itemInfo.Item.AdditionalItemIdentification[0].ID.Value = data;
                            placaAsignada = true;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new SellerSupplierParty whose postal address comes from the address fields of
        /// the given section, then assigns it to the invoice. With no records it returns before
        /// touching the invoice. Otherwise the party is assigned even if no field matched, which
        /// leaves a postal address with no values. Field names outside the switch are ignored here,
        /// so the same section can carry the other INFORMACION_ADICIONAL data read elsewhere in
        /// this class.
        /// </summary>
        private void FillSellerSupplierParty(Constantes.SECCIONES_SUNAT seccion, UBL20.InvoiceType invoice)
        {
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            int cantidadRegistros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);

            if (cantidadRegistros == 0)
                return;

            UBL20.SupplierPartyType sellerParty = new UBL20.SupplierPartyType();
            sellerParty.Party = new UBL20.PartyType();
            sellerParty.Party.PostalAddress = new UBL20.AddressType();

            foreach (Esquema.CampoSUNAT c in camposSUNATSeccion)
            {
                Esquema.CampoSUNATErrores errores = new Esquema.CampoSUNATErrores();
                // Values for a field are fetched once for all records, and the fields are
                // processed in the order the section lists them.
                List<string> dataList = GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, c, ref errores);
                if (dataList.Count == 0) continue;

                if (errores.Count != 0)
                {
                    this.Errores.AddRange(errores);
                    continue;
                }

                for (int ii = 0; ii < cantidadRegistros; ii++)
                {
                    // All records write the same address properties, so the last non-empty value
                    // of a field is kept. For example, DISTRITO values A then B give B, and A then
                    // empty give A.
                    string data = dataList[dataList.Count < cantidadRegistros ? 0 : ii];

                    // Empty values skip the switch, so they never clear a property set by an
                    // earlier record.
                    if (UtilsStrings.IsNullOrEmpty(data)) continue;

                    switch (c.Campo)
                    {
                        case "CODIGO_UBIGEO":
                            if (!string.IsNullOrEmpty(data))
                                sellerParty.Party.PostalAddress.PostalZone = new UBL20.PostalZoneType()
                                {
                                    Value = data
                                };
                            break;
                        case "DIRECCION_DETALLADA":
                            if (!string.IsNullOrEmpty(data))
                                sellerParty.Party.PostalAddress.StreetName = new UBL20.StreetNameType()
                                {
                                    Value = data
                                };
                            break;
                        case "URBANIZACION":
                            if (!string.IsNullOrEmpty(data))
                                sellerParty.Party.PostalAddress.CitySubdivisionName = new UBL20.CitySubdivisionNameType()
                                {
                                    Value = data
                                };
                            break;
                        case "PROVINCIA":
                            if (!string.IsNullOrEmpty(data))
                                sellerParty.Party.PostalAddress.CityName = new UBL20.CityNameType()
                                {
                                    Value = data
                                };
                            break;
                        case "DEPARTAMENTO":
                            if (!string.IsNullOrEmpty(data))
                                sellerParty.Party.PostalAddress.CountrySubentity = new UBL20.CountrySubentityType()
                                {
                                    Value = data
                                };
                            break;
                        case "DISTRITO":
                            if (!string.IsNullOrEmpty(data))
                                sellerParty.Party.PostalAddress.District = new UBL20.DistrictType()
                                {
                                    Value = data
                                };
                            break;
                        case "CODIGO_PAIS":
                            if (!string.IsNullOrEmpty(data))
                            {
                                // Country is created again for each value, which replaces any
                                // earlier IdentificationCode.
                                sellerParty.Party.PostalAddress.Country = new UBL20.CountryType();
                                sellerParty.Party.PostalAddress.Country.IdentificationCode = new UBL20.IdentificationCodeType()
                                {
                                    Value = data
                                };
                            }
                            break;
                    }
                }
            }
            invoice.SellerSupplierParty = sellerParty;
        }

        /// <summary>
        /// Llena la sección que contiene todas las distintas formas de pagos, anticipos, pagos pendientes
        /// Pueden ser varios de acuerdo a los mapeos desde el ERP
        /// </summary>
        /// <param name="seccion"></param>
        private IEnumerable<UBL20.PaymentType> FillPrepaidAmounts(Constantes.SECCIONES_SUNAT seccion)
        {
            // valido and mensaje remember that some prepaid value was empty and which field it
            // belonged to. contRegvalidosPrepaidPayment counts each non-empty value written for
            // the five counted fields. The currency field is not counted.
            bool valido = true;
            int contRegvalidosPrepaidPayment = 0;
            string mensaje = "";
            List<UBL20.PaymentType> complementoItems = new Base.List<UBL20.PaymentType>();
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            //ERP Mapper
            int cantidadRegistros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);

            if (cantidadRegistros == 0)
                return complementoItems;

            // One PaymentType per record is created up front so the field loop can write into
            // complementoItems[ii] by record index.
            for (int i = 0; i < cantidadRegistros; i++)
                complementoItems.Add(new UBL20.PaymentType());

            for (int i = 0; i < cantidadRegistros; i++)
            {
                // Campos de la seccion
                foreach (Esquema.CampoSUNAT c in camposSUNATSeccion)
                {
                    Esquema.CampoSUNATErrores errores = new Esquema.CampoSUNATErrores();
                    List<string> dataList = GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, c, ref errores);
                    // The skip rules match the other helpers: no values means the field is
                    // skipped, and values with errors are recorded and then skipped.
                    if (dataList.Count == 0) continue;

                    if (errores.Count != 0)
                    {
                        this.Errores.AddRange(errores);
                        continue;
                    }

                    for (int ii = 0; ii < cantidadRegistros; ii++)
                    {
                        // An empty value stops the record loop for this field, marks the section
                        // invalid and stores a message naming the field. Processing then continues
                        // with the next field.
                        string data = dataList[dataList.Count < cantidadRegistros ? 0 : ii];

                        //Sólamente se elimian de la lista por ahora
                        if (data.Equals(string.Empty))
                        {
                            mensaje = "Al enviar información de anticipos segmento ANT, debe informar todos los campos. " +
                                    "Falta informar el campo " + c.Campo;
                            valido = false;
                            break;
                        }

                        // The cases fill three parts of a payment: the amount with its currency,
                        // the ID value with its schemeID, and the InstructionID value with its
                        // schemeID. VALOR_ANTICIPO_MONEDA is applied only if PaidAmount already
                        // exists, so VALOR_ANTICIPO must come before it in the field order or the
                        // currency is dropped.
                        switch (c.Campo)
                        {
                            case "VALOR_ANTICIPO":
                                if (complementoItems[ii].PaidAmount == null) complementoItems[ii].PaidAmount = new UBL20.PaidAmountType();
                                contRegvalidosPrepaidPayment++;
                                complementoItems[ii].PaidAmount.Value = UtilsStrings.ToDecimal(data);
                                break;
                            case "VALOR_ANTICIPO_MONEDA":
                                if (complementoItems[ii].PaidAmount != null) complementoItems[ii].PaidAmount.currencyID = CDPSUNAT.GetMonedaCurrencyCode(data);
                                break;
                            case "TIPO_DOCUMENTO_ANTICIPO":
                                if (complementoItems[ii].ID == null) complementoItems[ii].ID = new UBL20.IDType();
                                contRegvalidosPrepaidPayment++;
                                complementoItems[ii].ID.schemeID = data;
                                break;
                            case "SERIE_CORRELATIVO_ANTICIPO":
                                if (complementoItems[ii].ID == null) complementoItems[ii].ID = new UBL20.IDType();
                                contRegvalidosPrepaidPayment++;
                                complementoItems[ii].ID.Value = data;
                                break;
                            case "TIPO_IDENTIFICACION_EMISOR":
                                if (complementoItems[ii].InstructionID == null) complementoItems[ii].InstructionID = new UBL20.InstructionIDType();
                                contRegvalidosPrepaidPayment++;
                                complementoItems[ii].InstructionID.schemeID = data;
                                break;
                            case "RUC_EMISOR_ANTICIPO":
                                if (complementoItems[ii].InstructionID == null) complementoItems[ii].InstructionID = new UBL20.InstructionIDType();
                                contRegvalidosPrepaidPayment++;
                                complementoItems[ii].InstructionID.Value = data;
                                break;
                        }
                    }
                }
            }
            // A single empty value discards every prepaid payment, not just the incomplete one.
            if (!valido)
            {
                complementoItems = new Base.List<UBL20.PaymentType>();
            }
            // A count of 3 or 4 is treated as partial prepaid data and throws with mensaje. For
            // example, one record with all five counted fields gives 5 and passes, while one with
            // only three filled gives 3 and throws. Counts of 0 to 2 pass. Because the list is
            // reset before this test, a throw also happens when the list has just been discarded.
            if (contRegvalidosPrepaidPayment > 2 && contRegvalidosPrepaidPayment < 5)
            {
                throw new Exception(mensaje);
            }

            return complementoItems;
        }

        /// <summary>
        /// Sets additionalInformationType.SUNATTransaction.ID from TIPO_OPERACION in the given
        /// section. There is no early return, and with zero records the loop simply does not run.
        /// SUNATTransaction is created on the first non-empty value, and the ID is replaced on each
        /// one after. For example, values A then B leave B, and A then empty leave A.
        /// </summary>
        private void FillSUNATTransaction(Constantes.SECCIONES_SUNAT seccion, UBL20.AdditionalInformationType1 additionalInformationType)
        {
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            int cantidadRegistros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);
            // Campos de la seccion
            foreach (Esquema.CampoSUNAT c in camposSUNATSeccion)
            {
                Esquema.CampoSUNATErrores errores = new Esquema.CampoSUNATErrores();
                // The same skip rules apply: no values means skip, and errors are recorded before
                // skipping.
                List<string> dataList = GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, c, ref errores);
                if (dataList.Count == 0) continue;

                if (errores.Count != 0)
                {
                    this.Errores.AddRange(errores);
                    continue;
                }

                for (int ii = 0; ii < cantidadRegistros; ii++)
                {
                    int position = ii;
                    if (dataList.Count < cantidadRegistros)
                        position = 0;

                    switch (c.Campo)
                    {
                        case "TIPO_OPERACION":
                            if (!string.IsNullOrEmpty(dataList[position]))
                            {
                                if (additionalInformationType.SUNATTransaction == null) additionalInformationType.SUNATTransaction = new UBL20.SUNATTransactionType();
                                additionalInformationType.SUNATTransaction.ID = new UBL20.IDType();
                                additionalInformationType.SUNATTransaction.ID.Value = dataList[position];
                            }
                            break;
                    }
                }
            }
        }

        #region Campos especificos a varios segmentos
        /// <summary>
        /// Función propia del tipo documento, que tiene segmentos donde los valores necesitan recorrerse de forma mas detallada
        /// como los items de factura a los impuestos de cada iten de factura o los prepaid payments
        /// </summary>
        /// <param name="seccion"></param>
        private IEnumerable<UBL20.InvoiceLineType> FillRegistrosItems(Constantes.SECCIONES_SUNAT seccion, Entities.UBL.AdditionalDocumentInformation invoiceAdditionalDocumentInformation)
        {
            // complementoItems and pricingReferences are parallel lists indexed by record.
            // FillRenglon always gets the line and the pricing reference that belong to the same
            // record.
            List<UBL20.InvoiceLineType> complementoItems = new List<UBL20.InvoiceLineType>();
            List<UBL20.PricingReferenceType> pricingReferences = new List<UBL20.PricingReferenceType>();
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);

            //ERP Mapper
            int cantidadRegistros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);

            if (cantidadRegistros == 0)
                return complementoItems;

            for (int i = 0; i < cantidadRegistros; i++)
            {
                complementoItems.Add(new UBL20.InvoiceLineType());
                // Each pricing reference starts with two null AlternativeConditionPrice slots.
                pricingReferences.Add(
                    new UBL20.PricingReferenceType()
                    {
                        AlternativeConditionPrice = new UBL20.PriceType[2]
                    });
            }

            // Campos de la seccion
            foreach (Esquema.CampoSUNAT c in camposSUNATSeccion)
            {
                Esquema.CampoSUNATErrores errores = new Esquema.CampoSUNATErrores();
                List<string> dataList = GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, c, ref errores);
                // A field without values is skipped, and a field with errors is recorded and then
                // skipped, so all lines miss that field together.
                if (dataList.Count == 0) continue;

                if (errores.Count != 0)
                {
                    this.Errores.AddRange(errores);
                    continue;
                }

                for (int ii = 0; ii < cantidadRegistros; ii++)
                {
                    string data = dataList[dataList.Count < cantidadRegistros ? 0 : ii];
                    // FillRenglon handles one field for one line. It receives the line's pricing
                    // reference, the record index and this.Errores, and short value lists follow
                    // the same first-value rule.
                    FillRenglon(c, data, complementoItems[ii], pricingReferences[ii], ii, this.Errores);
                }
            }
            // CleanNodosPricingReference runs once per line after every field is applied, so it
            // sees each line's final state.
            for (int i = 0; i < cantidadRegistros; i++)
                CleanNodosPricingReference(complementoItems[i]);

            //GARREREN ADDITIONAL INFORMATION EXTENSION
            IEnumerable<Parser.ERPRecord> itemsInGroup = FileData.Registros[0].Subregistros.Where(h => h.Esquema.EsItem);
            if (itemsInGroup.Count() == cantidadRegistros)
            {
                int itemPosition = 0;
                List<AdditionalDocumentInformationItem> items = new List<AdditionalDocumentInformationItem>();

                // The currency for every line's allowance charges comes from the first line only.
                // It uses that line's price amount currency, else its line extension amount
                // currency, else an empty string.
                string currencyID = "";
                if (complementoItems[itemPosition].Price != null && complementoItems[itemPosition].Price.PriceAmount != null)
                {
                    currencyID = complementoItems[itemPosition].Price.PriceAmount.currencyID.ToString();
                }
                else if (complementoItems[itemPosition].LineExtensionAmount != null)
                {
                    currencyID = complementoItems[itemPosition].LineExtensionAmount.currencyID.ToString();
                }

                UBL20.ItemType itemType = null;

                foreach (Parser.ERPRecord subsegmento in itemsInGroup)
                {
                    List<UBL20.TaxTotalType> subItemTaxTotalListVar = new List<UBL20.TaxTotalType>();
                    List<Entities.UBL.AdditionalDocumentInformationItemDiscountCharge> discountChargeItemList = new List<Entities.UBL.AdditionalDocumentInformationItemDiscountCharge>();
                    List<UBL20.AllowanceChargeType> allowanceChargeTypeTotalList = new List<UBL20.AllowanceChargeType>();
                    AdditionalDocumentInformationItem docItem = new Entities.UBL.AdditionalDocumentInformationItem();
                    itemType = null;

                    // Taxes, discount and charge entries, and FillDIHSecction data are read from
                    // the item's own subrecords. Each of these calls reloads the shared section
                    // fields for its own section, which does not disturb the ITEMS pass because
                    // that field loop has already finished.
                    if (subsegmento.Subregistros.Count > 0)
                    {
                        subItemTaxTotalListVar.AddRange(FillSubRegistrosItemsImpuestos(Constantes.SECCIONES_SUNAT.ITEM_IGV, subsegmento.Subregistros)); //Dentro de item ponia IGV_ITEM
                        subItemTaxTotalListVar.AddRange(FillSubRegistrosItemsImpuestos(Constantes.SECCIONES_SUNAT.ITEM_ISC, subsegmento.Subregistros)); //Dentro de item ponia ISC_ITEM
                        subItemTaxTotalListVar.AddRange(FillSubRegistrosItemsImpuestos(Constantes.SECCIONES_SUNAT.ITEM_IMPUESTOS, subsegmento.Subregistros)); //Dentro de item ponia IMPUESTO_ITEM
                        // The ITEM_DESCUENTOS_CARGOS section is read twice: once into docItem's
                        // extension entries and once into the line's AllowanceCharge using the
                        // currency from the first line.
                        discountChargeItemList.AddRange(CreateItemDiscountChargeElementsInGarrerenUblExtension(true, docItem, Constantes.SECCIONES_SUNAT.ITEM_DESCUENTOS_CARGOS, subsegmento.Subregistros));
                        allowanceChargeTypeTotalList.AddRange(CreateItemAllowanceChargeElements(docItem, Constantes.SECCIONES_SUNAT.ITEM_DESCUENTOS_CARGOS, subsegmento.Subregistros, currencyID));
                        // itemType is declared outside the loop, cleared for each item, and is
                        // replaced only when the item has subrecords.
                        itemType = FillDIHSecction(Constantes.SECCIONES_SUNAT.GASTOS_INTERESES_HIPOTECARIOS, subsegmento.Subregistros);
                    }
                    // Taxes and allowances replace the line's values only when the subrecords
                    // produced some. Otherwise the values already on the line stay.
                    if (subItemTaxTotalListVar.Count > 0)
                        complementoItems[itemPosition].TaxTotal = subItemTaxTotalListVar.ToArray();

                    if (allowanceChargeTypeTotalList.Count > 0)
                        complementoItems[itemPosition].AllowanceCharge = allowanceChargeTypeTotalList.ToArray();

                    // docItem copies the line ID, the seller item ID and the first alternative
                    // price data, so the extension item mirrors the line it is paired with.
                    if (complementoItems[itemPosition].ID != null)
                        docItem.LineNumber = complementoItems[itemPosition].ID.Value;

                    if (complementoItems[itemPosition].Item != null && complementoItems[itemPosition].Item.SellersItemIdentification != null && complementoItems[itemPosition].Item.SellersItemIdentification.ID != null)
                        docItem.ProductID = complementoItems[itemPosition].Item.SellersItemIdentification.ID.Value;

                    // Price data for the Garreren item is read from the first alternative price
                    // only.
                    if (complementoItems[itemPosition].PricingReference != null && complementoItems[itemPosition].PricingReference.AlternativeConditionPrice[0] != null && complementoItems[itemPosition].PricingReference.AlternativeConditionPrice[0].PriceAmount != null)
                        docItem.PriceAmount = complementoItems[itemPosition].PricingReference.AlternativeConditionPrice[0].PriceAmount.Value.ToString();

                    if (complementoItems[itemPosition].PricingReference != null && complementoItems[itemPosition].PricingReference.AlternativeConditionPrice[0] != null && complementoItems[itemPosition].PricingReference.AlternativeConditionPrice[0].PriceTypeCode != null)
                        docItem.PriceTypeCode = complementoItems[itemPosition].PricingReference.AlternativeConditionPrice[0].PriceTypeCode.Value;

                    if (discountChargeItemList.Count > 0)
                        docItem.DiscountCharge = discountChargeItemList.ToArray();

                    // Se busca el campo de ITE + 9, con grupo de subSegmento en complementoItems + N.
                    for (int j = 0; j < subsegmento.Campos.Count; j++)
                    {
                        // The item record's raw fields are scanned by name. CODIGO_PRODUCTO_GS1
                        // fills StandardItemIdentification.ID.Value and TIPO_GTIN fills its
                        // schemeID. Each creates the nodes on first use, so the two may arrive in
                        // either order.
                        if (!string.IsNullOrEmpty(subsegmento.Campos[j].Valor))
                        {
                            if (subsegmento.Campos[j].CampoID.Nombre == "CODIGO_PRODUCTO_GS1")
                            {
                                complementoItems[itemPosition].Item.StandardItemIdentification = complementoItems[itemPosition].Item.StandardItemIdentification ?? new UBL20.ItemIdentificationType();
                                complementoItems[itemPosition].Item.StandardItemIdentification.ID = complementoItems[itemPosition].Item.StandardItemIdentification.ID ?? new UBL20.IDType();
                                complementoItems[itemPosition].Item.StandardItemIdentification.ID.Value = subsegmento.Campos[j].Valor;
                            }

                            if (subsegmento.Campos[j].CampoID.Nombre == "TIPO_GTIN")
                            {
                                complementoItems[itemPosition].Item.StandardItemIdentification = complementoItems[itemPosition].Item.StandardItemIdentification ?? new UBL20.ItemIdentificationType();
                                complementoItems[itemPosition].Item.StandardItemIdentification.ID = complementoItems[itemPosition].Item.StandardItemIdentification.ID ?? new UBL20.IDType();
                                complementoItems[itemPosition].Item.StandardItemIdentification.ID.schemeID = subsegmento.Campos[j].Valor;
                            }
                        }
                    }
                    // A docItem is added for every item subrecord, even one that copied nothing,
                    // which keeps Items aligned with the lines.
                    items.Add(docItem);

                    // Properties and origin addresses from FillDIHSecction fill the line only
                    // where it has none. An existing AdditionalItemProperty or OriginAddress is
                    // kept.
                    if (itemType != null)
                    {
                        complementoItems[itemPosition].Item.AdditionalItemProperty = complementoItems[itemPosition].Item.AdditionalItemProperty ?? itemType.AdditionalItemProperty;
                        complementoItems[itemPosition].Item.OriginAddress = complementoItems[itemPosition].Item.OriginAddress ?? itemType.OriginAddress;
                    }
                    itemPosition += 1;
                }
                // Items is assigned only inside this block, so when the counts differ the
                // extension object keeps whatever Items it already had.
                invoiceAdditionalDocumentInformation.Items = items.ToArray();
            }
            

            return complementoItems;
        }

        /// <summary>
        /// Función primaria que busca en los valores que vienen en el archivo ERP, todos aquellos campos que tienen que ir en los
        /// nodos mas importantes y base del UBLInvoice, como los de los proveedores, emisores, el header general del tipo documento
        /// y los encabezados detalles. Los respectivos campos en forma de XML Nodes estan llamados de acuerdo a los objetos en C#
        /// generados desde la libreria UBLBuilder.
        /// </summary>
        /// <param name="invoice"></param>
        /// <param name="seccion"></param>
        private string FillMainXMLNodes(UBL20.InvoiceType invoice, Constantes.SECCIONES_SUNAT seccion)
        {
            // Unlike the multi-record helpers, this method reads a single value per field with
            // GetValorCampoSUNAT and does not count records first.
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            int Index = 0; string rtnLog = string.Empty;
            foreach (Esquema.CampoSUNAT c in camposSUNATSeccion)
            {
                try
                {
                    Esquema.CampoSUNATErrores errores = new Esquema.CampoSUNATErrores();
                    string data = GetValorCampoSUNAT(c, ref errores);
                    var InvoiceField = c.Campo;
                    Index += 1;

                    // Every field adds a log line before its error check, failing fields included.
                    // Index counts only within this call. For example, if CDP_TIPO is the second
                    // field with value X, the line reads INDEX:2 followed by the section,
                    // CAMPO:CDP_TIPO and VALOR:X.
                    rtnLog += string.Format("INDEX:{0} SECCION:{1} CAMPO:{2} VALOR:{3}", Index, c.Seccion, InvoiceField, data) + Environment.NewLine;

                    if (errores.Count != 0)
                    {
                        this.Errores.AddRange(errores);
                        continue;
                    }

                    // Routing goes by flag in this order: emitter, receiver, common data, total. A
                    // field with several flags goes to the first branch that matches, and only
                    // fields with none of the four flags reach the switch.
                    if (c.esNodoEmisor)
                    {
                        FillDatosEmisor(c.Campo, data, invoice.AccountingSupplierParty);
                    }
                    else if (c.esNodoReceptor)
                    {
                        FillDatosReceptor(c.Campo, data, invoice.AccountingCustomerParty);
                    }
                    else if (c.esDatoComun)
                    {
                        // The common header nodes passed here are the objects created at the start
                        // of GetXMLInvoice, so FillDatosComunes can only fill them in place.
                        FillDatosComunes(c.Campo, data, invoice.IssueDate, invoice.ID, invoice.UBLVersionID, invoice.CustomizationID, invoice.DocumentCurrencyCode);
                    }
                    else if (c.esTotal)
                    {
                        // LegalMonetaryTotal is created on the first total field and shared by all
                        // later ones.
                        if (invoice.LegalMonetaryTotal == null)
                            invoice.LegalMonetaryTotal = new UBL20.MonetaryTotalType();
                        FillMonetaryTotal(c.Campo, data, invoice.LegalMonetaryTotal, false);
                    }
                    else
                        switch (c.Campo)
                        {
                            // The type code is stored in three places: Hash.TipoComprobante,
                            // CDP.IdTipoComprobante and a new InvoiceTypeCode on the invoice.
                            case "CDP_TIPO":
                                Hash.TipoComprobante = data;
                                this.CDP.IdTipoComprobante = data;
                                
                                invoice.InvoiceTypeCode = new UBL20.InvoiceTypeCodeType();
                                invoice.InvoiceTypeCode.Value = data;
                                break;
                            // An empty template code sets Note to null, so the one-slot array is
                            // not left holding a null entry. A non-empty value fills slot 0.
                            case "CODIGO_PLANTILLA":
                                if (!string.IsNullOrEmpty(data))
                                {
                                    invoice.Note[0] = new UBL20.NoteType();
                                    invoice.Note[0].Value = data;
                                }
                                else
                                {
                                    invoice.Note = null;
                                }
                                break;
                            // The due date is parsed with DateTime.Parse under the current
                            // culture. Text it cannot parse throws a FormatException, which the
                            // catch below passes on, ending the whole build.
                            case "FECHA_VENCIMIENTO":
                                if (!data.Equals(string.Empty))
                                {
                                    invoice.PaymentMeans[0] = new UBL20.PaymentMeansType();
                                    invoice.PaymentMeans[0].PaymentDueDate = new UBL20.PaymentDueDateType();
                                    invoice.PaymentMeans[0].PaymentDueDate.Value = DateTime.Parse(data);
                                }
                                break;
                            case "CONDICIONES_DE_PAGO":
                                if (!UtilsStrings.IsNullOrEmpty(data))
                                {
                                    invoice.PaymentTerms[0] = new UBL20.PaymentTermsType();
                                    invoice.PaymentTerms[0].ID = new UBL20.IDType();
                                    invoice.PaymentTerms[0].ID.Value = data;
                                }
                                break;
                            case "ORDEN_DE_COMPRA":
                                if (!UtilsStrings.IsNullOrEmpty(data))
                                {
                                    invoice.OrderReference = new UBL20.OrderReferenceType();
                                    invoice.OrderReference.ID = new UBL20.IDType();
                                    invoice.OrderReference.ID.Value = data;
                                }
                                break;
                            // The annex code goes on the registration address of the supplier's
                            // first legal entity. That address must already exist, because unlike
                            // the USUARIO_* cases nothing is created here.
                            case "CODIGO_ANEXO_OPERACION":
                                if (!UtilsStrings.IsNullOrEmpty(data))
                                {
                                    invoice.AccountingSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress.AddressTypeCode = new UBL20.AddressTypeCodeType()
                                    {
                                        Value = data
                                    };
                                }
                                break;
                            // The USUARIO_* cases write the customer's registration address and
                            // create it when it is missing. Each case sets a single property, so
                            // the order of these fields does not matter.
                            case "USUARIO_URBANIZACION":
                                if (!UtilsStrings.IsNullOrEmpty(data))
                                {
                                    invoice.AccountingCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress = invoice.AccountingCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress ?? new UBL20.AddressType();
                                    invoice.AccountingCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress.CitySubdivisionName = new UBL20.CitySubdivisionNameType()
                                    {
                                        Value = data
                                    };
                                }
                                break;
                            case "USUARIO_PROVINCIA":
                                if (!UtilsStrings.IsNullOrEmpty(data))
                                {
                                    invoice.AccountingCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress = invoice.AccountingCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress ?? new UBL20.AddressType();
                                    invoice.AccountingCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress.CityName = new UBL20.CityNameType()
                                    {
                                        Value = data
                                    };

                                }
                                break;
                            case "USUARIO_CODIGO_UBIGEO":
                                if (!UtilsStrings.IsNullOrEmpty(data))
                                {
                                    invoice.AccountingCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress = invoice.AccountingCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress ?? new UBL20.AddressType();
                                    invoice.AccountingCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress.ID = new UBL20.IDType()
                                    {
                                        Value = data
                                    };
                                }
                                break;
                            case "USUARIO_DEPARTAMENTO":
                                if (!UtilsStrings.IsNullOrEmpty(data))
                                {
                                    invoice.AccountingCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress = invoice.AccountingCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress ?? new UBL20.AddressType();
                                    invoice.AccountingCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress.CountrySubentity = new UBL20.CountrySubentityType()
                                    {
                                        Value = data
                                    };
                                }
                                break;
                            case "USUARIO_DISTRITO":
                                if (!UtilsStrings.IsNullOrEmpty(data))
                                {
                                    invoice.AccountingCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress = invoice.AccountingCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress ?? new UBL20.AddressType();
                                    invoice.AccountingCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress.District = new UBL20.DistrictType()
                                    {
                                        Value = data
                                    };
                                }
                                break;
                            case "USUARIO_CODIGO_PAIS":
                                if (!UtilsStrings.IsNullOrEmpty(data))
                                {
                                    invoice.AccountingCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress = invoice.AccountingCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress ?? new UBL20.AddressType();
                                    invoice.AccountingCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress.Country = new UBL20.CountryType();
                                    invoice.AccountingCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress.Country.IdentificationCode = new UBL20.IdentificationCodeType()
                                    {
                                        Value = data
                                    };
                                }
                                break;
                            case "INCOTERM":
                                if (!UtilsStrings.IsNullOrEmpty(data))
                                {
                                    // DeliveryTerms is created once, and its ID is replaced on
                                    // each non-empty INCOTERM value.
                                    invoice.DeliveryTerms = invoice.DeliveryTerms ?? new UBL20.DeliveryTermsType();
                                    invoice.DeliveryTerms.ID = new UBL20.IDType()
                                    {
                                        Value = data
                                    };
                                }
                                break;

                        }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            return rtnLog;
        }

        #endregion

        /// <summary>
        /// Builds invoice.PayeeParty from the given section, with one PartyName and one
        /// PartyIdentification per record, paired by index. It returns without touching the invoice
        /// when there are no records. A record with no data leaves an empty entry, which
        /// GetXMLInvoice later turns into a null slot.
        /// </summary>
        private void FillDPNSecction(UBL20.InvoiceType invoice, Constantes.SECCIONES_SUNAT seccion)
        {
            try
            {
                UBL20.PartyType payeeParty = new UBL20.PartyType();
                List<UBL20.PartyIdentificationType> cliquePartyIdentification = new List<UBL20.PartyIdentificationType>();
                FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
                //ERP Mapper
                int cantidadRegistros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);

                if (cantidadRegistros == 0)
                    return;

                // Both arrays are sized to the record count and fully populated with empty
                // objects, so the field loop can write into any index.
                payeeParty.PartyName = new UBL20.PartyNameType[cantidadRegistros];
                for (int i = 0; i < cantidadRegistros; i++)
                {
                    cliquePartyIdentification.Add(new UBL20.PartyIdentificationType());
                    payeeParty.PartyName[i] = new UBL20.PartyNameType();
                }

                // Campos de la seccion
                foreach (Esquema.CampoSUNAT c in camposSUNATSeccion)
                {
                    Esquema.CampoSUNATErrores errores = new Esquema.CampoSUNATErrores();
                    List<string> dataList = GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, c, ref errores);
                    if (dataList.Count == 0) continue;

                    if (errores.Count != 0)
                    {
                        this.Errores.AddRange(errores);
                        continue;
                    }

                    // The loop runs over the values returned, not the record count, and writes
                    // slot ii. Values and slots line up only when each field returns one value per
                    // record.
                    for (int ii = 0; ii < dataList.Count; ii++)
                    {
                        switch (c.Campo)
                        {
                            // DOCUMENTO_BENEFICIARIO creates a fresh IDType, which discards any
                            // schemeID set earlier. It therefore has to come before
                            // TIPO_DOCUMENTO_BENEFICIARIO in the field order to keep both. For
                            // example, the order type then document leaves only the document
                            // number.
                            case "DOCUMENTO_BENEFICIARIO":
                                if (!string.IsNullOrEmpty(dataList[ii]))
                                    cliquePartyIdentification[ii].ID = new UBL20.IDType()
                                    {
                                        Value = dataList[ii]
                                    };
                                break;
                            case "TIPO_DOCUMENTO_BENEFICIARIO":
                                if (!string.IsNullOrEmpty(dataList[ii]))
                                {
                                    cliquePartyIdentification[ii].ID = cliquePartyIdentification[ii].ID ?? new UBL20.IDType();
                                    cliquePartyIdentification[ii].ID.schemeID = dataList[ii];
                                }
                                break;
                            case "APELLIDOS_NOMBRES_BENEFICIARIO":
                                if (!string.IsNullOrEmpty(dataList[ii]))
                                    payeeParty.PartyName[ii].Name = new UBL20.NameType1()
                                    {
                                        Value = dataList[ii]
                                    };
                                break;
                        }
                    }
                }

                payeeParty.PartyIdentification = cliquePartyIdentification.ToArray();
                invoice.PayeeParty = payeeParty;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds an ItemType with per-record AdditionalItemProperty and OriginAddress arrays from
        /// the given section, read within one item's subrecords through the overloads that take
        /// registros. It returns null when that item has no records for the section, and
        /// FillRegistrosItems then merges nothing. Array slots whose record has no data stay null.
        /// </summary>
        private UBL20.ItemType FillDIHSecction(Constantes.SECCIONES_SUNAT seccion, Parser.ERPRecords registros)
        {
            try
            {
                UBL20.ItemType itemType = null;
                FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
                //ERP Mapper
                int cantidadRegistros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion, registros);

                if (cantidadRegistros == 0)
                    return itemType;

                itemType = new UBL20.ItemType();
                // Both arrays are sized to the record count, but their slots start as null and are
                // created only by the cases below.
                itemType.AdditionalItemProperty = new UBL20.ItemPropertyType[cantidadRegistros];
                itemType.OriginAddress = new UBL20.AddressType[cantidadRegistros];

                // Campos de la seccion
                foreach (Esquema.CampoSUNAT c in camposSUNATSeccion)
                {
                    Esquema.CampoSUNATErrores errores = new Esquema.CampoSUNATErrores();
                    // Values are read only from this item's subrecords, not from the whole file.
                    List<string> dataList = GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, c, registros, ref errores);
                    if (dataList.Count == 0) continue;

                    if (errores.Count != 0)
                    {
                        this.Errores.AddRange(errores);
                        continue;                        
                    }

                    for (int ii = 0; ii < dataList.Count; ii++)
                    {
                        switch (c.Campo)
                        {
                            // TIPO_PRESTAMO and CODIGO_UBIGEO each create a fresh object that
                            // replaces what earlier fields put in that slot. CODIGO_TIPO_PRESTAMO
                            // and the other address fields reuse an existing object. The creating
                            // fields must therefore come first in the field order. For example,
                            // DISTRITO before CODIGO_UBIGEO loses the district.
                            case "TIPO_PRESTAMO":
                                if (!string.IsNullOrEmpty(dataList[ii]))
                                    itemType.AdditionalItemProperty[ii] = new UBL20.ItemPropertyType()
                                    {
                                        Name = new UBL20.NameType1()
                                        {
                                            Value = dataList[ii]
                                        }
                                    };
                                break;
                            case "CODIGO_TIPO_PRESTAMO":
                                if (!string.IsNullOrEmpty(dataList[ii]))
                                {
                                    itemType.AdditionalItemProperty[ii] = itemType.AdditionalItemProperty[ii] ?? new UBL20.ItemPropertyType();
                                    itemType.AdditionalItemProperty[ii].Value = new UBL20.ValueType()
                                    {
                                        Value = dataList[ii]
                                    };
                                }
                                break;
                            case "CODIGO_UBIGEO":
                                if (!string.IsNullOrEmpty(dataList[ii]))
                                {
                                    itemType.OriginAddress[ii] = new UBL20.AddressType()
                                    {
                                        PostalZone = new UBL20.PostalZoneType()
                                        {
                                            Value = dataList[ii]
                                        }
                                    };
                                }

                                break;
                            case "DIRECCION_COMPLETA_DETALLADA":
                                if (!string.IsNullOrEmpty(dataList[ii]))
                                {
                                    itemType.OriginAddress[ii] = itemType.OriginAddress[ii] ?? new UBL20.AddressType();
                                    itemType.OriginAddress[ii].StreetName = new UBL20.StreetNameType()
                                    {
                                        Value = dataList[ii]
                                    };
                                }
                                break;
                            case "URBANIZACION":
                                if (!string.IsNullOrEmpty(dataList[ii]))
                                {
                                    itemType.OriginAddress[ii] = itemType.OriginAddress[ii] ?? new UBL20.AddressType();
                                    itemType.OriginAddress[ii].CitySubdivisionName = new UBL20.CitySubdivisionNameType()
                                    {
                                        Value = dataList[ii]
                                    };
                                }
                                break;
                            case "PROVINCIA":
                                if (!string.IsNullOrEmpty(dataList[ii]))
                                {
                                    itemType.OriginAddress[ii] = itemType.OriginAddress[ii] ?? new UBL20.AddressType();
                                    itemType.OriginAddress[ii].CityName = new UBL20.CityNameType()
                                    {
                                        Value = dataList[ii]
                                    };
                                }
                                break;
                            case "DEPARTAMENTO":
                                if (!string.IsNullOrEmpty(dataList[ii]))
                                {
                                    itemType.OriginAddress[ii] = itemType.OriginAddress[ii] ?? new UBL20.AddressType();
                                    itemType.OriginAddress[ii].CountrySubentity = new UBL20.CountrySubentityType()
                                    {
                                        Value = dataList[ii]
                                    };
                                }
                                break;
                            case "DISTRITO":
                                if (!string.IsNullOrEmpty(dataList[ii]))
                                {
                                    itemType.OriginAddress[ii] = itemType.OriginAddress[ii] ?? new UBL20.AddressType();
                                    itemType.OriginAddress[ii].District = new UBL20.DistrictType()
                                    {
                                        Value = dataList[ii]
                                    };
                                }
                                break;
                        }
                    }
                }
                // The result still holds null slots for records without data, and
                // FillRegistrosItems copies the arrays as they are.
                return itemType;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
    #endregion
}
