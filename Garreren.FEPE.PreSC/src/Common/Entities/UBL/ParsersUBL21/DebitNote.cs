/*
 * Turns one parsed ERP file into a UBL 2.1 debit note object for SUNAT by filling the generated
 * UBL classes section by section from the file's mapped fields. GetXMLSUNAT first stores the file
 * and its mappings on the inherited state. GetXMLDebitNote then runs the section fillers in a
 * fixed order: header, issuer, footer and extra data, parties, legends, references, document
 * taxes, lines, payment terms and the UBL extension. Each filler starts with FiltrarListas, which
 * overwrites the shared mapeosSeccion and camposSUNATSeccion fields, so sections are handled one
 * at a time. A field that reports errors is skipped and its errors go into the inherited Errores
 * collection, which is copied to the caller at the end.
 */
#region

using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Common.Entities.Esquema;
using Common.Entities.Parser;
using Common.Support;
using System.Linq.Expressions;
using System.ComponentModel.Design;
#endregion

namespace Common.Entities.UBL.ParsersUBL21
{
    /// <summary>
    /// Debit note builder on top of GenericNote. An instance holds per-document state: the payment
    /// terms list plus the inherited file, mappings and errors. That state stays on the instance
    /// after a GetXMLSUNAT call returns.
    /// </summary>
    public class DebitNote : GenericNote
    {
        /// <summary>
        /// Payment terms gathered while the document is filled. Each non-empty CONDICIONES_DE_PAGO
        /// value in FillMainXMLNodes adds one entry, and the list is also handed to
        /// FillRegistrosDetraccionesDebitNote. Nothing in this class clears it, so its entries stay
        /// for the life of the instance.
        /// </summary>
        public List<UBL21.PaymentTermsType> _paymentTerms = new List<UBL21.PaymentTermsType>();

        /// <summary>
        /// Parseo de datos de un ERPFile de tipo nota de débito respecto al esquema UBL de la SUNAT.
        /// </summary>
        /// <param name="fileData">Representacion de datos de un archivo ERP.</param>
        /// <param name="errores">[OUT] Lista de errores producidos al querer llenar la nota de débito UBL SUNAT</param>
        /// <returns>Una nota de débito con todos los datos necesarios para generar el xml schema de la SUNAT,
        /// la lista de Errores y Advertencias posteriores al LLenado de la nota de débito. (Esto ultimo es un efecto secundario).
        /// </returns>
        public UBL21.DebitNoteType GetXMLSUNAT(ERPFile fileData, ref CampoSUNATErrores errores)
        {
            // Both assignments must come before GetXMLDebitNote, because the section fillers work
            // from the stored file. The item builders read FileData.Registros directly.
            FileData = fileData;
            Mapeos = fileData.Mapa.Mapeos;

            var debitNote = GetXMLDebitNote();

            // Errores holds the field errors from every section. They are appended to whatever the
            // caller's collection already holds.
            errores.AddRange(Errores);

            return debitNote;
        }
        /// <summary>
        /// Document type code taken from the CDP_TIPO field in FillMainXMLNodes and passed to
        /// FillDatosNotas for each note field. Because it is static, every instance shares it, and
        /// it keeps the last value set until another CDP_TIPO field is read. For note fields to see
        /// the current document's type, CDP_TIPO has to be processed before them.
        /// </summary>
        private static string tipoComprobante = string.Empty;

        /// <summary>
        /// Assembles the note in a fixed order, and the order matters. The supplier party and the
        /// one-slot DiscrepancyResponse must exist before FillMainXMLNodes writes into them. The
        /// additional document information must be complete before it is serialized into the
        /// extension. The document tax totals built here replace any TaxTotal set earlier from
        /// IMPORTE_TOTAL_TRIBUTO.
        /// </summary>
        private UBL21.DebitNoteType GetXMLDebitNote()
        {
            var debitNote = new UBL21.DebitNoteType();

            // These nodes are created empty up front because FillMainXMLNodes passes them to
            // FillDatosComunes, which fills them in place.
            debitNote.IssueDate = new UBL21.IssueDateType();
            debitNote.ID = new UBL21.IDType();
            debitNote.UBLVersionID = new UBL21.UBLVersionIDType();
            // One empty slot, replaced by the legends list only when the LEYENDAS section yields
            // at least one note. A null or empty result keeps this array.
            debitNote.Note = new UBL21.NoteType[1];
            debitNote.CustomizationID = new UBL21.CustomizationIDType();
            debitNote.DocumentCurrencyCode = new UBL21.DocumentCurrencyCodeType();

            UBL21.SupplierPartyType emisor;
            UBL21.CustomerPartyType receptor;

            // The supplier party from GenerarObjetosUBLMainNodes is attached before any section
            // filler runs. Issuer fields are written into debitNote.AccountingSupplierParty, and
            // FillSupplierParty indexes its PartyLegalEntity array by record position.
            GenerarObjetosUBLMainNodes(out emisor, out receptor);

            debitNote.AccountingSupplierParty = emisor;
            // One entry so that single-value note fields can be written to index 0.
            // FillMainXMLNodes rebuilds the array when a header note field yields several rows.
            debitNote.DiscrepancyResponse = new UBL21.ResponseType[] { new UBL21.ResponseType() };

            // Header, issuer and footer fields all go through the same routine, and ShowField
            // decides per section which common and total fields are applied.
            FillMainXMLNodes(debitNote, Constantes.SECCIONES_SUNAT.HEADER);
            FillMainXMLNodes(debitNote, Constantes.SECCIONES_SUNAT.INFORMACION_EMISOR);
            FillMainXMLNodes(debitNote, Constantes.SECCIONES_SUNAT.FOOTER);

            //Si la version de ubl es mayor de ubl 2.1 establecer el tag hora de emisión
            if (issuerHourValid)
            {
                if (!string.IsNullOrEmpty(this.CDP.HoraEmision))
                {
                    debitNote.IssueTime = new UBL21.IssueTimeType
                    {
                        Value = this.CDP.HoraEmision
                    };
                }
            }

            // Fields in this section that are not issuer, receiver, common, total or note fields
            // reach the final switches of FillMainXMLNodes. Those switches handle
            // CONDICIONES_DE_PAGO, IMPORTE_TOTAL_TRIBUTO and ORDEN_DE_COMPRA.
            FillMainXMLNodes(debitNote, Constantes.SECCIONES_SUNAT.INFORMACION_ADICIONAL);

            // Runs after the header sections, writing into the legal entities of the supplier
            // party that is already attached to the note.
            FillSupplierParty(debitNote, Constantes.SECCIONES_SUNAT.DLEMISOR);

            Dictionary<string, UBL21.CustomerPartyType> DatosReceptor = new Dictionary<string, UBL21.CustomerPartyType>();
            // The returned dictionary must contain the AccountingCustomerParty key, otherwise the
            // indexer throws KeyNotFoundException.
            DatosReceptor = GetPartyIdentificationType(Constantes.SECCIONES_SUNAT.INFORMACION_RECEPTOR);
            debitNote.AccountingCustomerParty = DatosReceptor["AccountingCustomerParty"];

            Dictionary<string, UBL21.CustomerPartyType> DatosReceptorOCA = new Dictionary<string, UBL21.CustomerPartyType>();
            DatosReceptorOCA = GetPartyIdentificationOCAType(Constantes.SECCIONES_SUNAT.OPERACION_CUENTA_ADQUIRIENTE);

            // The buyer party is attached only when the first identification slot was filled. The
            // lookup itself needs the BuyerCustomerParty key, a Party and a non-empty
            // PartyIdentification array.
            if (DatosReceptorOCA["BuyerCustomerParty"].Party.PartyIdentification[0] != null)
            {
                debitNote.BuyerCustomerParty = DatosReceptorOCA["BuyerCustomerParty"];
            }            
            

            List<UBL21.NoteType> lineas = GetDatosLeyenda(Constantes.SECCIONES_SUNAT.LEYENDAS);
            if (lineas != null && lineas.Count > 0)
            {
                debitNote.Note = lineas.ToArray();
            }

            var addInfAux = new UBL21.AdditionalInformationType1();
            var garrerenAdditionalDocumentInformation = new AdditionalDocumentInformation();
            // Filled from the HEADER and NOTAS sections first. It is then passed to the item
            // builder and to FillDatosFormaDePago, and it is serialized into the UBL extension
            // only after all of them have run.
            FillAddInfoForGarrerenUblExtension(garrerenAdditionalDocumentInformation, Constantes.SECCIONES_SUNAT.HEADER);
            FillNotesForGarrerenUblExtensionCreditAndDebitNote(garrerenAdditionalDocumentInformation, Constantes.SECCIONES_SUNAT.NOTAS);

            //Fill Guia Remision Documents References
            var guiaReferencias = new List<UBL21.DocumentReferenceType>();
            // Guide references are built with an extra true argument that the related-documents
            // call below does not pass.
            guiaReferencias = FillRegistroReferencias(Constantes.SECCIONES_SUNAT.GUIAS, true);
            debitNote.DespatchDocumentReference = guiaReferencias.ToArray();

            //Fill Additional Related Reports Combos
            List<UBL21.DocumentReferenceType> ReferenceAdditionalTestimony = new List<UBL21.DocumentReferenceType>();
            ReferenceAdditionalTestimony = FillRegistroReferencias(Constantes.SECCIONES_SUNAT.OTRO_DOCUMENTO_RELACIONADO);
            debitNote.AdditionalDocumentReference = ReferenceAdditionalTestimony.ToArray();

            // Only the first reference carrying a DocumentTypeCode gets the catalog attributes,
            // and later references keep their codes without them. The code object is shared with
            // the array assigned just above, so the change shows in the document.
            if (ReferenceAdditionalTestimony.Any(x => x.DocumentTypeCode != null))
            {
                var AdditionalType = ReferenceAdditionalTestimony.First(x => x.DocumentTypeCode != null);
                AdditionalType.DocumentTypeCode.listAgencyName = "PE:SUNAT";
                AdditionalType.DocumentTypeCode.listName = "Documento Relacionado";
                AdditionalType.DocumentTypeCode.listURI = "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo12";
            }

            //Si el tipo de nota es Penalidades/ Otros Conceptos, no colocar el tag de BillingReference
            string cod = "0";
            // cod starts as "0" and is compared only when a ResponseCode exists. The enum value is
            // formatted with two digits, so a value of 3 would be compared as "03" against the
            // mapped code. Without a ResponseCode, no BillingReference is added at all.
            if (debitNote.DiscrepancyResponse != null && debitNote.DiscrepancyResponse[0].ResponseCode != null)
            {
                cod = debitNote.DiscrepancyResponse[0].ResponseCode.Value;
                if (!cod.Equals(((int)Constantes.TiposNotaDebito.PENALIDADES).ToString("00")))
                    debitNote.BillingReference = GetDocumentoRelacionado();
            }

            // For each section, the result is built once to test whether its first entry has
            // subtotals, then built again and added whole. Only the first entry is tested, and
            // ElementAt(0) requires the section to return at least one entry.
            var impuestos = new List<UBL21.TaxTotalType>();

            if (FillRegistroImpuestos(Constantes.SECCIONES_SUNAT.TOTAL_IGV).ElementAt(0).TaxSubtotal != null)
            {
                impuestos.AddRange(FillRegistroImpuestos(Constantes.SECCIONES_SUNAT.TOTAL_IGV));
            }

            if (FillRegistroImpuestos(Constantes.SECCIONES_SUNAT.IMPUESTOS).ElementAt(0).TaxSubtotal != null)
            {
                impuestos.AddRange(FillRegistroImpuestos(Constantes.SECCIONES_SUNAT.IMPUESTOS));
            }

            // This replaces any TaxTotal set earlier in FillMainXMLNodes from
            // IMPORTE_TOTAL_TRIBUTO.
            debitNote.TaxTotal = impuestos.ToArray();

            // Hash.IGV is recalculated from the first entry of the new array, with two decimals
            // and a dot separator whatever the machine culture, e.g. 18.5 becomes "18.50". The
            // array must hold at least one entry.
            Hash.IGV = debitNote.TaxTotal[0].TaxAmount.Value.ToString("F02", new CultureInfo("en-us"));


            var items = new List<UBL21.DebitNoteLineType>();
            // Lines are built with per-line taxes read from the item subrecords.
            items.AddRange(FillRegistrosItemsConImpuestos(Constantes.SECCIONES_SUNAT.ITEMS, garrerenAdditionalDocumentInformation));
            debitNote.DebitNoteLine = items.ToArray();

            var detracciones = new Base.List<UBL21.PaymentTermsType>();
            // debitNote is passed by ref together with _paymentTerms, so this step works on the
            // same terms already gathered from CONDICIONES_DE_PAGO.
            detracciones.AddRange(FillRegistrosDetraccionesDebitNote(Constantes.SECCIONES_SUNAT.INFORMACION_ADICIONAL_DETRACCIONES, ref debitNote, _paymentTerms));

            var formaDePagoDatos = FillDatosFormaDePago(garrerenAdditionalDocumentInformation, Constantes.SECCIONES_SUNAT.FORMA_DE_PAGO);
            // Form-of-payment terms are appended after any terms already on the note. For example,
            // one condition term plus two form-of-payment terms gives three entries in that order.
            // A null result leaves PaymentTerms unchanged.
            if (formaDePagoDatos != null)
            {
                debitNote.PaymentTerms = debitNote.PaymentTerms == null
                    ? formaDePagoDatos
                    : debitNote.PaymentTerms.Concat(formaDePagoDatos).ToArray();
            }


            var ublExtensionAdditionalInformation = new UBL21.UBLExtensionType {ExtensionContent = UBLCreateAdditionalInformation(addInfAux)};

            var ublExtensionAdditionalInformationCar = new UBL21.UBLExtensionType { ExtensionContent = UBLCreateAdditionalInformationGarreren(garrerenAdditionalDocumentInformation) };

            var lstUblExtensions = new List<UBL21.UBLExtensionType>();
            lstUblExtensions.Add(ublExtensionAdditionalInformationCar);

            // The document carries only the extension built from
            // garrerenAdditionalDocumentInformation.
            debitNote.UBLExtensions = lstUblExtensions.ToArray();

            return debitNote;
        }
        
        /// <summary>
        /// Builds one debit note line per record of the section, field by field: each CampoSUNAT
        /// yields a value list covering all lines, and the switch writes it into the matching node
        /// of every line. Afterwards, item subrecords of the first file record are matched to lines
        /// by position. They add per-line taxes, discount or charge entries, and goods transfer
        /// properties.
        /// </summary>
        protected IEnumerable<UBL21.DebitNoteLineType> FillRegistrosItemsConImpuestos(
            Constantes.SECCIONES_SUNAT seccion,
            AdditionalDocumentInformation garrerenAdditionalDocumentInformation)
        {
            var listItems = new List<UBL21.DebitNoteLineType>();
            // Kept parallel to listItems: one pricing reference per line, each with two price
            // slots. Slot 0 holds the taxed unit price and slot 1 the reference value. A line
            // points to its pricing reference only once a price value field is read, but later
            // changes still show because the object is shared.
            var listPricingReferencesItems = new List<UBL21.PricingReferenceType>();
            const int IND_PRECIO_GRAVADO = 0;   //Primer índice para los objetos de lista de precios
            const int IND_VALOR_REF = 1;
            // FiltrarListas writes this section's mappings and fields into the inherited
            // mapeosSeccion and camposSUNATSeccion, which every section method overwrites in turn.
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);

            var isPartial = false;

            // With no records, the method returns an empty list and reads no subrecords, so the
            // note gets an empty DebitNoteLine array.
            int cantidadRegistros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);
            if (cantidadRegistros == 0)
                return listItems;

            // Lines and pricing references are created up front so that any field can write to any
            // line by index.
            for (int i = 0; i < cantidadRegistros; i++)
            {
                listItems.Add(new UBL21.DebitNoteLineType());
                var pricingReferencesItem = new UBL21.PricingReferenceType {AlternativeConditionPrice = new UBL21.PriceType[2]};
                listPricingReferencesItems.Add(pricingReferencesItem);
            }

            foreach (CampoSUNAT campoSUNAT in camposSUNATSeccion)
            {
                var errs = new CampoSUNATErrores();
                List<string> value = GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, campoSUNAT, ref errs, false);

                // A field with no values is skipped for every line, even if it produced errors. A
                // field with errors adds them to Errores and is skipped before any write, so it
                // never half-fills the lines.
                if (value == null || value.Count == 0)
                    continue;

                if (errs.Count != 0)
                {
                    Errores.AddRange(errs);
                    continue;
                }

                for (int index = 0; index < cantidadRegistros; index++)
                {
                    // A field with fewer values than lines is broadcast. With 3 lines and one
                    // value, value[0] goes to all three; with 3 values, line i takes value[i].
                    string valorAux = value[(value.Count < cantidadRegistros) ? 0 : index];
                    switch (campoSUNAT.Campo)
                    {
                        case "UNIDAD_MEDIDA":
                        case "CANTIDAD":
                            // Whichever of UNIDAD_MEDIDA and CANTIDAD comes first creates
                            // DebitedQuantity holding a zero of scale 3 (0.000). That way a line
                            // that gets only a unit still has a quantity value.
                            if (listItems[index].DebitedQuantity == null)
                            {
                                listItems[index].DebitedQuantity = new UBL21.DebitedQuantityType { Value = new Decimal(0, 0, 0, false, 3) };
                            }

                            //Si el campo es de unidad de medida, se debe verificar la lista de unidades de medida.

                            if (campoSUNAT.Campo == "UNIDAD_MEDIDA")
                            {
                                try
                                {
                                    // Codes starting with a digit get the "Item" prefix so they
                                    // can match an enum member name, since C# names cannot start
                                    // with a digit; e.g. "28" becomes "Item28". An empty value
                                    // makes Substring throw, and a name that is not an exact,
                                    // case-sensitive member makes Enum.Parse throw. Both cases
                                    // land in the catch.
                                    if (Char.IsDigit(Char.Parse(valorAux.Substring(0, 1)))) valorAux = "Item" + valorAux;
                                    listItems[index].DebitedQuantity.unitCode =
                                       (UBL21.UnitCodeContentType)Enum.Parse(typeof(UBL21.UnitCodeContentType), valorAux);
                                    listItems[index].DebitedQuantity.unitCodeSpecified = true;
                                    listItems[index].DebitedQuantity.unitCodeListID = "UN/ECE rec 20";
                                    listItems[index].DebitedQuantity.unitCodeListAgencyName =
                                       "United Nations Economic Commission for Europe";
                                }
                                catch (Exception)
                                {
                                    // The item number in the message is zero-based, so the first
                                    // line is reported as "#0". The line gets no unit code and the
                                    // loop goes on with the next line.
                                    Errores.Add(campoSUNAT, "Error item #" + index + ": la unidad de medida no se corresponde con una de las permitidas (UN/ECE Recommendation 20 Revision 4 - Catálogo Nº 3). Se recibe valor: [" + valorAux + "]");
                                }
                            }
                            else
                            {
                                short decimalAmount = GetDecimalAmount();
                                // Quantity uses the one-argument ToDecimal overload here, while
                                // FillRegistrosItems passes 10 decimals.
                                listItems[index].DebitedQuantity.Value = UtilsStrings.ToDecimal(valorAux);
                            }

                            break;
                        case "DESCRIPCION":
                            if (listItems[index].Item == null) listItems[index].Item = new UBL21.ItemType();
                            // Description always has two slots: index 0 for DESCRIPCION and index
                            // 1 for INFORMACION_ADICIONAL. Whichever field comes first creates the
                            // array, and a slot whose field is absent stays null.
                            if (listItems[index].Item.Description == null) listItems[index].Item.Description = new UBL21.DescriptionType[2];
                            listItems[index].Item.Description[0] = new UBL21.DescriptionType { Value = valorAux };
                            break;
                        case "CODIGO_PRODUCTO_SUNAT_ITEM":
                            // An empty SUNAT product code leaves the line without
                            // CommodityClassification. Otherwise the single classification entry
                            // is replaced with a fresh one each time.
                            if (UtilsStrings.IsNullOrEmpty(valorAux)) break;
                            if (listItems[index].Item == null) listItems[index].Item = new UBL21.ItemType();
                            if (listItems[index].Item.CommodityClassification == null)
                                listItems[index].Item.CommodityClassification = new UBL21.CommodityClassificationType[1];
                            listItems[index].Item.CommodityClassification[0] = new UBL21.CommodityClassificationType
                            {
                                ItemClassificationCode = new UBL21.ItemClassificationCodeType()
                            };
                            listItems[index].Item.CommodityClassification[0].ItemClassificationCode.listID = "UNSPSC";
                            listItems[index].Item.CommodityClassification[0].ItemClassificationCode.listAgencyName = "GS1 US";
                            listItems[index].Item.CommodityClassification[0].ItemClassificationCode.listName = "Item Classification";
                            listItems[index].Item.CommodityClassification[0].ItemClassificationCode.Value = valorAux;
                            break;
                        case "TIPO_ESTRUCTURA_ITEM":
                            // TIPO_ESTRUCTURA_ITEM and CODIGO_PRODUCTO_ITEM share
                            // StandardItemIdentification.ID: this field sets its schemeID and the
                            // other sets its Value. Whichever runs first creates the node, so
                            // field order does not change the result. Empty values are ignored.
                            if (!string.IsNullOrEmpty(valorAux))
                            {
                                if (listItems[index].Item == null) listItems[index].Item = new UBL21.ItemType();
                                if (listItems[index].Item.StandardItemIdentification == null)
                                {
                                    listItems[index].Item.StandardItemIdentification = new UBL21.ItemIdentificationType
                                    {
                                        ID = new UBL21.IDType { schemeID = valorAux }
                                    };
                                }
                                else
                                {
                                    listItems[index].Item.StandardItemIdentification.ID.schemeID = valorAux;
                                }
                            }
                            break;
                        case "CODIGO_PRODUCTO_ITEM":
                            // Counterpart of TIPO_ESTRUCTURA_ITEM: it sets the ID value and keeps
                            // any schemeID already there.
                            if (!string.IsNullOrEmpty(valorAux))
                            {
                                if (listItems[index].Item == null) listItems[index].Item = new UBL21.ItemType();
                                if (listItems[index].Item.StandardItemIdentification == null)
                                {
                                    listItems[index].Item.StandardItemIdentification = new UBL21.ItemIdentificationType
                                    {
                                        ID = new UBL21.IDType { Value = valorAux }
                                    };
                                }
                                else
                                {
                                    listItems[index].Item.StandardItemIdentification.ID.Value = valorAux;
                                }
                            }
                            break;
                        case "INFORMACION_ADICIONAL":
                            if (listItems[index].Item == null) listItems[index].Item = new UBL21.ItemType();
                            if (listItems[index].Item.Description == null) listItems[index].Item.Description = new UBL21.DescriptionType[2];
                            listItems[index].Item.Description[1] = new UBL21.DescriptionType { Value = valorAux };
                            break;
                        // The mapped value is ignored, and lines are numbered by position starting
                        // at 1, so the third line gets ID "3".
                        case "NUMERO":
                            listItems[index].ID = new UBL21.IDType();
                            listItems[index].ID.Value = (index + 1).ToString();
                            break;
                        // Empty codes are ignored. A non-empty code replaces any seller
                        // identification already on the line.
                        case "CODIGO":
                            if (UtilsStrings.IsNullOrEmpty(valorAux)) break;
                            if (listItems[index].Item == null) listItems[index].Item = new UBL21.ItemType();
                            listItems[index].Item.SellersItemIdentification = new UBL21.ItemIdentificationType();
                            listItems[index].Item.SellersItemIdentification.ID = new UBL21.IDType { Value = valorAux };
                            break;
                        // Fills slot 0 with the number of decimals from GetDecimalAmount and the
                        // document currency, then attaches the pricing reference to the line.
                        case "PRECIO_UNITARIO_GRAVADO":
                            if (listPricingReferencesItems[index].AlternativeConditionPrice[IND_PRECIO_GRAVADO] == null)
                                listPricingReferencesItems[index].AlternativeConditionPrice[IND_PRECIO_GRAVADO] = new UBL21.PriceType();
                            if (listPricingReferencesItems[index].AlternativeConditionPrice[IND_PRECIO_GRAVADO].PriceAmount == null)
                                listPricingReferencesItems[index].AlternativeConditionPrice[IND_PRECIO_GRAVADO].PriceAmount = new UBL21.PriceAmountType();

                            short decimalAmountValOgItem = GetDecimalAmount();

                            listPricingReferencesItems[index].AlternativeConditionPrice[IND_PRECIO_GRAVADO].PriceAmount.Value =
                                UtilsStrings.ToDecimal(valorAux, decimalAmountValOgItem);
                            listPricingReferencesItems[index].AlternativeConditionPrice[IND_PRECIO_GRAVADO].PriceAmount.currencyID = TipoMoneda;
                            
                            listItems[index].PricingReference = listPricingReferencesItems[index];
                            break;
                        // The _MONEDA fields do not use their own value. They only make sure the
                        // price node exists and set the document currency TipoMoneda on it.
                        case "PRECIO_UNITARIO_GRAVADO_MONEDA":
                            if (listPricingReferencesItems[index].AlternativeConditionPrice[IND_PRECIO_GRAVADO] == null)
                                listPricingReferencesItems[index].AlternativeConditionPrice[IND_PRECIO_GRAVADO] = new UBL21.PriceType();
                            if (listPricingReferencesItems[index].AlternativeConditionPrice[IND_PRECIO_GRAVADO].PriceAmount == null)
                                listPricingReferencesItems[index].AlternativeConditionPrice[IND_PRECIO_GRAVADO].PriceAmount = new UBL21.PriceAmountType();

                            listPricingReferencesItems[index].AlternativeConditionPrice[IND_PRECIO_GRAVADO].PriceAmount.currencyID = TipoMoneda;
                            break;
                        // PRECIO_CODIGO and VALOR_REFERENCIAL_CODIGO both write slot 1's price
                        // type code, and the field processed later wins for the value. Only
                        // PRECIO_CODIGO adds the catalog list attributes.
                        case "PRECIO_CODIGO":
                            if (listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF] == null)
                                listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF] = new UBL21.PriceType();
                            if (listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF].PriceTypeCode == null)
                                listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF].PriceTypeCode = new UBL21.PriceTypeCodeType();

                            listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF].PriceTypeCode.Value = valorAux;
                            listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF].PriceTypeCode.listName = "Tipo de Precio";
                            listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF].PriceTypeCode.listAgencyName = "PE:SUNAT";
                            listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF].PriceTypeCode.listURI =
                                "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo16";
                            break;
                        // The reference value goes to slot 1 through the one-argument ToDecimal,
                        // unlike the taxed price. This also attaches the pricing reference to the
                        // line.
                        case "VALOR_REFERENCIAL":
                            if (listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF] == null)
                                listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF] = new UBL21.PriceType();
                            if (listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF].PriceAmount == null)
                                listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF].PriceAmount = new UBL21.PriceAmountType();
                            listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF].PriceAmount.Value =
                                UtilsStrings.ToDecimal(valorAux);
                            listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF].PriceAmount.currencyID = TipoMoneda;

                            listItems[index].PricingReference = listPricingReferencesItems[index];
                            break;
                        case "VALOR_REFERENCIAL_MONEDA":
                            if (listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF] == null)
                                listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF] = new UBL21.PriceType();
                            if (listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF].PriceAmount == null)
                                listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF].PriceAmount = new UBL21.PriceAmountType();

                            listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF].PriceAmount.currencyID = TipoMoneda;
                            break;
                        case "VALOR_REFERENCIAL_CODIGO":
                            if (listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF] == null)
                                listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF] = new UBL21.PriceType();
                            if (listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF].PriceTypeCode == null)
                                listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF].PriceTypeCode = new UBL21.PriceTypeCodeType();
                            listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF].PriceTypeCode.Value = valorAux;
                            break;
                        // The untaxed unit price goes to the line's own Price node, not to the
                        // pricing reference.
                        case "PRECIO_UNITARIO_NO_GRAVADO":
                            if (listItems[index].Price == null) listItems[index].Price = new UBL21.PriceType();
                            if (listItems[index].Price.PriceAmount == null)
                                listItems[index].Price.PriceAmount = new UBL21.PriceAmountType();

                            listItems[index].Price.PriceAmount.Value = UtilsStrings.ToDecimal(valorAux);
                            listItems[index].Price.PriceAmount.currencyID = TipoMoneda;
                            break;
                        case "PRECIO_UNITARIO_NO_GRAVADO_MONEDA":
                            if (listItems[index].Price == null) listItems[index].Price = new UBL21.PriceType();
                            if (listItems[index].Price.PriceAmount == null)
                                listItems[index].Price.PriceAmount = new UBL21.PriceAmountType();
                            listItems[index].Price.PriceAmount.currencyID = TipoMoneda;
                            break;
                        // The gross amount becomes the line's LineExtensionAmount in the document
                        // currency.
                        case "PRECIO_BRUTO":
                            if (listItems[index].LineExtensionAmount == null)
                                listItems[index].LineExtensionAmount = new UBL21.LineExtensionAmountType();
                            listItems[index].LineExtensionAmount.Value = UtilsStrings.ToDecimal(valorAux);
                            listItems[index].LineExtensionAmount.currencyID = TipoMoneda;
                            break;
                        case "PRECIO_BRUTO_MONEDA":
                            if (listItems[index].LineExtensionAmount == null)
                                listItems[index].LineExtensionAmount = new UBL21.LineExtensionAmountType();
                            listItems[index].LineExtensionAmount.currencyID = TipoMoneda;
                            break;
                    }
                }
            }

            // Item subrecords come only from the first file record, so FileData.Registros needs at
            // least one entry.
            var subregistrosItems = FileData.Registros[0].Subregistros.Where(h => h.Esquema.EsItem);

            // Per-line extras are added only when the number of item subrecords equals the line
            // count, and the n-th subrecord then feeds the n-th line. A mismatch, e.g. 3 lines and
            // 2 subrecords, leaves every line without taxes, discounts and transfer properties.
            if (subregistrosItems.Count() == cantidadRegistros)
            {
                //Crear objetos TAXTOTAL POR ITEM DEL SEGMENTO ITEM del parameters file, en caso de que el tipo de impuesto se mergee con el resto, se debe separar en subproductos.

                int index = 0;

                //Añadir Segmento de Información Adicional
                List<AdditionalDocumentInformationItem> additionalDocumentInformationItems = new List<AdditionalDocumentInformationItem>();

                foreach (var item in subregistrosItems)
                {
                    List<UBL21.TaxTotalType> itemTaxSubTotal = new List<UBL21.TaxTotalType> { };
                    List<AdditionalDocumentInformationItemDiscountCharge> itemDiscountCharges = new List<AdditionalDocumentInformationItemDiscountCharge>();
                    AdditionalDocumentInformationItem garrerenAdditionalDocumentInformationItem = new AdditionalDocumentInformationItem();
                    List<UBL21.ItemPropertyType> itemAdditionalItemProperty = new List<UBL21.ItemPropertyType> { };

                    // A subrecord with no children adds nothing to its line but still takes its
                    // position.
                    if (item.Subregistros.Count > 0)
                    {

                        // The four sections write into one shared TaxTotal slot. Afterwards
                        // taxTotal[0] must hold a TaxSubtotal array, because that array is copied
                        // into a longer one below.
                        UBL21.TaxTotalType[] taxTotal = new UBL21.TaxTotalType[1];
                        CreateItemTaxElements(Constantes.SECCIONES_SUNAT.ITEM_IGV, item.Subregistros, taxTotal);
                        CreateItemTaxElements(Constantes.SECCIONES_SUNAT.ITEM_ISC, item.Subregistros, taxTotal);
                        CreateItemTaxElements(Constantes.SECCIONES_SUNAT.ITEM_IMPUESTOS, item.Subregistros, taxTotal);
                        CreateItemTaxElements(Constantes.SECCIONES_SUNAT.IMPUESTOS, item.Subregistros, taxTotal);

                        var taxs = taxTotal[0].TaxSubtotal;
                        // The subtotal array grows by one slot for the plastic bag tax: 2
                        // subtotals give an array of 3 with the bag entry at index 2. When
                        // FillRegistroImpuestosBOLSA returns null, that last slot stays null.
                        var taxSubtotalItemBolsaPlast = new UBL21.TaxSubtotalType[taxs.Length + 1];
                        taxs.CopyTo(taxSubtotalItemBolsaPlast, 0);

                        var ItemBolsaPlastica = FillRegistroImpuestosBOLSA(Constantes.SECCIONES_SUNAT.BOLSA_PLASTICA_ITEM, item.Subregistros);

                        if (ItemBolsaPlastica != null)
                        {
                            taxSubtotalItemBolsaPlast[taxs.Length] = ItemBolsaPlastica;
                        }

                        taxTotal[0].TaxSubtotal = taxSubtotalItemBolsaPlast;
                        itemTaxSubTotal.AddRange(taxTotal);

                        // Discounts and charges for the line go into a per-line entry of the
                        // additional document information, not into the UBL line.
                        itemDiscountCharges.AddRange(
                       CreateItemDiscountChargeElementsInGarrerenUblExtension(false, garrerenAdditionalDocumentInformationItem,
                            Constantes.SECCIONES_SUNAT.ITEM_DESCUENTOS_CARGOS, item.Subregistros));

                        // isPartial is false throughout this method.
                        itemAdditionalItemProperty.AddRange(CreateItemsTrasladoBienes(
                            Constantes.SECCIONES_SUNAT.TRASLADO_BIENES, item.Subregistros, isPartial));
                    }

                    if (itemTaxSubTotal.Count > 0)
                        listItems[index].TaxTotal = itemTaxSubTotal.ToArray();

                    // Assigned only when at least one discount or charge was created.
                    if (itemDiscountCharges.Count > 0)
                        garrerenAdditionalDocumentInformationItem.DiscountCharge = itemDiscountCharges.ToArray();

                    if (itemAdditionalItemProperty.Count > 0)
                    {
                        // The line's Item must already exist, which requires at least one of the
                        // item fields above to have run for that line.
                        listItems[index].Item.AdditionalItemProperty = itemAdditionalItemProperty.ToArray();
                    }

                    // Advances for every subrecord, including those without children, so lines and
                    // subrecords stay aligned by position.
                    index++;
                }
            }

            return listItems;
        }

        /// <summary>
        /// Same line building as FillRegistrosItemsConImpuestos, but without per-line taxes. Quantity is
        /// read with 10 decimals, and empty item codes still create their nodes.
        /// </summary>
        protected IEnumerable<UBL21.DebitNoteLineType> FillRegistrosItems(Constantes.SECCIONES_SUNAT seccion,
            AdditionalDocumentInformation garrerenAdditionalDocumentInformation)
        {
            var listItems = new List<UBL21.DebitNoteLineType>();
            var listPricingReferencesItems = new List<UBL21.PricingReferenceType>();
            const int IND_PRECIO_GRAVADO = 0;   //Primer índice para los objetos de lista de precios
            const int IND_VALOR_REF = 1;
            // Same section filtering into the shared fields as the taxed builder.
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);

            var isPartial = false;

            // No records give an empty list.
            int cantidadRegistros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);
            if (cantidadRegistros == 0)
                return listItems;

            for (int i = 0; i < cantidadRegistros; i++)
            {
                listItems.Add(new UBL21.DebitNoteLineType());
                UBL21.PricingReferenceType pricingReferencesItem = new UBL21.PricingReferenceType();
                pricingReferencesItem.AlternativeConditionPrice = new UBL21.PriceType[2];
                listPricingReferencesItems.Add(pricingReferencesItem);
            }

            foreach (CampoSUNAT campoSUNAT in camposSUNATSeccion)
            {
                var errs = new CampoSUNATErrores();
                List<string> value = GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, campoSUNAT, ref errs, false);

                // As in the taxed builder, fields with no values, or with errors, are skipped for
                // every line.
                if (value == null || value.Count == 0)
                    continue;

                if (errs.Count != 0)
                {
                    Errores.AddRange(errs);
                    continue;
                }

                for (int index = 0; index < cantidadRegistros; index++)
                {
                    // Same broadcast rule: a single value fills all lines, otherwise line i takes
                    // value[i].
                    string valorAux = value[(value.Count < cantidadRegistros) ? 0 : index];
                    switch (campoSUNAT.Campo)
                    {
                        case "UNIDAD_MEDIDA":
                        case "CANTIDAD":
                            // The quantity holds 0.000 until a CANTIDAD value replaces it.
                            if (listItems[index].DebitedQuantity == null)
                            {
                                listItems[index].DebitedQuantity = new UBL21.DebitedQuantityType { Value = new Decimal(0, 0, 0, false, 3) };
                            }

                            //Si el campo es de unidad de medida, se debe verificar la lista de unidades de medida.

                            if (campoSUNAT.Campo == "UNIDAD_MEDIDA")
                            {
                                try
                                {
                                    // Same prefix rule: a code such as "28" is looked up as
                                    // "Item28". Failures are reported per line in the catch.
                                    if (Char.IsDigit(Char.Parse(valorAux.Substring(0, 1)))) valorAux = "Item" + valorAux;
                                    listItems[index].DebitedQuantity.unitCode =
                                        (UBL21.UnitCodeContentType)Enum.Parse(typeof(UBL21.UnitCodeContentType), valorAux);
                                    listItems[index].DebitedQuantity.unitCodeSpecified = true;
                                    listItems[index].DebitedQuantity.unitCodeListID = "UN/ECE rec 20";
                                    listItems[index].DebitedQuantity.unitCodeListAgencyName =
                                        "United Nations Economic Commission for Europe";
                                }
                                catch (Exception)
                                {
                                    Errores.Add(campoSUNAT, "Error item #" + index + ": la unidad de medida no se corresponde con una de las permitidas (UN/ECE Recommendation 20 Revision 4 - Catálogo Nº 3). Se recibe valor: [" + valorAux + "]");
                                }
                            }
                            else
                            {
                                short decimalAmount = GetDecimalAmount();
                                // The quantity is parsed with 10 decimals whatever the
                                // configuration key says.
                                listItems[index].DebitedQuantity.Value = UtilsStrings.ToDecimal(valorAux, 10);
                            }

                            break;
                        case "DESCRIPCION":
                            if (listItems[index].Item == null) listItems[index].Item = new UBL21.ItemType();
                            if (listItems[index].Item.Description == null) listItems[index].Item.Description = new UBL21.DescriptionType[2];
                            listItems[index].Item.Description[0] = new UBL21.DescriptionType { Value = valorAux };
                            break;
                        case "CODIGO_PRODUCTO_SUNAT_ITEM":
                            if (listItems[index].Item == null) listItems[index].Item = new UBL21.ItemType();
                            if (listItems[index].Item.CommodityClassification == null)
                                listItems[index].Item.CommodityClassification = new UBL21.CommodityClassificationType[1];
                            listItems[index].Item.CommodityClassification[0] = new UBL21.CommodityClassificationType
                            {
                                ItemClassificationCode = new UBL21.ItemClassificationCodeType()
                            };
                            listItems[index].Item.CommodityClassification[0].ItemClassificationCode.listID = "UNSPSC";
                            listItems[index].Item.CommodityClassification[0].ItemClassificationCode.listAgencyName = "GS1 US";
                            listItems[index].Item.CommodityClassification[0].ItemClassificationCode.listName = "Item Classification";
                            listItems[index].Item.CommodityClassification[0].ItemClassificationCode.Value = valorAux;
                            break;
                        case "TIPO_ESTRUCTURA_ITEM":
                            if (!string.IsNullOrEmpty(valorAux))
                            {
                                if (listItems[index].Item == null) listItems[index].Item = new UBL21.ItemType();
                                if (listItems[index].Item.StandardItemIdentification == null)
                                {
                                    listItems[index].Item.StandardItemIdentification = new UBL21.ItemIdentificationType
                                    {
                                        ID = new UBL21.IDType { schemeID = valorAux }
                                    };
                                }
                                else
                                {
                                    listItems[index].Item.StandardItemIdentification.ID.schemeID = valorAux;
                                }
                            }
                            break;
                        case "CODIGO_PRODUCTO_ITEM":
                            if (!string.IsNullOrEmpty(valorAux))
                            {
                                if (listItems[index].Item == null) listItems[index].Item = new UBL21.ItemType();
                                if (listItems[index].Item.StandardItemIdentification == null)
                                {
                                    listItems[index].Item.StandardItemIdentification = new UBL21.ItemIdentificationType
                                    {
                                        ID = new UBL21.IDType { Value = valorAux }
                                    };
                                }
                                else
                                {
                                    listItems[index].Item.StandardItemIdentification.ID.Value = valorAux;
                                }
                            }
                            break;
                        case "INFORMACION_ADICIONAL":
                            if (listItems[index].Item == null) listItems[index].Item = new UBL21.ItemType();
                            if (listItems[index].Item.Description == null) listItems[index].Item.Description = new UBL21.DescriptionType[2];
                            listItems[index].Item.Description[1] = new UBL21.DescriptionType { Value = valorAux };
                            break;
                        // Line IDs are 1-based positions, and the mapped value is ignored.
                        case "NUMERO":
                            listItems[index].ID = new UBL21.IDType();
                            listItems[index].ID.Value = (index + 1).ToString();
                            break;
                        case "CODIGO":
                            if (listItems[index].Item == null) listItems[index].Item = new UBL21.ItemType();
                            listItems[index].Item.SellersItemIdentification = new UBL21.ItemIdentificationType();
                            listItems[index].Item.SellersItemIdentification.ID = new UBL21.IDType { Value = valorAux };
                            break;
                        // Slot 0 gets the configured decimals and the document currency, and the
                        // line is linked to its pricing reference.
                        case "PRECIO_UNITARIO_GRAVADO":
                            if (listPricingReferencesItems[index].AlternativeConditionPrice[IND_PRECIO_GRAVADO] == null)
                                listPricingReferencesItems[index].AlternativeConditionPrice[IND_PRECIO_GRAVADO] = new UBL21.PriceType();
                            if (listPricingReferencesItems[index].AlternativeConditionPrice[IND_PRECIO_GRAVADO].PriceAmount == null)
                                listPricingReferencesItems[index].AlternativeConditionPrice[IND_PRECIO_GRAVADO].PriceAmount = new UBL21.PriceAmountType();

                            short decimalAmountValOgItem = GetDecimalAmount();

                            listPricingReferencesItems[index].AlternativeConditionPrice[IND_PRECIO_GRAVADO].PriceAmount.Value =
                                UtilsStrings.ToDecimal(valorAux, decimalAmountValOgItem);
                            listPricingReferencesItems[index].AlternativeConditionPrice[IND_PRECIO_GRAVADO].PriceAmount.currencyID = TipoMoneda;
                            listItems[index].PricingReference = listPricingReferencesItems[index];
                            break;
                        case "PRECIO_UNITARIO_GRAVADO_MONEDA":
                            if (listPricingReferencesItems[index].AlternativeConditionPrice[IND_PRECIO_GRAVADO] == null)
                                listPricingReferencesItems[index].AlternativeConditionPrice[IND_PRECIO_GRAVADO] = new UBL21.PriceType();
                            if (listPricingReferencesItems[index].AlternativeConditionPrice[IND_PRECIO_GRAVADO].PriceAmount == null)
                                listPricingReferencesItems[index].AlternativeConditionPrice[IND_PRECIO_GRAVADO].PriceAmount = new UBL21.PriceAmountType();

                            listPricingReferencesItems[index].AlternativeConditionPrice[IND_PRECIO_GRAVADO].PriceAmount.currencyID = TipoMoneda;
                            break;
                        // Slot 1's price type gets the catalog attributes here.
                        // VALOR_REFERENCIAL_CODIGO writes the same value without them.
                        case "PRECIO_CODIGO":
                            if (listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF] == null)
                                listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF] = new UBL21.PriceType();
                            if (listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF].PriceTypeCode == null)
                                listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF].PriceTypeCode = new UBL21.PriceTypeCodeType();

                            listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF].PriceTypeCode.Value = valorAux;
                            listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF].PriceTypeCode.listName = "Tipo de Precio";
                            listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF].PriceTypeCode.listAgencyName = "PE:SUNAT";
                            listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF].PriceTypeCode.listURI =
                                "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo16";
                            break;
                        case "VALOR_REFERENCIAL":
                            if (listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF] == null)
                                listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF] = new UBL21.PriceType();
                            if (listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF].PriceAmount == null)
                                listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF].PriceAmount = new UBL21.PriceAmountType();
                            listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF].PriceAmount.Value =
                               UtilsStrings.ToDecimal(valorAux);
                            listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF].PriceAmount.currencyID = TipoMoneda;

                            listItems[index].PricingReference = listPricingReferencesItems[index];
                            break;
                        case "VALOR_REFERENCIAL_MONEDA":
                            if (listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF] == null)
                                listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF] = new UBL21.PriceType();
                            if (listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF].PriceAmount == null)
                                listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF].PriceAmount = new UBL21.PriceAmountType();

                            listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF].PriceAmount.currencyID = TipoMoneda;
                            break;
                        case "VALOR_REFERENCIAL_CODIGO":
                            if (listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF] == null)
                                listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF] = new UBL21.PriceType();
                            if (listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF].PriceTypeCode == null)
                                listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF].PriceTypeCode = new UBL21.PriceTypeCodeType();
                            listPricingReferencesItems[index].AlternativeConditionPrice[IND_VALOR_REF].PriceTypeCode.Value = valorAux;
                            break;
                        // The untaxed unit price goes to the line's Price node.
                        case "PRECIO_UNITARIO_NO_GRAVADO":
                            if (listItems[index].Price == null) listItems[index].Price = new UBL21.PriceType();
                            if (listItems[index].Price.PriceAmount == null)
                                listItems[index].Price.PriceAmount = new UBL21.PriceAmountType();

                            short decimalAmountValRef = GetDecimalAmount();

                            listItems[index].Price.PriceAmount.Value = UtilsStrings.ToDecimal(valorAux);
                            listItems[index].Price.PriceAmount.currencyID = TipoMoneda;
                            break;
                        // Unlike the taxed builder, this currency field also sets the price amount
                        // from its own mapped value. Whichever of the two untaxed price fields
                        // comes later decides the amount.
                        case "PRECIO_UNITARIO_NO_GRAVADO_MONEDA":
                            if (listItems[index].Price == null) listItems[index].Price = new UBL21.PriceType();
                            if (listItems[index].Price.PriceAmount == null)
                                listItems[index].Price.PriceAmount = new UBL21.PriceAmountType();
                            listItems[index].Price.PriceAmount.currencyID = TipoMoneda;
                            short decimalAmountValPrecUniNoGrav = GetDecimalAmount();
                            listItems[index].Price.PriceAmount.Value = UtilsStrings.ToDecimal(valorAux);
                            listItems[index].Price.PriceAmount.currencyID = TipoMoneda;
                            break;
                        // Here the gross amount sets only the value. The currency comes from
                        // PRECIO_BRUTO_MONEDA, which also overwrites the value with its own mapped
                        // value.
                        case "PRECIO_BRUTO":
                            if (listItems[index].LineExtensionAmount == null)
                                listItems[index].LineExtensionAmount = new UBL21.LineExtensionAmountType();
                            listItems[index].LineExtensionAmount.Value = UtilsStrings.ToDecimal(valorAux);
                            break;
                        case "PRECIO_BRUTO_MONEDA":
                            if (listItems[index].LineExtensionAmount == null)
                                listItems[index].LineExtensionAmount = new UBL21.LineExtensionAmountType();

                            short decimalAmountPBM = GetDecimalAmount();

                            listItems[index].LineExtensionAmount.Value = UtilsStrings.ToDecimal(valorAux);
                            listItems[index].LineExtensionAmount.currencyID = TipoMoneda;
                            break;
                    }
                }
            }

            // Same positional matching as the taxed builder, using the item subrecords of the
            // first file record.
            var subregistrosItems = FileData.Registros[0].Subregistros.Where(h => h.Esquema.EsItem);

            if (subregistrosItems.Count() == cantidadRegistros)
            {
                int index = 0;
                int tagItemNum = 0;

                //Añadir Segmento de Información Adicional
                List<AdditionalDocumentInformationItem> additionalDocumentInformationItems = new List<AdditionalDocumentInformationItem>();

                foreach (var item in subregistrosItems)
                {
                    List<UBL21.TaxTotalType> itemTaxSubTotal = new List<UBL21.TaxTotalType> { };
                    List<AdditionalDocumentInformationItemDiscountCharge> itemDiscountCharges = new List<AdditionalDocumentInformationItemDiscountCharge>();
                    AdditionalDocumentInformationItem garrerenAdditionalDocumentInformationItem = new AdditionalDocumentInformationItem();
                    List<UBL21.ItemPropertyType> itemAdditionalItemProperty = new List<UBL21.ItemPropertyType> { };

                    // Only discounts or charges and transfer properties are read per line; no tax
                    // sections are read here.
                    if (item.Subregistros.Count > 0)
                    {
                        itemDiscountCharges.AddRange(
                       CreateItemDiscountChargeElementsInGarrerenUblExtension(false, garrerenAdditionalDocumentInformationItem,
                            Constantes.SECCIONES_SUNAT.ITEM_DESCUENTOS_CARGOS, item.Subregistros));

                        itemAdditionalItemProperty.AddRange(CreateItemsTrasladoBienes(
                            Constantes.SECCIONES_SUNAT.TRASLADO_BIENES, item.Subregistros, isPartial));
                    }

                    if (itemTaxSubTotal.Count > 0)
                        listItems[index].TaxTotal = itemTaxSubTotal.ToArray();

                    if (itemDiscountCharges.Count > 0)
                        garrerenAdditionalDocumentInformationItem.DiscountCharge = itemDiscountCharges.ToArray();

                    if (itemAdditionalItemProperty.Count > 0)
                    {
                        // The line's Item must already have been created by one of the item
                        // fields.
                        listItems[index].Item.AdditionalItemProperty = itemAdditionalItemProperty.ToArray();
                    }

                    // Advances for every subrecord to keep lines and subrecords aligned.
                    index++;
                }
            }

            return listItems;
        }

        /// <summary>
        /// Obtener el número de decimales a mostrar configurable con una llave del web config.
        /// </summary>
        /// <returns></returns>
        private short GetDecimalAmount()
        {
            // The default of 10 applies when the key is missing or cannot be converted.
            short decimalAmount = 10;
            if (ConfigurationManager.AppSettings["Cantidad_Personalizada_Decimales_Valores"] != null)
            {
                try
                {
                    // "4" gives 4, while "0" or "12" fall back to 10. A non-numeric value such as
                    // "abc" makes Convert.ToInt16 throw, the empty catch absorbs it, and 10 stays.
                    decimalAmount = Convert.ToInt16(ConfigurationManager.AppSettings["Cantidad_Personalizada_Decimales_Valores"]);
                    if (decimalAmount == 0 || decimalAmount > 10) decimalAmount = 10;
                }
                catch
                {
                }
            }

            return decimalAmount;
        }

        /// <summary>
        /// Rellena algunos nodos demandados para el MOD UBL 2.1 desde la estructura ERP Unificada.
        /// </summary>
        /// <param name="debitNote">Debit Note donde establecer la informacion parseada</param>
        /// <param name="seccion">Sección del esquema parameters de donde obtener dicha información</param>
        private void FillMainXMLNodes(UBL21.DebitNoteType debitNote, Constantes.SECCIONES_SUNAT seccion)
        {
            // Overwrites the shared mapeosSeccion and camposSUNATSeccion with this section's data.
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);

            var advertenciesNota = new List<UBL21.NoteType>();
            var datosNotas = new List<UBL21.ResponseType>();

            foreach (CampoSUNAT campoSUNAT in camposSUNATSeccion)
            {
                var errs = new CampoSUNATErrores();
                string value = string.Empty;
                List<string> ListvalDscp = new List<string>();

                //en el caso que se necesite leer más de una fila.
                if (seccion == Constantes.SECCIONES_SUNAT.HEADER && (campoSUNAT.Campo == Constantes.FIELD_CODE_SUNAT.CDP_AFECTADO.ToString() || campoSUNAT.Campo == Constantes.FIELD_CODE_SUNAT.TIPO_NOTA.ToString()
                    || campoSUNAT.Campo == Constantes.FIELD_CODE_SUNAT.MOTIVO.ToString()))
                {
                    // In HEADER, CDP_AFECTADO, TIPO_NOTA and MOTIVO are read as row lists so that
                    // each row fills its own DiscrepancyResponse, and value stays empty for them.
                    // Every other field reads a single value.
                    ListvalDscp = GetValoresCampoSUNAT(0, mapeosSeccion, campoSUNAT, ref errs, false);
                }
                else
                {
                    value = GetValorCampoSUNAT(campoSUNAT, ref errs);
                }

                // Recorded before the error check, so a CDP_TIPO field with errors still updates
                // the static type with whatever GetValorCampoSUNAT returned.
                if (campoSUNAT.Campo == Constantes.FIELD_CODE_SUNAT.CDP_TIPO.ToString())
                    tipoComprobante = value;

                // si se generaron errores al devolver los valores del registro, los añade tal cual a la lista global de errores.
                if (errs.Count != 0)
                {
                    // A field with errors is not applied at all; its errors are kept as they are.
                    Errores.AddRange(errs);
                }
                else
                {
                    // header data
                    if (campoSUNAT.esNodoEmisor)
                    {
                        // The branches are tried in order, so a field flagged for several roles is
                        // applied only by the first one that matches. Common and total fields must
                        // also pass ShowField, otherwise they fall through to the note and
                        // final-value branches.
                        FillDatosEmisor(campoSUNAT.Campo, value, debitNote.AccountingSupplierParty);
                    }
                    // receptor data
                    else if (campoSUNAT.esNodoReceptor)
                    {
                        FillDatosReceptor(campoSUNAT.Campo, value, debitNote.AccountingCustomerParty);
                    }
                    // data 
                    else if (campoSUNAT.esDatoComun && ShowField(campoSUNAT, seccion))
                    {
                        FillDatosComunes(campoSUNAT.Campo, value, debitNote.IssueDate, debitNote.ID, debitNote.UBLVersionID, debitNote.CustomizationID, debitNote.DocumentCurrencyCode, debitNote.IssueTime, false);
                    }
                    // total data
                    else if (campoSUNAT.esTotal && ShowField(campoSUNAT, seccion))
                    {
                        // RequestedMonetaryTotal is created by the first total that passes
                        // ShowField and is reused by the rest.
                        if (debitNote.RequestedMonetaryTotal == null) debitNote.RequestedMonetaryTotal = new UBL21.MonetaryTotalType();

                        FillMonetaryTotal(campoSUNAT.Campo, value, debitNote.RequestedMonetaryTotal, true);
                    }
                    else if (campoSUNAT.esDatoNotas)
                    {
                        if (ListvalDscp.Count > 0)
                        {
                            // The response array is rebuilt when the row count differs. With 2
                            // affected documents, the one-slot array becomes 2 fresh entries, and
                            // later note fields with 2 rows reuse them. A field with yet another
                            // row count rebuilds the array again and drops the values written
                            // before.
                            if (debitNote.DiscrepancyResponse.Length != ListvalDscp.Count)
                            {
                                debitNote.DiscrepancyResponse = new UBL21.ResponseType[ListvalDscp.Count];
                                for (int i = 0; i < ListvalDscp.Count; i++)
                                    debitNote.DiscrepancyResponse[i] = new UBL21.ResponseType();
                            }

                            for (int i = 0; i < ListvalDscp.Count; i++)
                            {
                                FillDatosNotas(campoSUNAT.Campo, ListvalDscp[i], debitNote.DiscrepancyResponse[i], tipoComprobante);
                            }
                        }
                        else
                        {
                            // Outside the multi-row case, the single value goes to the first
                            // response.
                            FillDatosNotas(campoSUNAT.Campo, value, debitNote.DiscrepancyResponse[0], tipoComprobante);
                        }
                    }
                    else
                    {
                        #region Valores Finales
                        switch (campoSUNAT.Campo)
                        {
                            // Each non-empty payment condition is added to _paymentTerms, and
                            // PaymentTerms is replaced by a new array of all terms gathered so
                            // far, e.g. the second condition gives an array of 2.
                            case "CONDICIONES_DE_PAGO":
                                if (!UtilsStrings.IsNullOrEmpty(value))
                                {
                                    var condicionesPago = new UBL21.PaymentTermsType();
                                    condicionesPago.ID = new UBL21.IDType();
                                    condicionesPago.ID.Value = value;
                                    _paymentTerms.Add(condicionesPago);
                                    debitNote.PaymentTerms = _paymentTerms.ToArray();
                                }
                                break;
                        }
                        // An empty value leaves TaxTotal untouched. The TaxTotal and Hash.IGV set
                        // here are replaced later, when GetXMLDebitNote assigns the totals from
                        // TOTAL_IGV and IMPUESTOS.
                        if (!String.IsNullOrEmpty(value) && campoSUNAT.Campo == Constantes.FIELD_CODE_SUNAT.IMPORTE_TOTAL_TRIBUTO.ToString())
                        {
                            if (debitNote.TaxTotal == null) debitNote.TaxTotal = new UBL21.TaxTotalType[] { new UBL21.TaxTotalType() };

                            debitNote.TaxTotal[0] = GetImporteTotalTributo(value);                     //Se obtiene todos los impuestos "Segmento A"
                            Hash.IGV = debitNote.TaxTotal[0].TaxAmount.Value.ToString("F02", new CultureInfo("en-us"));
                        }
                        switch (campoSUNAT.Campo)
                        {
                            // OrderReference is created anew for each non-empty ORDEN_DE_COMPRA
                            // value, so the last one wins.
                            case "ORDEN_DE_COMPRA":
                                if (!UtilsStrings.IsNullOrEmpty(value))
                                {
                                    debitNote.OrderReference = new UBL21.OrderReferenceType();
                                    debitNote.OrderReference.ID = new UBL21.IDType();
                                    debitNote.OrderReference.ID.Value = value;
                                }
                                break;
                        }
                        #endregion
                    }
                }
            }
        }

        /// <summary>
        /// Decides whether a common or total field is applied for a section. In HEADER, totals pass
        /// except VALOR_VENTA, TOTAL_CON_IMPUESTOS and MONTO_DESCUENTO_GLOBAL, and common fields
        /// pass except ES_BAJA and MOTIVO_BAJA. In FOOTER every field passes except UBL_VERSION.
        /// Any other section returns false, so its common and total fields never reach
        /// FillDatosComunes or FillMonetaryTotal.
        /// </summary>
        private bool ShowField(CampoSUNAT campoSUNAT, Constantes.SECCIONES_SUNAT seccion)
        {
            try
            {
                bool show = false;
                switch (seccion)
                {
                    case Constantes.SECCIONES_SUNAT.HEADER:
                        // A field flagged as both total and common is shown if either check
                        // passes, since neither check resets show to false.
                        if (campoSUNAT.esTotal)
                        {
                            if (campoSUNAT.Campo != Constantes.CAMPOS_TOTALES.VALOR_VENTA.ToString() &&
                               campoSUNAT.Campo != "TOTAL_CON_IMPUESTOS" &&
                               campoSUNAT.Campo != "MONTO_DESCUENTO_GLOBAL")
                            {
                                show = true;
                            }
                        }

                        if (campoSUNAT.esDatoComun)
                        {
                            if (campoSUNAT.Campo != Constantes.CAMPOS_COMUNES.ES_BAJA.ToString() &&
                               campoSUNAT.Campo != Constantes.CAMPOS_COMUNES.MOTIVO_BAJA.ToString())
                            {
                                show = true;
                            }
                        }
                        break;
                    case Constantes.SECCIONES_SUNAT.FOOTER:
                        // For example, UBL_VERSION in FOOTER returns false and falls through to
                        // the final-value switches in FillMainXMLNodes, which ignore it.
                        if (campoSUNAT.Campo != Constantes.CAMPOS_COMUNES.UBL_VERSION.ToString())
                        {
                            show = true;
                        }
                        break;
                }
                return show;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Writes the establishment code from the section into the supplier's legal entities, one
        /// per record, so record i updates PartyLegalEntity[i].
        /// </summary>
        private void FillSupplierParty(UBL21.DebitNoteType debitNote, Constantes.SECCIONES_SUNAT seccion)
        {
            try
            {
                FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);

                // With no records, nothing is written.
                int cantidadRegistros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);
                if (cantidadRegistros == 0)
                    return;

                foreach (CampoSUNAT campoSUNAT in camposSUNATSeccion)
                {
                    var errs = new CampoSUNATErrores();
                    List<string> value = new List<string>();

                    List<string> valueApoyo = GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, campoSUNAT, ref errs, false);

                    // A null value list skips the field. An empty list gives an empty value for
                    // every record, and those records are skipped below.
                    if (valueApoyo == null)
                        continue;

                    if (errs.Count != 0)
                    {
                        Errores.AddRange(errs);
                        continue;
                    }

                    for (int index = 0; index < cantidadRegistros; index++)
                    {
                        // Same broadcast rule as the item builders: one value serves every record,
                        // otherwise record i takes value[i].
                        string valorAux = valueApoyo.Count > 0 ? valueApoyo[(valueApoyo.Count < cantidadRegistros) ? 0 : index] : string.Empty; //Si viene de ERP.

                        if (UtilsStrings.IsNullOrEmpty(valorAux)) continue;

                        switch (campoSUNAT.Campo)
                        {
                            case "CODIGO_ASIGNADO_SUNAT":

                                if (!string.IsNullOrEmpty(valorAux))
                                {
                                    // PartyLegalEntity must have at least as many slots as there
                                    // are records. A missing entity is created together with its
                                    // RegistrationAddress, while an existing entity is expected to
                                    // have one already.
                                    if (debitNote.AccountingSupplierParty.Party.PartyLegalEntity[index] == null)
                                    {
                                        debitNote.AccountingSupplierParty.Party.PartyLegalEntity[index] = new UBL21.PartyLegalEntityType();
                                        debitNote.AccountingSupplierParty.Party.PartyLegalEntity[index].RegistrationAddress = new UBL21.AddressType();
                                    }

                                    // The address type code is replaced each time, carrying the
                                    // mapped code with the SUNAT list attributes.
                                    debitNote.AccountingSupplierParty.Party.PartyLegalEntity[index].RegistrationAddress.AddressTypeCode = new UBL21.AddressTypeCodeType
                                    {
                                        listAgencyName = "PE:SUNAT",
                                        listName = "Establecimientos anexos",
                                        Value = valorAux
                                    };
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
    }
}
