/*
 * Builds a UBL credit note object for SUNAT from a parsed ERP file by mapping the fields of named
 * SUNAT sections onto the document tree. GetXMLSUNAT stores the file and its mappings on the
 * instance. GetXMLCreditNote then fills the header, issuer, customer, totals, legends, references,
 * taxes and lines in a fixed order, and attaches two UBL extensions at the end. The section
 * helpers share the instance fields mapeosSeccion and camposSUNATSeccion, which FiltrarListas
 * rewrites for each section, so a section must be filtered and consumed before the next one is
 * filtered. Field errors reported by the value readers are gathered in Errores and copied out to
 * the caller.
 */
#region

using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Common.Entities.Esquema;
using Common.Entities.Parser;
using Common.Support;
using UBL20;
using CommodityClassification = UBL20.CommodityClassificationType;
using StandardItemIdentification = UBL20.ItemIdentificationType;
using PricingReference = UBL20.PricingReferenceType;
using DocumentReference = UBL20.DocumentReferenceType;
using TaxExclusiveAmount = UBL20.TaxExclusiveAmountType;
using CustomizationID = UBL20.CustomizationIDType;
using UBLVersionID = UBL20.UBLVersionIDType;
using DocumentCurrencyCode = UBL20.DocumentCurrencyCodeType;
using LegalMonetaryTotal = UBL20.MonetaryTotalType;

#endregion

namespace Common.Entities.UBL
{
    /// <summary>
    /// Builds credit notes on top of GenericNote; an instance keeps the file, its mappings and the
    /// accumulated errors of a build in inherited fields.
    /// </summary>
    public class CreditNote : GenericNote
    {
        /// <summary>
        /// FileData and Mapeos must be set before GetXMLCreditNote, because the section helpers
        /// read them. Errors gathered during the build are appended to the caller's errores, which
        /// is passed by ref so the caller sees them next to the returned document. A non-empty
        /// error list does not stop the document from being returned.
        /// </summary>
        public CreditNoteType GetXMLSUNAT(ERPFile fileData, ref CampoSUNATErrores errores)
        {
            FileData = fileData;
            Mapeos   = fileData.Mapa.Mapeos;

            CreditNoteType oCreditNote = GetXMLCreditNote();

            // Appended only after the whole build, so errors from every section are included.
            errores.AddRange(Errores);

            return oCreditNote;
        }

        /// <summary>
        /// Assembles the document in dependency order. Empty holder objects that the fill helpers
        /// receive are created first, and header fields are mapped next. Legends, extra totals,
        /// references, taxes and lines follow. The extensions and fixed scheme attributes come
        /// last, because they depend on values mapped earlier.
        /// </summary>
        private CreditNoteType GetXMLCreditNote()
        {
            //Objeto raiz que determina el xml
            var creditNote = new CreditNoteType();

            #region GenerarObjetosPrimarios

            // These holders are passed to FillDatosComunes as arguments, so they must exist before
            // FillMainXMLNodes runs for the common fields to have somewhere to land.
            creditNote.IssueDate             = new IssueDateType();
            creditNote.ID                    = new IDType();
            creditNote.UBLVersionID          = new UBLVersionIDType();
            creditNote.CustomizationID       = new CustomizationIDType();
            creditNote.DocumentCurrencyCode  = new DocumentCurrencyCodeType();
            // One slot for the template code: CODIGO_PLANTILLA writes slot 0, or sets the whole
            // array to null when its value is empty.
            creditNote.Note                  = new NoteType[1];

            #endregion

            #region GenerarObjetosUBLMainNodes

            SupplierPartyType supplierParty = new SupplierPartyType();
            CustomerPartyType customerParty = new CustomerPartyType();

            // Supplies the supplier and customer parties that the issuer and receiver branches of
            // FillMainXMLNodes fill; the instances created just above are replaced by the out
            // assignments.
            GenerarObjetosUBLMainNodes(out supplierParty, out customerParty);

            creditNote.AccountingSupplierParty = supplierParty;
            creditNote.AccountingCustomerParty = customerParty;

            //fill this here to avoid most complex code
            creditNote.DiscrepancyResponse = new[] {new ResponseType()};

            #endregion

            #region HeaderFooterIssuer

            // Runs in the order header, footer, then issuer information; each call refilters the
            // shared section lists before mapping.
            FillMainXMLNodes(creditNote, Constantes.SECCIONES_SUNAT.HEADER);
            FillMainXMLNodes(creditNote, Constantes.SECCIONES_SUNAT.FOOTER);
            FillMainXMLNodes(creditNote, Constantes.SECCIONES_SUNAT.INFORMACION_EMISOR);

            // The issue time comes from CDP.HoraEmision only when issuerHourValid holds and the
            // hour is not empty; the ?? keeps a time that a mapped field already set.
            if (issuerHourValid)
                if (!String.IsNullOrEmpty(CDP.HoraEmision))
                    creditNote.IssueTime = creditNote.IssueTime ?? new IssueTimeType {Value = CDP.HoraEmision};

            #endregion

            #region UBLExtensions

            // ADDITIONAL INFORMATION (TODO LO QUE ESTA DENTRO DE LA SECCION <Additional Information>... </Additional Information>)
            var additionalInformation = new AdditionalInformationType1();

            #region ADDITIONAL PROPERTY (LEYENDAS)

            // Legend entries of the LEYENDAS section become additional properties; when the
            // section yields nothing the array is empty.
            var lstAdditionalProperty = new List<AdditionalPropertyType>();
            lstAdditionalProperty.AddRange(FillRegistroAdditionalProperty(Constantes.SECCIONES_SUNAT.LEYENDAS));
            additionalInformation.AdditionalProperty = lstAdditionalProperty.ToArray();

            #endregion

            #region ADDITIONAL MONETARY TOTAL

            //Aqui estan los valores monetarios totales adicionales como OTROS_CONCEPTOS_TRIBUTARIOS, PERCEPCION etc
            var lstAdditionalMonetaryTotal = new List<AdditionalMonetaryTotalType>();
            // HEADER totals are added first so that index 0 below refers to the first header
            // entry.
            lstAdditionalMonetaryTotal.AddRange(FillRegistroAdditionalMonetaryTotal(Constantes.SECCIONES_SUNAT.HEADER,
                false));

            //si el primero no tiene valor, se quita
            if (lstAdditionalMonetaryTotal.Count > 0)
            {
                // The first header total is kept and given the fixed ID 2005 when the text of its
                // payable amount is not empty; otherwise it is removed. This assumes PayableAmount
                // is set on that entry.
                if (!(string.IsNullOrEmpty(lstAdditionalMonetaryTotal[0].PayableAmount.Value.ToString())))
                {
                    // The ?? keeps an existing ID object and only replaces its value.
                    lstAdditionalMonetaryTotal[0].ID = lstAdditionalMonetaryTotal[0].ID ?? new IDType();
                    lstAdditionalMonetaryTotal[0].ID.Value = "2005";
                }
                else
                {
                    lstAdditionalMonetaryTotal.Remove(lstAdditionalMonetaryTotal[0]);
                }
            }

            // The remaining total sections are appended in this order, which is also their order
            // in the output array: TOTAL_GRAVADO, TOTAL_INAFECTO, TOTAL_EXONERADO, PERCEPCION,
            // OTROS_CONCEPTOS_TRIBUTARIOS and TOTAL_DESCUENTOS.
            lstAdditionalMonetaryTotal.AddRange(
                FillRegistroAdditionalMonetaryTotal(Constantes.SECCIONES_SUNAT.TOTAL_GRAVADO, false));
            lstAdditionalMonetaryTotal.AddRange(
                FillRegistroAdditionalMonetaryTotal(Constantes.SECCIONES_SUNAT.TOTAL_INAFECTO, false));
            lstAdditionalMonetaryTotal.AddRange(
                FillRegistroAdditionalMonetaryTotal(Constantes.SECCIONES_SUNAT.TOTAL_EXONERADO, false));
            lstAdditionalMonetaryTotal.AddRange(
                FillRegistroAdditionalMonetaryTotal(Constantes.SECCIONES_SUNAT.PERCEPCION, false));
            lstAdditionalMonetaryTotal.AddRange(
                FillRegistroAdditionalMonetaryTotal(Constantes.SECCIONES_SUNAT.OTROS_CONCEPTOS_TRIBUTARIOS, false));
            lstAdditionalMonetaryTotal.AddRange(
                FillRegistroAdditionalMonetaryTotal(Constantes.SECCIONES_SUNAT.TOTAL_DESCUENTOS, false));

            additionalInformation.AdditionalMonetaryTotal = lstAdditionalMonetaryTotal.ToArray();

            #endregion

            //ADDITIONAL DOCUMENT INFORMATION
            additionalInformation.SUNATEmbededDespatchAdvice = null;

            // Custom extension data starts here and is finished later. FillRegistrosItems adds
            // per-line entries to this same object, so its content is serialized only after the
            // lines are built.
            var garrerenAdditionalDocumentInformation = new AdditionalDocumentInformation();
            FillAddInfoForGarrerenUblExtension(garrerenAdditionalDocumentInformation, Constantes.SECCIONES_SUNAT.HEADER);
            FillNotesForGarrerenUblExtension(garrerenAdditionalDocumentInformation, Constantes.SECCIONES_SUNAT.NOTAS);
            CreateSummaryChargesAndDiscountsElementsInGarrerenUblExtension(garrerenAdditionalDocumentInformation,
                Constantes.SECCIONES_SUNAT.DESCUENTOS_CARGOS);

            #endregion

            #region MainProperties

            List<DocumentReference> lstDocumentReference = new List<DocumentReference>();

            //DespatchDocumentReference - GUIAS
            lstDocumentReference = FillRegistroReferencias(Constantes.SECCIONES_SUNAT.GUIAS);

            // Despatch references come from the GUIAS section; when the section yields no entries
            // the property is an empty array.
            creditNote.DespatchDocumentReference = lstDocumentReference.ToArray();

            //AdditionalDocumentReference - OTRO_DOCUMENTO_RELACIONADO
            List<DocumentReference> lstDocumentReferenceRel = new List<DocumentReference>();
            lstDocumentReferenceRel =
                FillRegistroReferencias(Constantes.SECCIONES_SUNAT.OTRO_DOCUMENTO_RELACIONADO);

            // Related documents from OTRO_DOCUMENTO_RELACIONADO go into
            // AdditionalDocumentReference in the same way.
            creditNote.AdditionalDocumentReference = lstDocumentReferenceRel.ToArray();

            creditNote.BillingReference = GetDocumentoRelacionado();

            var lstTaxTotal = new List<TaxTotalType>();

            // Document-level tax totals in the fixed order TOTAL_IGV, TOTAL_ISC,
            // TOTAL_OTROS_TRIBUTOS; each section adds whatever entries it yields.
            lstTaxTotal.AddRange(FillRegistroImpuestos(Constantes.SECCIONES_SUNAT.TOTAL_IGV));
            lstTaxTotal.AddRange(FillRegistroImpuestos(Constantes.SECCIONES_SUNAT.TOTAL_ISC));
            lstTaxTotal.AddRange(FillRegistroImpuestos(Constantes.SECCIONES_SUNAT.TOTAL_OTROS_TRIBUTOS));

            creditNote.TaxTotal = lstTaxTotal.ToArray();

            #endregion

            #region Items

            var lstCreditNoteLines = new List<CreditNoteLineType>();
            // Lines are built from the ITEMS section. The custom extension object is passed in so
            // that per-line tax, discount and identifier data can be attached to it.
            lstCreditNoteLines.AddRange(FillRegistrosItems(Constantes.SECCIONES_SUNAT.ITEMS,
                garrerenAdditionalDocumentInformation));
            creditNote.CreditNoteLine = lstCreditNoteLines.ToArray();

            #endregion

            #region UBL Extensions

            var additionalInformationExtension = new UBLExtensionType();
            additionalInformationExtension.ExtensionContent = UBLCreateAdditionalInformation(additionalInformation);

            var garrerenExtension = new UBLExtensionType();
            // Serialized after FillRegistrosItems, because that call sets Items on this object.
            garrerenExtension.ExtensionContent =
                UBLCreateAdditionalInformationGarreren(garrerenAdditionalDocumentInformation);

            var lstExtensions = new List<UBLExtensionType>();
            // The SUNAT additional information is the first extension and the custom one the
            // second.
            lstExtensions.Add(additionalInformationExtension);
            lstExtensions.Add(garrerenExtension);

            creditNote.UBLExtensions = lstExtensions.ToArray();

            #endregion

            #region ASSIGN SOME VALUES

            //Objeto para la firma de acuerdo a la normativa 2.1
            creditNote.Signature = GetSignature(creditNote.AccountingSupplierParty.CustomerAssignedAccountID.Value,
                creditNote.AccountingSupplierParty.Party.PartyLegalEntity[0].RegistrationName.Value);

            // if there's not value for codigo de domicilio fiscal
            if (creditNote.AccountingSupplierParty.Party.PostalAddress != null && string.IsNullOrEmpty(creditNote.AccountingSupplierParty.Party.PostalAddress.ID.Value))
            {
                // When the fiscal address code is empty, both its ID and its Country are dropped
                // so that the address is emitted without them; the check reads
                // PostalAddress.ID.Value, so it assumes that ID object is present.
                creditNote.AccountingSupplierParty.Party.PostalAddress.ID = null;
                creditNote.AccountingSupplierParty.Party.PostalAddress.Country = null;
            }

            // Tags the registration address code with the INEI scheme attributes only when that ID
            // object exists; nothing is created here.
            if (creditNote.AccountingSupplierParty.Party.PartyLegalEntity[0] != null
                && creditNote.AccountingSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress != null
                && creditNote.AccountingSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress.ID != null)
            {
                creditNote.AccountingSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress.ID.schemeAgencyName =
                    "PE:INEI";
                creditNote.AccountingSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress.ID.schemeName =
                    "Ubigeos";
            }

            // In the same way, the country code gets the ISO 3166-1 list attributes only if every
            // object along the path already exists.
            if (creditNote.AccountingSupplierParty.Party.PartyLegalEntity[0] != null
                && creditNote.AccountingSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress != null
                && creditNote.AccountingSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress.Country != null
                && creditNote.AccountingSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress.Country.
                    IdentificationCode != null)
            {
                creditNote.AccountingSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress.Country.
                    IdentificationCode.listID =
                    "ISO 3166-1";
                creditNote.AccountingSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress.Country.
                    IdentificationCode.listAgencyName =
                    "United Nations Economic Commission for Europe";
                creditNote.AccountingSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress.Country.
                    IdentificationCode.listName =
                    "Country";
            }

            // Runs last so that the document currency and TaxExclusiveAmount, which
            // TOTAL_SIN_IMPUESTOS may have created, are already mapped. The currency code is
            // derived from DocumentCurrencyCode through CDPSUNAT.GetMonedaCurrencyCode.
            if (creditNote.LegalMonetaryTotal != null && creditNote.LegalMonetaryTotal.TaxExclusiveAmount != null)
            {
                creditNote.LegalMonetaryTotal.TaxExclusiveAmount.currencyID =
                    CDPSUNAT.GetMonedaCurrencyCode(creditNote.DocumentCurrencyCode.Value);
            }

            #endregion ASSIGN SOME VALUES

            return creditNote;
        }

        /// <summary>
        /// Builds one credit note line per record of the section. It first creates empty lines and
        /// pricing references, then walks field by field, writing each field's value into every
        /// line. Finally it pairs the lines by position with the ERP item records to add per-line
        /// taxes and custom extension items.
        /// </summary>
        protected IEnumerable<CreditNoteLineType> FillRegistrosItems(Constantes.SECCIONES_SUNAT seccion,
            AdditionalDocumentInformation garrerenAdditionalDocumentInformation)
        {
            List<CreditNoteLineType> lstRegistrosTipo = new List<CreditNoteLineType>();
            List<PricingReference> lstPricingReference = new List<PricingReference>();
            // Slot indexes in each two-element AlternativeConditionPrice array: slot 0 holds the
            // unit price fields and slot 1 the reference value fields. A slot that no field fills
            // stays null.
            const int POS_PRECIO_BRUTO = 0;
            const int POS_VALOR_REFERENCIAL = 1;

            // Rewrites the shared section lists; the field loop below reads them, so no other
            // section may be filtered before it ends.
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            int nCantidadRegistros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);

            // Zero records give an empty list, and the Items of the custom extension are left
            // untouched.
            if (nCantidadRegistros == 0) return lstRegistrosTipo;

            for (int nItem = 0; nItem < nCantidadRegistros; nItem++)
            {
                // Lines and pricing references are created in pairs, so index nItem refers to the
                // same record in both lists.
                lstRegistrosTipo.Add(new CreditNoteLineType());

                var subLstPricingReference = new PricingReference();
                subLstPricingReference.AlternativeConditionPrice = new PriceType[2];
                lstPricingReference.Add(subLstPricingReference);

            }
            // The outer loop runs over fields and the inner loop over lines, so each field is
            // written to all lines before the next field is read.
            foreach (var campoSunat in camposSUNATSeccion)
            {
                var campoSunatErrores = new CampoSUNATErrores();
                List<string> lstValorCampoSunat = GetValoresCampoSUNAT(nCantidadRegistros, mapeosSeccion, campoSunat,
                    ref campoSunatErrores);

                // A field that yields no values is skipped and leaves its targets unset in every
                // line.
                if (lstValorCampoSunat.Count == 0)
                {
                    continue;
                }
                else if (campoSunatErrores.Count != 0)
                {
                    // The field's errors are recorded, and none of its values are applied to any
                    // line.
                    Errores.AddRange(campoSunatErrores);
                    continue;
                }
                for (int nItem = 0; nItem < nCantidadRegistros; nItem++)
                {
                    // When there are fewer values than records, the first value is used for every
                    // line; otherwise each line takes its own value. Example: 3 records and 1
                    // value give all three lines value[0]; 3 records and 3 values give line index
                    // 2 value[2].
                    string valorCampoSUNAT = lstValorCampoSunat[lstValorCampoSunat.Count < nCantidadRegistros ? 0 : nItem];

                    switch (campoSunat.Campo)
                    {
                        case "UNIDAD_MEDIDA":
                        case "CANTIDAD":
                            // UNIDAD_MEDIDA and CANTIDAD share this branch, so whichever runs
                            // first creates the quantity. The start value of 0.001 remains when
                            // only the unit is mapped.
                            if (lstRegistrosTipo[nItem].CreditedQuantity == null)
                            {
                                lstRegistrosTipo[nItem].CreditedQuantity = new CreditedQuantityType();
                                lstRegistrosTipo[nItem].CreditedQuantity.Value = 0.001M;
                            }
                            if (campoSunat.Campo == "UNIDAD_MEDIDA")
                            {
                                // A value that starts with a digit gets the prefix Item before
                                // Enum.Parse, since enum member names cannot start with a digit;
                                // for example, 58 becomes Item58. Enum.Parse is case-sensitive
                                // here. An empty or null value, or a name not in
                                // UnitCodeContentType, lands in the catch and is recorded with the
                                // zero-based item index, leaving unitCode unset.
                                try
                                {
                                    //check only digits
                                    if (char.IsDigit(char.Parse(valorCampoSUNAT.Substring(0, 1))))
                                        valorCampoSUNAT = "Item" + valorCampoSUNAT;

                                    lstRegistrosTipo[nItem].CreditedQuantity.unitCode =
                                        (UnitCodeContentType) Enum.Parse(typeof (UnitCodeContentType), valorCampoSUNAT);
                                    // The Specified flag must be true for XmlSerializer to emit
                                    // the unitCode attribute.
                                    lstRegistrosTipo[nItem].CreditedQuantity.unitCodeSpecified = true;
                                }
                                catch (Exception)
                                {
                                    Errores.Add(campoSunat,
                                        "Error item #" + nItem.ToString() +
                                        ": la unidad de medida no se corresponde con una de las permitidas (UN/ECE Recommendation 20 Revision 4 - Catálogo Nº 3). Se recibe valor: [" +
                                        valorCampoSUNAT + "]");
                                }
                            }
                            else
                            {
                                //get decimal amount from parameter
                                var iDecimalPrecision = GetDecimalAmount();
                                // Replaces the 0.001 start value with the mapped quantity.
                                lstRegistrosTipo[nItem].CreditedQuantity.Value = valorCampoSUNAT.ToDecimal();
                            }
                            break;

                        case "DESCRIPCION":
                            if (lstRegistrosTipo[nItem].Item == null)
                                lstRegistrosTipo[nItem].Item = new ItemType();
                            if (lstRegistrosTipo[nItem].Item.Description == null)
                                lstRegistrosTipo[nItem].Item.Description = new DescriptionType[2];
                            lstRegistrosTipo[nItem].Item.Description[0] = new DescriptionType {Value = valorCampoSUNAT};
                            break;

                        case "INFORMACION_ADICIONAL":
                            if (lstRegistrosTipo[nItem].Item == null)
                                lstRegistrosTipo[nItem].Item = new ItemType();
                            if (lstRegistrosTipo[nItem].Item.Description == null)
                                lstRegistrosTipo[nItem].Item.Description = new DescriptionType[2];
                            lstRegistrosTipo[nItem].Item.Description[1] = new DescriptionType {Value = valorCampoSUNAT};
                            break;

                        case "NUMERO":
                            lstRegistrosTipo[nItem].ID = new IDType();
                            // The line ID is the one-based position, not the mapped value: the
                            // third line gets 3.
                            lstRegistrosTipo[nItem].ID.Value = (nItem + 1).ToString();
                            break;

                        case "CODIGO":
                            if (lstRegistrosTipo[nItem].Item == null)
                                lstRegistrosTipo[nItem].Item = new ItemType();
                            lstRegistrosTipo[nItem].Item.SellersItemIdentification = new ItemIdentificationType();
                            lstRegistrosTipo[nItem].Item.SellersItemIdentification.ID = new IDType();
                            // The seller item code is later copied to the ProductID of this line's
                            // custom extension item.
                            lstRegistrosTipo[nItem].Item.SellersItemIdentification.ID.Value = valorCampoSUNAT;
                            break;

                        case "PRECIO_UNITARIO_GRAVADO":
                            if (lstPricingReference[nItem].AlternativeConditionPrice[POS_PRECIO_BRUTO] == null)
                                lstPricingReference[nItem].AlternativeConditionPrice[POS_PRECIO_BRUTO] = new PriceType();
                            if (
                                lstPricingReference[nItem].AlternativeConditionPrice[POS_PRECIO_BRUTO].PriceAmount ==
                                null)
                                lstPricingReference[nItem].AlternativeConditionPrice[POS_PRECIO_BRUTO].PriceAmount =
                                    new PriceAmountType();

                            //get decimal amount from parameter
                            var decimalPrecision = GetDecimalAmount();
                            lstPricingReference[nItem].AlternativeConditionPrice[POS_PRECIO_BRUTO].PriceAmount.Value =
                                valorCampoSUNAT.ToDecimal();
                            // The line holds a reference to the same PricingReference object, so
                            // currency or code fields processed before or after this one still
                            // appear in it. Only this case and VALOR_REFERENCIAL attach the
                            // reference, so a line with only currency or code fields gets no
                            // PricingReference.
                            lstRegistrosTipo[nItem].PricingReference = lstPricingReference[nItem];
                            break;
                        case "PRECIO_UNITARIO_GRAVADO_MONEDA":
                            if (lstPricingReference[nItem].AlternativeConditionPrice[POS_PRECIO_BRUTO] == null)
                                lstPricingReference[nItem].AlternativeConditionPrice[POS_PRECIO_BRUTO] = new PriceType();
                            if (
                                lstPricingReference[nItem].AlternativeConditionPrice[POS_PRECIO_BRUTO].PriceAmount ==
                                null)
                                lstPricingReference[nItem].AlternativeConditionPrice[POS_PRECIO_BRUTO].PriceAmount =
                                    new PriceAmountType();
                            // The mapped value is turned into a currency code through
                            // CDPSUNAT.GetMonedaCurrencyCode.
                            lstPricingReference[nItem].AlternativeConditionPrice[POS_PRECIO_BRUTO].PriceAmount.
                                currencyID = CDPSUNAT.GetMonedaCurrencyCode(valorCampoSUNAT);
                            break;

                        case "PRECIO_CODIGO":
                            if (lstPricingReference[nItem].AlternativeConditionPrice[POS_PRECIO_BRUTO] == null)
                                lstPricingReference[nItem].AlternativeConditionPrice[POS_PRECIO_BRUTO] = new PriceType();
                            if (lstPricingReference[nItem].AlternativeConditionPrice[POS_PRECIO_BRUTO].PriceTypeCode ==
                                null)
                                lstPricingReference[nItem].AlternativeConditionPrice[POS_PRECIO_BRUTO].PriceTypeCode =
                                    new PriceTypeCodeType();
                            // PRECIO_CODIGO sets the price type code of slot 0.
                            lstPricingReference[nItem].AlternativeConditionPrice[POS_PRECIO_BRUTO].PriceTypeCode.Value
                                = valorCampoSUNAT;
                            break;

                        case "VALOR_REFERENCIAL":
                            if (lstPricingReference[nItem].AlternativeConditionPrice[POS_VALOR_REFERENCIAL] == null)
                                lstPricingReference[nItem].AlternativeConditionPrice[POS_VALOR_REFERENCIAL] =
                                    new PriceType();
                            if (
                                lstPricingReference[nItem].AlternativeConditionPrice[POS_VALOR_REFERENCIAL].
                                    PriceAmount == null)
                                lstPricingReference[nItem].AlternativeConditionPrice[POS_VALOR_REFERENCIAL].
                                    PriceAmount =
                                    new PriceAmountType();
                            lstPricingReference[nItem].AlternativeConditionPrice[POS_VALOR_REFERENCIAL].PriceAmount
                                .Value = valorCampoSUNAT.ToDecimal();
                            // Attaching the shared object here also exposes slot 0, if that slot
                            // was filled.
                            lstRegistrosTipo[nItem].PricingReference = lstPricingReference[nItem];
                            break;
                        case "VALOR_REFERENCIAL_MONEDA":
                            if (lstPricingReference[nItem].AlternativeConditionPrice[POS_VALOR_REFERENCIAL] == null)
                                lstPricingReference[nItem].AlternativeConditionPrice[POS_VALOR_REFERENCIAL] =
                                    new PriceType();
                            if (
                                lstPricingReference[nItem].AlternativeConditionPrice[POS_VALOR_REFERENCIAL].
                                    PriceAmount == null)
                                lstPricingReference[nItem].AlternativeConditionPrice[POS_VALOR_REFERENCIAL].
                                    PriceAmount =
                                    new PriceAmountType();
                            lstPricingReference[nItem].AlternativeConditionPrice[POS_VALOR_REFERENCIAL].PriceAmount
                                .currencyID = CDPSUNAT.GetMonedaCurrencyCode(valorCampoSUNAT);
                            break;

                        case "VALOR_REFERENCIAL_CODIGO":
                            if (lstPricingReference[nItem].AlternativeConditionPrice[POS_VALOR_REFERENCIAL] == null)
                                lstPricingReference[nItem].AlternativeConditionPrice[POS_VALOR_REFERENCIAL] =
                                    new PriceType();
                            if (
                                lstPricingReference[nItem].AlternativeConditionPrice[POS_VALOR_REFERENCIAL].
                                    PriceTypeCode == null)
                                lstPricingReference[nItem].AlternativeConditionPrice[POS_VALOR_REFERENCIAL].
                                    PriceTypeCode = new PriceTypeCodeType();
                            lstPricingReference[nItem].AlternativeConditionPrice[POS_VALOR_REFERENCIAL].
                                PriceTypeCode.Value = valorCampoSUNAT;
                            break;

                        case "PRECIO_UNITARIO_NO_GRAVADO":
                            if (lstRegistrosTipo[nItem].Price == null)
                                lstRegistrosTipo[nItem].Price = new PriceType();
                            if (lstRegistrosTipo[nItem].Price.PriceAmount == null)
                                lstRegistrosTipo[nItem].Price.PriceAmount = new PriceAmountType();

                            //get decimal amount from parameter
                            var intDecimalAmount = GetDecimalAmount();

                            // Both this case and its _MONEDA case take currencyID from TipoMoneda;
                            // the mapped value of the _MONEDA field is not read.
                            lstRegistrosTipo[nItem].Price.PriceAmount.Value = valorCampoSUNAT.ToDecimal();

                            lstRegistrosTipo[nItem].Price.PriceAmount.currencyID = TipoMoneda;

                            break;
                        case "PRECIO_UNITARIO_NO_GRAVADO_MONEDA":
                            if (lstRegistrosTipo[nItem].Price == null)
                                lstRegistrosTipo[nItem].Price = new PriceType();
                            if (lstRegistrosTipo[nItem].Price.PriceAmount == null)
                                lstRegistrosTipo[nItem].Price.PriceAmount = new PriceAmountType();
                            lstRegistrosTipo[nItem].Price.PriceAmount.currencyID = TipoMoneda;
                            break;

                        case "PRECIO_BRUTO":
                            if (lstRegistrosTipo[nItem].LineExtensionAmount == null)
                                lstRegistrosTipo[nItem].LineExtensionAmount = new LineExtensionAmountType();
                            // LineExtensionAmount gets its value from PRECIO_BRUTO. Its currency,
                            // as with PRECIO_BRUTO_MONEDA below, comes from TipoMoneda.
                            lstRegistrosTipo[nItem].LineExtensionAmount.Value = valorCampoSUNAT.ToDecimal();
                            lstRegistrosTipo[nItem].LineExtensionAmount.currencyID = TipoMoneda;
                            break;
                        case "PRECIO_BRUTO_MONEDA":
                            if (lstRegistrosTipo[nItem].LineExtensionAmount == null)
                                lstRegistrosTipo[nItem].LineExtensionAmount = new LineExtensionAmountType();
                            lstRegistrosTipo[nItem].LineExtensionAmount.currencyID = TipoMoneda;
                            break;

                        case "CODIGO_PRODUCTO_SUNAT":
                            // Empty product codes are ignored, so no classification node is
                            // created for them; each ?? keeps a node already built for this line.
                            if (!string.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                lstRegistrosTipo[nItem].Item = lstRegistrosTipo[nItem].Item ??
                                                                                 new ItemType();

                                lstRegistrosTipo[nItem].Item.CommodityClassification =
                                    lstRegistrosTipo[nItem].Item.CommodityClassification ??
                                    new UBL20.CommodityClassificationType[1];

                                lstRegistrosTipo[nItem].Item.CommodityClassification[0] =
                                    lstRegistrosTipo[nItem].Item.CommodityClassification[0] ??
                                    new CommodityClassification();

                                lstRegistrosTipo[nItem].Item.CommodityClassification[0].ItemClassificationCode =
                                    lstRegistrosTipo[nItem].Item.CommodityClassification[0].ItemClassificationCode ??
                                    new ItemClassificationCodeType();

                                lstRegistrosTipo[nItem].Item.CommodityClassification[0].ItemClassificationCode.Value =
                                    valorCampoSUNAT;
                            }
                            break;

                        case "NUMERO_CONTRATO":
                            if (!string.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                // NUMERO_CONTRATO and FECHA_OTORGAMIENTO share
                                // DocumentReference[0]: one sets its ID and the other its
                                // IssueDate.
                                lstRegistrosTipo[nItem].DocumentReference = lstRegistrosTipo[nItem].DocumentReference ??
                                                                              new UBL20.DocumentReferenceType[1];
                                lstRegistrosTipo[nItem].DocumentReference[0] = lstRegistrosTipo[nItem].DocumentReference[0] ??
                                                                                 new UBL20.DocumentReferenceType();
                                lstRegistrosTipo[nItem].DocumentReference[0].ID = lstRegistrosTipo[nItem].DocumentReference[0].ID ??
                                                                                    new IDType();

                                lstRegistrosTipo[nItem].DocumentReference[0].ID.Value = valorCampoSUNAT;
                            }
                            break;

                        case "FECHA_OTORGAMIENTO":
                            if (!string.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                lstRegistrosTipo[nItem].DocumentReference = lstRegistrosTipo[nItem].DocumentReference ??
                                                                              new UBL20.DocumentReferenceType[1];
                                lstRegistrosTipo[nItem].DocumentReference[0] = lstRegistrosTipo[nItem].DocumentReference[0] ??
                                                                                 new UBL20.DocumentReferenceType();
                                lstRegistrosTipo[nItem].DocumentReference[0].IssueDate = lstRegistrosTipo[nItem].DocumentReference[0].IssueDate ??
                                                                                           new IssueDateType();
                                // DateTime.Parse uses the current culture and is not wrapped in a
                                // try, so a date that does not parse throws out of this method
                                // instead of being added to Errores.
                                lstRegistrosTipo[nItem].DocumentReference[0].IssueDate.Value =
                                    DateTime.Parse(valorCampoSUNAT);
                            }
                            break;

                        case "CODIGO_PRODUCTO_SG1":
                            if (!string.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                lstRegistrosTipo[nItem].Item = lstRegistrosTipo[nItem].Item ??
                                                                                 new ItemType();

                                // CODIGO_PRODUCTO_SG1 sets the ID value of the standard item
                                // identification, and CODIGO_PRODUCTO_SG1_TIPO_GTIN sets the
                                // schemeID of the same object.
                                lstRegistrosTipo[nItem].Item.StandardItemIdentification = lstRegistrosTipo[nItem].Item.StandardItemIdentification ??
                                                                                            new StandardItemIdentification();

                                lstRegistrosTipo[nItem].Item.StandardItemIdentification.ID = lstRegistrosTipo[nItem].Item.StandardItemIdentification.ID ??
                                                                                               new IDType();

                                lstRegistrosTipo[nItem].Item.StandardItemIdentification.ID.Value = valorCampoSUNAT;
                            }
                            break;

                        case "CODIGO_PRODUCTO_SG1_TIPO_GTIN":
                            if (!string.IsNullOrEmpty(valorCampoSUNAT))
                            {
                                lstRegistrosTipo[nItem].Item = lstRegistrosTipo[nItem].Item ??
                                                                                 new ItemType();

                                lstRegistrosTipo[nItem].Item.StandardItemIdentification = lstRegistrosTipo[nItem].Item.StandardItemIdentification ??
                                                                                            new StandardItemIdentification();

                                lstRegistrosTipo[nItem].Item.StandardItemIdentification.ID = lstRegistrosTipo[nItem].Item.StandardItemIdentification.ID ??
                                                                                               new IDType();

                                lstRegistrosTipo[nItem].Item.StandardItemIdentification.ID.schemeID = valorCampoSUNAT;
                            }
                            break;
                    }
                }
            }
            //caso normal una linea, TAG 55 (DETALLE) 
            var itemRecords = from ERPRecord h in FileData.Registros[0].Subregistros
                where h.Esquema.EsItem
                select h;

            if (itemRecords.Count() == nCantidadRegistros)
            {
                var iItemCount = 0;
                var garrerenAdditionalDocumentInformationItems = new List<AdditionalDocumentInformationItem>();

                foreach (ERPRecord erpItem in itemRecords)
                {
                    // add tax and discount charges elements in the garreren ubl extension
                    var taxTotal = new List<TaxTotalType>();
                    var garrerenAdditionalDocumentItemDiscountCharges =
                        new List<AdditionalDocumentInformationItemDiscountCharge>();
                    var discountCharge = new List<AllowanceChargeType>();
                    var garrerenAdditionalDocumentInformationItem = new AdditionalDocumentInformationItem();
                    // Only items with subrecords read taxes and discount charges; the others still
                    // get an extension item with line number and product ID.
                    if (erpItem.Subregistros.Count > 0)
                    {
                        // Per-line taxes in the order ITEM_IGV, ITEM_ISC, ITEM_IMPUESTOS, read
                        // from this item's own subrecords.
                        taxTotal.AddRange(FillSubRegistrosItemsImpuestos(Constantes.SECCIONES_SUNAT.ITEM_IGV,
                            erpItem.Subregistros));
                        taxTotal.AddRange(FillSubRegistrosItemsImpuestos(Constantes.SECCIONES_SUNAT.ITEM_ISC,
                            erpItem.Subregistros));
                        taxTotal.AddRange(FillSubRegistrosItemsImpuestos(Constantes.SECCIONES_SUNAT.ITEM_IMPUESTOS,
                            erpItem.Subregistros));

                        garrerenAdditionalDocumentItemDiscountCharges.AddRange(
                            CreateItemDiscountChargeElementsInGarrerenUblExtension(false,
                                garrerenAdditionalDocumentInformationItem,
                                Constantes.SECCIONES_SUNAT.ITEM_DESCUENTOS_CARGOS, erpItem.Subregistros));
                    }

                    // The line number and product ID are copied from the line built above, so the
                    // extension item matches its line.
                    if (lstRegistrosTipo[iItemCount].ID != null)
                        garrerenAdditionalDocumentInformationItem.LineNumber = lstRegistrosTipo[iItemCount].ID.Value;
                    if (
                        lstRegistrosTipo[iItemCount].Item != null
                        &&
                        lstRegistrosTipo[iItemCount].Item.SellersItemIdentification != null
                        &&
                        lstRegistrosTipo[iItemCount].Item.SellersItemIdentification.ID != null
                        )
                        garrerenAdditionalDocumentInformationItem.ProductID =
                            lstRegistrosTipo[iItemCount].Item.SellersItemIdentification.ID.Value;

                    // TaxTotal stays null rather than becoming an empty array when no tax entries
                    // were found.
                    if (taxTotal.Count > 0) lstRegistrosTipo[iItemCount].TaxTotal = taxTotal.ToArray();
                    if (garrerenAdditionalDocumentItemDiscountCharges.Count > 0)
                        garrerenAdditionalDocumentInformationItem.DiscountCharge =
                            garrerenAdditionalDocumentItemDiscountCharges.ToArray();
                    garrerenAdditionalDocumentInformationItems.Add(garrerenAdditionalDocumentInformationItem);

                    iItemCount++;
                }
                // Replaces any Items already present on the extension object.
                garrerenAdditionalDocumentInformation.Items = garrerenAdditionalDocumentInformationItems.ToArray();
            }
            return lstRegistrosTipo;
        }

        /// <summary>
        /// Returns the decimal precision from the app setting and defaults to 10. A setting that
        /// does not convert to Int16 keeps 10, and 0 or anything above 10 becomes 10, while a
        /// negative number is returned as read. Example: 4 gives 4, 25 gives 10, abc gives 10.
        /// </summary>
        private short GetDecimalAmount()
        {
            short iDecimalPrecision = 10;
            if (ConfigurationManager.AppSettings["Cantidad_Personalizada_Decimales_Valores"] != null)
            {
                try
                {
                    iDecimalPrecision =
                        Convert.ToInt16(ConfigurationManager.AppSettings["Cantidad_Personalizada_Decimales_Valores"]);

                    if (iDecimalPrecision == 0 || iDecimalPrecision > 10) iDecimalPrecision = 10;
                }
                catch
                {
                }
            }

            return iDecimalPrecision;
        }

        /// <summary>
        /// Maps one header-like section onto the document. Each field is read once and goes to the
        /// first matching group by its flags, in the order issuer, receiver, common, total, notes;
        /// any other field is handled by name in the switch. A field with read errors is recorded
        /// and skipped.
        /// </summary>
        private void FillMainXMLNodes(CreditNoteType creditNote, Constantes.SECCIONES_SUNAT seccion)
        {
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);

            foreach (var campoSunat in camposSUNATSeccion)
            {
                var campoSunatErrores = new CampoSUNATErrores();
                var valorCampoSunat = string.Empty;
                var lstValorCampoSUNAT = new List<string>();

                //is a note at header which references a previous document (Anotaciones)
                if (
                    seccion == Constantes.SECCIONES_SUNAT.HEADER
                    &&
                    (
                        campoSunat.Campo == "CDP_AFECTADO"
                        || campoSunat.Campo == "CDP_AFECTADO_NOTA"
                        || campoSunat.Campo == "TIPO_NOTA"
                        || campoSunat.Campo == "MOTIVO"
                    )
                    )
                {
                    // The four note fields of HEADER are read as a list, so one field can yield
                    // several values, one per DiscrepancyResponse entry. Every other field is read
                    // as a single value, and its list stays empty.
                    lstValorCampoSUNAT = GetValoresCampoSUNAT(0, mapeosSeccion, campoSunat, ref campoSunatErrores);
                }
                else
                {
                    valorCampoSunat = GetValorCampoSUNAT(campoSunat, ref campoSunatErrores);
                }

                if (campoSunatErrores.Count != 0)
                {
                    Errores.AddRange(campoSunatErrores);
                    continue;
                }

                // Flags are tested in this order and only the first true one is used, so a field
                // flagged both as issuer and as total goes to the issuer.
                if (campoSunat.esNodoEmisor)
                {
                    FillDatosEmisor(campoSunat.Campo, valorCampoSunat, creditNote.AccountingSupplierParty);
                }
                else if (campoSunat.esNodoReceptor)
                {
                    FillDatosReceptor(campoSunat.Campo, valorCampoSunat, creditNote.AccountingCustomerParty);
                }
                else if (campoSunat.esDatoComun)
                {
                    FillDatosComunes(campoSunat.Campo, valorCampoSunat, creditNote.IssueDate, creditNote.ID, creditNote.UBLVersionID,
                        creditNote.CustomizationID, creditNote.DocumentCurrencyCode);
                }
                else if (campoSunat.esTotal)
                {
                    // LegalMonetaryTotal is created on first use, here or in TOTAL_SIN_IMPUESTOS,
                    // whichever runs first.
                    if (creditNote.LegalMonetaryTotal == null) creditNote.LegalMonetaryTotal = new LegalMonetaryTotal();
                    FillMonetaryTotal(campoSunat.Campo, valorCampoSunat, creditNote.LegalMonetaryTotal, false);
                }
                else if (campoSunat.esDatoNotas)
                {
                    if (lstValorCampoSUNAT.Count > 0)
                    {
                        //clear old data
                        if (creditNote.DiscrepancyResponse.Length != lstValorCampoSUNAT.Count)
                        {
                            // When a field yields a different number of values than there are
                            // responses, the array is rebuilt with fresh entries, and values set
                            // by earlier note fields are discarded. Example: CDP_AFECTADO with 2
                            // values turns the single response into 2, and TIPO_NOTA with 2 values
                            // then fills both. A later field with 1 value would reset the array to
                            // 1 empty response before filling it.
                            creditNote.DiscrepancyResponse = new ResponseType[lstValorCampoSUNAT.Count];
                            for (var iLst = 0; iLst < lstValorCampoSUNAT.Count; iLst++)
                                creditNote.DiscrepancyResponse[iLst] = new ResponseType();
                        }

                        for (int nItem = 0; nItem < lstValorCampoSUNAT.Count; nItem++)
                        {
                            FillDatosNotas(campoSunat.Campo, lstValorCampoSUNAT[nItem],
                                creditNote.DiscrepancyResponse[nItem]);
                        }
                    }
                    else
                    {
                        // Without a list, the single value goes into response 0. That entry exists
                        // because the array starts with one entry and is rebuilt here only to a
                        // positive size.
                        FillDatosNotas(campoSunat.Campo, valorCampoSunat,
                            creditNote.DiscrepancyResponse[0]);
                    }
                }
                else
                    switch (campoSunat.Campo)
                    {
                        case "CODIGO_PLANTILLA":
                            // An empty template code removes the Note array entirely, so no Note
                            // is emitted.
                            if (!string.IsNullOrEmpty(valorCampoSunat))
                            {
                                creditNote.Note[0] = new NoteType();
                                creditNote.Note[0].Value = valorCampoSunat;
                            }
                            else
                                creditNote.Note = null;
                            break;

                        case "ORDEN_DE_COMPRA":
                            if (!valorCampoSunat.IsNullOrEmpty())
                            {
                                creditNote.OrderReference = new OrderReferenceType();
                                creditNote.OrderReference.ID = new IDType();
                                creditNote.OrderReference.ID.Value = valorCampoSunat;
                            }
                            break;

                        case "CODIGO_ANEXO_OPERACION":
                            // Sets the address type code on the supplier's PostalAddress, which
                            // must already exist from the issuer mapping; it is not created here.
                            if (!valorCampoSunat.IsNullOrEmpty())
                                creditNote.AccountingSupplierParty.Party.PostalAddress.AddressTypeCode =
                                    new AddressTypeCodeType {Value = valorCampoSunat};
                            break;

                        case "TOTAL_SIN_IMPUESTOS":
                            if (!valorCampoSunat.IsNullOrEmpty())
                            {
                                // LegalMonetaryTotal is created here when no total field has
                                // been processed before this one.
                                if (creditNote.LegalMonetaryTotal == null) creditNote.LegalMonetaryTotal = new LegalMonetaryTotal();
                                creditNote.LegalMonetaryTotal.TaxExclusiveAmount = creditNote.LegalMonetaryTotal.TaxExclusiveAmount ??
                                                                                                     new TaxExclusiveAmount();
                                // Only the amount is set here; its currencyID is assigned at the
                                // end of GetXMLCreditNote from the document currency.
                                creditNote.LegalMonetaryTotal.TaxExclusiveAmount.Value = valorCampoSunat.ToDecimal();
                            }
                            break;
                    }
            }
        }
    }
}
