/*
 * Turns the mapped fields of an ERP file into UBL 2.1 object trees for SUNAT documents: empty
 * party skeletons, a signature block, tax totals, allowance charges with their payment terms, and
 * a per-unit tax subtotal. Each fill method first calls FiltrarListas, which overwrites the shared
 * mapeosSeccion and camposSUNATSeccion fields with one section's mappings and fields, and then
 * counts that section's records. It then walks the section field by field, asking
 * GetValoresCampoSUNAT for one value per record and writing each value into that record's node.
 * When a field returns fewer values than there are records, its first value is used for every
 * record. Field errors are appended to Errores instead of being thrown, and every amount written
 * here, except payment-term amounts, takes its currency from TipoMoneda.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Entities.Esquema;
using Common.Entities.Mapeo;
using Common.Entities.Parser;
using Common.Support;

namespace Common.Entities.UBL.ParsersUBL21
{
    public partial class CDPSUNAT
    {
        public Esquema.CamposSUNAT Campos { get; set; }
              
        public ERPFile FileData { get; set; }

        public Mapeos Mapeos { get; set; }

        /// <summary>
        /// Collects the errors of every field the fill methods skip; each field is validated into
        /// its own list first and merged here only when that list is non-empty.
        /// </summary>
        public CampoSUNATErrores Errores { get; set; }

        public HashSUNAT Hash { get; set; }

        public CDPBase CDP { get; set; }

        public CDPTotales CDPTotales { get; set; }

        /// <summary>
        /// Supplies the currencyID of every tax, allowance and per-unit amount these methods write,
        /// so it must hold the document currency before they run; the constructor starts it at AED.
        /// </summary>
        public UBL21.CurrencyCodeContentType TipoMoneda { get; set; }

        /// <summary>
        /// Static, so one value is shared by every instance in the process rather than per
        /// document.
        /// </summary>
        public static bool AsignarSeccionTRA {get; set;}

        public List<UBL21.PaymentMeansType> paymentMeans;
        public List<UBL21.PartyIdentificationType> _partyIdentification;
        public List<AdditionalDocumentInformationHeaderAdditionalProperty> _additionalDocumentInformation;
        /// <summary>
        /// Scratch state: FiltrarListas replaces both fields at the start of each fill method and
        /// of GenerarObjetosUBLMainNodes, so after any of these calls they describe the most recent
        /// section only.
        /// </summary>
        protected IEnumerable<CampoSUNAT> camposSUNATSeccion;
        protected IEnumerable<Mapeo.Mapeo> mapeosSeccion;
        /// <summary>
        /// Splitting on '/' breaks a UBL path such as "a/b/c" into its element names.
        /// </summary>
        protected char[] UBL_PATH_SEPARATOR = new char[] { '/' };
        public bool issuerHourValid = false;
        /// <summary>
        /// Format placeholder {0} takes the amount and {1} the concept code.
        /// </summary>
        private const string InvalidConceptsErrorMessage = "Monto {0} del concepto codigo {1} no cumple con el formato n(12,2) definido para códigos diferentes a \"2003 - Detracciones\"";
       
        /// <summary>
        /// Creates empty holders so the fill methods can append errors and list entries without
        /// null checks.
        /// </summary>
        public CDPSUNAT()
        {
            this.Errores = new CampoSUNATErrores();
            this.Hash = new HashSUNAT();
            this.CDP = new CDPBase();
            this.CDPTotales = new CDPTotales();
            this.TipoMoneda = UBL21.CurrencyCodeContentType.AED;

            this.paymentMeans = new List<UBL21.PaymentMeansType>();
            this._partyIdentification = new List<UBL21.PartyIdentificationType>();
            _additionalDocumentInformation = new List<AdditionalDocumentInformationHeaderAdditionalProperty>();
        }

        #region Métodos de Utilidad

        /// <summary>
        /// Pre-allocates the supplier and customer party nodes that later mapping code fills in.
        /// The supplier's PartyIdentification array has two slots, but only slot 0 is created here,
        /// so slot 1 stays null. Its PartyLegalEntity array is sized by the DLEMISOR record count
        /// with only element 0 created; for 3 records it has length 3 with elements 1 and 2 null.
        /// The customer gets one identification with an ID and one legal entity with an address.
        /// </summary>
        protected void GenerarObjetosUBLMainNodes(out UBL21.SupplierPartyType AccountingSupplierParty,
                                                  out UBL21.CustomerPartyType AccountingCustomerParty)
        {
            AccountingSupplierParty = new UBL21.SupplierPartyType();
            AccountingSupplierParty.Party = new UBL21.PartyType();
            AccountingSupplierParty.Party.PartyIdentification = new UBL21.PartyIdentificationType[2];

            AccountingSupplierParty.Party.PartyIdentification[0] = new UBL21.PartyIdentificationType();

            // Side effect: leaves the shared section fields pointing at DLEMISOR.
            FiltrarListas("DLEMISOR", out mapeosSeccion, out camposSUNATSeccion);
            var cantidad_registros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);
            // A count of zero or below still yields one legal entity, so element 0 and its
            // RegistrationAddress always exist for later writes.
            if (cantidad_registros <= 0)
            {
                AccountingSupplierParty.Party.PartyLegalEntity = new UBL21.PartyLegalEntityType[1];    
                AccountingSupplierParty.Party.PartyLegalEntity[0] = new UBL21.PartyLegalEntityType();
                AccountingSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress = new UBL21.AddressType();
            }
            else
            {
                AccountingSupplierParty.Party.PartyLegalEntity = new UBL21.PartyLegalEntityType[cantidad_registros];    
                AccountingSupplierParty.Party.PartyLegalEntity[0] = new UBL21.PartyLegalEntityType();
                AccountingSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress = new UBL21.AddressType();
            }

            AccountingSupplierParty.Party.PartyName = new UBL21.PartyNameType[1];
            AccountingSupplierParty.Party.PartyName[0] = new UBL21.PartyNameType();
            AccountingSupplierParty.Party.PartyName[0].Name = new UBL21.NameType1();

            /**Cliente**/
            AccountingCustomerParty = new UBL21.CustomerPartyType();
            AccountingCustomerParty.Party = new UBL21.PartyType();
            AccountingCustomerParty.Party.PartyIdentification = new UBL21.PartyIdentificationType[1];
            AccountingCustomerParty.Party.PartyIdentification[0] = new UBL21.PartyIdentificationType();
            AccountingCustomerParty.Party.PartyIdentification[0].ID = new UBL21.IDType();

            AccountingCustomerParty.Party.PartyLegalEntity = new UBL21.PartyLegalEntityType[1];
            AccountingCustomerParty.Party.PartyLegalEntity[0] = new UBL21.PartyLegalEntityType();
            AccountingCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress = new UBL21.AddressType();
        }

        /// <summary>
        /// Both outputs are wrapper PartyType objects whose data lives in AgentParty. The agent
        /// side gets a legal entity with a registration name, a party name, and a postal address
        /// with ID and country. The receiver side gets only a legal entity with a registration name
        /// and a contact.
        /// </summary>
        protected void GenerarObjetosUBLCPEMainNodes(out UBL21.PartyType agentParty, out UBL21.PartyType receiverParty)
        {
            /* Agente de retencion - Emisor factura */
            agentParty = new UBL21.PartyType();
            agentParty.AgentParty = new UBL21.PartyType();

            agentParty.AgentParty.PartyLegalEntity = new UBL21.PartyLegalEntityType[1];
            agentParty.AgentParty.PartyLegalEntity[0] = new UBL21.PartyLegalEntityType();
            agentParty.AgentParty.PartyLegalEntity[0].RegistrationName = new UBL21.RegistrationNameType();

            agentParty.AgentParty.PartyName = new UBL21.PartyNameType[1];
            agentParty.AgentParty.PartyName[0] = new UBL21.PartyNameType();
            agentParty.AgentParty.PartyName[0].Name = new UBL21.NameType1();
            agentParty.AgentParty.PostalAddress = new UBL21.AddressType();
            agentParty.AgentParty.PostalAddress.ID = new UBL21.IDType();
            agentParty.AgentParty.PostalAddress.Country = new UBL21.CountryType();



            /* cliente */
            receiverParty = new UBL21.PartyType();
            receiverParty.AgentParty = new UBL21.PartyType();

            receiverParty.AgentParty.PartyLegalEntity = new UBL21.PartyLegalEntityType[1];
            receiverParty.AgentParty.PartyLegalEntity[0] = new UBL21.PartyLegalEntityType();
            receiverParty.AgentParty.Contact = new UBL21.ContactType();
            receiverParty.AgentParty.PartyLegalEntity[0].RegistrationName = new UBL21.RegistrationNameType();
        }

        /// <summary>
        /// Returns a one-element signature array naming the signer by RUC and RazonSocial.
        /// </summary>
        protected UBL21.SignatureType1[] GetSignature(string RUC, string RazonSocial)
        {
            UBL21.SignatureType1 signatureCertificado = new UBL21.SignatureType1();
            signatureCertificado.ID = new UBL21.IDType();
            signatureCertificado.ID.Value = Constantes.UBL_SIGNATURE_ID;
            signatureCertificado.SignatoryParty = new UBL21.PartyType();

            UBL21.PartyIdentificationType signatoryIdentification = new UBL21.PartyIdentificationType() { ID = new UBL21.IDType() };
            signatoryIdentification.ID.Value = RUC;
            signatureCertificado.SignatoryParty.PartyIdentification = new UBL21.PartyIdentificationType[] { signatoryIdentification };

            UBL21.PartyNameType signatoryName = new UBL21.PartyNameType() { Name = new UBL21.NameType1() };
            signatoryName.Name.Value = RazonSocial;
            signatureCertificado.SignatoryParty.PartyName = new UBL21.PartyNameType[] { signatoryName };

            signatureCertificado.DigitalSignatureAttachment = new UBL21.AttachmentType();
            signatureCertificado.DigitalSignatureAttachment.ExternalReference = new UBL21.ExternalReferenceType();
            signatureCertificado.DigitalSignatureAttachment.ExternalReference.URI = new UBL21.URIType();
            // The URI is the signature ID with a leading '#', so the attachment refers to that ID
            // as a fragment within the same document.
            signatureCertificado.DigitalSignatureAttachment.ExternalReference.URI.Value = "#" + Constantes.UBL_SIGNATURE_ID;

            return new UBL21.SignatureType1[] { signatureCertificado };
        }
      
        #endregion

        /// <summary>
        /// Builds one TaxTotal per record of the given section, counted within the supplied
        /// records, and each TaxTotal holds a single TaxSubtotal at index 0. Each field goes
        /// through two switches: the first creates any missing containers the field needs, and the
        /// second writes the value. With 2 records and MONTO returning ["10.00"], both TaxTotals
        /// receive a TaxAmount of 10.00 in TipoMoneda. An empty list is returned when the section
        /// has no records.
        /// </summary>
        protected List<UBL21.TaxTotalType> FillSubRegistrosItemsImpuestos(Constantes.SECCIONES_SUNAT seccion,
                                                      Common.Entities.Parser.ERPRecords registros)
        {
            List<UBL21.TaxTotalType> taxTotal = new List<UBL21.TaxTotalType>();
            FiltrarListas(seccion.ToString(), out this.mapeosSeccion, out this.camposSUNATSeccion);
            // Counts within the supplied subrecords, unlike the overload used by the allowance
            // method, so one item's taxes are sized by that item's own records.
            var cantidad_registros = GetCantidadRegistros(this.mapeosSeccion, this.camposSUNATSeccion, registros);

            if (cantidad_registros == 0)
                return taxTotal;

            for (int i = 0; i < cantidad_registros; i++)
                taxTotal.Add(new UBL21.TaxTotalType());

            foreach (var campo in this.camposSUNATSeccion)
            {
                // A fresh error list per field lets one bad field be skipped while the others
                // still fill.
                var errors = new CampoSUNATErrores();
                var values = GetValoresCampoSUNAT(cantidad_registros, mapeosSeccion, campo, registros, ref errors, false);

                // A field that yields no values leaves every record's nodes as they are.
                if (values.Count == 0)
                    continue;

                if (errors.Count != 0)
                {
                    this.Errores.AddRange(errors);
                    continue;
                }
               
                for (int i = 0; i < cantidad_registros; i++)
                {
                    // Chooses the value for record i: with 3 records and 3 values each record gets
                    // its own value, but with 1 or 2 values all three records get values[0].
                    var item = values[values.Count < cantidad_registros ? 0 : i];

                    // Only creates missing containers; because existing nodes are reused, a field
                    // can arrive before or after its siblings without erasing what they wrote.
                    switch (campo.Campo)
                    {
                        case "MONTO":
                        case "MONEDA":
                            if (taxTotal[i].TaxAmount == null)
                                taxTotal[i].TaxAmount = new UBL21.TaxAmountType();
                            break;

                        case "BASE_IMPONIBLE":
                        case "PORCENTAJE_BASE_IMPONIBLE":
                        case "SUBTOTAL":
                        case "SUBTOTAL_MONEDA":
                        case "SUBTOTAL_TIPO_AFECTACION":
                        case "SUBTOTAL_SISTEMA_CALCULO":
                        case "SUBTOTAL_ID_TRIBUTO":
                        case "SUBTOTAL_DESCRIPCION_TRIBUTO":
                        case "SUBTOTAL_CODIGO_TRIBUTO":
                        case "TASA_IGV_IIM":
                            // The subtotal is always a one-element array, so every later write
                            // targets TaxSubtotal[0].
                            if (taxTotal[i].TaxSubtotal == null)
                                taxTotal[i].TaxSubtotal = new List<UBL21.TaxSubtotalType>() { new UBL21.TaxSubtotalType() }.ToArray();
                            
                            
                            switch (campo.Campo)
                            {
                                case "BASE_IMPONIBLE":
                                    if (taxTotal[i].TaxSubtotal[0].TaxableAmount == null)
                                        taxTotal[i].TaxSubtotal[0].TaxableAmount = new UBL21.TaxableAmountType();
                                    break;

                                case "PORCENTAJE_BASE_IMPONIBLE":
                                    if (taxTotal[i].TaxSubtotal[0].Percent == null)
                                        taxTotal[i].TaxSubtotal[0].Percent = new UBL21.PercentType();
                                    break;

                                case "SUBTOTAL":
                                case "SUBTOTAL_MONEDA":
                                    if (taxTotal[i].TaxSubtotal[0].TaxAmount == null)
                                        taxTotal[i].TaxSubtotal[0].TaxAmount = new UBL21.TaxAmountType();
                                    break;

                                case "SUBTOTAL_TIPO_AFECTACION":
                                case "SUBTOTAL_SISTEMA_CALCULO":
                                case "SUBTOTAL_ID_TRIBUTO":
                                case "SUBTOTAL_DESCRIPCION_TRIBUTO":
                                case "SUBTOTAL_CODIGO_TRIBUTO":
                                    if (taxTotal[i].TaxSubtotal[0].TaxCategory == null)
                                        taxTotal[i].TaxSubtotal[0].TaxCategory = new UBL21.TaxCategoryType();
                                    
                                    switch(campo.Campo)
                                    {
                                        case "SUBTOTAL_ID_TRIBUTO":
                                        case "SUBTOTAL_DESCRIPCION_TRIBUTO":
                                        case "SUBTOTAL_CODIGO_TRIBUTO":
                                            if (taxTotal[i].TaxSubtotal[0].TaxCategory.TaxScheme == null)
                                                taxTotal[i].TaxSubtotal[0].TaxCategory.TaxScheme = new UBL21.TaxSchemeType();
                                            break;
                                    }
                                    break;
                            }

                            break;
                    }

                    // Writes the value into the nodes that the first switch guaranteed to exist.
                    switch (campo.Campo)
                    {
                        case "MONTO":
                            taxTotal[i].TaxAmount.Value = item.ToDecimal();
                            taxTotal[i].TaxAmount.currencyID = this.TipoMoneda;

                            break;

                        case "BASE_IMPONIBLE":
                            // An empty base removes the TaxableAmount node created above, so that
                            // record carries no taxable amount.
                            if (string.IsNullOrEmpty(item))
                            {
                                taxTotal[i].TaxSubtotal[0].TaxableAmount = null;
                                break;
                            }

                            taxTotal[i].TaxSubtotal[0].TaxableAmount.Value = item.ToDecimal();
                            taxTotal[i].TaxSubtotal[0].TaxableAmount.currencyID = this.TipoMoneda;

                            break;

                        case "PORCENTAJE_BASE_IMPONIBLE":
                            if (string.IsNullOrEmpty(item))
                            {
                                taxTotal[i].TaxSubtotal[0].Percent = null;
                                break;
                            }

                            taxTotal[i].TaxSubtotal[0].Percent.Value = item.ToDecimal();

                            break;

                        case "TASA_IGV_IIM":
                            if (string.IsNullOrEmpty(item))
                            {
                                // An empty rate drops the whole TaxCategory, including any
                                // exemption code or tax scheme that SUBTOTAL_* fields set earlier
                                // for this record, so field order decides what survives.
                                taxTotal[i].TaxSubtotal[0].TaxCategory = null;
                                break;
                            }

                            // A category created here carries only Percent; a category that
                            // earlier SUBTOTAL_* fields created is reused and given a Percent if it lacks one.
                            if (taxTotal[i].TaxSubtotal[0].TaxCategory == null)
                            {
                                taxTotal[i].TaxSubtotal[0].TaxCategory = new UBL21.TaxCategoryType()
                                {
                                    Percent = new UBL21.PercentType()
                                };
                            }
                            
                            // The category may have come from SUBTOTAL_* fields without a Percent,
                            // so one is created before writing.
                            if (taxTotal[i].TaxSubtotal[0].TaxCategory.Percent == null)
                                taxTotal[i].TaxSubtotal[0].TaxCategory.Percent = new UBL21.PercentType();
                            taxTotal[i].TaxSubtotal[0].TaxCategory.Percent.Value = item.ToDecimal();

                            break;

                        case "MONEDA":
                            // This field's value is not read; the currency always comes from
                            // TipoMoneda, and TaxableAmount is updated only if BASE_IMPONIBLE
                            // already created it for this record.
                            taxTotal[i].TaxAmount.currencyID = this.TipoMoneda;
                            if (taxTotal[i].TaxSubtotal != null)
                            {
                                if (taxTotal[i].TaxSubtotal[0].TaxableAmount != null)
                                {
                                    taxTotal[i].TaxSubtotal[0].TaxableAmount.currencyID = this.TipoMoneda;
                                }
                            }
                            break;

                        case "SUBTOTAL":
                            taxTotal[i].TaxSubtotal[0].TaxAmount.Value = item.ToDecimal();
                            taxTotal[i].TaxSubtotal[0].TaxAmount.currencyID = this.TipoMoneda;

                            break;

                        case "SUBTOTAL_MONEDA":
                            taxTotal[i].TaxSubtotal[0].TaxAmount.currencyID = this.TipoMoneda;

                            break;

                        case "SUBTOTAL_TIPO_AFECTACION":
                            // The exemption code is tagged with the fixed SUNAT catalog 07 list
                            // attributes.
                            taxTotal[i].TaxSubtotal[0].TaxCategory.TaxExemptionReasonCode = new UBL21.TaxExemptionReasonCodeType();
                            taxTotal[i].TaxSubtotal[0].TaxCategory.TaxExemptionReasonCode.Value = item;
                            taxTotal[i].TaxSubtotal[0].TaxCategory.TaxExemptionReasonCode.listAgencyName = "PE:SUNAT";
                            taxTotal[i].TaxSubtotal[0].TaxCategory.TaxExemptionReasonCode.listName = "Afectacion del IGV";
                            taxTotal[i].TaxSubtotal[0].TaxCategory.TaxExemptionReasonCode.listURI = "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo07";

                            break;

                        case "SUBTOTAL_SISTEMA_CALCULO":

                            // A blank calculation system leaves TierRange absent instead of
                            // writing an empty element.
                            if (!string.IsNullOrWhiteSpace(item))
                            {
                                taxTotal[i].TaxSubtotal[0].TaxCategory.TierRange = new UBL21.TierRangeType();
                                taxTotal[i].TaxSubtotal[0].TaxCategory.TierRange.Value = item;
                            }

                            break;

                        case "SUBTOTAL_ID_TRIBUTO":
                            // The tax scheme ID is tagged with the fixed SUNAT catalog 05
                            // attributes.
                            taxTotal[i].TaxSubtotal[0].TaxCategory.TaxScheme.ID = new UBL21.IDType();
                            taxTotal[i].TaxSubtotal[0].TaxCategory.TaxScheme.ID.Value = item;
                            taxTotal[i].TaxSubtotal[0].TaxCategory.TaxScheme.ID.schemeName = "Codigo de tributos";
                            taxTotal[i].TaxSubtotal[0].TaxCategory.TaxScheme.ID.schemeAgencyName = "PE:SUNAT";
                            taxTotal[i].TaxSubtotal[0].TaxCategory.TaxScheme.ID.schemeURI = "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo05";

                            break;

                        case "SUBTOTAL_DESCRIPCION_TRIBUTO":
                            taxTotal[i].TaxSubtotal[0].TaxCategory.TaxScheme.Name = new UBL21.NameType1();
                            taxTotal[i].TaxSubtotal[0].TaxCategory.TaxScheme.Name.Value = item;

                            break;

                        case "SUBTOTAL_CODIGO_TRIBUTO":
                            taxTotal[i].TaxSubtotal[0].TaxCategory.TaxScheme.TaxTypeCode = new UBL21.TaxTypeCodeType();
                            taxTotal[i].TaxSubtotal[0].TaxCategory.TaxScheme.TaxTypeCode.Value = item;

                            break;
                    }
                }
            }

            return taxTotal;
        }

        /// <summary>
        /// Builds one AllowanceCharge per record of the section, counted without explicit records.
        /// It also gathers up to one PaymentTerms per record from the IMPORTE_* fields, appends
        /// them in record order to the caller's paymentTerms list and replaces invoice.PaymentTerms
        /// with that whole list. Records that have no payment-term field get no term, so the terms
        /// can be fewer than the charges.
        /// </summary>
        protected List<UBL21.AllowanceChargeType> FillSubRegistrosItemsDescuentos(Constantes.SECCIONES_SUNAT seccion, 
                                                          ref UBL21.InvoiceType invoice, 
                                                          List<UBL21.PaymentTermsType> paymentTerms)
        {
            UBL21.PaymentTermsType paymentTerm = new UBL21.PaymentTermsType();
            List<UBL21.AllowanceChargeType> allowanceCharges = new List<UBL21.AllowanceChargeType>();
            // Keyed by record index, so payment-term fields met in separate field passes merge
            // into the same term for each record.
            Dictionary<int, UBL21.PaymentTermsType> pairsPaymentTermsAmount = new Dictionary<int, UBL21.PaymentTermsType>();
            FiltrarListas(seccion.ToString(), out this.mapeosSeccion, out this.camposSUNATSeccion);
            var cantidad_registros = GetCantidadRegistros(this.mapeosSeccion, this.camposSUNATSeccion);
            if (cantidad_registros == 0)
                return allowanceCharges;

            for (int i = 0; i < cantidad_registros; i++)
                allowanceCharges.Add(new UBL21.AllowanceChargeType());

            foreach (var campo in this.camposSUNATSeccion)
            {
                var errors = new CampoSUNATErrores();
                var values = GetValoresCampoSUNAT(cantidad_registros, mapeosSeccion, campo, ref errors, false);

                if (values.Count == 0)
                    continue;

                if (errors.Count != 0)
                {
                    this.Errores.AddRange(errors);
                    continue;
                }

                for (int i = 0; i < cantidad_registros; i++)
                {
                    // j picks the value: the record's own value, or values[0] for all records when
                    // fewer values than records arrive.
                    int j = i;
                    if (values.Count < cantidad_registros)
                        j = 0;

                    switch (campo.Campo)
                    {
                        case "INDICADOR":
                            allowanceCharges[i].ChargeIndicator = new UBL21.ChargeIndicatorType();
                            // bool.Parse accepts only "true" or "false" in any letter case,
                            // ignoring surrounding whitespace; any other text throws a
                            // FormatException, which this method does not catch.
                            allowanceCharges[i].ChargeIndicator.Value = bool.Parse(values[j]);
                            break;
                        case "CODIGO_MOTIVO_CYD":
                            allowanceCharges[i].AllowanceChargeReasonCode = new UBL21.AllowanceChargeReasonCodeType1();
                            allowanceCharges[i].AllowanceChargeReasonCode.Value = values[j];
                            allowanceCharges[i].AllowanceChargeReasonCode.listAgencyName = "PE:SUNAT";
                            allowanceCharges[i].AllowanceChargeReasonCode.listName = "Cargo/descuento";
                            allowanceCharges[i].AllowanceChargeReasonCode.listURI = "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo53";
                            break;
                        case "FACTOR_CARGO_CYD":
                            allowanceCharges[i].MultiplierFactorNumeric = new UBL21.MultiplierFactorNumericType();
                            allowanceCharges[i].MultiplierFactorNumeric.Value = values[j].ToDecimal();
                            break;
                        // An empty amount leaves Amount null, and the MONEDA case below then does
                        // nothing for that record.
                        case "MONTO":
                            if (!string.IsNullOrEmpty(values[j]))
                            {
                                allowanceCharges[i].Amount = new UBL21.AmountType1();
                                allowanceCharges[i].Amount.Value = values[j].ToDecimal();
                                allowanceCharges[i].Amount.currencyID = this.TipoMoneda;
                            }
                            break;

                        case "MONEDA":
                            if (allowanceCharges[i].Amount != null)
                                allowanceCharges[i].Amount.currencyID = this.TipoMoneda;
                            break;
                        // The node is created once and reused, so a currency set on it earlier is
                        // kept.
                        case "MONTO_BASE_CYD":
                            if (!string.IsNullOrEmpty(values[j]))
                            {
                                if (allowanceCharges[i].BaseAmount == null)
                                    allowanceCharges[i].BaseAmount = new UBL21.BaseAmountType();
                                allowanceCharges[i].BaseAmount.Value = values[j].ToDecimal();
                            }
                            break;
                        // Relies on MONTO_BASE_CYD having created BaseAmount for this record
                        // earlier in the field order.
                        case "BASE_CANTIDAD_CYD":
                            allowanceCharges[i].BaseAmount.currencyID = this.TipoMoneda;
                            break;
                        // A non-empty total sets the ID of the term already stored for this
                        // record, creating the term only when none exists yet.
                        case "IMPORTE_TOTAL_CYD":
                            if (!string.IsNullOrEmpty(values[j]))
                            {
                                paymentTerm = pairsPaymentTermsAmount.ContainsKey(i) ? pairsPaymentTermsAmount[i] : new UBL21.PaymentTermsType();
                                paymentTerm.ID = new UBL21.IDType();
                                paymentTerm.ID.Value = values[j];
                                pairsPaymentTermsAmount[i] = paymentTerm;
                                
                            }
                            break;

                        // Replaces any Amount already on the term, so a currency that
                        // IMPORTE_TOTAL_TIPO_MONEDA_CYD set earlier for this record is dropped;
                        // the currency field has to come after this one.
                        case "IMPORTE_CYD":
                            if (!string.IsNullOrEmpty(values[j]))
                            {
                                if (!pairsPaymentTermsAmount.ContainsKey(i))
                                {
                                    pairsPaymentTermsAmount[i] = new UBL21.PaymentTermsType();
                                }
                                pairsPaymentTermsAmount[i].Amount = new UBL21.AmountType1()
                                {
                                    Value = values[j].ToDecimal()
                                };
                            }
                            break;
                        // Unlike the other amounts, this currency is converted from the field's
                        // own value by GetMonedaCurrencyCode rather than taken from TipoMoneda.
                        case "IMPORTE_TOTAL_TIPO_MONEDA_CYD":
                            if (!string.IsNullOrEmpty(values[j]))
                            {
                                if (!pairsPaymentTermsAmount.ContainsKey(i))
                                {
                                    pairsPaymentTermsAmount[i] = new UBL21.PaymentTermsType();
                                    pairsPaymentTermsAmount[i].Amount = new UBL21.AmountType1();
                                }
                                pairsPaymentTermsAmount[i].Amount.currencyID = GetMonedaCurrencyCode(values[j]);
                            }
                            break;
                    }
                }
            }

            // Sorts the gathered terms by record index, so keys met as 2 then 0 yield record 0's
            // term before record 2's.
            var dictionaryOrdered = from key in pairsPaymentTermsAmount
                                          orderby key.Key
                                          select key;
            var pairsPaymentTermsAmountOrderedByKey = dictionaryOrdered.ToDictionary(x => x.Key, value => value.Value);
            
            paymentTerms.AddRange(pairsPaymentTermsAmountOrderedByKey.Values.ToList());
            // The caller's list now holds its earlier terms plus the new ones, and the invoice
            // gets a copy of that whole list as an array.
            invoice.PaymentTerms = paymentTerms.ToArray();

            return allowanceCharges;
        }

        /// <summary>
        /// Builds a single TaxSubtotal for the whole section, or returns null when the section has
        /// no records. Because every record writes into the same object, later records overwrite
        /// earlier ones: with 2 records and MONTO_TRIBUTO_LINEA values ["1.00","2.00"], TaxAmount
        /// ends at 2.00.
        /// </summary>
        protected UBL21.TaxSubtotalType FillRegistroImpuestosBOLSA(Constantes.SECCIONES_SUNAT seccion,
                                                   Common.Entities.Parser.ERPRecords erpSubrecords)
        {
            UBL21.TaxSubtotalType registroImpuestos = null;

            FiltrarListas(seccion.ToString(), out this.mapeosSeccion, out this.camposSUNATSeccion);
            var cantidad_registros = GetCantidadRegistros(this.mapeosSeccion, this.camposSUNATSeccion, erpSubrecords);

            if (cantidad_registros == 0)
                return registroImpuestos;

            registroImpuestos = new UBL21.TaxSubtotalType();

            foreach (var campo in this.camposSUNATSeccion)
            {
                var errors = new CampoSUNATErrores();
                var values = GetValoresCampoSUNAT(cantidad_registros, mapeosSeccion, campo, erpSubrecords, ref errors, false);

                if (values.Count == 0)
                    continue;

                if (errors.Count != 0)
                {
                    this.Errores.AddRange(errors);
                    continue;
                }

                for (int i = 0; i < cantidad_registros; i++)
                {
                    int j = i;
                    if (values.Count < cantidad_registros)
                        j = 0;

                    switch (campo.Campo)
                    {
                        case "MONTO_TRIBUTO_LINEA":
                            if (registroImpuestos.TaxAmount == null)
                                registroImpuestos.TaxAmount = new UBL21.TaxAmountType();
                            registroImpuestos.TaxAmount.Value = values[j].ToDecimal();
                            registroImpuestos.TaxAmount.currencyID = this.TipoMoneda;
                            break;

                        case "CANTIDAD_BOLSAS_PLASTICAS":
                            // An empty quantity leaves BaseUnitMeasure as it was, either absent or
                            // holding the previous record's count.
                            if (!string.IsNullOrEmpty(values[j]))
                            {
                                if (registroImpuestos.BaseUnitMeasure == null)
                                    registroImpuestos.BaseUnitMeasure = new UBL21.BaseUnitMeasureType();
                                registroImpuestos.BaseUnitMeasure.Value = values[j].ToDecimal();
                                // The unit is always NIU, whatever the source record says.
                                registroImpuestos.BaseUnitMeasure.unitCode = UBL21.UnitCodeContentType.NIU;
                            }

                            break;

                        case "MONTO_UNITARIO":
                            if (registroImpuestos.TaxCategory == null)
                                registroImpuestos.TaxCategory = new UBL21.TaxCategoryType();

                            // A new PerUnitAmount is created on each pass, so the last record's
                            // unit amount is the one kept.
                            registroImpuestos.TaxCategory.PerUnitAmount = new UBL21.PerUnitAmountType();
                            registroImpuestos.TaxCategory.PerUnitAmount.Value = values[j].ToDecimal();
                            registroImpuestos.TaxCategory.PerUnitAmount.currencyID = this.TipoMoneda;

                            break;

                        case "IDENTIFICACION_CATEGORIA_TRIBUTO":
                            if (registroImpuestos.TaxCategory == null)
                                registroImpuestos.TaxCategory = new UBL21.TaxCategoryType();

                            // TaxScheme is created only here, and the name and type-code cases
                            // below write into it without creating it, so they depend on this
                            // field coming first in the field order.
                            registroImpuestos.TaxCategory.TaxScheme = new UBL21.TaxSchemeType();
                            registroImpuestos.TaxCategory.TaxScheme.ID = new UBL21.IDType();
                            registroImpuestos.TaxCategory.TaxScheme.ID.Value = values[j];
                            registroImpuestos.TaxCategory.TaxScheme.ID.schemeName = "Codigo de tributos";
                            registroImpuestos.TaxCategory.TaxScheme.ID.schemeAgencyName = "PE:SUNAT";
                            registroImpuestos.TaxCategory.TaxScheme.ID.schemeURI = "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo05";

                            break;

                        case "NOMBRE_TRIBUTO_BPI":
                            if (registroImpuestos.TaxCategory == null)
                                registroImpuestos.TaxCategory = new UBL21.TaxCategoryType();

                            registroImpuestos.TaxCategory.TaxScheme.Name = new UBL21.NameType1();
                            registroImpuestos.TaxCategory.TaxScheme.Name.Value = values[j];

                            break;

                        case "CODIGO_TIPO_TRIBUTO":
                            if (registroImpuestos.TaxCategory == null)
                                registroImpuestos.TaxCategory = new UBL21.TaxCategoryType();
                            registroImpuestos.TaxCategory.TaxScheme.TaxTypeCode = new UBL21.TaxTypeCodeType();
                            registroImpuestos.TaxCategory.TaxScheme.TaxTypeCode.Value = values[j];

                            break;
                    }
                }
            }

            // Null here means the section had no records; otherwise the subtotal holds whatever
            // the last record wrote.
            return registroImpuestos;
        }
    }
}
