/*
 * Builds a UBL 2.1 invoice or boleta from an ERP file whose fields are mapped to SUNAT fields.
 * GetXMLSUNAT stores the file and its mappings in inherited state, and GetXMLInvoice then fills
 * the document section by section: single-value fields through FillMainXMLNodes, then legends,
 * discounts, deliveries, withholdings, references, tax totals, lines, payment forms, the Garreren
 * extension and the signature. Each section read first calls FiltrarListas, which resets the
 * inherited mapeosSeccion and camposSUNATSeccion lists that the following loop reads. Field errors
 * are gathered in Errores and skipped, and GetXMLSUNAT hands them to its caller together with the
 * invoice.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Common.Entities.Esquema;
using Common.Entities.Parser;
using Common.Support;

namespace Common.Entities.UBL.ParsersUBL21
{
    /// <summary>
    /// UBL 2.1 invoice (factura 01 and boleta 03) built from an ERP file. The steps follow the
    /// UBL 2.0 builder Common.Entities.UBL.Invoice; what UBL 2.0 wrote into the SUNAT extension
    /// (legends, deliveries, withholdings, totals) goes into the 2.1 document nodes.
    /// </summary>
    public class Invoice : CDPSUNAT
    {
        /// <summary>
        /// Payment terms shared by the payment conditions, the discounts and the withholdings; the
        /// latter two write the whole list into the invoice.
        /// </summary>
        public List<UBL21.PaymentTermsType> _paymentTerms = new List<UBL21.PaymentTermsType>();

        /// <summary>
        /// The invoice and boleta field schema is loaded through GetEsquema21 every time an
        /// instance is constructed.
        /// </summary>
        public Invoice()
        {
            var svcCampoSUNAT = new SvcCampoSUNAT();
            Campos = svcCampoSUNAT.GetEsquema21(Constantes.ESQUEMAS.FACTURA_BOLETA);
        }

        /// <summary>
        /// FileData and Mapeos must be set before GetXMLInvoice runs, because every section read
        /// filters them. The invoice is returned even when errors were gathered, and those errors
        /// are appended to the caller's list rather than replacing it.
        /// </summary>
        public UBL21.InvoiceType GetXMLSUNAT(ERPFile fileData, ref CampoSUNATErrores errores)
        {
            FileData = fileData;
            Mapeos = fileData.Mapa.Mapeos;

            var invoice = GetXMLInvoice();

            errores.AddRange(Errores);
            return invoice;
        }

        private UBL21.InvoiceType GetXMLInvoice()
        {
            // These nodes are created before FillMainXMLNodes because FillDatosComunes receives
            // them as arguments. It can therefore only fill these existing objects and cannot put
            // new ones on the invoice.
            var invoice = new UBL21.InvoiceType();
            invoice.IssueDate = new UBL21.IssueDateType();
            invoice.ID = new UBL21.IDType();
            invoice.UBLVersionID = new UBL21.UBLVersionIDType();
            invoice.CustomizationID = new UBL21.CustomizationIDType();
            invoice.DocumentCurrencyCode = new UBL21.DocumentCurrencyCodeType();
            // Without legends the empty slot is not written.
            invoice.Note = new UBL21.NoteType[1];

            UBL21.SupplierPartyType supplierParty;
            UBL21.CustomerPartyType customerParty;
            // The supplier party must be on the invoice before FillMainXMLNodes, which writes
            // issuer fields into invoice.AccountingSupplierParty, and before GetSignature, which
            // reads its legal entity name.
            GenerarObjetosUBLMainNodes(out supplierParty, out customerParty);
            invoice.AccountingSupplierParty = supplierParty;
            // The receiver is built from its own section, as for the notes.
            invoice.AccountingCustomerParty = GetPartyIdentificationType(Constantes.SECCIONES_SUNAT.INFORMACION_RECEPTOR)["AccountingCustomerParty"];

            // Fields are routed by their flags, not by section, so any of these sections may write
            // issuer, receiver, common, total or legend data. The receiver address section runs
            // after the receiver party is attached, because FillDatosReceptor writes into
            // invoice.AccountingCustomerParty.
            FillMainXMLNodes(invoice, Constantes.SECCIONES_SUNAT.HEADER);
            FillMainXMLNodes(invoice, Constantes.SECCIONES_SUNAT.INFORMACION_ADICIONAL);
            FillMainXMLNodes(invoice, Constantes.SECCIONES_SUNAT.FOOTER);
            FillMainXMLNodes(invoice, Constantes.SECCIONES_SUNAT.INFORMACION_EMISOR);
            FillMainXMLNodes(invoice, Constantes.SECCIONES_SUNAT.INFORMACION_RECEPTOR_DIRECCION);

            // IssueTime is created only here, after the main sections, and only when
            // issuerHourValid is set and CDP holds an hour. Otherwise the invoice has no issue
            // time node.
            if (issuerHourValid && !string.IsNullOrEmpty(CDP.HoraEmision))
                invoice.IssueTime = new UBL21.IssueTimeType { Value = CDP.HoraEmision };

            var partyOCA = GetPartyIdentificationOCAType(Constantes.SECCIONES_SUNAT.OPERACION_CUENTA_ADQUIRIENTE);
            // The buyer party is attached only when its first identification exists. This indexes
            // PartyIdentification[0], so the dictionary entry, its Party and a non-empty
            // identification array must exist.
            if (partyOCA["BuyerCustomerParty"].Party.PartyIdentification[0] != null)
                invoice.BuyerCustomerParty = partyOCA["BuyerCustomerParty"];

            // Legends, one note each with its code (UBL 2.0: additional properties of the LEYENDAS section).
            var leyendas = GetDatosLeyenda(Constantes.SECCIONES_SUNAT.LEYENDAS);
            // The one-slot Note array set earlier is replaced only when at least one legend was
            // read.
            if (leyendas != null && leyendas.Count > 0)
                invoice.Note = leyendas.ToArray();

            // Document discounts and charges (UBL 2.0: additional monetary totals).
            invoice.AllowanceCharge = FillSubRegistrosItemsDescuentos(Constantes.SECCIONES_SUNAT.DESCUENTOS_CARGOS, ref invoice, _paymentTerms).ToArray();

            // Goods transport of the invoice and the boleta's delivery address (UBL 2.0: SUNAT
            // embedded despatch advice).
            var deliveries = FillRegistrosInformacionAdicional(Constantes.SECCIONES_SUNAT.INFORMACION_ADICIONAL, invoice);
            // Boleta delivery addresses are appended after the invoice's own transport deliveries,
            // so the order in Delivery follows the order of these two calls.
            deliveries.AddRange(FillRegistrosBoletasGuiaResumen(Constantes.SECCIONES_SUNAT.DATOS_DESTINATARIO));
            invoice.Delivery = deliveries.ToArray();

            // Withholdings, which take over the first payment term (UBL 2.0: SUNAT deductions).
            FillRegistrosDetraccionesInvoice(Constantes.SECCIONES_SUNAT.INFORMACION_ADICIONAL_DETRACCIONES, ref invoice, _paymentTerms);

            // This object collects header data, notes, discount summaries and, in
            // FillRegistrosItems, one entry per line. It is serialized into the single UBL
            // extension only after all of these steps have run.
            var garrerenAdditionalDocumentInformation = new AdditionalDocumentInformation();
            FillAddInfoForGarrerenUblExtension(garrerenAdditionalDocumentInformation, Constantes.SECCIONES_SUNAT.HEADER);
            FillNotesForGarrerenUblExtension(Constantes.SECCIONES_SUNAT.NOTAS);
            // Puts the notes gathered above, and the discount percentages, into the header.
            CreateSummaryChargesAndDiscountsElementsInGarrerenUblExtension(garrerenAdditionalDocumentInformation, Constantes.SECCIONES_SUNAT.DESCUENTOS_CARGOS);

            // Despatch guides come from the GUIAS section and are kept apart from the other
            // related documents below.
            invoice.DespatchDocumentReference = FillRegistroReferencias(Constantes.SECCIONES_SUNAT.GUIAS, true).ToArray();

            // The related document of the transport data comes first; it sets the invoice's
            // references, so the list is written back afterwards.
            var relatedDocuments = FillRegistrosInformacionAdicionalInvoice(Constantes.SECCIONES_SUNAT.INFORMACION_ADICIONAL, invoice);
            relatedDocuments.AddRange(FillRegistroReferencias(Constantes.SECCIONES_SUNAT.DOCUMENTO_RELACIONADO));
            invoice.AdditionalDocumentReference = relatedDocuments.ToArray();

            // The flag is cleared after the reference sections are read, so the invoice ends with
            // it false whatever those reads did.
            CDP.EsNotaBoleta = false;

            // Tax totals in the UBL 2.0 section order. The IGV section always yields one total, kept
            // only when it has subtotals; the other sections yield only totals with subtotals.
            var taxTotal = new List<UBL21.TaxTotalType>();
            var igv = FillRegistroImpuestos(Constantes.SECCIONES_SUNAT.TOTAL_IGV).ToList();
            if (igv[0].TaxSubtotal != null)
                taxTotal.AddRange(igv);
            taxTotal.AddRange(FillRegistroImpuestosPorRegistro(Constantes.SECCIONES_SUNAT.TOTAL_ISC));
            taxTotal.AddRange(FillRegistroImpuestosPorRegistro(Constantes.SECCIONES_SUNAT.TOTAL_OTROS_TRIBUTOS));
            taxTotal.AddRange(FillRegistroImpuestosPorRegistro(Constantes.SECCIONES_SUNAT.TOTAL_EXONERADO));
            taxTotal.AddRange(FillRegistroImpuestosPorRegistro(Constantes.SECCIONES_SUNAT.TOTAL_INAFECTO));
            taxTotal.AddRange(FillRegistroImpuestosPorRegistro(Constantes.SECCIONES_SUNAT.TOTAL_EXPORTACION));
            taxTotal.AddRange(FillRegistroImpuestosPorRegistro(Constantes.SECCIONES_SUNAT.TOTAL_OPERACIONES_GRATUITAS));
            invoice.TaxTotal = taxTotal.ToArray();
            // Hash.IGV takes the first tax total, which is the IGV total only when IGV had
            // subtotals; otherwise it is the first total of the next section that yielded one. The
            // amount is written with two decimals in en-us format, e.g. 18.5 gives "18.50".
            if (invoice.TaxTotal.Length > 0 && invoice.TaxTotal[0].TaxAmount != null)
                Hash.IGV = invoice.TaxTotal[0].TaxAmount.Value.ToString("F02", new CultureInfo("en-us"));

            // The lines are built before the extension is serialized, because FillRegistrosItems
            // writes its items into garrerenAdditionalDocumentInformation.
            invoice.InvoiceLine = FillRegistrosItems(Constantes.SECCIONES_SUNAT.ITEMS, garrerenAdditionalDocumentInformation).ToArray();

            // Payment forms are appended after any terms already on the invoice (payment
            // conditions, discounts, withholdings). When there are no earlier terms they become
            // the whole list.
            var formaDePago = FillDatosFormaDePago(garrerenAdditionalDocumentInformation, Constantes.SECCIONES_SUNAT.FORMA_DE_PAGO);
            if (formaDePago != null)
                invoice.PaymentTerms = invoice.PaymentTerms == null ? formaDePago : invoice.PaymentTerms.Concat(formaDePago).ToArray();

            // Only one extension is written, and it holds the Garreren data gathered above.
            invoice.UBLExtensions = new UBL21.UBLExtensionType[]
            {
                new UBL21.UBLExtensionType { ExtensionContent = UBLCreateAdditionalInformationGarreren(garrerenAdditionalDocumentInformation) }
            };

            // The signature needs the issuer's registration name, so
            // PartyLegalEntity[0].RegistrationName must have been filled by the issuer fields;
            // otherwise this line throws.
            invoice.Signature = GetSignature(CDP.RUCemisor, invoice.AccountingSupplierParty.Party.PartyLegalEntity[0].RegistrationName.Value);

            return invoice;
        }

        /// <summary>
        /// One invoice line per ERP item; the item's subrecords then give its taxes, charges,
        /// transport data and properties, matched to the lines by position.
        /// </summary>
        private IEnumerable<UBL21.InvoiceLineType> FillRegistrosItems(Constantes.SECCIONES_SUNAT seccion, AdditionalDocumentInformation garrerenAdditionalDocumentInformation)
        {
            // These index the two AlternativeConditionPrice slots of each line: 0 holds the taxed
            // unit price and 1 the referential value.
            const int IND_PRECIO_GRAVADO = 0;
            const int IND_VALOR_REF = 1;
            var lines = new List<UBL21.InvoiceLineType>();
            var pricing = new List<UBL21.PricingReferenceType>();
            // The loop below reads the inherited lists set here. It uses them fully before the
            // subrecord helpers further down run.
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);

            int cantidadRegistros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);
            // With no item records the lines are empty and the extension's Items are left unset.
            if (cantidadRegistros == 0)
                return lines;

            // One line and one two-slot pricing reference are created per record in advance, so
            // each field can write to its record by index in any field order.
            for (int i = 0; i < cantidadRegistros; i++)
            {
                lines.Add(new UBL21.InvoiceLineType());
                pricing.Add(new UBL21.PricingReferenceType { AlternativeConditionPrice = new UBL21.PriceType[2] });
            }

            foreach (CampoSUNAT campoSUNAT in camposSUNATSeccion)
            {
                var errores = new CampoSUNATErrores();
                List<string> valores = GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, campoSUNAT, ref errores);
                // A field with no values is skipped before its errors are looked at, so errors
                // from such a field are not recorded.
                if (valores == null || valores.Count == 0)
                    continue;
                if (errores.Count != 0)
                {
                    Errores.AddRange(errores);
                    continue;
                }

                for (int i = 0; i < cantidadRegistros; i++)
                {
                    // With fewer values than records the first value is repeated; e.g. 3 records
                    // and 1 value give valores[0] to all three. Values beyond the record count are
                    // ignored.
                    string valor = valores[valores.Count < cantidadRegistros ? 0 : i];
                    var line = lines[i];
                    switch (campoSUNAT.Campo)
                    {
                        case "NUMERO":
                            // The line ID is the 1-based position of the record; the mapped value
                            // itself is not used.
                            line.ID = new UBL21.IDType { Value = (i + 1).ToString() };
                            break;
                        case "UNIDAD_MEDIDA":
                        case "CANTIDAD":
                            // Unit and quantity share one InvoicedQuantity, which is created by
                            // whichever field comes first, so either order works.
                            if (line.InvoicedQuantity == null)
                                line.InvoicedQuantity = new UBL21.InvoicedQuantityType();
                            if (campoSUNAT.Campo == "CANTIDAD")
                            {
                                line.InvoicedQuantity.Value = UtilsStrings.ToDecimal(valor);
                                break;
                            }
                            line.InvoicedQuantity.unitCode = GetUnidadMedidaUnitCode(valor);
                            line.InvoicedQuantity.unitCodeSpecified = true;
                            line.InvoicedQuantity.unitCodeListID = "UN/ECE rec 20";
                            line.InvoicedQuantity.unitCodeListAgencyName = "United Nations Economic Commission for Europe";
                            break;
                        case "DESCRIPCION":
                        case "INFORMACION_ADICIONAL":
                            line.Item = line.Item ?? new UBL21.ItemType();
                            // Slot 0 holds the description and slot 1 the additional information;
                            // a slot whose field is not mapped stays null.
                            line.Item.Description = line.Item.Description ?? new UBL21.DescriptionType[2];
                            line.Item.Description[campoSUNAT.Campo == "DESCRIPCION" ? 0 : 1] = new UBL21.DescriptionType { Value = valor };
                            break;
                        case "CODIGO":
                            if (UtilsStrings.IsNullOrEmpty(valor)) break;
                            line.Item = line.Item ?? new UBL21.ItemType();
                            line.Item.SellersItemIdentification = new UBL21.ItemIdentificationType { ID = new UBL21.IDType { Value = valor } };
                            break;
                        case "CODIGO_PRODUCTO_SUNAT_ITEM":
                            if (UtilsStrings.IsNullOrEmpty(valor)) break;
                            line.Item = line.Item ?? new UBL21.ItemType();
                            line.Item.CommodityClassification = new[] { new UBL21.CommodityClassificationType { ItemClassificationCode = new UBL21.ItemClassificationCodeType
                            {
                                Value = valor, listID = "UNSPSC", listAgencyName = "GS1 US", listName = "Item Classification"
                            } } };
                            break;
                        case "TIPO_ESTRUCTURA_ITEM":
                        case "CODIGO_PRODUCTO_ITEM":
                            if (string.IsNullOrEmpty(valor)) break;
                            line.Item = line.Item ?? new UBL21.ItemType();
                            // Scheme and value share one identification object, so
                            // TIPO_ESTRUCTURA_ITEM and CODIGO_PRODUCTO_ITEM can arrive in either
                            // order.
                            line.Item.StandardItemIdentification = line.Item.StandardItemIdentification ?? new UBL21.ItemIdentificationType { ID = new UBL21.IDType() };
                            if (campoSUNAT.Campo == "TIPO_ESTRUCTURA_ITEM")
                                line.Item.StandardItemIdentification.ID.schemeID = valor;
                            else
                                line.Item.StandardItemIdentification.ID.Value = valor;
                            break;
                        case "PRECIO_UNITARIO_GRAVADO":
                        case "VALOR_REFERENCIAL":
                            int slot = campoSUNAT.Campo == "PRECIO_UNITARIO_GRAVADO" ? IND_PRECIO_GRAVADO : IND_VALOR_REF;
                            // The price slot is created lazily, so a price code read earlier for
                            // the same slot is kept when the amount arrives.
                            pricing[i].AlternativeConditionPrice[slot] = pricing[i].AlternativeConditionPrice[slot] ?? new UBL21.PriceType();
                            pricing[i].AlternativeConditionPrice[slot].PriceAmount = new UBL21.PriceAmountType { Value = UtilsStrings.ToDecimal(valor), currencyID = TipoMoneda };
                            // Only an amount attaches the pricing reference to the line.
                            line.PricingReference = pricing[i];
                            break;
                        case "PRECIO_CODIGO":
                        case "VALOR_REFERENCIAL_CODIGO":
                            int codeSlot = campoSUNAT.Campo == "PRECIO_CODIGO" ? IND_PRECIO_GRAVADO : IND_VALOR_REF;
                            // A code alone fills the slot but does not attach pricing to the line,
                            // so a code without an amount is left out of the line.
                            pricing[i].AlternativeConditionPrice[codeSlot] = pricing[i].AlternativeConditionPrice[codeSlot] ?? new UBL21.PriceType();
                            pricing[i].AlternativeConditionPrice[codeSlot].PriceTypeCode = new UBL21.PriceTypeCodeType
                            {
                                Value = valor, listName = "Tipo de Precio", listAgencyName = "PE:SUNAT", listURI = "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo16"
                            };
                            break;
                        case "PRECIO_UNITARIO_NO_GRAVADO":
                            // The untaxed unit price goes to Price and the gross amount to
                            // LineExtensionAmount; neither uses the pricing reference slots.
                            line.Price = new UBL21.PriceType { PriceAmount = new UBL21.PriceAmountType { Value = UtilsStrings.ToDecimal(valor), currencyID = TipoMoneda } };
                            break;
                        case "PRECIO_BRUTO":
                            line.LineExtensionAmount = new UBL21.LineExtensionAmountType { Value = UtilsStrings.ToDecimal(valor), currencyID = TipoMoneda };
                            break;
                    }
                }
            }

            // Only lines that received a price amount carry a pricing reference to clean.
            foreach (var line in lines.Where(l => l.PricingReference != null))
                CleanNodosPricingReference(line);

            // Subrecords are matched to the lines by position, only when every line has its item.
            var itemsErp = FileData.Registros[0].Subregistros.Where(h => h.Esquema.EsItem).ToList();
            // When the count of item subrecords differs from the line count, the lines are
            // returned without line taxes, charges, deliveries or properties, and the extension
            // gets no Items.
            if (itemsErp.Count != cantidadRegistros)
                return lines;

            // Allowance charges take the currency as a string, while the price nodes above use the
            // TipoMoneda value directly.
            string currencyID = TipoMoneda.ToString();
            var garrerenItems = new List<AdditionalDocumentInformationItem>();
            for (int k = 0; k < cantidadRegistros; k++)
            {
                var line = lines[k];
                ERPRecords subregistros = itemsErp[k].Subregistros;
                var garrerenItem = new AdditionalDocumentInformationItem();

                // A line with no subrecords still gets an extension entry with its number, product
                // code and price.
                if (subregistros.Count > 0)
                {
                    // IGV and ISC share one total; the other line taxes and the plastic bag tax
                    // get totals of their own.
                    var impuestos = new UBL21.TaxTotalType[1];
                    CreateItemTaxElements(Constantes.SECCIONES_SUNAT.ITEM_IGV, subregistros, impuestos);
                    CreateItemTaxElements(Constantes.SECCIONES_SUNAT.ITEM_ISC, subregistros, impuestos);
                    var otrosImpuestos = new UBL21.TaxTotalType[1];
                    CreateItemImpuestos(Constantes.SECCIONES_SUNAT.ITEM_IMPUESTOS, subregistros, otrosImpuestos);
                    var bolsas = new UBL21.TaxTotalType[1];
                    CreateItemBolsaPlastica(Constantes.SECCIONES_SUNAT.BOLSA_PLASTICA_ITEM, subregistros, bolsas);
                    var lineTaxes = impuestos.Concat(otrosImpuestos).Concat(bolsas).Where(t => t != null).ToArray();
                    if (lineTaxes.Length > 0)
                        line.TaxTotal = lineTaxes;

                    // The same discount section is read twice: once for the extension entry and
                    // once for the line's own AllowanceCharge.
                    garrerenItem.DiscountCharge = CreateItemDiscountChargeElementsInGarrerenUblExtension(true, garrerenItem, Constantes.SECCIONES_SUNAT.ITEM_DESCUENTOS_CARGOS, subregistros).ToArray();
                    var cargos = CreateItemAllowanceChargeElements(Constantes.SECCIONES_SUNAT.ITEM_DESCUENTOS_CARGOS, subregistros, currencyID);
                    if (cargos.Count > 0)
                        line.AllowanceCharge = cargos.ToArray();

                    // Transport service withholdings: origin and destination, legs, vehicles.
                    var lineDeliveries = FillRegistrosItemsDetracciones(Constantes.SECCIONES_SUNAT.DETRACCIONES, subregistros);
                    lineDeliveries.AddRange(FillRegistrosItemsDetalleTramos(Constantes.SECCIONES_SUNAT.TRANSPORTE_TERRESTRE_BIENES, subregistros)
                        .Select(tramo => new UBL21.DeliveryType { Shipment = tramo }));
                    if (lineDeliveries.Count > 0)
                        line.Delivery = lineDeliveries.ToArray();
                    // Vehicle data is written straight into lines[k] by the helper, so it gets the
                    // full list and the index rather than a return value.
                    FillRegistrosItemsDetalleVehiculos(Constantes.SECCIONES_SUNAT.TRANSPORTE_PUBLICO_PRIVADO, subregistros, lines, k);

                    var properties = CreateItemsTrasladoBienes(Constantes.SECCIONES_SUNAT.TRASLADO_BIENES, subregistros, false);
                    if (properties.Count > 0)
                    {
                        // The item is created if needed, so properties can attach even to a line
                        // without a description or code.
                        line.Item = line.Item ?? new UBL21.ItemType();
                        line.Item.AdditionalItemProperty = properties.ToArray();
                    }
                }

                if (line.ID != null)
                    garrerenItem.LineNumber = line.ID.Value;
                if (line.Item != null && line.Item.SellersItemIdentification != null)
                    garrerenItem.ProductID = line.Item.SellersItemIdentification.ID.Value;
                // The extension price comes from slot 0, the taxed unit price. The decimal is
                // formatted with the current culture, e.g. 12.5 may give "12.5" or "12,5".
                var price = line.PricingReference == null ? null : line.PricingReference.AlternativeConditionPrice[0];
                if (price != null && price.PriceAmount != null)
                    garrerenItem.PriceAmount = price.PriceAmount.Value.ToString();
                if (price != null && price.PriceTypeCode != null)
                    garrerenItem.PriceTypeCode = price.PriceTypeCode.Value;
                garrerenItems.Add(garrerenItem);
            }
            garrerenAdditionalDocumentInformation.Items = garrerenItems.ToArray();

            return lines;
        }

        /// <summary>
        /// Single-value fields of a section: issuer, common data, totals, legends and the
        /// invoice's own header fields.
        /// </summary>
        private void FillMainXMLNodes(UBL21.InvoiceType invoice, Constantes.SECCIONES_SUNAT seccion)
        {
            // Each field here has one value read through GetValorCampoSUNAT, unlike the per-record
            // reads of the item and list sections.
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            foreach (CampoSUNAT campoSUNAT in camposSUNATSeccion)
            {
                var errores = new CampoSUNATErrores();
                string valor = GetValorCampoSUNAT(campoSUNAT, ref errores);
                // A field with errors is skipped and its errors are kept in Errores.
                if (errores.Count != 0)
                {
                    Errores.AddRange(errores);
                    continue;
                }

                // The flags are checked in this order, so a field with several flags is handled
                // only by the first branch that matches.
                if (campoSUNAT.esNodoEmisor)
                    FillDatosEmisor(campoSUNAT.Campo, valor, invoice.AccountingSupplierParty);
                else if (campoSUNAT.esNodoReceptor)
                    FillDatosReceptor(campoSUNAT.Campo, valor, invoice.AccountingCustomerParty);
                else if (campoSUNAT.esDatoComun)
                    FillDatosComunes(campoSUNAT.Campo, valor, invoice.IssueDate, invoice.ID, invoice.UBLVersionID, invoice.CustomizationID, invoice.DocumentCurrencyCode, invoice.IssueTime, true);
                else if (campoSUNAT.esTotal)
                {
                    // The monetary total is created on the first total field, so a document
                    // without total fields has no LegalMonetaryTotal.
                    invoice.LegalMonetaryTotal = invoice.LegalMonetaryTotal ?? new UBL21.MonetaryTotalType();
                    FillMonetaryTotal(campoSUNAT.Campo, valor, invoice.LegalMonetaryTotal);
                }
                else if (campoSUNAT.esCampoLeyendas)
                    FillDatosLeyenda(campoSUNAT.Campo, valor, invoice);
                else
                    switch (campoSUNAT.Campo)
                    {
                        case "CDP_TIPO":
                            Hash.TipoComprobante = valor;
                            CDP.IdTipoComprobante = valor;
                            // TIPO_OPERACION may have created the type code first; reusing it
                            // keeps its listID whichever field comes first.
                            invoice.InvoiceTypeCode = invoice.InvoiceTypeCode ?? new UBL21.InvoiceTypeCodeType();
                            invoice.InvoiceTypeCode.Value = valor;
                            invoice.InvoiceTypeCode.listAgencyName = "PE:SUNAT";
                            invoice.InvoiceTypeCode.listName = "Tipo de Documento";
                            invoice.InvoiceTypeCode.listURI = "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo01";
                            break;
                        case "TIPO_OPERACION":
                            if (UtilsStrings.IsNullOrEmpty(valor)) break;
                            invoice.InvoiceTypeCode = invoice.InvoiceTypeCode ?? new UBL21.InvoiceTypeCodeType();
                            invoice.InvoiceTypeCode.listID = valor;
                            break;
                        case "CONDICIONES_DE_PAGO":
                            if (UtilsStrings.IsNullOrEmpty(valor)) break;
                            // Each condition is appended to the shared list, and the invoice array
                            // is rebuilt from the whole list. The later discount and withholding
                            // steps rebuild it again from that list.
                            _paymentTerms.Add(new UBL21.PaymentTermsType { ID = new UBL21.IDType { Value = valor } });
                            invoice.PaymentTerms = _paymentTerms.ToArray();
                            break;
                        case "ORDEN_DE_COMPRA":
                            if (UtilsStrings.IsNullOrEmpty(valor)) break;
                            invoice.OrderReference = new UBL21.OrderReferenceType { ID = new UBL21.IDType { Value = valor } };
                            break;
                        case "CODIGO_ANEXO_OPERACION":
                            if (UtilsStrings.IsNullOrEmpty(valor)) break;
                            // This assumes the issuer's PartyLegalEntity[0].RegistrationAddress
                            // already exists; the code does not create it here.
                            invoice.AccountingSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress.AddressTypeCode = new UBL21.AddressTypeCodeType
                            {
                                Value = valor, listAgencyName = "PE:SUNAT", listName = "Establecimientos anexos"
                            };
                            break;
                    }
            }
        }
    }
}
