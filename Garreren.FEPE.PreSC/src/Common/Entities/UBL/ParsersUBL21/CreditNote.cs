/*
 * Builds a UBL 2.1 credit note object from an ERP data file. GetXMLSUNAT stores the file and its
 * mappings, then GetXMLCreditNote creates the root nodes and fills them section by section. Each
 * fill method first filters the shared mapping and field lists down to one section and then reads
 * that section's values. Header, issuer, footer and additional-information fields go through
 * FillMainXMLNodes, items go through FillRegistrosItems, and references, taxes, legends and
 * payment terms go through inherited helpers. A custom UBL extension is built last from an
 * AdditionalDocumentInformation object that several steps receive. Field errors collect in the
 * inherited Errores list and are copied into the caller's list when the build ends.
 */
using Common.Entities.Esquema;
using Common.Entities.Parser;
using Common.Entities.UBL.ParsersUBL21;
using Common.Support;
using System;
using System.Collections.Generic;
using System.Linq;
using UBL21;

namespace Common.Entities.UBL.ParsersUBL21
{
    /// <summary>
    /// Credit note builder on top of GenericNote. It relies on base members such as FileData,
    /// Mapeos, Errores, TipoMoneda and Hash, and on the section lists mapeosSeccion and
    /// camposSUNATSeccion, which every FiltrarListas call replaces.
    /// </summary>
    public class CreditNote : GenericNote
    {
        /// <summary>
        /// Static, so one value is shared by every CreditNote instance and every call.
        /// FillMainXMLNodes sets it from a non-empty CDP_TIPO and passes it to FillDatosNotas. When
        /// a file carries no CDP_TIPO, the value from an earlier note stays in place.
        /// </summary>
        private static string tipoComprobante = string.Empty;

        /// <summary>
        /// Instancia a los objetos del archivo XML de acuerdo al archivo de datos ERP
        /// </summary>
        /// <returns></returns>
        public CreditNoteType GetXMLSUNAT(ERPFile fileData, ref CampoSUNATErrores errores)
        {
            // FileData and Mapeos are set before the build starts because the build reads them;
            // FillRegistrosItems, for one, walks FileData.Registros[0].
            this.FileData = fileData;
            this.Mapeos = fileData.Mapa.Mapeos;

            // Errors found during the build go into the inherited Errores list, not into the
            // caller's list.
            CreditNoteType creditNote = GetXMLCreditNote();

            // Copies the gathered errors into the caller's collection only after the whole note is
            // built, so the caller gets a possibly partial note together with all its field
            // errors.
            errores.AddRange(Errores);
            return creditNote;
        }

        /// <summary>
        /// Obtiene la nota de credito en el formato UBL 2.1 ubicada en Facturas.UBL21
        /// </summary>
        /// <returns>La estructura de datos de la nota de credito</returns>
        private CreditNoteType GetXMLCreditNote()
        {
            // Every child node that FillDatosComunes receives by reference is created up front so
            // that it can fill those nodes in place.
            CreditNoteType creditNote = new CreditNoteType();
            creditNote.IssueDate = new IssueDateType();
            creditNote.ID = new IDType();
            creditNote.UBLVersionID = new UBLVersionIDType();
            creditNote.Note = new NoteType[1];
            creditNote.CustomizationID = new CustomizationIDType();
            creditNote.DocumentCurrencyCode = new DocumentCurrencyCodeType();

            SupplierPartyType supplierParty;
            CustomerPartyType customerParty;

            // Creates the supplier party that the issuer fields and FillSupplierParty write into,
            // so it must run before any section fill.
            GenerarObjetosUBLMainNodes(out supplierParty, out customerParty);

            creditNote.AccountingSupplierParty = supplierParty;
            // One empty response is created so that note fields with a single value always have
            // slot 0 to fill (see the else branch in FillMainXMLNodes).
            creditNote.DiscrepancyResponse = new ResponseType[] { new ResponseType() };

            // The order of sections matters. HEADER runs first and can set tipoComprobante and the
            // discrepancy responses; later sections overwrite any node they share with it.
            FillMainXMLNodes(creditNote, Constantes.SECCIONES_SUNAT.HEADER);
            FillMainXMLNodes(creditNote, Constantes.SECCIONES_SUNAT.INFORMACION_EMISOR);
            FillMainXMLNodes(creditNote, Constantes.SECCIONES_SUNAT.FOOTER);

            // Add IssueTime to XML
            if (issuerHourValid)
            {
                // IssueTime is added only when the issuer hour is flagged valid and
                // CDP.HoraEmision holds text; otherwise the node is left out.
                if (!String.IsNullOrEmpty(CDP.HoraEmision))
                {
                    creditNote.IssueTime = new UBL21.IssueTimeType{Value = CDP.HoraEmision};
                }                
            }


            // The additional-information section is read only after IssueTime is set.
            // FillSupplierParty then writes establishment codes into the supplier's legal
            // entities.
            FillMainXMLNodes(creditNote, Constantes.SECCIONES_SUNAT.INFORMACION_ADICIONAL);
            FillSupplierParty(creditNote, Constantes.SECCIONES_SUNAT.DLEMISOR);

            Dictionary<string, CustomerPartyType> parties = new Dictionary<string, CustomerPartyType>();
            Dictionary<string, CustomerPartyType> otraPartyAcquiringCustomer = new Dictionary<string, CustomerPartyType>();

            // Both helpers return dictionaries keyed by node name. Only the
            // "AccountingCustomerParty" entry of the first and the "BuyerCustomerParty" entry of
            // the second are used here.
            parties = GetPartyIdentificationType(Constantes.SECCIONES_SUNAT.INFORMACION_RECEPTOR);
            otraPartyAcquiringCustomer = GetPartyIdentificationOCAType(Constantes.SECCIONES_SUNAT.OPERACION_CUENTA_ADQUIRIENTE);

            // The buyer party is attached only when its first party identification exists.
            // Otherwise BuyerCustomerParty stays null and is left out of the XML.
            if (otraPartyAcquiringCustomer["BuyerCustomerParty"].Party.PartyIdentification[0] != null)
            {
                creditNote.BuyerCustomerParty = otraPartyAcquiringCustomer["BuyerCustomerParty"];
            }

            //Se consigue los datos del receptor de la factura
            creditNote.AccountingCustomerParty = parties["AccountingCustomerParty"];

            //Se consigue los datos de las leyendas
            List<NoteType> leyendas = GetDatosLeyenda(Constantes.SECCIONES_SUNAT.LEYENDAS);
            // Legends replace the placeholder note array only when at least one legend was read.
            if (leyendas != null && leyendas.Count > 0)
            {
                creditNote.Note = leyendas.ToArray();
            }

            //Generar nodos de UBLExtension de la extension y adicionar en UBLExtenaidsonsType
            AdditionalDocumentInformation garrerenAdditionalDocumentInformation = new AdditionalDocumentInformation();

            // HEADER and NOTAS values are written into the extension's
            // AdditionalDocumentInformation, which later steps keep receiving until the extension
            // is serialized at the end.
            FillAddInfoForGarrerenUblExtension(garrerenAdditionalDocumentInformation, Constantes.SECCIONES_SUNAT.HEADER);
            FillNotesForGarrerenUblExtensionCreditAndDebitNote(garrerenAdditionalDocumentInformation, Constantes.SECCIONES_SUNAT.NOTAS);

            //Documentos Asociados (Guias de remision)
            var listaDespatch = new List<DocumentReferenceType>();
            // Despatch guide references are assigned even when the list is empty, which gives an
            // empty array rather than null.
            listaDespatch = FillRegistroReferencias(Constantes.SECCIONES_SUNAT.GUIAS, true);

            creditNote.DespatchDocumentReference = listaDespatch.ToArray();

            //Documentos Adicionales Relacionados (TIPO/NRO DOCUMENTO RELACIONADO)
            var listaOtrosDocumentos = new List<DocumentReferenceType>();
            // Related documents go to AdditionalDocumentReference. Each reference gets no
            // catalogue attributes unless it is the first one with a DocumentTypeCode.
            listaOtrosDocumentos = FillRegistroReferencias(Constantes.SECCIONES_SUNAT.OTRO_DOCUMENTO_RELACIONADO);

            if (listaOtrosDocumentos.Count > 0)
            {
                // Only the first related document with a type code gets the catalogue 12
                // attributes. Nothing is set if none of the references has a type code.
                var referenceAux = listaOtrosDocumentos.FirstOrDefault(x => x.DocumentTypeCode != null);
                // Any reference list with no typed entry is assigned unchanged.
                if (referenceAux != null)
                {
                    referenceAux.DocumentTypeCode.listAgencyName = "PE:SUNAT";
                    referenceAux.DocumentTypeCode.listName = "Documento Relacionado";
                    referenceAux.DocumentTypeCode.listURI = "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo12";
                }
            }

            creditNote.AdditionalDocumentReference = listaOtrosDocumentos.ToArray();

            // The private override below adds catalogue 01 attributes to the billing reference
            // returned by the base method.
            creditNote.BillingReference = GetDocumentoRelacionado();

            //Impuestos
            var impuestos = new List<TaxTotalType>();

            // Each tax section is built once to test its first entry's TaxSubtotal and built again
            // to add its entries. A section whose first entry has no subtotal adds nothing.
            if (FillRegistroImpuestos(Constantes.SECCIONES_SUNAT.TOTAL_IGV).ElementAt(0).TaxSubtotal != null)
                impuestos.AddRange(FillRegistroImpuestos(Constantes.SECCIONES_SUNAT.TOTAL_IGV));

            if (FillRegistroImpuestos(Constantes.SECCIONES_SUNAT.IMPUESTOS).ElementAt(0).TaxSubtotal != null)
                impuestos.AddRange(FillRegistroImpuestos(Constantes.SECCIONES_SUNAT.IMPUESTOS));

            // TaxTotal is replaced only when at least one section contributed. Otherwise it keeps
            // any value that IMPORTE_TOTAL_TRIBUTO set in FillMainXMLNodes.
            if (impuestos.Count > 0 && impuestos[0].TaxSubtotal != null)
                creditNote.TaxTotal = impuestos.ToArray();

            // Hash.IGV is recomputed from the first tax total with two decimals and a dot
            // separator. For example, 36 becomes "36.00" and 18.456 becomes "18.46".
            Hash.IGV = creditNote.TaxTotal[0].TaxAmount.Value.ToString("F02", new System.Globalization.CultureInfo("en-us"));

            //Items
            var detalleComprobantes = new List<CreditNoteLineType>();
            // Lines are built after the document-level taxes, and they use the same
            // AdditionalDocumentInformation object as the header and notes.
            detalleComprobantes.AddRange(FillRegistrosItems(Constantes.SECCIONES_SUNAT.ITEMS, garrerenAdditionalDocumentInformation));
            creditNote.CreditNoteLine = detalleComprobantes.ToArray();

            // FORMA DE PAGO
            PaymentTermsType[] formaPago = FillDatosFormaDePago(garrerenAdditionalDocumentInformation, Constantes.SECCIONES_SUNAT.FORMA_DE_PAGO);
            // Payment terms are appended to any terms already present instead of replacing them; a
            // null result leaves PaymentTerms untouched.
            if (formaPago != null)
            {
                creditNote.PaymentTerms = (creditNote.PaymentTerms == null) ? formaPago : creditNote.PaymentTerms.Concat(formaPago).ToArray();
            }

            // The extension is serialized only after every call that receives the
            // AdditionalDocumentInformation object, so anything those calls add to it ends up in
            // the content.
            UBLExtensionType UBLGarrerenAddInfoExt = new UBLExtensionType();
            UBLGarrerenAddInfoExt.ExtensionContent = UBLCreateAdditionalInformationGarreren(garrerenAdditionalDocumentInformation);

            List<UBLExtensionType> UBLExtensiones = new List<UBLExtensionType>();
            UBLExtensiones.Add(UBLGarrerenAddInfoExt);

            // UBLExtensions is replaced by a one-element array holding only this extension.
            creditNote.UBLExtensions = UBLExtensiones.ToArray();

            return creditNote;
        }

        /// <summary>
        /// Builds one CreditNoteLine per ERP row in two passes. The first pass goes field by field
        /// over all rows, filling quantities, descriptions, codes and prices. The second pass pairs
        /// the ERP item records with the lines by position to add taxes, discounts and item
        /// properties. It returns an empty list when the section has no rows.
        /// </summary>
        protected IEnumerable<CreditNoteLineType> FillRegistrosItems(Constantes.SECCIONES_SUNAT seccion,
            AdditionalDocumentInformation garrerenAdditionalDocumentInformation)
        {
            var lineasFactura = new List<CreditNoteLineType>();
            List<PricingReferenceType> pricing = new List<PricingReferenceType>();
            int priceIndex = 0;
            // Replaces the shared section lists, so the loops below read ITEMS mappings and fields
            // only.
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);

            bool _esExportacionPresupuestoAduanal = false;
            //Se obtiene el número de filas del documento
            var cantFilas = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);
            if (cantFilas == 0) return lineasFactura;

            // A line and a PricingReference are created for every row up front so each field case
            // can index them by row. The pricing list stays parallel to lineasFactura.
            for (var i = 0; i < cantFilas; i++)
            {
                lineasFactura.Add(new CreditNoteLineType());
                PricingReferenceType pricingElement = new PricingReferenceType();
                // A two-slot alternative price array. Because priceIndex stays 0 in this method,
                // every price case below writes slot 0.
                pricingElement.AlternativeConditionPrice = new UBL21.PriceType[2];
                pricing.Add(pricingElement);
            }

            foreach (CampoSUNAT campoSUNAT in camposSUNATSeccion)
            {
                var errores = new CampoSUNATErrores();
                var detalles = GetValoresCampoSUNAT(cantFilas, mapeosSeccion, campoSUNAT, ref errores);

                // A field with no values is skipped. A field with errors is recorded and skipped
                // as a whole, so none of its rows are touched.
                if (detalles == null || detalles.Count == 0) continue;

                if (errores.Count != 0)
                {
                    Errores.AddRange(errores);
                    continue;
                }

                for (var i = 0; i < cantFilas; i++)
                {
                    // When a field returns fewer values than there are rows, its first value is
                    // used for every row. For example, with 3 rows and one value "NIU", all three
                    // lines get "NIU"; with 3 values, row i gets value i.
                    var valor = detalles[detalles.Count < cantFilas ? 0 : i];
                    short decimalsAmount;

                    switch (campoSUNAT.Campo)
                    {
                        // Cantidad de unidades
                        case "UNIDAD_MEDIDA":
                        case "CANTIDAD":
                            if (lineasFactura[i].CreditedQuantity == null)
                            {
                                lineasFactura[i].CreditedQuantity = new CreditedQuantityType();
                                // Whichever of UNIDAD_MEDIDA or CANTIDAD comes first creates the
                                // quantity node, with a 0.000 placeholder, so the unit code can be
                                // attached before the quantity arrives.
                                lineasFactura[i].CreditedQuantity.Value = 0.000m;
                            }

                            if (campoSUNAT.Campo == "UNIDAD_MEDIDA")
                            {
                                try
                                {
                                    // Enum members cannot start with a digit, so a code such as
                                    // "10" is looked up as "Item10". An empty value makes
                                    // Substring throw; that exception, like an unknown code, is
                                    // caught and recorded as an error for that row.
                                    if (char.IsDigit(char.Parse(valor.Substring(0, 1))))
                                        valor = "Item" + valor;  

                                    // On success the unit code is marked as specified and tagged
                                    // with the UN/ECE rec 20 list attributes; on failure the
                                    // quantity keeps no unit.
                                    lineasFactura[i].CreditedQuantity.unitCode = (UnitCodeContentType)Enum.Parse(typeof(UnitCodeContentType), valor);
                                    lineasFactura[i].CreditedQuantity.unitCodeSpecified = true;
                                    lineasFactura[i].CreditedQuantity.unitCodeListID = "UN/ECE rec 20";
                                    lineasFactura[i].CreditedQuantity.unitCodeListAgencyName = "United Nations Economic Commission for Europe";
                                }
                                catch (Exception)
                                {
                                    Errores.Add(campoSUNAT, "Error item #" + i + ": la unidad de medida no se corresponde con una de las permitidas (UN/ECE Recommendation 20 Revision 4 - Catálogo Nº 3). Se recibe valor: [" + valor + "]");
                                }
                            }
                            else
                            {
                                decimalsAmount = GetDecimalAmount();
                                // Replaces the 0.000 placeholder with the parsed quantity.
                                lineasFactura[i].CreditedQuantity.Value = UtilsStrings.ToDecimal(valor);
                            }

                            break;
                        // DESCRIPCIóN DEL PRODUCTO
                        case "DESCRIPCION":
                            if (lineasFactura[i].Item == null)
                                lineasFactura[i].Item = new ItemType();
                            if (lineasFactura[i].Item.Description == null)
                                lineasFactura[i].Item.Description = new DescriptionType[2];
                            lineasFactura[i].Item.Description[0] = new DescriptionType() {Value = valor};
                            break;
                        // CÓDIGO DEL PRODUCTO DE SUNAT
                        case "CODIGO_PRODUCTO_SUNAT_ITEM":
                            if (UtilsStrings.IsNullOrEmpty(valor))
                                break;
                            
                            if (lineasFactura[i].Item == null)
                                lineasFactura[i].Item = new ItemType();

                            if (lineasFactura[i].Item.CommodityClassification == null)
                                lineasFactura[i].Item.CommodityClassification = new CommodityClassificationType[1];
                            // An empty value leaves the classification unset. Otherwise slot 0 is
                            // overwritten with the UNSPSC list attributes and the code.
                            lineasFactura[i].Item.CommodityClassification[0] = new CommodityClassificationType()
                            {
                                ItemClassificationCode = new ItemClassificationCodeType()
                            };
                            lineasFactura[i].Item.CommodityClassification[0].ItemClassificationCode.listID = "UNSPSC";
                            lineasFactura[i].Item.CommodityClassification[0].ItemClassificationCode.listAgencyName = "GS1 US";
                            lineasFactura[i].Item.CommodityClassification[0].ItemClassificationCode.listName = "Item Classification";
                            lineasFactura[i].Item.CommodityClassification[0].ItemClassificationCode.Value = valor;

                            break;
                        // CODIGO DE BARRA - TIPO DE ESTRUCTURA
                        case "TIPO_ESTRUCTURA_ITEM":
                            if (!string.IsNullOrEmpty(valor))
                            {
                                if (lineasFactura[i].Item == null)
                                    lineasFactura[i].Item = new UBL21.ItemType();
                                if (lineasFactura[i].Item.StandardItemIdentification == null)
                                {
                                    lineasFactura[i].Item.StandardItemIdentification = new ItemIdentificationType();
                                    // TIPO_ESTRUCTURA_ITEM and CODIGO_PRODUCTO_ITEM share one
                                    // StandardItemIdentification ID. This case sets its schemeID
                                    // and the next sets its Value, so the result is the same in
                                    // either order.
                                    lineasFactura[i].Item.StandardItemIdentification.ID = new IDType() { schemeID = valor };
                                }
                                else
                                    lineasFactura[i].Item.StandardItemIdentification.ID.schemeID = valor;
                            }
                            break;
                        // CODIGO PRODUCTO 
                        case "CODIGO_PRODUCTO_ITEM":
                            if (!string.IsNullOrEmpty(valor))
                            {
                                if (lineasFactura[i].Item == null)
                                    lineasFactura[i].Item = new ItemType();
                                if (lineasFactura[i].Item.StandardItemIdentification == null)
                                {
                                    lineasFactura[i].Item.StandardItemIdentification = new ItemIdentificationType();
                                    // A code without a structure type produces an ID with a Value
                                    // but no schemeID.
                                    lineasFactura[i].Item.StandardItemIdentification.ID = new IDType() { Value = valor };

                                }
                                else
                                    lineasFactura[i].Item.StandardItemIdentification.ID.Value = valor;
                            }
                            break;

                        // INFORMACION ADICIONAL
                        case "INFORMACION_ADICIONAL":
                            if (lineasFactura[i].Item == null)
                                lineasFactura[i].Item = new ItemType();
                            if (lineasFactura[i].Item.Description == null)
                                lineasFactura[i].Item.Description = new DescriptionType[2];
                            lineasFactura[i].Item.Description[1] = new DescriptionType() { Value = valor };
                            break;
                        // Numero item
                        case "NUMERO":
                            lineasFactura[i].ID = new IDType();
                            // The line ID ignores the ERP value and numbers lines from 1 by row
                            // position; row 0 becomes "1".
                            lineasFactura[i].ID.Value = (i + 1).ToString();
                            break;
                        // CÓDIGO DEL PRODUCTO DEL VENDEDOR
                        case "CODIGO":
                            if (UtilsStrings.IsNullOrEmpty(valor))
                                break;
                            
                            if (lineasFactura[i].Item == null)
                                lineasFactura[i].Item = new ItemType();

                            // The seller's item ID is replaced on every non-empty value and
                            // skipped on an empty one.
                            lineasFactura[i].Item.SellersItemIdentification = new ItemIdentificationType();
                            lineasFactura[i].Item.SellersItemIdentification.ID = new IDType {Value = valor};
                            break;
                        case "PRECIO_UNITARIO_GRAVADO":
                            // Uses the decimal count from GetDecimalAmount, so a setting of 4
                            // rounds the parsed price to four places.
                            if (pricing[i].AlternativeConditionPrice[priceIndex] == null)
                                pricing[i].AlternativeConditionPrice[priceIndex] = new UBL21.PriceType();
                            if (pricing[i].AlternativeConditionPrice[priceIndex].PriceAmount == null)
                                pricing[i].AlternativeConditionPrice[priceIndex].PriceAmount = new UBL21.PriceAmountType();

                            decimalsAmount = GetDecimalAmount();
                            pricing[i].AlternativeConditionPrice[priceIndex].PriceAmount.Value = UtilsStrings.ToDecimal(valor, decimalsAmount);
                            pricing[i].AlternativeConditionPrice[priceIndex].PriceAmount.currencyID = TipoMoneda;

                            // The pricing reference is attached to the line only here and in
                            // VALOR_REFERENCIAL. The currency and code cases only fill pricing[i],
                            // which reaches the XML once one of these two cases runs for the row.
                            lineasFactura[i].PricingReference = pricing[i];
                            break;
                        case "PRECIO_UNITARIO_GRAVADO_MONEDA":
                            if (pricing[i].AlternativeConditionPrice[priceIndex] == null)
                                pricing[i].AlternativeConditionPrice[priceIndex] = new PriceType();
                            if (pricing[i].AlternativeConditionPrice[priceIndex].PriceAmount == null)
                                pricing[i].AlternativeConditionPrice[priceIndex].PriceAmount = new PriceAmountType();

                            // The currency cases ignore the ERP value and use the document
                            // currency TipoMoneda.
                            pricing[i].AlternativeConditionPrice[priceIndex].PriceAmount.currencyID = TipoMoneda;
                            break;

                        case "PRECIO_CODIGO":
                            if (pricing[i].AlternativeConditionPrice[priceIndex] == null)
                                pricing[i].AlternativeConditionPrice[priceIndex] = new PriceType();
                            if (pricing[i].AlternativeConditionPrice[priceIndex].PriceTypeCode == null)
                                pricing[i].AlternativeConditionPrice[priceIndex].PriceTypeCode = new PriceTypeCodeType();

                            // The price type code is tagged with the catalogue 16 list attributes.
                            pricing[i].AlternativeConditionPrice[priceIndex].PriceTypeCode.Value = valor;
                            pricing[i].AlternativeConditionPrice[priceIndex].PriceTypeCode.listName = "Tipo de Precio";
                            pricing[i].AlternativeConditionPrice[priceIndex].PriceTypeCode.listAgencyName = "PE:SUNAT";
                            pricing[i].AlternativeConditionPrice[priceIndex].PriceTypeCode.listURI = "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo16";
                            break;
                        case "VALOR_REFERENCIAL":
                            if (pricing[i].AlternativeConditionPrice[priceIndex] == null)
                                pricing[i].AlternativeConditionPrice[priceIndex] = new PriceType();
                            if (pricing[i].AlternativeConditionPrice[priceIndex].PriceAmount == null)
                                pricing[i].AlternativeConditionPrice[priceIndex].PriceAmount = new PriceAmountType();
                            // Because priceIndex is 0 here too, a reference value shares the same
                            // PriceType as PRECIO_UNITARIO_GRAVADO, and whichever case runs later
                            // sets the amount.
                            pricing[i].AlternativeConditionPrice[priceIndex].PriceAmount.Value = Common.Support.UtilsStrings.ToDecimal(valor);
                            pricing[i].AlternativeConditionPrice[priceIndex].PriceAmount.currencyID = TipoMoneda;
                            lineasFactura[i].PricingReference = pricing[i];
                            break;
                        case "VALOR_REFERENCIAL_MONEDA":
                            if (pricing[i].AlternativeConditionPrice[priceIndex] == null)
                                pricing[i].AlternativeConditionPrice[priceIndex] = new UBL21.PriceType();
                            if (pricing[i].AlternativeConditionPrice[priceIndex].PriceAmount == null)
                                pricing[i].AlternativeConditionPrice[priceIndex].PriceAmount = new PriceAmountType();
                            pricing[i].AlternativeConditionPrice[priceIndex].PriceAmount.currencyID = TipoMoneda;
                            break;
                        case "VALOR_REFERENCIAL_CODIGO":
                            if (pricing[i].AlternativeConditionPrice[priceIndex] == null)
                                pricing[i].AlternativeConditionPrice[priceIndex] = new UBL21.PriceType();
                            if (pricing[i].AlternativeConditionPrice[priceIndex].PriceTypeCode == null)
                                pricing[i].AlternativeConditionPrice[priceIndex].PriceTypeCode = new PriceTypeCodeType();

                            // Sets only the code value, without the catalogue attributes that
                            // PRECIO_CODIGO adds.
                            pricing[i].AlternativeConditionPrice[priceIndex].PriceTypeCode.Value = valor;
                            break;
                        //Precio unitario No gravado
                        case "PRECIO_UNITARIO_NO_GRAVADO":
                            if (lineasFactura[i].Price == null)
                                lineasFactura[i].Price = new PriceType();
                            if (lineasFactura[i].Price.PriceAmount == null)
                                lineasFactura[i].Price.PriceAmount = new PriceAmountType();
                            // The non-taxed unit price goes to the line's own Price node, not to
                            // the pricing reference.
                            lineasFactura[i].Price.PriceAmount.Value = UtilsStrings.ToDecimal(valor);
                            lineasFactura[i].Price.PriceAmount.currencyID = TipoMoneda;


                            break;
                        case "PRECIO_UNITARIO_NO_GRAVADO_MONEDA":
                            if (lineasFactura[i].Price == null)
                                lineasFactura[i].Price = new PriceType();
                            if (lineasFactura[i].Price.PriceAmount == null)
                                lineasFactura[i].Price.PriceAmount = new PriceAmountType();
                            lineasFactura[i].Price.PriceAmount.currencyID = TipoMoneda;
                            break;
                        //Precio bruto
                        case "PRECIO_BRUTO":
                            if (lineasFactura[i].LineExtensionAmount == null)
                                lineasFactura[i].LineExtensionAmount = new LineExtensionAmountType();

                            // The gross price is stored as the line extension amount in the
                            // document currency.
                            lineasFactura[i].LineExtensionAmount.Value = UtilsStrings.ToDecimal(valor);
                            lineasFactura[i].LineExtensionAmount.currencyID = TipoMoneda;
                            break;
                        case "PRECIO_BRUTO_MONEDA":
                            if (lineasFactura[i].LineExtensionAmount == null)
                                lineasFactura[i].LineExtensionAmount = new LineExtensionAmountType();
                            lineasFactura[i].LineExtensionAmount.currencyID = TipoMoneda;
                            break;
                    }
                }
            }

            // Agregar Nodo extendido de Garreren de Charges
            var registrosItem = FileData.Registros[0].Subregistros.Where(h => h.Esquema.EsItem);

            // Only the ERP records flagged as items are paired with lines. This pass runs only
            // when their count equals the number of rows, so a mismatch leaves every line without
            // taxes, discounts and item properties.
            if (registrosItem.Count() == cantFilas)
            {
                var index = 0;

                foreach (var itemErp in registrosItem)
                {
                    // Fresh collections for each item, so no item's taxes or discounts reach
                    // another line.
                    List<TaxTotalType> impuesto = new List<TaxTotalType>();
                    List<AdditionalDocumentInformationItemDiscountCharge> discountChargeGarreren = new List<AdditionalDocumentInformationItemDiscountCharge>();
                    AdditionalDocumentInformationItem itemInfoAdditionalGarreren = new AdditionalDocumentInformationItem();

                    List<ItemPropertyType> itemPropertyType = new List<ItemPropertyType>();

                    if (itemErp.Subregistros.Count > 0)
                    {
                        // One TaxTotal slot is handed to all four tax sections. The code below
                        // expects them to have filled its TaxSubtotal array.
                        TaxTotalType[] taxTotal = new TaxTotalType[1];

                        CreateItemTaxElements(Constantes.SECCIONES_SUNAT.ITEM_IGV, itemErp.Subregistros, taxTotal);
                        CreateItemTaxElements(Constantes.SECCIONES_SUNAT.ITEM_ISC, itemErp.Subregistros, taxTotal);
                        CreateItemTaxElements(Constantes.SECCIONES_SUNAT.ITEM_IMPUESTOS, itemErp.Subregistros, taxTotal);
                        CreateItemTaxElements(Constantes.SECCIONES_SUNAT.IMPUESTOS, itemErp.Subregistros, taxTotal);

                        // Se agrega el Bolsas de Plastico al total de impuestos
                        TaxSubtotalType[] itemSubtotal = taxTotal[0].TaxSubtotal;
                        // The subtotal array grows by one slot for the plastic bag tax. For
                        // example, 2 subtotals become 3, and slot 2 holds the bag subtotal or
                        // stays null when there is none.
                        TaxSubtotalType[] NewItemSubtotal = new TaxSubtotalType[itemSubtotal.Length + 1];
                        itemSubtotal.CopyTo(NewItemSubtotal, 0);

                        TaxSubtotalType bolsaPlastico = FillRegistroImpuestosBOLSA(Constantes.SECCIONES_SUNAT.BOLSA_PLASTICA_ITEM,
                        itemErp.Subregistros);
                        // The bag subtotal is read from the same child records as the other item
                        // taxes.
                        if (bolsaPlastico != null)
                        {
                            NewItemSubtotal[itemSubtotal.Length] = bolsaPlastico;
                        }
                        // The grown array replaces the original, so the line's TaxTotal carries
                        // the bag slot.
                        taxTotal[0].TaxSubtotal = NewItemSubtotal;
                        impuesto.AddRange(taxTotal);

                        //Descuento Items
                        discountChargeGarreren.AddRange(CreateItemDiscountChargeElementsInGarrerenUblExtension(false, itemInfoAdditionalGarreren, Constantes.SECCIONES_SUNAT.ITEM_DESCUENTOS_CARGOS, itemErp.Subregistros));

                        //Items Property para Traslado de bienes
                        itemPropertyType.AddRange(CreateItemsTrasladoBienes(Constantes.SECCIONES_SUNAT.TRASLADO_BIENES, itemErp.Subregistros, _esExportacionPresupuestoAduanal));
                    }

                    // Lines whose ERP item has no child records get no TaxTotal.
                    if (impuesto.Count > 0)
                        lineasFactura[index].TaxTotal = impuesto.ToArray();

                    if (discountChargeGarreren.Count > 0)
                        itemInfoAdditionalGarreren.DiscountCharge = discountChargeGarreren.ToArray();

                    //AdditionalInformation item
                    if (itemPropertyType.Count > 0)
                    {
                        // Item properties for goods transfer are written onto the line's Item,
                        // which an earlier field case must have created.
                        lineasFactura[index].Item.AdditionalItemProperty = itemPropertyType.ToArray();
                    }

                    index++;
                }
            }

            return lineasFactura;
        }

        /// <summary>
        /// Writes the establishment code from the DLEMISOR section into the supplier's legal entity
        /// at each row index. It requires AccountingSupplierParty.Party.PartyLegalEntity to exist
        /// with at least as many slots as there are rows.
        /// </summary>
        private void FillSupplierParty(CreditNoteType creditNote, Constantes.SECCIONES_SUNAT seccion)
        {
            try
            {
                // Replaces the shared section lists with the DLEMISOR mappings and fields.
                FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);

                //Se obtiene el número de filas del documento
                int cantFilas = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);
                if (cantFilas == 0) return;

                foreach (CampoSUNAT campoSUNAT in camposSUNATSeccion)
                {
                    //Lee el documento ERP y devuelve la cantidad de filas de los mapeos campos obligatorios
                    var errores = new CampoSUNATErrores();
                    var detalles = GetValoresCampoSUNAT(cantFilas, mapeosSeccion, campoSUNAT, ref errores);

                    // Unlike the items loop, an empty value list is not skipped here. Its rows
                    // read an empty string and are skipped by the check below.
                    if (detalles == null) continue;

                    if (errores.Count != 0)
                    {
                        Errores.AddRange(errores);
                        continue;
                    }

                    for (var i = 0; i < cantFilas; i++)
                    {
                        // Uses the same first-value-for-all-rows rule as the items loop when fewer
                        // values than rows are returned.
                        var valor = detalles.Count > 0 ? detalles[detalles.Count < cantFilas ? 0 : i] : string.Empty;

                        if (UtilsStrings.IsNullOrEmpty(valor)) continue;

                        switch (campoSUNAT.Campo)
                        {
                            case "CODIGO_ASIGNADO_SUNAT":
                                if (!string.IsNullOrEmpty(valor))
                                {
                                    // A missing legal entity at this index is created together
                                    // with its RegistrationAddress. An existing entry is reused,
                                    // and its AddressTypeCode is replaced each time.
                                    if (creditNote.AccountingSupplierParty.Party.PartyLegalEntity[i] == null)
                                    {
                                        creditNote.AccountingSupplierParty.Party.PartyLegalEntity[i] = new PartyLegalEntityType();
                                        creditNote.AccountingSupplierParty.Party.PartyLegalEntity[i].RegistrationAddress =
                                        new AddressType();
                                    }
                                    creditNote.AccountingSupplierParty.Party.PartyLegalEntity[i].RegistrationAddress.
                                    AddressTypeCode =
                                    new AddressTypeCodeType();
                                    creditNote.AccountingSupplierParty.Party.PartyLegalEntity[i].RegistrationAddress.
                                        AddressTypeCode.listAgencyName = "PE:SUNAT";
                                    creditNote.AccountingSupplierParty.Party.PartyLegalEntity[i].RegistrationAddress.
                                        AddressTypeCode.listName = "Establecimientos anexos";
                                    creditNote.AccountingSupplierParty.Party.PartyLegalEntity[i].RegistrationAddress.
                                        AddressTypeCode.Value = valor;
                                }
                                break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Reads the number of decimals for amounts from the
        /// Cantidad_Personalizada_Decimales_Valores app setting, with 10 as the default. For
        /// example, "4" gives 4, while "0", "12", "abc" or a value too large for a short all give
        /// 10.
        /// </summary>
        private short GetDecimalAmount()
        {
            // Decimales para montos
            short decimalAmount = 10;
            if (System.Configuration.ConfigurationManager.AppSettings["Cantidad_Personalizada_Decimales_Valores"] != null)
            {
                try
                {
                    decimalAmount = Convert.ToInt16(System.Configuration.ConfigurationManager.AppSettings["Cantidad_Personalizada_Decimales_Valores"]);
                    // A setting of zero or above ten falls back to 10; a parse failure is
                    // swallowed and also keeps 10.
                    if (decimalAmount == 0 || decimalAmount > 10)
                        decimalAmount = 10;
                }
                catch
                {
                }
            }

            return decimalAmount;
        }

        /// <summary>
        /// Reads one section's fields and sends each one to a single target by its flags. The
        /// checks run in order: issuer, receiver, common data, totals, note data. The first match
        /// ends that field's handling. Fields that match no flag fall through to the tax and
        /// order-reference checks.
        /// </summary>
        private void FillMainXMLNodes(CreditNoteType creditNote, Constantes.SECCIONES_SUNAT seccion)
        {
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            foreach (CampoSUNAT campoSUNAT in camposSUNATSeccion)
            {
                var errores = new CampoSUNATErrores();
                string valor = string.Empty;
                List<string> counter = new List<string>();
                // The four HEADER fields for the affected document, note type and reason are read
                // as one value per row into counter. Every other field is read as a single value.
                if (seccion == Constantes.SECCIONES_SUNAT.HEADER &&
                    (campoSUNAT.Campo == "CDP_AFECTADO" || campoSUNAT.Campo == "CDP_AFECTADO_NOTA" ||
                     campoSUNAT.Campo == "TIPO_NOTA" || campoSUNAT.Campo == "MOTIVO"))
                {
                    // These fields support several affected documents, each paired with its own
                    // DiscrepancyResponse below.
                    counter = GetValoresCampoSUNAT(0, mapeosSeccion,
                        campoSUNAT, ref errores);
                }
                else
                {
                    valor = GetValorCampoSUNAT(campoSUNAT, ref errores);
                }

                // Tipo de comprobante
                if (campoSUNAT.Campo == "CDP_TIPO" && !string.IsNullOrEmpty(valor))
                    tipoComprobante = valor;
                
                // A field with read errors is recorded and left out entirely.
                if (errores.Count != 0)
                {
                    Errores.AddRange(errores);
                    continue;
                }

                //
                // DATOS DEL EMISOR
                //
                if (campoSUNAT.esNodoEmisor)
                {
                    // Issuer fields fill the supplier party that GenerarObjetosUBLMainNodes
                    // created.
                    FillDatosEmisor(campoSUNAT.Campo, valor, creditNote.AccountingSupplierParty);
                    continue;
                }

                //
                // DATOS DEL RECEPTOR
                //
                if (campoSUNAT.esNodoReceptor)
                {
                    FillDatosReceptor(campoSUNAT.Campo, valor, creditNote.AccountingCustomerParty);
                    continue;
                }

                //
                // DATOS COMUNES A TODOS LOS COMPROBANTES
                //
                if (campoSUNAT.esDatoComun && ShowField(campoSUNAT, seccion))
                {
                    // ShowField limits common and total fields to HEADER and FOOTER, so in other
                    // sections these fields are neither filled nor passed on to the later checks.
                    FillDatosComunes(campoSUNAT.Campo, valor, creditNote.IssueDate, creditNote.ID, creditNote.UBLVersionID, creditNote.CustomizationID, creditNote.DocumentCurrencyCode, creditNote.IssueTime, false);
                    continue;
                }

                //
                // DATOS TOTALES
                //
                if (campoSUNAT.esTotal && ShowField(campoSUNAT, seccion))
                {
                    // The monetary total is created by the first total field that passes
                    // ShowField.
                    if (creditNote.LegalMonetaryTotal == null)
                        creditNote.LegalMonetaryTotal = new MonetaryTotalType();

                    FillMonetaryTotal(campoSUNAT.Campo, valor, creditNote.LegalMonetaryTotal);
                    continue;
                }

                //
                // DATOS DE LAS NOTAS (CAMPO FROZEN)
                //
                if (campoSUNAT.esDatoNotas)
                {
                    // Multi-row note fields resize the responses when the counts differ, so all
                    // note fields are expected to yield the same number of rows. With 2 affected
                    // documents, for example, two responses are created and row x fills response
                    // x.
                    if (counter.Count > 0)
                    {
                        // A rebuild replaces every response with an empty one, discarding what
                        // earlier note fields wrote.
                        if (creditNote.DiscrepancyResponse.Length != counter.Count)
                        {
                            creditNote.DiscrepancyResponse = new ResponseType[counter.Count];
                            for (int x = 0; x < counter.Count; x++)
                                creditNote.DiscrepancyResponse[x] = new ResponseType();
                        }
                        for (int x = 0; x < counter.Count; x++)
                        {
                            FillDatosNotas(campoSUNAT.Campo, counter[x], creditNote.DiscrepancyResponse[x], tipoComprobante);
                        }
                    }
                    else
                    {
                        FillDatosNotas(campoSUNAT.Campo, valor, creditNote.DiscrepancyResponse[0], tipoComprobante);
                    }
                    continue;
                }

                //Impuestos para la nota
                if (!string.IsNullOrEmpty(valor) & campoSUNAT.Campo == "IMPORTE_TOTAL_TRIBUTO")
                {
                    // Replaces the first tax total and updates Hash.IGV. GetXMLCreditNote later
                    // overwrites TaxTotal when its tax sections yield subtotals, and it recomputes
                    // Hash.IGV either way.
                    if (creditNote.TaxTotal == null)
                        creditNote.TaxTotal = new UBL21.TaxTotalType[] { new UBL21.TaxTotalType() };
                    creditNote.TaxTotal[0] = GetImporteTotalTributo(valor);
                    Hash.IGV = creditNote.TaxTotal[0].TaxAmount.Value.ToString("F02", new System.Globalization.CultureInfo("en-us"));
                }
                //Datos de orden de compra
                switch (campoSUNAT.Campo)
                {

                    case "ORDEN_DE_COMPRA":
                        if (!UtilsStrings.IsNullOrEmpty(valor))
                        {
                            creditNote.OrderReference = new OrderReferenceType();
                            creditNote.OrderReference.ID = new IDType();
                            creditNote.OrderReference.ID.Value = valor;
                            // This continue moves on to the next field; an empty order number
                            // creates no OrderReference.
                            continue;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Decides whether a common or total field is written for the given section. In HEADER it
        /// excludes the three totals and the two cancellation fields listed. In FOOTER it excludes
        /// only UBL_VERSION. In every other section it returns false.
        /// </summary>
        private bool ShowField(CampoSUNAT campoSUNAT, Constantes.SECCIONES_SUNAT seccion)
        {
            try
            {
                bool show = false;

                switch (seccion)
                {
                    case Constantes.SECCIONES_SUNAT.HEADER:
                        if (campoSUNAT.esTotal)
                        {
                            // A field flagged both as total and as common data is shown if either
                            // check passes.
                            if (campoSUNAT.Campo != "VALOR_VENTA" && campoSUNAT.Campo != "TOTAL_CON_IMPUESTOS" &&
                                campoSUNAT.Campo != "MONTO_DESCUENTO_GLOBAL")
                            {
                                show = true;
                            }
                        }
                        if (campoSUNAT.esDatoComun)
                        {
                            if (campoSUNAT.Campo != "ES_BAJA" && campoSUNAT.Campo != "MOTIVO_BAJA")
                            {
                                show = true;
                            }
                        }
                        break;
                    // In FOOTER the flags are not checked, so any field other than UBL_VERSION
                    // passes.
                    case Constantes.SECCIONES_SUNAT.FOOTER:
                        if (campoSUNAT.Campo != "UBL_VERSION")
                        {
                            show = true;
                        }
                        break;

                }
                // Sections not listed in the switch keep the initial false.
                return show;
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Gets the billing references from the base implementation and adds the catalogue 01 list
        /// attributes to the first one whose invoice reference has a DocumentTypeCode. A null
        /// result is returned unchanged.
        /// </summary>
        private BillingReferenceType[] GetDocumentoRelacionado()
        {
            try
            {
                BillingReferenceType[] billingReferences = base.GetDocumentoRelacionado();

                if (billingReferences != null)
                {
                    // First throws when no reference has a type code, and that exception is
                    // rethrown to the caller. The related-documents block in GetXMLCreditNote uses
                    // FirstOrDefault instead and skips the attributes in that case.
                    var referenceAux = billingReferences.First(x => x.InvoiceDocumentReference.DocumentTypeCode != null);
                    referenceAux.InvoiceDocumentReference.DocumentTypeCode.listAgencyName = "PE:SUNAT";
                    referenceAux.InvoiceDocumentReference.DocumentTypeCode.listName = "Tipo de Documento";
                    referenceAux.InvoiceDocumentReference.DocumentTypeCode.listURI =
                        "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo01";
                }


                return billingReferences;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
