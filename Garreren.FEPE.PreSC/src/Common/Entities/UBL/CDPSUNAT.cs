/*
 * Builds the pieces of SUNAT electronic payment documents as UBL 2.0 objects from ERP records,
 * using a schema of SUNAT fields and ERP-to-SUNAT mappings. Each section-based fill method first
 * calls FiltrarListas, which narrows the schema fields and mappings to one section and stores them
 * in the shared camposSUNATSeccion and mapeosSeccion fields. GetCantidadRegistros then sets how
 * many entries to build, and GetValoresCampoSUNAT supplies each field's values, with a single
 * value reused for every record. Validation problems are collected in Errores and generation goes
 * on, while the per-field fill methods also write hash, CDP summary and totals state as side
 * effects. Many cases read nodes that earlier fields created, so the order of fields in the schema
 * matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

using Common.Entities.Esquema;
using Common.Entities.Mapeo;
using Common.Entities.Parser;

using Common.Support;

using UBL20;

namespace Common.Entities.UBL
{
    /// <summary>
    /// Superclase con los elementos básicos que poseen todos los CDP de SUNAT.
    /// </summary>
    public class CDPSUNAT
    {
        #region Propiedades

        /// <summary>
        /// Schema of SUNAT fields. FiltrarListas filters it by Seccion and drops entries whose
        /// Valor is "?".
        /// </summary>
        public Common.Entities.Esquema.CamposSUNAT Campos { get; set; }
        /// <summary>
        /// ERP data that holds the records. Field values are read from here when a field's Valor is
        /// "*", "#" or starts with "=(T:".
        /// </summary>
        public ERPFile FileData { get; set; }
        /// <summary>
        /// Mappings from ERP fields to SUNAT fields. FiltrarListas filters them by
        /// OutField.Prefijo.
        /// </summary>
        public Mapeos Mapeos { get; set; }
        /// <summary>
        /// Validation errors from every section are added here; generation continues after an
        /// error, so callers must check this after building.
        /// </summary>
        public CampoSUNATErrores Errores { get; set; }
        /// <summary>
        /// Values for the document hash, written as a side effect of the fill methods (issuer RUC,
        /// receiver document, date, series, IGV, total).
        /// </summary>
        public HashSUNAT Hash { get; set; }
        /// <summary>
        /// Summary of the document, written as a side effect by the per-field fill methods. It
        /// holds the issuer RUC, the receiver document type, number and name, the series and number
        /// split from CDP_NUMERO, the issue date and hour, the cancellation flag and reason, and
        /// the payable total. It is kept apart from the UBL tree, and the fill methods write both
        /// at the same time.
        /// </summary>
        public CDPBase CDP { get; set; }
        /// <summary>
        /// Per-category totals fed by FillRegistroImpuestos (IGV, ISC and other taxes),
        /// FillRegistroAdditionalMonetaryTotal (concept codes 1000 to 1004) and FillMonetaryTotal
        /// (other charges). Each write replaces the previous value, so when two entries map to the
        /// same category, the one processed last wins.
        /// </summary>
        public CDPTotales CDPTotales { get; set; }
        /// <summary>
        /// Currency set by CODIGO_MONEDA in FillDatosComunes; FillRegistroAdditionalMonetaryTotal
        /// reads it for TOTAL_ACUMULADO_SIN_IMPUESTOS, so the common data must be filled first.
        /// </summary>
        public CurrencyCodeContentType TipoMoneda { get; set; }
        /// <summary>
        /// Becomes true only when HORA_EMISION has a non-empty value; it is never reset to false
        /// here.
        /// </summary>
        public bool issuerHourValid = false;

        #endregion

        #region Atributos

        /// <summary>
        /// Shared working state: every Fill method overwrites it through FiltrarListas, and
        /// GetValorCampoSUNAT reads it, so a filter must always run just before the fields of a
        /// section are read.
        /// </summary>
        protected IEnumerable<CampoSUNAT> camposSUNATSeccion;

        /// <summary>
        /// Overwritten together with camposSUNATSeccion; GetValorCampoSUNAT and its variants read
        /// this field instead of taking a parameter.
        /// </summary>
        protected IEnumerable<Mapeo.Mapeo> mapeosSeccion;

        /// <summary>
        /// Holds a single '/' in the char-array form that String.Split takes, for splitting UBL
        /// paths written as slash-separated steps.
        /// </summary>
        protected char[] UBL_PATH_SEPARATOR = new char[] { '/' };

        /// <summary>
        /// {0} is the amount and {1} the concept code.
        /// </summary>
        private const string InvalidConceptsErrorMessage = "Monto {0} del concepto codigo {1} no cumple con el formato n(12,2) definido para códigos diferentes a \"2003 - Detracciones\"";

        #endregion

        #region Constructor
        /// <summary>
        /// Errors, hash, CDP data and totals start empty so the fill methods can write into them
        /// without null checks.
        /// </summary>
        public CDPSUNAT()
        {
            this.Errores = new CampoSUNATErrores();
            this.Hash = new HashSUNAT();
            this.CDP = new CDPBase();
            this.CDPTotales = new CDPTotales();
            // Holds the first enum member until CODIGO_MONEDA is filled.
            this.TipoMoneda = default(CurrencyCodeContentType);
        }
        #endregion

        #region Métodos protegidos

        #region Estructura UBL

        /// <summary>
        /// Genera los objetos UBL correspondientes a los Nodos Principales.
        /// </summary>
        /// <param name="AccountingSupplierParty">Nodo de Emisor.</param>
        /// <param name="AccountingCustomerParty">Nodo de Receptor.</param>
        protected void GenerarObjetosUBLMainNodes(out SupplierPartyType AccountingSupplierParty, out CustomerPartyType AccountingCustomerParty)
        {
            // Both parties are out parameters, so each call hands back fresh objects and nothing
            // from an earlier document survives. Every array gets exactly one element, and each
            // leaf object whose Value a fill method sets is created here. That is why
            // FillDatosEmisor and FillDatosReceptor can assign index 0 directly without null
            // checks.
            AccountingSupplierParty = new SupplierPartyType();
            AccountingSupplierParty.Party = new PartyType();
            AccountingSupplierParty.Party.PartyLegalEntity = new PartyLegalEntityType[1];
            AccountingSupplierParty.Party.PartyLegalEntity[0] = new PartyLegalEntityType();
            AccountingSupplierParty.Party.PartyLegalEntity[0].RegistrationName = new RegistrationNameType();
            // RegistrationAddress is created here even though the address cases of FillDatosEmisor
            // also rebuild it with ??. Those guards only matter for a party that was not built by
            // this method.
            AccountingSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress = new AddressType();
            AccountingSupplierParty.Party.PartyName = new PartyNameType[1];
            AccountingSupplierParty.Party.PartyName[0] = new PartyNameType();
            // EMISOR_NOMBRE_COMERCIAL assigns PartyName[0].Name.Value with no check, so this leaf
            // has to exist before the trade name is filled.
            AccountingSupplierParty.Party.PartyName[0].Name = new NameType1();
            // The RUC goes here (EMISOR_RUC) and the issuer type goes into AdditionalAccountID[0]
            // (EMISOR_TIPO).
            AccountingSupplierParty.CustomerAssignedAccountID = new CustomerAssignedAccountIDType();
            AccountingSupplierParty.AdditionalAccountID = new AdditionalAccountIDType[1];
            AccountingSupplierParty.AdditionalAccountID[0] = new AdditionalAccountIDType();
            // RECEPTOR_DOCUMENTO, RECEPTOR_TIPO_DOCUMENTO and CODIGO_USUARIO_ZOFRATACNA_VALOR
            // assign Value (and schemeID) on these two objects directly, so both must exist.
            // PhysicalLocation and PostalAddress are left null; the address cases create them on
            // demand, so they stay absent when no address field is filled.
            AccountingCustomerParty = new CustomerPartyType();
            AccountingCustomerParty.CustomerAssignedAccountID = new CustomerAssignedAccountIDType();
            AccountingCustomerParty.AdditionalAccountID = new AdditionalAccountIDType[1];
            AccountingCustomerParty.AdditionalAccountID[0] = new AdditionalAccountIDType();
            AccountingCustomerParty.Party = new PartyType();
            AccountingCustomerParty.Party.PartyLegalEntity = new PartyLegalEntityType[1];
            AccountingCustomerParty.Party.PartyLegalEntity[0] = new PartyLegalEntityType();
            // RECEPTOR_EMAILS writes Contact.ElectronicMail with no null check, so Contact must
            // exist.
            AccountingCustomerParty.Party.Contact = new ContactType();
            // RECEPTOR_RAZON_SOCIAL writes RegistrationName.Value with no null check, which
            // depends on this leaf.
            AccountingCustomerParty.Party.PartyLegalEntity[0].RegistrationName = new RegistrationNameType();
        }
        /// <summary>
        /// RES 000274-2020
        /// Genera los objetos UBL correspondientes a los Nodos Principales.
        /// </summary>
        /// <param name="agentParty">Nodo de Emisor.</param>
        /// <param name="receiverParty">Nodo de Receptor.</param>
        protected void GenerarObjetosUBLCPEMainNodes(out PartyType agentParty, out PartyType receiverParty)
        {
            // The returned party is only a wrapper: all data goes into its AgentParty, and both
            // RES274 fill methods navigate through that property. PartyIdentification is not
            // created on either party here. The caller must therefore supply
            // PartyIdentification[0].ID before DOCUMENTO_IDENTIFICACION or TIPO_IDENTIFICACION are
            // filled.
            agentParty = new PartyType();
            agentParty.AgentParty = new PartyType();

            agentParty.AgentParty.PartyLegalEntity = new PartyLegalEntityType[1];
            agentParty.AgentParty.PartyLegalEntity[0] = new PartyLegalEntityType();
            agentParty.AgentParty.PartyLegalEntity[0].RegistrationName = new RegistrationNameType();

            // The trade name leaf is prepared for the issuer only. On the receiver side,
            // FillDatosReceptorRES274 creates PartyName when a non-empty trade name arrives.
            agentParty.AgentParty.PartyName = new PartyNameType[1];
            agentParty.AgentParty.PartyName[0] = new PartyNameType();
            agentParty.AgentParty.PartyName[0].Name = new NameType1();

            // For the issuer, PostalAddress is created up front because the address cases of
            // FillDatosEmisorRES274 assign into it with no null check. The receiver variant
            // instead creates PostalAddress on its first non-empty address value.
            agentParty.AgentParty.PostalAddress = new AddressType();
            agentParty.AgentParty.PostalAddress.ID = new IDType();
            // CODIGO_POSTAL in FillDatosEmisorRES274 writes Country.IdentificationCode with no
            // null check, which depends on this object.
            agentParty.AgentParty.PostalAddress.Country = new CountryType();

            // For the receiver, only the legal name and Contact are prepared. PartyName and
            // PostalAddress are left for FillDatosReceptorRES274 to add, so an empty trade name or
            // address leaves those nodes out.
            receiverParty = new PartyType();
            receiverParty.AgentParty = new PartyType();

            receiverParty.AgentParty.PartyLegalEntity = new PartyLegalEntityType[1];
            receiverParty.AgentParty.PartyLegalEntity[0] = new PartyLegalEntityType();
            receiverParty.AgentParty.Contact = new ContactType();
            receiverParty.AgentParty.PartyLegalEntity[0].RegistrationName = new RegistrationNameType();
        }

        /// <summary>
        /// Obtiene y retorna los datos del nodo Signature.
        /// </summary>
        /// <param name="RUC">RUC del firmante.</param>
        /// <param name="RazonSocial">Razón social del firmante.</param>
        protected SignatureType1[] GetSignature(string RUC, string RazonSocial)
        {
            // Builds one signature entry that declares the signer (RUC and business name) and
            // where the signature sits. The ID and the external reference URI both come from the
            // same constant; the URI is "#" followed by that ID, a same-document fragment
            // reference. Changing one of them without the other breaks that reference.
            SignatureType1 newSignature = new SignatureType1();

            newSignature.ID = new IDType();
            newSignature.ID.Value = Constantes.UBL_SIGNATURE_ID;
            newSignature.SignatoryParty = new PartyType();
            PartyIdentificationType newPartyIdentification = new PartyIdentificationType();
            newPartyIdentification.ID = new IDType();
            newPartyIdentification.ID.Value = RUC;
            // Identification and name are each wrapped in a one-element array, because these UBL
            // types model repeatable party elements as arrays.
            newSignature.SignatoryParty.PartyIdentification = new PartyIdentificationType[] { newPartyIdentification };
            PartyNameType newPartyName = new PartyNameType();
            newPartyName.Name = new NameType1();
            newPartyName.Name.Value = RazonSocial;
            newSignature.SignatoryParty.PartyName = new PartyNameType[] { newPartyName };

            // The attachment carries only the external reference; the signature value itself is
            // not produced by this method.
            newSignature.DigitalSignatureAttachment = new AttachmentType();
            newSignature.DigitalSignatureAttachment.ExternalReference = new ExternalReferenceType();
            newSignature.DigitalSignatureAttachment.ExternalReference.URI = new URIType();
            newSignature.DigitalSignatureAttachment.ExternalReference.URI.Value = "#" + Constantes.UBL_SIGNATURE_ID;

            // Returned as a one-element array so it can be assigned directly to a property typed
            // as an array of signatures.
            return new SignatureType1[] { newSignature };
        }

        #endregion

        #region Métodos de relleno de datos en el UBL

        /// <summary>
        /// Genera el xml subarbol para registros de SUNAT que corresponden a una lista.
        /// </summary>
        /// <param name="seccion">Sección del esquema de campos SUNAT que se recorrerá para generar el subárbol.</param>
        /// <param name="registros">Registros del ERP a usar en la generación.</param>
        protected List<TaxTotalType> FillSubRegistrosItemsImpuestos(Constantes.SECCIONES_SUNAT seccion, ERPRecords registros)
        {
            // Works on the sub-record set passed in, not on FileData.Registros, so each call
            // yields the TaxTotal entries for that set only. The result has one entry per record,
            // or is empty when no field of the section reports records.
            List<TaxTotalType> listaGenerada = new List<TaxTotalType>();

            // Sets the shared section lists that the rest of this method enumerates.
            this.FiltrarListas(seccion.ToString(), out this.mapeosSeccion, out this.camposSUNATSeccion);
            // The record count is the largest count found among the section's fields, so one field
            // with many values sets the size of the list.
            int cantidadRegistros = this.GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion, registros);

            // An empty list means the section is left out of the document.
            if (cantidadRegistros == 0)
                return listaGenerada;

            // All entries are created before any field is read, so the field loop can address them
            // by index. An entry that no field writes into stays in the result as an empty
            // TaxTotal.
            for (int i = 0; i < cantidadRegistros; i++)
                listaGenerada.Add(new TaxTotalType());

            // Fields are handled one at a time in schema order, and each field writes its value
            // into every entry before the next field starts. Later fields can therefore rely on
            // nodes that earlier fields created.
            foreach (CampoSUNAT campoSUNAT in this.camposSUNATSeccion)
            {
                // Each field gets a new error collection, so one invalid field does not block the
                // others; only this field's errors decide whether it is written.
                CampoSUNATErrores erroresCampo = new CampoSUNATErrores();
                List<string> valoresCampoSUNAT = this.GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, campoSUNAT, registros, ref erroresCampo);

                // No values: the field is skipped. Any validation error: the whole field is
                // skipped for all records and only the errors are kept.
                if (valoresCampoSUNAT.Count == 0) { }
                else if (erroresCampo.Count != 0)
                { this.Errores.AddRange(erroresCampo); }
                else
                {
                    for (int i = 0; i < cantidadRegistros; i++)
                    {
                        // Broadcast rule: with fewer values than records, index 0 is used for
                        // every record.
                        string valor = valoresCampoSUNAT[valoresCampoSUNAT.Count < cantidadRegistros ? 0 : i];

                        // First pass only creates the containers the field needs, so the
                        // assignment switch below can cast without null checks. Only one
                        // TaxSubtotal ([0]) is ever created per TaxTotal.
                        switch (campoSUNAT.Campo)
                        {
                            case "MONTO":
                            case "MONEDA": if (listaGenerada[i].TaxAmount == null) listaGenerada[i].TaxAmount = new TaxAmountType();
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
                                // Wrapping one new subtotal in a List and calling ToArray yields a
                                // one-element array. The null check means every later SUBTOTAL
                                // field reuses the same subtotal.
                                if (listaGenerada[i].TaxSubtotal == null) listaGenerada[i].TaxSubtotal = new List<TaxSubtotalType>() { new TaxSubtotalType() }.ToArray();
                                switch (campoSUNAT.Campo)
                                {
                                    case "BASE_IMPONIBLE": if (listaGenerada[i].TaxSubtotal[0].TaxableAmount == null) listaGenerada[i].TaxSubtotal[0].TaxableAmount = new TaxableAmountType();
                                        break;
                                    case "PORCENTAJE_BASE_IMPONIBLE": if (listaGenerada[i].TaxSubtotal[0].Percent == null) listaGenerada[i].TaxSubtotal[0].Percent = new PercentType();
                                        break;
                                    case "SUBTOTAL":
                                    case "SUBTOTAL_MONEDA": if (listaGenerada[i].TaxSubtotal[0].TaxAmount == null) listaGenerada[i].TaxSubtotal[0].TaxAmount = new TaxAmountType();
                                        break;
                                    case "SUBTOTAL_TIPO_AFECTACION":
                                    case "SUBTOTAL_SISTEMA_CALCULO":
                                    case "SUBTOTAL_ID_TRIBUTO":
                                    case "SUBTOTAL_DESCRIPCION_TRIBUTO":
                                    // TaxCategory is shared by the exemption reason, tier range
                                    // and tax scheme fields, and is created by whichever of them
                                    // comes first.
                                    case "SUBTOTAL_CODIGO_TRIBUTO": if (listaGenerada[i].TaxSubtotal[0].TaxCategory == null) listaGenerada[i].TaxSubtotal[0].TaxCategory = new TaxCategoryType();
                                        switch (campoSUNAT.Campo)
                                        {
                                            case "SUBTOTAL_ID_TRIBUTO":
                                            case "SUBTOTAL_DESCRIPCION_TRIBUTO":
                                            case "SUBTOTAL_CODIGO_TRIBUTO": if (listaGenerada[i].TaxSubtotal[0].TaxCategory.TaxScheme == null) listaGenerada[i].TaxSubtotal[0].TaxCategory.TaxScheme = new TaxSchemeType();
                                                break;
                                        }
                                        break;
                                }
                                break;
                        }

                        // Second pass: every node the current field touches was created by the
                        // switch above, so each case only assigns.
                        switch (campoSUNAT.Campo)
                        {
                            // Rounded to 2 decimals.
                            case "MONTO": listaGenerada[i].TaxAmount.Value = UtilsStrings.ToDecimal(valor, 2); break;
                            case "BASE_IMPONIBLE":
                                // An empty base removes TaxableAmount, so no empty element is
                                // serialized.
                                if (string.IsNullOrEmpty(valor))
                                {
                                    listaGenerada[i].TaxSubtotal[0].TaxableAmount = null;
                                }
                                else
                                {
                                    listaGenerada[i].TaxSubtotal[0].TaxableAmount.Value = UtilsStrings.ToDecimal(valor, 2);
                                }
                                break;
                            case "PORCENTAJE_BASE_IMPONIBLE":
                                if (string.IsNullOrEmpty(valor))
                                {
                                    listaGenerada[i].TaxSubtotal[0].Percent = null;
                                }
                                else
                                {
                                    listaGenerada[i].TaxSubtotal[0].Percent.Value = UtilsStrings.ToDecimal(valor, 2);
                                }
                                break;
                            // The subtotal's TaxableAmount gets the currency only if it already
                            // exists, so BASE_IMPONIBLE must come before MONEDA in the schema;
                            // otherwise the base is left without a currency.
                            case "MONEDA":
                                // GetMonedaCurrencyCode returns PEN for any text the currency enum
                                // cannot parse, so an unknown code here ends up as PEN instead of
                                // throwing.
                                listaGenerada[i].TaxAmount.currencyID = CDPSUNAT.GetMonedaCurrencyCode(valor);
                                if (listaGenerada[i].TaxSubtotal != null)
                                {
                                    if (listaGenerada[i].TaxSubtotal[0].TaxableAmount != null)
                                    {
                                        listaGenerada[i].TaxSubtotal[0].TaxableAmount.currencyID = CDPSUNAT.GetMonedaCurrencyCode(valor);
                                    }
                                }
                                break;
                            case "SUBTOTAL": listaGenerada[i].TaxSubtotal[0].TaxAmount.Value = UtilsStrings.ToDecimal(valor, 2); break;
                            case "SUBTOTAL_MONEDA": listaGenerada[i].TaxSubtotal[0].TaxAmount.currencyID = CDPSUNAT.GetMonedaCurrencyCode(valor); break;
                            case "SUBTOTAL_TIPO_AFECTACION":
                                // Unlike the calculation system below, the exemption reason code
                                // is created even for an empty value, which leaves the node
                                // holding empty text.
                                listaGenerada[i].TaxSubtotal[0].TaxCategory.TaxExemptionReasonCode = new TaxExemptionReasonCodeType();
                                listaGenerada[i].TaxSubtotal[0].TaxCategory.TaxExemptionReasonCode.Value = valor;
                                break;
                            case "SUBTOTAL_SISTEMA_CALCULO":
                                // An empty calculation system leaves TierRange unset instead of
                                // emitting an empty value.
                                if (!string.IsNullOrWhiteSpace(valor))
                                {
                                    listaGenerada[i].TaxSubtotal[0].TaxCategory.TierRange = new TierRangeType();
                                    listaGenerada[i].TaxSubtotal[0].TaxCategory.TierRange.Value = valor;
                                }
                                break;
                            case "SUBTOTAL_ID_TRIBUTO":
                                // The ID, name and type code cases each replace their child of the
                                // shared TaxScheme for every record. The TaxScheme itself was
                                // created once by the first pass.
                                listaGenerada[i].TaxSubtotal[0].TaxCategory.TaxScheme.ID = new IDType();
                                listaGenerada[i].TaxSubtotal[0].TaxCategory.TaxScheme.ID.Value = valor;
                                break;
                            case "SUBTOTAL_DESCRIPCION_TRIBUTO":
                                listaGenerada[i].TaxSubtotal[0].TaxCategory.TaxScheme.Name = new NameType1();
                                listaGenerada[i].TaxSubtotal[0].TaxCategory.TaxScheme.Name.Value = valor;
                                break;
                            case "SUBTOTAL_CODIGO_TRIBUTO":
                                listaGenerada[i].TaxSubtotal[0].TaxCategory.TaxScheme.TaxTypeCode = new TaxTypeCodeType();
                                listaGenerada[i].TaxSubtotal[0].TaxCategory.TaxScheme.TaxTypeCode.Value = valor;
                                break;
                        }
                    }
                }
            }

            return listaGenerada;
        }

        /// <summary>
        /// Genera el xml subarbol para registros de SUNAT que corresponden a una lista.
        /// </summary>
        /// <param name="seccion">Sección del esquema de campos SUNAT que se recorrerá para generar el subárbol.</param>
        /// <param name="registros">Registros del ERP a usar en la generación.</param>
        protected List<AllowanceChargeType> FillSubRegistrosItemsDescuentos(Constantes.SECCIONES_SUNAT seccion, ERPRecords registros)
        {
            // Same pattern as the tax variant, but for allowances and charges: one
            // AllowanceChargeType per record of registros. The containers are created inside each
            // case instead of in a separate first pass.
            List<AllowanceChargeType> listaGenerada = new List<AllowanceChargeType>();

            this.FiltrarListas(seccion.ToString(), out this.mapeosSeccion, out this.camposSUNATSeccion);
            int cantidadRegistros = this.GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion, registros);

            if (cantidadRegistros == 0) return listaGenerada;

            // Entries are created up front so the loop can index them. An entry no field writes
            // into stays as an empty AllowanceCharge.
            for (int i = 0; i < cantidadRegistros; i++) listaGenerada.Add(new AllowanceChargeType());

            foreach (CampoSUNAT campoSUNAT in this.camposSUNATSeccion)
            {
                CampoSUNATErrores erroresCampo = new CampoSUNATErrores();
                List<string> valoresCampoSUNAT = this.GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, campoSUNAT, registros, ref erroresCampo);

                if (valoresCampoSUNAT.Count == 0) { }
                else if (erroresCampo.Count != 0)
                { this.Errores.AddRange(erroresCampo); }
                else
                {
                    for (int i = 0; i < cantidadRegistros; i++)
                    {
                        string valor = valoresCampoSUNAT[valoresCampoSUNAT.Count < cantidadRegistros ? 0 : i];

                        switch (campoSUNAT.Campo)
                        {
                            case "MONTO":
                                // MONTO and MONEDA each create Amount when it is missing, so
                                // either can come first in the schema without losing data.
                                if (listaGenerada[i].Amount == null) listaGenerada[i].Amount = new AmountType1();
                                listaGenerada[i].Amount.Value = UtilsStrings.ToDecimal(valor, 2);
                                break;
                            case "MONEDA":
                                if (listaGenerada[i].Amount == null) listaGenerada[i].Amount = new AmountType1();
                                // Unknown currency text falls back to PEN through
                                // GetMonedaCurrencyCode.
                                listaGenerada[i].Amount.currencyID = CDPSUNAT.GetMonedaCurrencyCode(valor);
                                break;
                            // Boolean.Parse takes only "True" or "False" (case is ignored). Other
                            // text such as "1" throws and stops the whole build.
                            case "INDICADOR":
                                listaGenerada[i].ChargeIndicator = new ChargeIndicatorType();
                                listaGenerada[i].ChargeIndicator.Value = Boolean.Parse(valor);
                                break;
                        }
                    }
                }
            }

            return listaGenerada;
        }

        /// <summary>
        /// Genera el xml subarbol para registros de SUNAT que corresponden a una lista.
        /// </summary>
        /// <param name="seccion">Sección del esquema de campos SUNAT que se recorrerá para generar el subárbol.</param>
        protected IEnumerable<TaxTotalType> FillRegistroImpuestos(Constantes.SECCIONES_SUNAT seccion)
        {
            // Document-level taxes: records are counted and read from FileData.Registros. Besides
            // building the TaxTotal list, it sets Hash.IGV and the IGV, ISC and other-tax totals
            // in CDPTotales when a subtotal's scheme matches one of the known tax constant
            // triples.
            List<TaxTotalType> listaGenerada = new List<TaxTotalType>();

            this.FiltrarListas(seccion.ToString(), out this.mapeosSeccion, out this.camposSUNATSeccion);
            // Counted over FileData.Registros (document level), not over a sub-record set.
            int cantidadRegistros = this.GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);

            if (cantidadRegistros == 0)
                return listaGenerada;

            // One TaxTotal per record is created before the fields are processed, so the loop can
            // index by record.
            for (int i = 0; i < cantidadRegistros; i++)
                listaGenerada.Add(new TaxTotalType());

            foreach (CampoSUNAT campoSUNAT in this.camposSUNATSeccion)
            {
                CampoSUNATErrores erroresCampo = new CampoSUNATErrores();
                // This overload reads against FileData.Registros, matching the count taken above.
                List<string> valoresCampoSUNAT = this.GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, campoSUNAT, ref erroresCampo);

                if (valoresCampoSUNAT.Count == 0) { }
                else if (erroresCampo.Count != 0)
                {
                    this.Errores.AddRange(erroresCampo);
                }
                else
                {
                    for (int i = 0; i < cantidadRegistros; i++)
                    {
                        // r picks which value record i uses: with fewer values than records, every
                        // record takes values[0]. For example, 2 values for 3 records give
                        // values[0] to all three, not values[0], values[1], values[0]. With at
                        // least as many values as records, record i takes values[i] and any extra
                        // values are ignored.
                        int r = (i);
                        if (valoresCampoSUNAT.Count < cantidadRegistros) r = 0;

                        // Stays null for fields that do not start with SUBTOTAL; only the SUBTOTAL
                        // cases of the switch below dereference it.
                        TaxSubtotalType subtotalRegistro = null;
                        // Only SUBTOTAL* fields create the single TaxSubtotal[0] that they write
                        // into.
                        if (campoSUNAT.Campo.StartsWith("SUBTOTAL"))
                        {
                            // A zero-length array is replaced as well, so a subtotal always exists
                            // at index 0 before a SUBTOTAL field writes into it.
                            if (listaGenerada[i].TaxSubtotal == null || listaGenerada[i].TaxSubtotal.Length == 0)
                            {
                                listaGenerada[i].TaxSubtotal = new TaxSubtotalType[1];
                                listaGenerada[i].TaxSubtotal[0] = new TaxSubtotalType();
                            }
                            subtotalRegistro = listaGenerada[i].TaxSubtotal[0];
                        }

                        switch (campoSUNAT.Campo)
                        {
                            case "TOTAL":
                                // TOTAL and MONEDA each create TaxAmount when it is missing, so
                                // their relative order does not matter.
                                if (listaGenerada[i].TaxAmount == null) listaGenerada[i].TaxAmount = new TaxAmountType();
                                listaGenerada[i].TaxAmount.Value = UtilsStrings.ToDecimal(valoresCampoSUNAT[r], 2);
                                break;
                            case "MONEDA":
                                if (listaGenerada[i].TaxAmount == null) listaGenerada[i].TaxAmount = new TaxAmountType();
                                // Enum.Parse throws on text the currency enum does not name, and
                                // that stops the whole build. GetMonedaCurrencyCode, used
                                // elsewhere, returns PEN in that case instead.
                                listaGenerada[i].TaxAmount.currencyID = (CurrencyCodeContentType)Enum.Parse(typeof(CurrencyCodeContentType), valoresCampoSUNAT[r]);
                                break;
                            case "SUBTOTAL":
                                if (subtotalRegistro.TaxAmount == null) subtotalRegistro.TaxAmount = new TaxAmountType();
                                subtotalRegistro.TaxAmount.Value = UtilsStrings.ToDecimal(valoresCampoSUNAT[r], 2);
                                break;
                            case "SUBTOTAL_MONEDA":
                                if (subtotalRegistro.TaxAmount == null) subtotalRegistro.TaxAmount = new TaxAmountType();
                                // Uses the same strict parse as MONEDA: an unknown subtotal
                                // currency throws as well.
                                subtotalRegistro.TaxAmount.currencyID = (CurrencyCodeContentType)Enum.Parse(typeof(CurrencyCodeContentType), valoresCampoSUNAT[r]);
                                break;
                            case "SUBTOTAL_ID":
                            case "SUBTOTAL_NOMBRE":
                            case "SUBTOTAL_CODIGO":
                                // TaxCategory and TaxScheme are created once per subtotal and
                                // shared by the ID, name and code fields, in whatever order they
                                // arrive.
                                if (subtotalRegistro.TaxCategory == null) subtotalRegistro.TaxCategory = new TaxCategoryType();
                                if (subtotalRegistro.TaxCategory.TaxScheme == null) subtotalRegistro.TaxCategory.TaxScheme = new TaxSchemeType();
                                switch (campoSUNAT.Campo)
                                {
                                    case "SUBTOTAL_ID":
                                        subtotalRegistro.TaxCategory.TaxScheme.ID = new IDType();
                                        subtotalRegistro.TaxCategory.TaxScheme.ID.Value = valoresCampoSUNAT[r];
                                        break;
                                    case "SUBTOTAL_NOMBRE":
                                        subtotalRegistro.TaxCategory.TaxScheme.Name = new NameType1();
                                        subtotalRegistro.TaxCategory.TaxScheme.Name.Value = valoresCampoSUNAT[r];
                                        break;
                                    // Classification reads TaxScheme.ID and Name and the TaxTotal
                                    // amount. SUBTOTAL_ID, SUBTOTAL_NOMBRE and TOTAL must
                                    // therefore come before SUBTOTAL_CODIGO in the schema, or this
                                    // throws or records a zero total.
                                    case "SUBTOTAL_CODIGO":
                                        subtotalRegistro.TaxCategory.TaxScheme.TaxTypeCode = new TaxTypeCodeType();
                                        subtotalRegistro.TaxCategory.TaxScheme.TaxTypeCode.Value = valoresCampoSUNAT[r];
                                        // Classification needs all three parts to match: the
                                        // trimmed ID exactly, and the trimmed, upper-cased name
                                        // and type code. A subtotal that matches none of the three
                                        // triples is still written to the XML but feeds no total.
                                        if (subtotalRegistro.TaxCategory.TaxScheme.ID.Value.Trim() == Constantes.IMPUESTOS_SUNAT_ID_IGV && subtotalRegistro.TaxCategory.TaxScheme.Name.Value.Trim().ToUpper() == Constantes.IMPUESTOS_SUNAT_NAME_IGV && subtotalRegistro.TaxCategory.TaxScheme.TaxTypeCode.Value.Trim().ToUpper() == Constantes.IMPUESTOS_SUNAT_TAX_TYPE_CODE_IGV)
                                        {
                                            // The hash takes the amount with two decimals and a
                                            // dot separator whatever the machine culture; for
                                            // example, 180.5 becomes "180.50".
                                            Hash.IGV = listaGenerada[i].TaxAmount.Value.ToString("F02", new System.Globalization.CultureInfo("en-us"));
                                            // Only IGV reaches the hash; ISC and other taxes go
                                            // only into CDPTotales.
                                            CDPTotales.TotalIGV = listaGenerada[i].TaxAmount.Value;
                                        }
                                        else if (subtotalRegistro.TaxCategory.TaxScheme.ID.Value.Trim() == Constantes.IMPUESTOS_SUNAT_ID_ISC && subtotalRegistro.TaxCategory.TaxScheme.Name.Value.Trim().ToUpper() == Constantes.IMPUESTOS_SUNAT_NAME_ISC && subtotalRegistro.TaxCategory.TaxScheme.TaxTypeCode.Value.Trim().ToUpper() == Constantes.IMPUESTOS_SUNAT_TAX_TYPE_CODE_ISC)
                                        {
                                            CDPTotales.TotalISC = listaGenerada[i].TaxAmount.Value;
                                        }
                                        else if (subtotalRegistro.TaxCategory.TaxScheme.ID.Value.Trim() == Constantes.IMPUESTOS_SUNAT_ID_OTH && subtotalRegistro.TaxCategory.TaxScheme.Name.Value.Trim().ToUpper() == Constantes.IMPUESTOS_SUNAT_NAME_OTH && subtotalRegistro.TaxCategory.TaxScheme.TaxTypeCode.Value.Trim().ToUpper() == Constantes.IMPUESTOS_SUNAT_TAX_TYPE_CODE_OTH)
                                        {
                                            CDPTotales.TotalOtrosTributos = listaGenerada[i].TaxAmount.Value;
                                        }
                                        break;
                                }
                                break;
                        }
                    }
                }
            }

            return listaGenerada;
        }

        #endregion

        #region Métodos de obtención de datos del ERP

        /// <summary>
        /// Filtra las listas de mapeos y campos SUNAT según la sección.
        /// </summary>
        /// <param name="seccionEsquema">Sección del esquema de campos SUNAT.</param>
        /// <param name="mapeosSeccion">Lista filtrada de mapeos.</param>
        /// <param name="camposSUNATSeccion">Lista filtrada de campos SUNAT.</param>
        protected void FiltrarListas(string seccionEsquema, out IEnumerable<Mapeo.Mapeo> mapeosSeccion, out IEnumerable<CampoSUNAT> camposSUNATSeccion)
        {
            // The try/catch only rethrows. The queries are deferred, so they are evaluated again
            // each time the lists are enumerated.
            try
            {
                // A mapping belongs to the section when its OutField.Prefijo equals the section
                // name exactly, using an ordinal, case-sensitive string comparison.
                mapeosSeccion = (from h in Mapeos
                                 where
                                 h.OutField.Prefijo == seccionEsquema
                                 select h).AsEnumerable<Mapeo.Mapeo>();

                // Fields are kept when their Seccion equals the section name and their Valor is
                // not "?". Where keeps the order of Campos, and that order is the order in which
                // every fill method processes the fields.
                camposSUNATSeccion = (from h in Campos
                                      where
                                      h.Seccion == seccionEsquema && h.Valor != "?" 
                                      select h).AsEnumerable<CampoSUNAT>();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Obtiene los valores de un campo SUNAT dado. Si el campo posee valores múltiples (ej: items, impuestos, etc), segun el valor de cantRegistros.
        /// </summary>
        /// <param name="cantRegistros">Cantidad de registros respectivos a la sección actual.</param>
        /// <param name="mapeosSeccion">Lista filtrada de mapeos.</param>
        /// <param name="campoSUNAT">Sección del esquema de campos SUNAT.</param>
        /// <param name="ERPrecords">Registros del ERP para usar en la captura.</param>
        /// <param name="erroresCampo">Errores de validación del campo.</param>
        /// <returns>Lista de todos los valores solicitados.</returns>
        protected List<string> GetValoresCampoSUNAT(int cantRegistros, IEnumerable<Mapeo.Mapeo> mapeosSeccion, CampoSUNAT campoSUNAT, ERPRecords ERPrecords, ref CampoSUNATErrores erroresCampo)
        {
            // The source of a field's values depends on its Valor. "*", "#" or a value starting
            // with "=(T:" mean the values are read from the ERP records through the section
            // mappings. Anything else is a literal, repeated once per record.
            List<string> listaCampos = new List<string>();

            if (campoSUNAT.Valor == "*" || campoSUNAT.Valor == "#" || campoSUNAT.Valor.StartsWith("=(T:"))
            {
                // Example: a literal Valor "X" with cantRegistros 3 yields ["X","X","X"]. With
                // cantRegistros 0 it yields an empty list, which every caller reads as "skip this
                // field". ERP-sourced lists may hold fewer entries than records, and callers then
                // reuse index 0.
                listaCampos = campoSUNAT.GetValorMultipleERP(mapeosSeccion, ERPrecords, this.FileData);
                // The values are validated as a whole; the caller decides what to do with any
                // errors.
                erroresCampo.Add(campoSUNAT.AreValids(listaCampos, false));
            }
            else
            {
                // Literal values are never validated; only ERP-sourced values pass through
                // AreValids.
                listaCampos = new List<string>();
                for (int i = 0; i < cantRegistros; i++)
                    listaCampos.Add(campoSUNAT.Valor);
            }

            return listaCampos;
        }

        /// <summary>
        /// Obtiene la cantidad de registros aplicables a la sección correspondiente.
        /// </summary>
        /// <param name="mapeosSeccion">Lista filtrada de mapeos.</param>
        /// <param name="camposSUNATSeccion">Lista filtrada de campos SUNAT.</param>
        /// <returns>La cantidad de registros aplicables a la sección.</returns>
        protected int GetCantidadRegistros(IEnumerable<Mapeo.Mapeo> mapeosSeccion, IEnumerable<CampoSUNAT> camposSUNATSeccion)
        {
            // Document-level overload: it counts against FileData.Registros, for sections that are
            // not nested under a sub-record set.
            return this.GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion, this.FileData.Registros);
        }

        /// <summary>
        /// Obtiene la cantidad de registros aplicables a la sección correspondiente.
        /// </summary>
        /// <param name="mapeosSeccion">Lista filtrada de mapeos.</param>
        /// <param name="camposSUNATSeccion">Lista filtrada de campos SUNAT.</param>
        /// <param name="registros">Registros del ERP.</param>
        /// <returns>La cantidad de registros aplicables a la sección.</returns>
        protected int GetCantidadRegistros(IEnumerable<Mapeo.Mapeo> mapeosSeccion, IEnumerable<CampoSUNAT> camposSUNATSeccion, ERPRecords registros)
        {
            // The section count is the largest per-field count, not the sum. For example, three
            // fields reporting 1, 3 and 2 records give 3. A section whose fields all report 0, or
            // that has no fields, gives 0, and callers then return an empty result.
            int cantidadRegistros = 0;
            foreach (CampoSUNAT campoSUNAT in camposSUNATSeccion)
            {
                int cantRegistrosCampoActual = campoSUNAT.GetCantidadRegistrosERP(mapeosSeccion, registros);
                if (cantRegistrosCampoActual > cantidadRegistros)
                    cantidadRegistros = cantRegistrosCampoActual;
            }

            return cantidadRegistros;
        }

        /// <summary>
        /// Obtiene el valor de un campo SUNAT dado.
        /// </summary>
        /// <param name="campoSUNAT">Sección del esquema de campos SUNAT.</param>
        /// <param name="erroresCampo">Errores de validación del campo.</param>
        /// <returns>El valor requerido del campo.</returns>
        protected string GetValorCampoSUNAT(CampoSUNAT campoSUNAT, ref CampoSUNATErrores erroresCampo)
        {
            // Reads a single value and is used by the validation methods. It reads the shared
            // mapeosSeccion, so FiltrarListas must have run for the same section just before. ERP
            // values are trimmed and checked with IsValid; literal values are returned as they
            // are, without validation.
            string valor = string.Empty;
            if (campoSUNAT.Valor == "*" || campoSUNAT.Valor == "#" || campoSUNAT.Valor.StartsWith("=(T:"))
            {
                valor = campoSUNAT.GetValorERP(mapeosSeccion, this.FileData).Trim();
                erroresCampo.Add(campoSUNAT.IsValid(valor));
            }
            else
            {
                valor = campoSUNAT.Valor;
            }

            return valor;
        }

        /// <summary>
        /// Obtiene el valor de un campo SUNAT dado. Considerando el tema del indice que se esta utilizando.
        /// Con esto se evita los valores que son string.empty
        /// </summary>
        protected string GetValorCampoSUNATPorIndice(CampoSUNAT campoSUNAT, ref CampoSUNATErrores erroresCampo, int cont)
        {
            // Works like GetValorCampoSUNAT but reads the ERP occurrence at index cont.
            // ValidarDatosDeEntradaPorComprobante moves that index forward for each
            // related-document section.
            string valor = string.Empty;
            if (campoSUNAT.Valor == "*" || campoSUNAT.Valor == "#" || campoSUNAT.Valor.StartsWith("=(T:"))
            {
                // For TIPO_CAMBIO, a NullReferenceException (value missing at that index) is
                // treated as an empty value and validated as empty. When the read succeeds for
                // that section, no validation is done here.
                if (campoSUNAT.Seccion == "TIPO_CAMBIO")
                {
                    try
                    {
                        valor = campoSUNAT.GetValorERPPorIndice(mapeosSeccion, this.FileData, cont).Trim();
                    }
                    catch (NullReferenceException)
                    {
                        valor = string.Empty;
                        erroresCampo.Add(campoSUNAT.IsValid(valor));
                    }
                }
                else
                {
                    // For any section other than TIPO_CAMBIO, the trimmed value is always
                    // validated, and a NullReferenceException from the read is not caught, so it
                    // reaches the caller.
                    valor = campoSUNAT.GetValorERPPorIndice(mapeosSeccion, this.FileData, cont).Trim();
                    erroresCampo.Add(campoSUNAT.IsValid(valor));
                }
            }
            else
            {
                valor = campoSUNAT.Valor;
            }
            return valor;
        }
        /// <summary>
        /// Obtiene el valor de un campo SUNAT dado. Considerando el tema del indice que se esta utilizando.
        /// Con esto se evita los valores que son string.empty
        /// </summary>
        protected string GetValorCampoSUNATTipoCambio(CampoSUNAT campoSUNAT, ref CampoSUNATErrores erroresCampo, int cont)
        {
            // Differs from GetValorCampoSUNATPorIndice only for TIPO_CAMBIO. Here a successful
            // read is validated too, so both paths record IsValid results.
            string valor = string.Empty;
            if (campoSUNAT.Valor == "*" || campoSUNAT.Valor == "#" || campoSUNAT.Valor.StartsWith("=(T:"))
            {
                if (campoSUNAT.Seccion == "TIPO_CAMBIO")
                {
                    try
                    {
                        valor = campoSUNAT.GetValorERPPorIndice(mapeosSeccion, this.FileData, cont);
                        // Trim runs as its own step after the read. In the TIPO_CAMBIO branch, a
                        // null result therefore raises a NullReferenceException that the catch
                        // below turns into an empty, validated value.
                        valor = valor.Trim();
                        erroresCampo.Add(campoSUNAT.IsValid(valor));
                    }
                    catch (NullReferenceException)
                    {
                        valor = string.Empty;
                        erroresCampo.Add(campoSUNAT.IsValid(valor));
                    }
                }
                else
                {
                    // Outside TIPO_CAMBIO no exception is caught: a failed or null read propagates
                    // out of this method.
                    valor = campoSUNAT.GetValorERPPorIndice(mapeosSeccion, this.FileData, cont);
                    valor = valor.Trim();
                    erroresCampo.Add(campoSUNAT.IsValid(valor));
                }
            }
            else
            {
                valor = campoSUNAT.Valor;
            }
            return valor;
        }

        /// <summary>
        /// Obtiene una lista de los valores del campo SUNAT dado. Si el campo posee valores múltiples (ej: items, impuestos, etc), segun el valor de cantRegistros.
        /// </summary>
        /// <param name="cantRegistros">Cantidad de registros respectivos a la sección actual.</param>
        /// <param name="mapeosSeccion">Lista filtrada de mapeos.</param>
        /// <param name="campoSUNAT">Sección del esquema de campos SUNAT.</param>
        /// <param name="erroresCampo">Errores de validación del campo.</param>
        /// <returns>Lista de todos los valores solicitados.</returns>
        protected List<string> GetValoresCampoSUNAT(int cantRegistros, IEnumerable<Mapeo.Mapeo> mapeosSeccion, CampoSUNAT campoSUNAT, ref CampoSUNATErrores erroresCampo)
        {
            // Convenience overload for document-level sections; it reads against
            // FileData.Registros.
            return this.GetValoresCampoSUNAT(cantRegistros, mapeosSeccion, campoSUNAT, this.FileData.Registros, ref erroresCampo);
        }

        #endregion

        #region Métodos de relleno de datos del UBL

        /// <summary>
        /// Genera y retorna el objeto Total TaxTotalType para la sección AdditionalMonetaryTotal del CDP.
        /// </summary>
        protected List<AdditionalMonetaryTotalType> FillRegistroAdditionalMonetaryTotal(Constantes.SECCIONES_SUNAT seccion, bool esERPComun = false)
        {
            // Returns one AdditionalMonetaryTotal per record, after dropping entries that carry no
            // amount at all. esERPComun switches on the n(12,2) length check for
            // OTROS_CONCEPTOS_TRIBUTARIOS. Concept codes 1000 to 1004 also copy their amount into
            // CDPTotales.
            List<AdditionalMonetaryTotalType> listaGenerada = new List<AdditionalMonetaryTotalType>();
            this.FiltrarListas(seccion.ToString(), out this.mapeosSeccion, out this.camposSUNATSeccion);
            int cantidadRegistros = this.GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);

            if (cantidadRegistros == 0)
                return listaGenerada;

            for (int i = 0; i < cantidadRegistros; i++)
                listaGenerada.Add(new AdditionalMonetaryTotalType());

            foreach (CampoSUNAT campoSUNAT in this.camposSUNATSeccion)
            {
                CampoSUNATErrores erroresCampo = new CampoSUNATErrores();
                List<string> valoresCampoSUNAT = this.GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, campoSUNAT, ref erroresCampo);

                // Discount fields force a single entry. Any entries already built are thrown away
                // when the list does not hold exactly one.
                if (campoSUNAT.Campo == "ID_TOTAL_DESCUENTOS" || campoSUNAT.Campo == "VALOR_TOTAL_DESCUENTOS")
                {
                    // The lowered count lasts for the rest of this call: every field processed
                    // after a discount field fills only entry 0, even when the section had more
                    // records.
                    cantidadRegistros = 1;
                    // Example: a section with 3 records builds 3 entries. When ID_TOTAL_DESCUENTOS
                    // is reached, they are replaced by one new entry, so values written by earlier
                    // fields are lost.
                    if (listaGenerada.Count != 1) { listaGenerada.Clear(); listaGenerada.Add(new AdditionalMonetaryTotalType()); }
                }

                if ((campoSUNAT.Campo == "ID_TOTAL_DESCUENTOS" ||
                    campoSUNAT.Campo == "VALOR_TOTAL_DESCUENTOS" ||
                    campoSUNAT.Campo == "CODIGO_FISE" ||
                    campoSUNAT.Campo == "VALOR_FISE") && valoresCampoSUNAT.Count > 0)
                {
                    // An empty first value for a discount or FISE field empties the list and stops
                    // processing all remaining fields of the section, so the section yields
                    // nothing.
                    if (string.IsNullOrEmpty(valoresCampoSUNAT.First()))
                    {
                        listaGenerada.Clear();
                        // break leaves the field loop entirely. The pruning below then runs on an
                        // empty list, and the method returns an empty list.
                        break;
                    }
                }

                if (valoresCampoSUNAT.Count == 0)
                {
                }
                else if (erroresCampo.Count != 0)
                {
                    this.Errores.AddRange(erroresCampo);
                }
                else
                {
                    // Errors skip the field; otherwise values are broadcast from index 0 when
                    // there are fewer values than records.
                    for (int i = 0; i < cantidadRegistros; i++)
                    {
                        int r = (i);
                        // Holds the parsed amount, used only by the MONTO positivity check.
                        decimal r2;
                        if (valoresCampoSUNAT.Count < cantidadRegistros)
                        {
                            r = 0;
                        }

                        switch (campoSUNAT.Campo)
                        {
                            // The four code fields all write the entry's ID, so whichever comes
                            // later in the schema replaces the earlier one.
                            case "CODIGO":
                            case "ID_TOTAL_DESCUENTOS":
                            case "VALOR_REFERENCIAL_CODIGO":
                            case "CODIGO_FISE":
                                listaGenerada[i].ID = new IDType();
                                listaGenerada[i].ID.Value = valoresCampoSUNAT[r];
                                break;
                            case "IMPORTE":
                            case "VALOR_TOTAL_DESCUENTOS":
                            case "VALOR_FISE":
                                if (listaGenerada[i].PayableAmount == null) listaGenerada[i].PayableAmount = new PayableAmountType();
                                // No decimal count is passed here, unlike the tax methods, which
                                // round to 2.
                                listaGenerada[i].PayableAmount.Value = UtilsStrings.ToDecimal(valoresCampoSUNAT[r]);
                                // CDPTotales can only be fed when ID was set first, so the code
                                // field must come before the amount field in the schema.
                                if (listaGenerada[i].ID != null)
                                {
                                    // The switch compares the exact ID text, so a code with
                                    // surrounding spaces such as " 1001" feeds no total.
                                    switch (listaGenerada[i].ID.Value)
                                    {
                                        case "1000": this.CDPTotales.TotalExp = listaGenerada[i].PayableAmount.Value; break;
                                        case "1001": this.CDPTotales.TotalGravado = listaGenerada[i].PayableAmount.Value; break;
                                        case "1002": this.CDPTotales.TotalInafecto = listaGenerada[i].PayableAmount.Value; break;
                                        case "1003": this.CDPTotales.TotalExonerado = listaGenerada[i].PayableAmount.Value; break;
                                        case "1004": this.CDPTotales.TotalGratuitas = listaGenerada[i].PayableAmount.Value; break;
                                    }
                                }
                                /* Validacion según el anexo V Catálogo 06 del 5.1
                                 1. En caso el código es 2003, “Detracciones”, no se validará el tamaño nmáximo de caracteres.
                                 2. Para los demás códigos, el importe debe cumpli el formato n(12,2)
                                 */
                                if (esERPComun && seccion == Constantes.SECCIONES_SUNAT.OTROS_CONCEPTOS_TRIBUTARIOS)
                                {
                                    // The limit is on the decimal's text length: "123456789012.34"
                                    // (15 characters) passes, and "1234567890123.45" (16
                                    // characters) gets an error. The length check is skipped for
                                    // code 2003.
                                    if (listaGenerada[i].ID.Value != "2003" && listaGenerada[i].PayableAmount.Value.ToString().Length > 15)
                                    {
                                        // Only an error is recorded, built from the amount and the
                                        // concept code; the amount stays in the entry and
                                        // generation continues.
                                        Errores.Add(campoSUNAT, String.Format(InvalidConceptsErrorMessage, listaGenerada[i].PayableAmount.Value, listaGenerada[i].ID.Value));
                                    }

                                }
                                break;
                            case "MONEDA":
                                // The currency is applied only to an amount that already exists,
                                // so IMPORTE must come before MONEDA. Concept 2001 always ends up
                                // in PEN, whatever currency was mapped.
                                if (listaGenerada[i].PayableAmount != null)
                                {
                                    // Enum.Parse runs before the 2001 override, so even for
                                    // concept 2001 an unknown currency text throws.
                                    listaGenerada[i].PayableAmount.currencyID = (CurrencyCodeContentType)Enum.Parse(typeof(CurrencyCodeContentType), valoresCampoSUNAT[r]);
                                    if (listaGenerada[i].ID != null && listaGenerada[i].ID.Value.Equals("2001")) {
                                        listaGenerada[i].PayableAmount.currencyID = CurrencyCodeContentType.PEN;
                                    }
                                }
                                break;
                            case "MONTO":
                                // Zero, negative or non-numeric amounts leave TotalAmount unset.
                                // If no other amount is present, the entry is then removed by the
                                // pruning at the end.
                                if (Decimal.TryParse(valoresCampoSUNAT[r], out r2) && r2 > 0)
                                {
                                    if (listaGenerada[i].TotalAmount == null) listaGenerada[i].TotalAmount = new AmountType1();
                                    listaGenerada[i].TotalAmount.Value = UtilsStrings.ToDecimal(valoresCampoSUNAT[r]);
                                }
                                break;
                            case "MONTO_MONEDA":
                                // MONTO_MONEDA depends on MONTO having created TotalAmount, which
                                // happens only for a positive amount. With a zero or invalid
                                // amount, the currency is dropped too.
                                if (listaGenerada[i].TotalAmount != null) listaGenerada[i].TotalAmount.currencyID = (CurrencyCodeContentType)Enum.Parse(typeof(CurrencyCodeContentType), valoresCampoSUNAT[r]);
                                break;
                            //VALOR REFERENCIAL
                            case "VALOR_REFERENCIAL_MONTO":
                                if (listaGenerada[i].ReferenceAmount == null) listaGenerada[i].ReferenceAmount = new AmountType1();
                                // The reference amount is converted without a decimal count, like
                                // IMPORTE.
                                listaGenerada[i].ReferenceAmount.Value = UtilsStrings.ToDecimal(valoresCampoSUNAT[r]);
                                break;
                            case "VALOR_REFERENCIAL_MONEDA":
                                // The same rule as MONTO_MONEDA applies: VALOR_REFERENCIAL_MONTO
                                // must come first, or the currency is dropped.
                                if (listaGenerada[i].ReferenceAmount != null) listaGenerada[i].ReferenceAmount.currencyID = (CurrencyCodeContentType)Enum.Parse(typeof(CurrencyCodeContentType), valoresCampoSUNAT[r]);
                                break;
                            case "PORCENTAJE_DETRACCION":
                                // A percent alone does not keep an entry: the pruning below keeps
                                // only entries with an amount.
                                if (listaGenerada[i].Percent == null) listaGenerada[i].Percent = new PercentType();
                                listaGenerada[i].Percent.Value = UtilsStrings.ToDecimal(valoresCampoSUNAT[r]);
                                break;
                            // MAPEOS DE PERCEPCION
                            case "CODIGO_REGIMEN_PERCEPCION":
                                if (listaGenerada[i].ID == null)
                                {
                                    listaGenerada[i].ID = new IDType();
                                }

                                // The regime code goes into the ID's schemeID; an ID object is
                                // created when the code field has not set one.
                                listaGenerada[i].ID.schemeID = valoresCampoSUNAT[r];
                                break;
                            // RES 0000 274-2020
                            case "TOTAL_ACUMULADO_SIN_IMPUESTOS":
                                if (!string.IsNullOrEmpty(valoresCampoSUNAT[r]))
                                {
                                    // ?? keeps a PayableAmount made earlier in the same entry, for
                                    // example by IMPORTE, and overwrites its value and currency.
                                    listaGenerada[i].PayableAmount = listaGenerada[i].PayableAmount ?? new PayableAmountType();
                                    listaGenerada[i].PayableAmount.Value = UtilsStrings.ToDecimal(valoresCampoSUNAT[r]);
                                    // Uses the currency from CODIGO_MONEDA, not a mapped currency
                                    // field.
                                    listaGenerada[i].PayableAmount.currencyID = TipoMoneda;
                                }
                                break;
                        }
                    }
                }
            }

            // Walks backwards so that removals do not shift entries not yet visited.
            for (int j = listaGenerada.Count - 1; j >= 0; j--)
                if (listaGenerada[j].TotalAmount == null
                    && listaGenerada[j].ReferenceAmount == null
                    && listaGenerada[j].PayableAmount == null)
                    listaGenerada.Remove(listaGenerada[j]);
            
            // Only entries with at least one of TotalAmount, ReferenceAmount or PayableAmount are
            // returned. For example, entries {ID 1001 with an amount} and {ID only} come back as a
            // single entry.
            return listaGenerada;
        }

        /// <summary>
        /// Genera y retorna los objetos correspondientes a las referencias de la factura.
        /// </summary>
        protected List<DocumentReferenceType> FillRegistroReferencias(Constantes.SECCIONES_SUNAT seccion)
        {
            // Builds one DocumentReference per record of FileData.Registros. NUMERO and TIPO
            // always create their nodes, even for an empty value, while an empty FECHA or
            // DESCRIPCION writes nothing.
            List<DocumentReferenceType> listaGenerada = new List<DocumentReferenceType>();
            this.FiltrarListas(seccion.ToString(), out this.mapeosSeccion, out this.camposSUNATSeccion);
            int cantidadRegistros = this.GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);

            if (cantidadRegistros == 0)
                return listaGenerada;

            for (int i = 0; i < cantidadRegistros; i++)
                listaGenerada.Add(new DocumentReferenceType());

            foreach (CampoSUNAT campoSUNAT in this.camposSUNATSeccion)
            {
                CampoSUNATErrores erroresCampo = new CampoSUNATErrores();
                List<string> valoresCampoSUNAT = new List<string>();
                // For DOCUMENTO_RELACIONADO, constant NUMERO, TIPO or FECHA values are requested
                // with a count of 0. They come back empty and are skipped, so only values read
                // from the ERP fill these fields.
                if (seccion == Constantes.SECCIONES_SUNAT.DOCUMENTO_RELACIONADO &&
                    (campoSUNAT.Campo == "NUMERO" || campoSUNAT.Campo == "TIPO" || campoSUNAT.Campo == "FECHA"))
                {
                    valoresCampoSUNAT = this.GetValoresCampoSUNAT(0, mapeosSeccion, campoSUNAT, ref erroresCampo);
                }
                else
                {
                    // All other fields use the normal count, so a literal value is copied to every
                    // reference.
                    valoresCampoSUNAT = this.GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, campoSUNAT, ref erroresCampo);
                }

                if (valoresCampoSUNAT.Count == 0)
                {
                }
                else if (erroresCampo.Count != 0)
                {
                    this.Errores.AddRange(erroresCampo);
                }
                else
                {
                    for (int i = 0; i < cantidadRegistros; i++)
                    {
                        int r = (i);
                        // Values are reused from index 0 when there are fewer values than
                        // references.
                        if (valoresCampoSUNAT.Count < cantidadRegistros) r = 0;

                        switch (campoSUNAT.Campo)
                        {
                            case "NUMERO":
                                listaGenerada[i].ID = new IDType();
                                listaGenerada[i].ID.Value = valoresCampoSUNAT[r];
                                break;
                            case "TIPO":
                                listaGenerada[i].DocumentTypeCode = new DocumentTypeCodeType();
                                listaGenerada[i].DocumentTypeCode.Value = valoresCampoSUNAT[r];
                                // GUIAS use SUNAT catalog 01 (document types); every other section
                                // uses catalog 12 (related documents).
                                if (seccion == Constantes.SECCIONES_SUNAT.GUIAS)
                                {
                                    listaGenerada[i].DocumentTypeCode.listAgencyName = "PE:SUNAT";
                                    listaGenerada[i].DocumentTypeCode.listName = "Tipo de Documento";
                                    listaGenerada[i].DocumentTypeCode.listURI = "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo01";
                                }
                                else
                                {
                                    listaGenerada[i].DocumentTypeCode.listAgencyName = "PE:SUNAT";
                                    listaGenerada[i].DocumentTypeCode.listName = "Documento Relacionado";
                                    listaGenerada[i].DocumentTypeCode.listURI = "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo12";
                                }
                                break;
                            case "FECHA":
                                // An empty or whitespace-only date is skipped, so IssueDate is
                                // left out instead of failing the parse.
                                var fecha = valoresCampoSUNAT[r];
                                if (!string.IsNullOrWhiteSpace(fecha))
                                {
                                    listaGenerada[i].IssueDate = new IssueDateType();
                                    // DateTime.Parse uses the current culture; text it cannot
                                    // parse throws.
                                    listaGenerada[i].IssueDate.Value = DateTime.Parse(fecha);
                                }
                                break;
                            case "DESCRIPCION":
                                // An empty description leaves DocumentType unset.
                                if (!string.IsNullOrWhiteSpace(valoresCampoSUNAT[r]))
                                {
                                    listaGenerada[i].DocumentType = new DocumentTypeType();
                                    listaGenerada[i].DocumentType.Value = valoresCampoSUNAT[r];
                                }
                                break;
                        }
                    }
                }
            }

            return listaGenerada;
        }

        /// <summary>
        /// Genera y retorna los objetos correspondientes a las características adicionales del CDP.
        /// </summary>
        protected List<AdditionalPropertyType> FillRegistroAdditionalProperty(Constantes.SECCIONES_SUNAT seccion)
        {
            List<UBLExtensionType> listaGenerada = new List<UBLExtensionType>();
            this.FiltrarListas(seccion.ToString(), out this.mapeosSeccion, out this.camposSUNATSeccion);
            int cantidadRegistros = this.GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);


            // One AdditionalProperty per record of FileData.Registros; these properties are what
            // the method returns.
            List<AdditionalPropertyType> caractAdicionales = new List<AdditionalPropertyType>();

            if (cantidadRegistros == 0)
                return caractAdicionales;

            for (int i = 0; i < cantidadRegistros; i++)
                caractAdicionales.Add(new AdditionalPropertyType());

            foreach (CampoSUNAT campoSUNAT in this.camposSUNATSeccion)
            {
                CampoSUNATErrores erroresCampo = new CampoSUNATErrores();
                List<string> valoresCampoSUNAT = this.GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, campoSUNAT, ref erroresCampo);

                if (valoresCampoSUNAT.Count == 0)
                {
                }
                else if (erroresCampo.Count != 0)
                {
                    this.Errores.AddRange(erroresCampo);
                }
                else
                {
                    for (int i = 0; i < cantidadRegistros; i++)
                    {
                        int r = (i);
                        if (valoresCampoSUNAT.Count < cantidadRegistros) r = 0;

                        switch (campoSUNAT.Campo)
                        {
                            // CODIGO, DESCRIPCION and NOMBRE write the ID, Value and Name of the
                            // same entry, so their order in the schema does not matter.
                            case "CODIGO":
                                caractAdicionales[i].ID = new IDType();
                                caractAdicionales[i].ID.Value = valoresCampoSUNAT[r];
                                break;
                            case "DESCRIPCION":
                                caractAdicionales[i].Value = new UBL20.ValueType();
                                caractAdicionales[i].Value.Value = valoresCampoSUNAT[r];
                                break;
                            case "NOMBRE":
                                caractAdicionales[i].Name = new NameType1();
                                caractAdicionales[i].Name.Value = valoresCampoSUNAT[r];
                                break;
                            // Writes the same Name element as NOMBRE; whichever of the two comes
                            // later in the schema wins.
                            case "DESCRIPCION_VIAJE":
                                caractAdicionales[i].Name = new NameType1();
                                caractAdicionales[i].Name.Value = valoresCampoSUNAT[r];
                                break;
                        }
                    }
                }
            }

            return caractAdicionales;
        }

        /// <summary>
        /// Genera un objeto XmlElement con la informacion al información adicional del CPS de SUNAT
        /// </summary>
        /// <param name="additionalInformation">UBL20.AdditionalInformationType1</param>
        /// <returns>Nodo correspondiente a la información adicional.</returns>
        protected XmlElement UBLCreateAdditionalInformation(AdditionalInformationType1 additionalInformation)
        {
            // The "sac" prefix is bound to the SUNAT aggregate components namespace before
            // serialization, so the output elements use that prefix. The root element is returned
            // and still belongs to the XmlDocument the serializer created.
            var namespaces = new XmlSerializerNamespaces();
            namespaces.Add("sac", Constantes.UBL_NS_SUNAT_AGGREGATE_COMPONENTS);
            var doc = Common.Support.ClassSerializer.SerializeWithNameSpace(additionalInformation, typeof(AdditionalInformationType1), namespaces);
            return doc.DocumentElement;
        }

        /// <summary>
        /// Genera un objeto XmlElement con la informacion del evento.
        /// </summary>
        /// <param name="sunatEmbededDespatchAdvice">UBL20.SUNATEmbededDespatchAdviceType</param>
        /// <returns>Nodo correspondiente al transporte.</returns>
        protected XmlElement UBLCreateSunatEmbededDespatchAdvice(SUNATEmbededDespatchAdviceType sunatEmbededDespatchAdvice)
        {
            // Same serialization as UBLCreateAdditionalInformation, but the prefix and namespace
            // are passed straight to the serializer overload instead of through an
            // XmlSerializerNamespaces object.
            var doc = Common.Support.ClassSerializer.SerializeWithNameSpace(sunatEmbededDespatchAdvice, typeof(SUNATEmbededDespatchAdviceType), "sac", Constantes.UBL_NS_SUNAT_AGGREGATE_COMPONENTS);
            return doc.DocumentElement;
        }

        /// <summary>
        /// Genera un objeto XmlElement con la informacion Transporte
        /// </summary>
        /// <param name="sunatShipmentStage">UBL20.SUNATShipmentStageType</param>
        /// <returns>Nodo correspondiente a la shipmentstage.</returns>
        protected XmlElement UBLCreateSunatShipmentStage(SUNATShipmentStageType sunatShipmentStage)
        {
            var doc = Common.Support.ClassSerializer.SerializeWithNameSpace(sunatShipmentStage, typeof(SUNATShipmentStageType), "sac", Constantes.UBL_NS_SUNAT_AGGREGATE_COMPONENTS);
            return doc.DocumentElement;
        }

        /// <summary>
        /// Genera un objeto XmlElement con la informacion al información adicional del CPS Garreren.
        /// </summary>
        /// <param name="addDocInfoGarreren">AdditionalDocumentInformation</param>
        /// <returns>Nodo correspondiente a la información adicional.</returns>
        protected XmlElement UBLCreateAdditionalInformationGarreren(AdditionalDocumentInformation addDocInfoGarreren)
        {
            // The custom extension uses its own "cts" prefix and namespace, separate from the
            // SUNAT "sac" one.
            var doc = Common.Support.ClassSerializer.SerializeWithNameSpace(addDocInfoGarreren, typeof(AdditionalDocumentInformation), "cts", Constantes.UBL_NS_GARREREN_AGGREGATE_COMPONENTS);
            return doc.DocumentElement;
        }

        /// <summary>
        /// Genera el objeto que corresponde a los datos del emisor.
        /// </summary>
        /// <param name="campoSUNAT">Campo SUNAT a asociar al objeto.</param>
        /// <param name="valor">Valor a asociar al objeto.</param>
        /// <param name="nodoEmisor">Objeto del subárbol del nodo a rellenar.</param>
        protected void FillDatosEmisor(string campoSUNAT, string valor, SupplierPartyType nodoEmisor)
        {
            // Called once per issuer field with a single value. Name, trade name, RUC and type
            // assign into nodes that must already exist, as GenerarObjetosUBLMainNodes builds
            // them. The address cases create missing nodes and ignore empty values.
            switch (campoSUNAT)
            {
                case "EMISOR_RAZON_SOCIAL": nodoEmisor.Party.PartyLegalEntity[0].RegistrationName.Value = valor; break;
                case "EMISOR_NOMBRE_COMERCIAL": nodoEmisor.Party.PartyName[0].Name.Value = valor; break;
                /* Direccion completa del emisor */
                case "EMISOR_CODIGO_UBIGEO":
                    if (!UtilsStrings.IsNullOrEmpty(valor))
                    {
                        // The ?? guards rebuild a missing legal entity or address, but the
                        // PartyLegalEntity array itself must already exist and have at least one
                        // slot.
                        nodoEmisor.Party.PartyLegalEntity[0] = nodoEmisor.Party.PartyLegalEntity[0] ?? new PartyLegalEntityType();
                        nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress = nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress ?? new AddressType();
                        nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress.ID = new IDType() { Value = valor };
                    }
                    break;
                case "EMISOR_DIRECCION_COMPLETA":
                    if (!UtilsStrings.IsNullOrEmpty(valor))
                    {
                        nodoEmisor.Party.PartyLegalEntity[0] = nodoEmisor.Party.PartyLegalEntity[0] ?? new PartyLegalEntityType();
                        nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress = nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress ?? new AddressType();
                        // Creates a single AddressLine only when none exists, then overwrites its
                        // Line.
                        nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress.AddressLine = nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress.AddressLine ?? new AddressLineType[] { new AddressLineType() };
                        nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress.AddressLine[0].Line = new LineType() { Value = valor };
                    }
                    break;
                case "EMISOR_URBANIZACION":
                    if (!UtilsStrings.IsNullOrEmpty(valor))
                    {
                        nodoEmisor.Party.PartyLegalEntity[0] = nodoEmisor.Party.PartyLegalEntity[0] ?? new PartyLegalEntityType();
                        nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress = nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress ?? new AddressType();
                        nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress.CitySubdivisionName = new CitySubdivisionNameType() { Value = valor };
                    }
                    break;
                case "EMISOR_PROVINCIA":
                    if (!UtilsStrings.IsNullOrEmpty(valor))
                    {
                        nodoEmisor.Party.PartyLegalEntity[0] = nodoEmisor.Party.PartyLegalEntity[0] ?? new PartyLegalEntityType();
                        nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress = nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress ?? new AddressType();
                        nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress.CityName = new CityNameType() { Value = valor };
                    }
                    break;
                case "EMISOR_DEPARTAMENTO":
                    if (!UtilsStrings.IsNullOrEmpty(valor))
                    {
                        nodoEmisor.Party.PartyLegalEntity[0] = nodoEmisor.Party.PartyLegalEntity[0] ?? new PartyLegalEntityType();
                        nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress = nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress ?? new AddressType();
                        nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress.CountrySubentity = new CountrySubentityType() { Value = valor };
                    }
                    break;
                case "EMISOR_DISTRITO":
                    if (!UtilsStrings.IsNullOrEmpty(valor))
                    {
                        nodoEmisor.Party.PartyLegalEntity[0] = nodoEmisor.Party.PartyLegalEntity[0] ?? new PartyLegalEntityType();
                        nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress = nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress ?? new AddressType();
                        nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress.District = new DistrictType() { Value = valor };
                    }
                    break;
                case "EMISOR_PAIS":
                    if (!UtilsStrings.IsNullOrEmpty(valor))
                    {
                        nodoEmisor.Party.PartyLegalEntity[0] = nodoEmisor.Party.PartyLegalEntity[0] ?? new PartyLegalEntityType();
                        nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress = nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress ?? new AddressType();
                        // Country is replaced as a whole and keeps only the identification code.
                        nodoEmisor.Party.PartyLegalEntity[0].RegistrationAddress.Country = new CountryType() { IdentificationCode = new IdentificationCodeType() { Value = valor } };
                    }
                    break;
                case "EMISOR_RUC":
                    // The RUC is stored in three places: the hash, the CDP summary and the XML.
                    // This case has no emptiness check, so an empty value is stored as well.
                    this.Hash.RUCEmisor = valor;
                    this.CDP.RUCemisor = valor;
                    nodoEmisor.CustomerAssignedAccountID.Value = valor;
                    break;
                case "EMISOR_TIPO":
                    // The issuer type goes into the single AdditionalAccountID slot created by the
                    // skeleton.
                    nodoEmisor.AdditionalAccountID[0].Value = valor;
                    break;
            }
        }

        /// <summary>
        /// Genera el objeto que corresponde a los datos del emisor para RES0000 274-2020-SUNAT/300000.
        /// </summary>
        /// <param name="campoSUNAT">Campo SUNAT a asociar al objeto.</param>
        /// <param name="valor">Valor a asociar al objeto.</param>
        /// <param name="nodoEmisor">Objeto del subárbol del nodo a rellenar.</param>
        protected void FillDatosEmisorRES274(string campoSUNAT, string valor, PartyType nodoEmisor)
        {
            // The try/catch only rethrows: an exception from a missing node reaches the caller
            // with its original stack trace.
            try
            {
                switch (campoSUNAT)
                {
                    case "NOMBRE":
                        // The name and trade name assume the AgentParty skeleton built by
                        // GenerarObjetosUBLCPEMainNodes.
                        nodoEmisor.AgentParty.PartyLegalEntity[0].RegistrationName.Value = valor;
                        break;
                    case "NOMBRE_COMERCIAL":
                        nodoEmisor.AgentParty.PartyName[0].Name.Value = valor;
                        break;
                    /* Direccion completa del emisor */
                    case "CODIGO_UBICACION":
                        if (!UtilsStrings.IsNullOrEmpty(valor))
                        {
                            nodoEmisor.AgentParty.PostalAddress.ID = new IDType() { Value = valor };
                        }
                        break;
                    case "DIRECCION":
                        if (!UtilsStrings.IsNullOrEmpty(valor))
                        {
                            nodoEmisor.AgentParty.PostalAddress.StreetName = new StreetNameType() { Value = valor };
                        }
                        break;
                    case "URBANIZACION":
                        if (!UtilsStrings.IsNullOrEmpty(valor))
                        {
                            nodoEmisor.AgentParty.PostalAddress.CitySubdivisionName = new CitySubdivisionNameType() { Value = valor };
                        }
                        break;
                    case "PROVINCIA":
                        if (!UtilsStrings.IsNullOrEmpty(valor))
                        {
                            nodoEmisor.AgentParty.PostalAddress.CityName = new CityNameType() { Value = valor };
                        }
                        break;
                    case "DEPARTAMENTO":
                        if (!UtilsStrings.IsNullOrEmpty(valor))
                            nodoEmisor.AgentParty.PostalAddress.CountrySubentity = new CountrySubentityType() { Value = valor };
                        break;
                    case "DISTRITO":
                        if (!UtilsStrings.IsNullOrEmpty(valor))
                            nodoEmisor.AgentParty.PostalAddress.District = new DistrictType() { Value = valor };
                        break;
                    case "CODIGO_POSTAL":
                        if (!UtilsStrings.IsNullOrEmpty(valor))
                        {
                            // Relies on the Country object created by
                            // GenerarObjetosUBLCPEMainNodes and sets only its identification code.
                            nodoEmisor.AgentParty.PostalAddress.Country.IdentificationCode = new IdentificationCodeType() { Value = valor };
                        }
                        break;
                    case "DOCUMENTO_IDENTIFICACION":
                        this.Hash.RUCEmisor = valor;
                        this.CDP.RUCemisor = valor;
                        // The value goes into PartyIdentification[0].ID, which
                        // GenerarObjetosUBLCPEMainNodes does not create, so the caller has to
                        // provide it.
                        nodoEmisor.PartyIdentification[0].ID.Value = valor;
                        break;
                    case "TIPO_IDENTIFICACION":
                        // The fixed schemeID "6" is written whatever valor holds; the value itself
                        // is not used.
                        nodoEmisor.PartyIdentification[0].ID.schemeID = "6";
                        break;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Genera el objeto que corresponde a los datos del receptor para RES0000 274-2020-SUNAT/300000.
        /// </summary>
        /// <param name="campoSUNAT">Campo SUNAT a asociar al objeto.</param>
        /// <param name="valor">Valor a asociar al objeto.</param>
        /// <param name="nodoReceptor">Objeto del subárbol del nodo a rellenar.</param>
        protected void FillDatosReceptorRES274(string campoSUNAT, string valor, PartyType nodoReceptor)
        {
            switch (campoSUNAT)
            {
                case "DOCUMENTO_IDENTIFICACION":
                    // The receiver document number goes to the hash, the CDP summary and the XML,
                    // with no emptiness check.
                    this.Hash.NumeroDocumentoReceptor = valor;
                    this.CDP.NroDocReceptor = valor;
                    nodoReceptor.PartyIdentification[0].ID.Value = valor;
                    break;
                case "TIPO_IDENTIFICACION":
                    // The hash and CDP get the mapped type, but the XML schemeID is always "6", so
                    // the two can differ.
                    this.Hash.TipoDocumentoReceptor = valor;
                    this.CDP.CodDocReceptor = valor;
                    nodoReceptor.PartyIdentification[0].ID.schemeID = "6";
                    break;
                case "NOMBRE":
                    this.CDP.RazonSocialReceptor = valor;
                    nodoReceptor.AgentParty.PartyLegalEntity[0].RegistrationName.Value = valor;
                    break;
                case "NOMBRE_COMERCIAL":
                    // Returning here leaves the other receiver data untouched; it only skips this
                    // field.
                    if (UtilsStrings.IsNullOrEmpty(valor)) return;
                    // PartyName is created only for a non-empty trade name; later trade names
                    // reuse it.
                    if(nodoReceptor.AgentParty.PartyName == null) nodoReceptor.AgentParty.PartyName = new PartyNameType[] { new PartyNameType() { Name = new NameType1() } };
                    nodoReceptor.AgentParty.PartyName[0].Name.Value = valor;
                    break;
                /* Direccion completa del receptor */
                case "CODIGO_UBICACION":
                    if (UtilsStrings.IsNullOrEmpty(valor)) return;
                    // PostalAddress is created on the first non-empty address value, so a
                    // completely empty address leaves it absent.
                    if(nodoReceptor.AgentParty.PostalAddress == null) nodoReceptor.AgentParty.PostalAddress = new AddressType();
                    nodoReceptor.AgentParty.PostalAddress.ID = new IDType() { Value = valor };
                    break;
                case "DIRECCION":
                    if (UtilsStrings.IsNullOrEmpty(valor)) return;
                    if(nodoReceptor.AgentParty.PostalAddress == null) nodoReceptor.AgentParty.PostalAddress = new AddressType();
                    nodoReceptor.AgentParty.PostalAddress.StreetName = new StreetNameType() { Value = valor };
                    break;
                case "URBANIZACION":
                    if (UtilsStrings.IsNullOrEmpty(valor)) return;
                    if(nodoReceptor.AgentParty.PostalAddress == null) nodoReceptor.AgentParty.PostalAddress = new AddressType();
                    nodoReceptor.AgentParty.PostalAddress.CitySubdivisionName = new CitySubdivisionNameType() { Value = valor };
                    break;
                case "PROVINCIA":
                    if (UtilsStrings.IsNullOrEmpty(valor)) return;
                    if(nodoReceptor.AgentParty.PostalAddress == null) nodoReceptor.AgentParty.PostalAddress = new AddressType();
                    nodoReceptor.AgentParty.PostalAddress.CityName = new CityNameType() { Value = valor };
                    break;
                case "DEPARTAMENTO":
                    if (UtilsStrings.IsNullOrEmpty(valor)) return;
                    if(nodoReceptor.AgentParty.PostalAddress == null) nodoReceptor.AgentParty.PostalAddress = new AddressType();
                    nodoReceptor.AgentParty.PostalAddress.CountrySubentity = new CountrySubentityType() { Value = valor };
                    break;
                case "DISTRITO":
                    if (UtilsStrings.IsNullOrEmpty(valor)) return;
                    if(nodoReceptor.AgentParty.PostalAddress == null) nodoReceptor.AgentParty.PostalAddress = new AddressType();
                    nodoReceptor.AgentParty.PostalAddress.District = new DistrictType() { Value = valor };
                    break;
                case "CODIGO_POSTAL":
                    if (UtilsStrings.IsNullOrEmpty(valor)) return;
                    if(nodoReceptor.AgentParty.PostalAddress == null) nodoReceptor.AgentParty.PostalAddress = new AddressType();
                    // Replaces Country each time; only the identification code is kept.
                    nodoReceptor.AgentParty.PostalAddress.Country = new CountryType();
                    nodoReceptor.AgentParty.PostalAddress.Country.IdentificationCode = new IdentificationCodeType() { Value = valor };
                    break;
                case "CORREO_ELECTRONICO":
                    if (!string.IsNullOrEmpty(valor))
                    {
                        // Replaces the Contact created by the skeleton, discarding anything set on
                        // it before.
                        nodoReceptor.AgentParty.Contact = new ContactType();
                        nodoReceptor.AgentParty.Contact.ElectronicMail = new ElectronicMailType();
                        nodoReceptor.AgentParty.Contact.ElectronicMail.Value = valor;
                    }
                    break;
            }
        }

        /// <summary>
        /// Genera el objeto que corresponde a los datos del receptor.
        /// </summary>
        /// <param name="campoSUNAT">Campo SUNAT a asociar al objeto.</param>
        /// <param name="valor">Valor a asociar al objeto.</param>
        /// <param name="nodoReceptor">Objeto del subárbol del nodo a rellenar.</param>
        protected void FillDatosReceptor(string campoSUNAT, string valor, CustomerPartyType nodoReceptor)
        {
            // Receiver layout that puts identification into CustomerAssignedAccountID and
            // AdditionalAccountID[0]. It has two independent address groups: the
            // DIRECCION_COMPLETA_* fields fill Party.PhysicalLocation.Address, and the *_RECEPTOR
            // fields fill Party.PostalAddress.
            switch (campoSUNAT)
            {
                case "RECEPTOR_DOCUMENTO":
                    this.Hash.NumeroDocumentoReceptor = valor;
                    this.CDP.NroDocReceptor = valor;
                    // No emptiness check: an empty document number is stored in the hash, CDP and
                    // XML alike.
                    nodoReceptor.CustomerAssignedAccountID.Value = valor;
                    break;
                case "RECEPTOR_TIPO_DOCUMENTO":
                    this.Hash.TipoDocumentoReceptor = valor;
                    this.CDP.CodDocReceptor = valor;
                    nodoReceptor.AdditionalAccountID[0].Value = valor;
                    break;
                // Writes to the same slot as RECEPTOR_TIPO_DOCUMENTO and also sets schemeID "1";
                // the later of the two in the schema wins.
                case "CODIGO_USUARIO_ZOFRATACNA_VALOR":
                    this.Hash.TipoDocumentoReceptor = valor;
                    this.CDP.CodDocReceptor = valor;
                    nodoReceptor.AdditionalAccountID[0].Value = valor;
                    nodoReceptor.AdditionalAccountID[0].schemeID = "1";
                    break;
                case "RECEPTOR_RAZON_SOCIAL":
                    this.CDP.RazonSocialReceptor = valor;
                    // RegistrationName comes from the skeleton, so this assignment needs no null
                    // check.
                    nodoReceptor.Party.PartyLegalEntity[0].RegistrationName.Value = valor;
                    break;
                case "RECEPTOR_EMAILS":
                    if (!UtilsStrings.IsNullOrEmpty(valor))
                        nodoReceptor.Party.Contact.ElectronicMail = new ElectronicMailType() { Value = valor };
                    break;
                /* Direccion completa del receptor */
                case "DIRECCION_COMPLETA_DETALLADA":
                    // The DIRECCION_COMPLETA_* cases create PhysicalLocation and its Address on
                    // demand and write even empty values, unlike the *_RECEPTOR cases further
                    // down, which skip empty input.
                    if (nodoReceptor.Party.PhysicalLocation == null) nodoReceptor.Party.PhysicalLocation = new LocationType1();
                    nodoReceptor.Party.PhysicalLocation.Address = nodoReceptor.Party.PhysicalLocation.Address ?? new AddressType();
                    // Replaces the whole AddressLine array with one line.
                    nodoReceptor.Party.PhysicalLocation.Address.AddressLine = new AddressLineType[] { new AddressLineType() { Line = new LineType() } };
                    nodoReceptor.Party.PhysicalLocation.Address.AddressLine[0].Line.Value = valor;
                    break;
                case "DIRECCION_COMPLETA_URBANIZACION":
                    if (nodoReceptor.Party.PhysicalLocation == null) nodoReceptor.Party.PhysicalLocation = new LocationType1();
                    nodoReceptor.Party.PhysicalLocation.Address = nodoReceptor.Party.PhysicalLocation.Address ?? new AddressType();
                    nodoReceptor.Party.PhysicalLocation.Address.CitySubdivisionName = new CitySubdivisionNameType();
                    nodoReceptor.Party.PhysicalLocation.Address.CitySubdivisionName.Value = valor;
                    break;
                case "DIRECCION_COMPLETA_PROVINCIA":
                    if (nodoReceptor.Party.PhysicalLocation == null) nodoReceptor.Party.PhysicalLocation = new LocationType1();
                    nodoReceptor.Party.PhysicalLocation.Address = nodoReceptor.Party.PhysicalLocation.Address ?? new AddressType();
                    nodoReceptor.Party.PhysicalLocation.Address.CityName = new CityNameType();
                    nodoReceptor.Party.PhysicalLocation.Address.CityName.Value = valor;
                    break;
                case "DIRECCION_COMPLETA_CODIGO_UBIGEO":
                    if (nodoReceptor.Party.PhysicalLocation == null) nodoReceptor.Party.PhysicalLocation = new LocationType1();
                    nodoReceptor.Party.PhysicalLocation.Address = nodoReceptor.Party.PhysicalLocation.Address ?? new AddressType();
                    nodoReceptor.Party.PhysicalLocation.Address.ID = new IDType();
                    nodoReceptor.Party.PhysicalLocation.Address.ID.Value = valor;
                    // The ubigeo code is tagged with the INEI agency and the "Ubigeos" scheme
                    // name.
                    nodoReceptor.Party.PhysicalLocation.Address.ID.schemeAgencyName = "PE:INEI";
                    nodoReceptor.Party.PhysicalLocation.Address.ID.schemeName = "Ubigeos";
                    break;
                case "DIRECCION_COMPLETA_DEPARTAMENTO":
                    if (nodoReceptor.Party.PhysicalLocation == null) nodoReceptor.Party.PhysicalLocation = new LocationType1();
                    nodoReceptor.Party.PhysicalLocation.Address = nodoReceptor.Party.PhysicalLocation.Address ?? new AddressType();
                    nodoReceptor.Party.PhysicalLocation.Address.CountrySubentity = new CountrySubentityType();
                    nodoReceptor.Party.PhysicalLocation.Address.CountrySubentity.Value = valor;
                    break;
                case "DIRECCION_COMPLETA_DISTRITO":
                    if (nodoReceptor.Party.PhysicalLocation == null) nodoReceptor.Party.PhysicalLocation = new LocationType1();
                    nodoReceptor.Party.PhysicalLocation.Address = nodoReceptor.Party.PhysicalLocation.Address ?? new AddressType();
                    nodoReceptor.Party.PhysicalLocation.Address.District = new DistrictType();
                    nodoReceptor.Party.PhysicalLocation.Address.District.Value = valor;
                    break;
                case "DIRECCION_COMPLETA_CODIGO_PAIS":
                    if (nodoReceptor.Party.PhysicalLocation == null) nodoReceptor.Party.PhysicalLocation = new LocationType1();
                    nodoReceptor.Party.PhysicalLocation.Address = nodoReceptor.Party.PhysicalLocation.Address ?? new AddressType();
                    nodoReceptor.Party.PhysicalLocation.Address.Country = new CountryType();
                    nodoReceptor.Party.PhysicalLocation.Address.Country.IdentificationCode = new IdentificationCodeType();
                    nodoReceptor.Party.PhysicalLocation.Address.Country.IdentificationCode.Value = valor;
                    // The country code is tagged as an entry of the ISO 3166-1 code list.
                    nodoReceptor.Party.PhysicalLocation.Address.Country.IdentificationCode.listID = "ISO 3166-1";
                    nodoReceptor.Party.PhysicalLocation.Address.Country.IdentificationCode.listAgencyName = "United Nations Economic Commission for Europe";
                    nodoReceptor.Party.PhysicalLocation.Address.Country.IdentificationCode.listName = "Country";
                    break;
                case "RECEPTOR_DIRECCION":
                    if (nodoReceptor.Party.PhysicalLocation == null) nodoReceptor.Party.PhysicalLocation = new LocationType1();
                    // RECEPTOR_DIRECCION sets only the free-text Description of PhysicalLocation
                    // and leaves its structured Address alone.
                    nodoReceptor.Party.PhysicalLocation.Description = new DescriptionType();
                    nodoReceptor.Party.PhysicalLocation.Description.Value = valor;
                    break;
                /* Direccion completa del receptor */
                case "CODIGO_UBIGEO_RECEPTOR":
                    // An empty value returns early, so PostalAddress appears only when at least
                    // one of these fields has a value.
                    if (UtilsStrings.IsNullOrEmpty(valor)) return;
                    if(nodoReceptor.Party.PostalAddress == null) nodoReceptor.Party.PostalAddress = new AddressType();
                    nodoReceptor.Party.PostalAddress.ID = new IDType() { Value = valor };
                    break;
                case "DIRECCION_DETALLADA_RECEPTOR":
                    if (UtilsStrings.IsNullOrEmpty(valor)) return;
                    if(nodoReceptor.Party.PostalAddress == null) nodoReceptor.Party.PostalAddress = new AddressType();
                    nodoReceptor.Party.PostalAddress.StreetName = new StreetNameType() { Value = valor };
                    break;
                case "URBANIZACION_RECEPTOR":
                    if (UtilsStrings.IsNullOrEmpty(valor)) return;
                    if(nodoReceptor.Party.PostalAddress == null) nodoReceptor.Party.PostalAddress = new AddressType();
                    nodoReceptor.Party.PostalAddress.CitySubdivisionName = new CitySubdivisionNameType() { Value = valor };
                    break;
                case "PROVINCIA_RECEPTOR":
                    if (UtilsStrings.IsNullOrEmpty(valor)) return;
                    if(nodoReceptor.Party.PostalAddress == null) nodoReceptor.Party.PostalAddress = new AddressType();
                    nodoReceptor.Party.PostalAddress.CityName = new CityNameType() { Value = valor };
                    break;
                case "DEPARTAMENTO_RECEPTOR":
                    if (UtilsStrings.IsNullOrEmpty(valor)) return;
                    if(nodoReceptor.Party.PostalAddress == null) nodoReceptor.Party.PostalAddress = new AddressType();
                    nodoReceptor.Party.PostalAddress.CountrySubentity = new CountrySubentityType() { Value = valor };
                    break;
                case "DISTRITO_RECEPTOR":
                    if (UtilsStrings.IsNullOrEmpty(valor)) return;
                    if(nodoReceptor.Party.PostalAddress == null) nodoReceptor.Party.PostalAddress = new AddressType();
                    nodoReceptor.Party.PostalAddress.District = new DistrictType() { Value = valor };
                    break;
                case "CODIGO_PAIS_RECEPTOR":
                    if (UtilsStrings.IsNullOrEmpty(valor)) return;
                    if(nodoReceptor.Party.PostalAddress == null) nodoReceptor.Party.PostalAddress = new AddressType();
                    nodoReceptor.Party.PostalAddress.Country = new CountryType() { IdentificationCode = new IdentificationCodeType() { Value = valor } };
                    break;
            }
        }

        /// <summary>
        /// Rellena los campos comunes.
        /// </summary>
        internal void FillDatosComunes(string campoSUNAT, string valor, IssueDateType IssueDate, IDType ID, UBLVersionIDType UBLVersionID, CustomizationIDType CustomizationID, DocumentCurrencyCodeType DocumentCurrencyCode)
        {
            // Called once per header field with one value. The UBL objects passed in must be
            // non-null, because each case assigns their Value directly. FECHA_EMISION, CDP_NUMERO,
            // CODIGO_MONEDA and HORA_EMISION also update Hash, CDP or TipoMoneda.
            switch (campoSUNAT)
            {
                case "ES_BAJA":
                    // Only "1" marks a cancellation; any other value, including an empty one,
                    // means not cancelled.
                    this.CDP.EsBaja = valor == "1" ? true : false;
                    break;
                case "MOTIVO_BAJA":
                    // The reason is stored whatever ES_BAJA says.
                    this.CDP.MotivoBaja = valor;
                    break;
                case "FECHA_EMISION":
                    // The hash keeps the date text exactly as received, while CDP and IssueDate
                    // hold the parsed DateTime.
                    Hash.FechaEmision = valor;
                    // Parsed with the current culture; text it cannot parse throws.
                    CDP.FechaComprobante = DateTime.Parse(valor);
                    IssueDate.Value = System.DateTime.Parse(valor);
                    break;
                // The number must hold a '-': "F001-123" gives series "F001" and correlative
                // "123". Without a '-', IndexOf returns -1 and Substring throws.
                case "CDP_NUMERO":
                    this.Hash.Numero_serie = valor.Substring(0, valor.IndexOf('-'));
                    this.Hash.Numero_correlativo = valor.Substring(valor.IndexOf('-') + 1);
                    this.CDP.Serie = this.Hash.Numero_serie;
                    this.CDP.Numero = this.Hash.Numero_correlativo;
                    // ID keeps the full text, while the hash and CDP hold the two halves. With
                    // several '-' characters the split happens at the first one: "F-001-9" gives
                    // "F" and "001-9".
                    ID.Value = valor;
                    break;
                case "VERSION_UBL":
                    UBLVersionID.Value = valor;
                    break;
                case "VERSION_ESTRUCTURA":
                    CustomizationID.Value = valor;
                    break;
                case "CODIGO_MONEDA":
                    // The XML currency keeps the raw text, but TipoMoneda goes through
                    // GetMonedaCurrencyCode. An unknown code therefore makes TipoMoneda PEN while
                    // the XML still shows the original text.
                    DocumentCurrencyCode.Value = valor;
                    this.TipoMoneda = CDPSUNAT.GetMonedaCurrencyCode(valor);
                    break;
                case "HORA_EMISION":
                    // An empty hour leaves issuerHourValid false and the hash hour unset.
                    if (!UtilsStrings.IsNullOrEmpty(valor))
                    {
                        this.issuerHourValid = true;
                        this.Hash.HoraEmision = valor;
                        this.CDP.HoraEmision = valor;
                    }
                    break;
            }
        }

        /// <summary>
        /// Same as FillDatosComunes for the retention/perception layout, without issue hour
        /// handling.
        /// </summary>
        internal void FillDatosComunesCPE(string campoSUNAT, string valor, IssueDateType IssueDate, IDType ID, UBLVersionIDType UBLVersionID, CustomizationIDType CustomizationID, CurrencyCodeContentType DocumentCurrencyCode)
        {
            switch (campoSUNAT)
            {
                case "ES_BAJA":
                    this.CDP.EsBaja = valor == "1" ? true : false;
                    break;
                case "MOTIVO_BAJA":
                    this.CDP.MotivoBaja = valor;
                    break;
                case "FECHA_EMISION":
                    Hash.FechaEmision = valor;
                    CDP.FechaComprobante = DateTime.Parse(valor);
                    IssueDate.Value = System.DateTime.Parse(valor);
                    break;
                case "CDP_NUMERO":
                    this.Hash.Numero_serie = valor.Substring(0, valor.IndexOf('-'));
                    this.Hash.Numero_correlativo = valor.Substring(valor.IndexOf('-') + 1);
                    this.CDP.Serie = this.Hash.Numero_serie;
                    this.CDP.Numero = this.Hash.Numero_correlativo;
                    ID.Value = valor;
                    break;
                case "VERSION_UBL":
                    UBLVersionID.Value = valor;
                    break;
                case "VERSION_ESTRUCTURA":
                    CustomizationID.Value = valor;
                    break;
                case "CODIGO_MONEDA":
                    // DocumentCurrencyCode is an enum passed by value, so this assignment does not
                    // reach the caller; TipoMoneda is where the parsed currency is kept.
                    DocumentCurrencyCode = CDPSUNAT.GetMonedaCurrencyCode(valor);
                    this.TipoMoneda = DocumentCurrencyCode;
                    break;
            }
        }

        /// <summary>
        /// Rellena los campos del total monetario.
        /// </summary>
        internal void FillMonetaryTotal(string campoSUNAT, string valor, MonetaryTotalType LegalMonetaryTotal, bool isDebitNote = false)
        {
            // The tests match parts of the field name: "GENERAL" matches both TOTAL_GENERAL and
            // TOTAL_GENERAL_MONEDA, and "CON_IMPUESTOS" also matches the TOTAL_ACUMULADO_* fields.
            if (campoSUNAT.IndexOf("CARGO") != -1) if (LegalMonetaryTotal.ChargeTotalAmount == null) { LegalMonetaryTotal.ChargeTotalAmount = new ChargeTotalAmountType(); LegalMonetaryTotal.ChargeTotalAmount.Value = new decimal(0, 0, 0, false, 2); };
            // new decimal(0, 0, 0, false, 2) is zero with scale 2, that is 0.00. A node created
            // only because a currency field arrived therefore holds 0.00 instead of being absent.
            if (campoSUNAT.IndexOf("GENERAL") != -1) if (LegalMonetaryTotal.PayableAmount == null) { LegalMonetaryTotal.PayableAmount = new PayableAmountType(); LegalMonetaryTotal.PayableAmount.Value = new decimal(0, 0, 0, false, 2); };
            if (campoSUNAT.IndexOf("DESCUENTO_GLOBAL") != -1) if (LegalMonetaryTotal.AllowanceTotalAmount == null) { LegalMonetaryTotal.AllowanceTotalAmount = new AllowanceTotalAmountType(); LegalMonetaryTotal.AllowanceTotalAmount.Value = new decimal(0, 0, 0, false, 2); };
            if (campoSUNAT.IndexOf("CON_IMPUESTOS") != -1) if (LegalMonetaryTotal.TaxInclusiveAmount == null) { LegalMonetaryTotal.TaxInclusiveAmount = new TaxInclusiveAmountType(); LegalMonetaryTotal.TaxInclusiveAmount.Value = new decimal(0, 0, 0, false, 2); };

            // Only the nodes pre-created above are dereferenced without checks, so each amount and
            // currency pair needs the name fragment that creates its node.
            switch (campoSUNAT)
            {
                /* Total de otros cargos */
                case "TOTAL_OTROS_CARGOS":
                    // The same rounded amount goes to the XML and to CDPTotales.TotalCargos.
                    LegalMonetaryTotal.ChargeTotalAmount.Value = UtilsStrings.ToDecimal(valor, 2);
                    this.CDPTotales.TotalCargos = UtilsStrings.ToDecimal(valor, 2);
                    break;
                case "TOTAL_OTROS_CARGOS_MONEDA":
                    LegalMonetaryTotal.ChargeTotalAmount.currencyID = CDPSUNAT.GetMonedaCurrencyCode(valor);
                    break;
                /* Total venta o servicio - Monto nominal */
                case "TOTAL_GENERAL":
                    // Hash total always uses two decimals and a dot separator; for example, 1180
                    // becomes "1180.00".
                    this.Hash.Total = UtilsStrings.ToDecimal(valor, 2).ToString("F02", new System.Globalization.CultureInfo("en-us"));
                    // The chained assignment puts the same rounded value into the XML payable
                    // amount and CDP.Total.
                    this.CDP.Total = LegalMonetaryTotal.PayableAmount.Value = UtilsStrings.ToDecimal(valor, 2);
                    break;
                case "TOTAL_GENERAL_MONEDA":
                    LegalMonetaryTotal.PayableAmount.currencyID = CDPSUNAT.GetMonedaCurrencyCode(valor);
                    break;
                /* Monto de descuentos globales */
                case "MONTO_DESCUENTO_GLOBAL":
                    LegalMonetaryTotal.AllowanceTotalAmount.Value = UtilsStrings.ToDecimal(valor, 2);
                    break;
                case "MONEDA_DESCUENTO_GLOBAL":
                    LegalMonetaryTotal.AllowanceTotalAmount.currencyID = CDPSUNAT.GetMonedaCurrencyCode(valor);
                    break;
                /* Valor Total con impuestos de la venta o servicio prestado */
                case "TOTAL_CON_IMPUESTOS":
                    LegalMonetaryTotal.TaxInclusiveAmount.Value = UtilsStrings.ToDecimal(valor, 2);
                    break;
                case "TOTAL_CON_IMPUESTOS_MONEDA":
                    LegalMonetaryTotal.TaxInclusiveAmount.currencyID = CDPSUNAT.GetMonedaCurrencyCode(valor);
                    break;

                // RES 0000 274-2020
                case "TOTAL_ACUMULADO_CON_IMPUESTOS":
                    // TOTAL_CON_IMPUESTOS and TOTAL_ACUMULADO_CON_IMPUESTOS both write
                    // TaxInclusiveAmount, so the later one in the schema wins.
                    LegalMonetaryTotal.TaxInclusiveAmount.Value = UtilsStrings.ToDecimal(valor, 2);
                    break;
                case "TOTAL_ACUMULADO_CON_IMPUESTOS_MONEDA":
                    LegalMonetaryTotal.TaxInclusiveAmount.currencyID = CDPSUNAT.GetMonedaCurrencyCode(valor);
                    break;
                case "TOTAL_ANTICIPO":
                    // Unlike the other totals, an empty prepaid value returns early and creates
                    // nothing.
                    if (UtilsStrings.IsNullOrEmpty(valor)) return;
                    if (LegalMonetaryTotal.PrepaidAmount == null) LegalMonetaryTotal.PrepaidAmount = new PrepaidAmountType();
                    LegalMonetaryTotal.PrepaidAmount.Value = UtilsStrings.ToDecimal(valor, 2);
                    break;
                case "TOTAL_ANTICIPO_MONEDA":
                    if (UtilsStrings.IsNullOrEmpty(valor)) return;
                    // The prepaid currency is applied only when the prepaid amount was created
                    // earlier, so the amount must come first.
                    if (LegalMonetaryTotal.PrepaidAmount == null) return;
                    LegalMonetaryTotal.PrepaidAmount.currencyID = CDPSUNAT.GetMonedaCurrencyCode(valor);
                    break;
                case "TOTAL_ANTICIPOS":
                    // Debit notes never carry the prepaid total from TOTAL_ANTICIPOS.
                    if (isDebitNote || UtilsStrings.IsNullOrEmpty(valor)) return;
                    if (LegalMonetaryTotal.PrepaidAmount == null) LegalMonetaryTotal.PrepaidAmount = new PrepaidAmountType();
                    // TOTAL_ANTICIPO and TOTAL_ANTICIPOS share PrepaidAmount, so the later one
                    // wins.
                    LegalMonetaryTotal.PrepaidAmount.Value = UtilsStrings.ToDecimal(valor, 2);
                    break;
                case "TOTAL_ANTICIPOS_MONEDA":
                    if (isDebitNote || UtilsStrings.IsNullOrEmpty(valor)) return;
                    if (LegalMonetaryTotal.PrepaidAmount == null) return;
                    LegalMonetaryTotal.PrepaidAmount.currencyID = CDPSUNAT.GetMonedaCurrencyCode(valor);
                    break;
            }
        }

        /// <summary>
        /// Rellena los campos para cada renglon de la factura.
        /// </summary>
        /// <param name="campoSUNAT">Campo SUNAT del renglón.</param>
        /// <param name="valor">Valor del campo.</param>
        /// <param name="item">Renglón a rellenar.</param>
        /// <param name="referencias_precio">Referencias de precio del renglón.</param>
        /// <param name="i">Número de renglón.</param>
        /// <param name="Errores">Errores de validación.</param>
        internal void FillRenglon(Common.Entities.Esquema.CampoSUNAT campoSUNAT, string valor, InvoiceLineType item, PricingReferenceType referencias_precio, int i, CampoSUNATErrores Errores)
        {
            // CO and REF are fixed slots of referencias_precio.AlternativeConditionPrice: 0 for
            // the taxed unit price and 1 for the reference value. The array must already have both
            // slots; CleanNodosPricingReference may later trim it to one.
            int CO = 0, REF = 1;
            short decimalAmount;
            switch (campoSUNAT.Campo)
            {
                /* Unidad de medida y cantidad */
                case "UNIDAD_MEDIDA":
                case "CANTIDAD":
                    // UNIDAD_MEDIDA and CANTIDAD share one InvoicedQuantity, created by whichever
                    // of them comes first.
                    if (item.InvoicedQuantity == null) item.InvoicedQuantity = new InvoicedQuantityType();
                    // Verificación de la parte numérica de la unidad de medida
                    if (campoSUNAT.Campo == "UNIDAD_MEDIDA")
                    {
                        try
                        {
                            // Si la primera letra del nemónico es un dígito, se agrega el prefijo Item.
                            if (Char.IsDigit(char.Parse(valor.Substring(0, 1)))) valor = "Item" + valor;
                            // The "Item" prefix is needed because C# enum member names cannot
                            // start with a digit. An empty or null valor makes the first-character
                            // read throw; the catch turns that into a validation error for this
                            // line instead of stopping the build.
                            item.InvoicedQuantity.unitCode = (UnitCodeContentType)System.Enum.Parse(typeof(UnitCodeContentType), valor);
                            item.InvoicedQuantity.unitCodeSpecified = true;
                        }
                        catch (Exception)
                        {
                            // The message names the line index i and echoes valor, including the
                            // "Item" prefix when one was added.
                            Errores.Add(campoSUNAT, "Error item #" + i + ": la unidad de medida no se corresponde con una de las permitidas (UN/ECE Recommendation 20 Revision 4 - Catálogo Nº 3). Se recibe valor: [" + valor + "]");
                        }
                    }
                    else
                    {
                        // Quantities and unit prices use the configured number of decimals;
                        // amounts use 2.
                        decimalAmount = GetDecimalAmount();
                        item.InvoicedQuantity.Value = UtilsStrings.ToDecimal(valor, decimalAmount);
                    }

                    break;
                /* Descripcion y codigo del producto */
                case "DESCRIPCION":
                    if (item.Item == null) item.Item = new ItemType();
                    // Each DESCRIPCION value replaces the whole Description array with a single
                    // entry.
                    item.Item.Description = new List<DescriptionType>() { new DescriptionType() }.ToArray();
                    item.Item.Description[0].Value = valor;
                    break;
                case "NUMERO":
                    item.ID = new IDType();
                    item.ID.Value = valor;
                    break;
                case "CODIGO":
                    if (item.Item == null) item.Item = new ItemType();
                    item.Item.SellersItemIdentification = new ItemIdentificationType();
                    item.Item.SellersItemIdentification.ID = new IDType();
                    item.Item.SellersItemIdentification.ID.Value = valor;
                    break;
                /* Precio del producto */
                case "PRECIO_UNITARIO_GRAVADO":
                case "PRECIO_UNITARIO_GRAVADO_MONEDA":
                case "PRECIO_CODIGO":
                    // Slot 0 and its PriceAmount are created for the code and currency as well.
                    // They reach the line only when the amount field also sets PricingReference.
                    if (referencias_precio.AlternativeConditionPrice[CO] == null) referencias_precio.AlternativeConditionPrice[CO] = new PriceType();
                    if (referencias_precio.AlternativeConditionPrice[CO].PriceAmount == null) referencias_precio.AlternativeConditionPrice[CO].PriceAmount = new PriceAmountType();
                    switch (campoSUNAT.Campo)
                    {
                        case "PRECIO_UNITARIO_GRAVADO":
                            decimalAmount = GetDecimalAmount();
                            referencias_precio.AlternativeConditionPrice[CO].PriceAmount.Value = UtilsStrings.ToDecimal(valor, decimalAmount);
                            // PricingReference is attached only by an amount field, so a code or
                            // currency without an amount does not emit the reference.
                            item.PricingReference = referencias_precio;
                            break;
                        case "PRECIO_UNITARIO_GRAVADO_MONEDA": referencias_precio.AlternativeConditionPrice[CO].PriceAmount.currencyID = CDPSUNAT.GetMonedaCurrencyCode(valor); break;
                        case "PRECIO_CODIGO":
                            referencias_precio.AlternativeConditionPrice[CO].PriceTypeCode = new PriceTypeCodeType();
                            referencias_precio.AlternativeConditionPrice[CO].PriceTypeCode.Value = valor;
                            break;
                    }
                    break;
                /* Valor referencial unitario para operaciones no onerosas */
                case "VALOR_REFERENCIAL":
                case "VALOR_REFERENCIAL_MONEDA":
                case "VALOR_REFERENCIAL_CODIGO":
                    if (referencias_precio.AlternativeConditionPrice[REF] == null) referencias_precio.AlternativeConditionPrice[REF] = new PriceType();
                    if (referencias_precio.AlternativeConditionPrice[REF].PriceAmount == null) referencias_precio.AlternativeConditionPrice[REF].PriceAmount = new PriceAmountType();
                    switch (campoSUNAT.Campo)
                    {
                        case "VALOR_REFERENCIAL":
                            // The reference value uses 2 decimals, while the taxed unit price uses
                            // GetDecimalAmount.
                            referencias_precio.AlternativeConditionPrice[REF].PriceAmount.Value = UtilsStrings.ToDecimal(valor, 2);
                            item.PricingReference = referencias_precio;
                            break;
                        case "VALOR_REFERENCIAL_MONEDA": referencias_precio.AlternativeConditionPrice[REF].PriceAmount.currencyID = CDPSUNAT.GetMonedaCurrencyCode(valor); break;
                        case "VALOR_REFERENCIAL_CODIGO":
                            referencias_precio.AlternativeConditionPrice[REF].PriceTypeCode = new PriceTypeCodeType();
                            referencias_precio.AlternativeConditionPrice[REF].PriceTypeCode.Value = valor;
                            break;
                    }
                    break;
                case "PRECIO_UNITARIO_NO_GRAVADO":
                    // The untaxed unit price lives in item.Price, separate from the
                    // PricingReference slots.
                    if (item.Price == null) item.Price = new PriceType();
                    if (item.Price.PriceAmount == null) item.Price.PriceAmount = new PriceAmountType();
                    decimalAmount = GetDecimalAmount();
                    item.Price.PriceAmount.Value = UtilsStrings.ToDecimal(valor, decimalAmount);
                    break;
                case "PRECIO_UNITARIO_NO_GRAVADO_MONEDA":
                    if (item.Price == null) item.Price = new PriceType();
                    if (item.Price.PriceAmount == null) item.Price.PriceAmount = new PriceAmountType();
                    item.Price.PriceAmount.currencyID = CDPSUNAT.GetMonedaCurrencyCode(valor);
                    break;
                /* Valor total items, precio bruto e impuestos */
                case "VALOR_VENTA_ITEM":
                case "PRECIO_BRUTO":
                    if (item.LineExtensionAmount == null) item.LineExtensionAmount = new LineExtensionAmountType();
                    // VALOR_VENTA_ITEM and PRECIO_BRUTO write the same LineExtensionAmount, so the
                    // later one in the schema wins.
                    item.LineExtensionAmount.Value = UtilsStrings.ToDecimal(valor, 2);
                    break;
                case "VALOR_VENTA_ITEM_MONEDA":
                case "PRECIO_BRUTO_MONEDA":
                    if (item.LineExtensionAmount == null) item.LineExtensionAmount = new LineExtensionAmountType();
                    item.LineExtensionAmount.currencyID = CDPSUNAT.GetMonedaCurrencyCode(valor);
                    break;
                case "NUMERO_PLACA_VEHICULO":
                    // An empty plate leaves the line untouched.
                    if (string.IsNullOrEmpty(valor)) return;
                    if (item.Item == null) item.Item = new ItemType();
                    if (item.Item.AdditionalItemIdentification == null) item.Item.AdditionalItemIdentification = new ItemIdentificationType[] { new ItemIdentificationType() };
                    if (item.Item.AdditionalItemIdentification[0].ID == null) item.Item.AdditionalItemIdentification[0].ID = new IDType();
                    item.Item.AdditionalItemIdentification[0].ID.Value = valor;
                    break;
                case "CODIGO_PRODUCTO_SUNAT":
                    // Set only when no classification exists; a second product code is ignored.
                    if (!string.IsNullOrEmpty(valor))
                    {
                        if (item.Item == null) item.Item = new ItemType();
                        if (item.Item.CommodityClassification == null)
                        {
                            item.Item.CommodityClassification = new CommodityClassificationType[] { new CommodityClassificationType() };
                            item.Item.CommodityClassification[0] = new CommodityClassificationType();
                            item.Item.CommodityClassification[0].ItemClassificationCode = new ItemClassificationCodeType() { Value = valor };
                        }
                    }
                    break;
                case "NUMERO_CONTRATO":
                    if (!string.IsNullOrEmpty(valor))
                    {
                        if (item.DocumentReference == null)
                        {
                            // NUMERO_CONTRATO and FECHA_CREDITO share DocumentReference[0],
                            // created by whichever of them first arrives with a non-empty value.
                            item.DocumentReference = new DocumentReferenceType[] { new DocumentReferenceType() };
                        }
                        item.DocumentReference[0].ID = new IDType() { Value = valor };
                    }
                    break;
                case "FECHA_CREDITO":
                    if (!string.IsNullOrEmpty(valor))
                    {
                        if (item.DocumentReference == null)
                        {
                            item.DocumentReference = new DocumentReferenceType[] { new DocumentReferenceType() };
                        }
                        // Convert.ToDateTime uses the current culture.
                        item.DocumentReference[0].IssueDate = new IssueDateType() { Value = System.Convert.ToDateTime(valor) };
                    }
                    break;
            }
        }
        /// <summary>
        /// Devuelve el número de decimales a ser mostrados para los campos de los valores
        /// </summary>
        private short GetDecimalAmount()
        {
            // Decimal places for quantities and unit prices, read from the
            // Cantidad_Personalizada_Decimales_Valores app setting on every call. For example, "4"
            // gives 4, while "0" or "12" give 10. Text that Convert.ToInt16 rejects is swallowed
            // and leaves 10, and a missing setting also gives 10.
            short decimalAmount = 10;

            if (System.Configuration.ConfigurationManager.AppSettings["Cantidad_Personalizada_Decimales_Valores"] != null)
            {
                try
                {
                    decimalAmount = System.Convert.ToInt16(System.Configuration.ConfigurationManager.AppSettings["Cantidad_Personalizada_Decimales_Valores"]);
                    if (decimalAmount == 0 || decimalAmount > 10) decimalAmount = 10;
                }
                catch { }
            }

            return decimalAmount;
        }
        /// <summary>
        /// Limpia el InvoiceLineTypo.PricingReference de valores Nulos para el segundo valor.
        /// </summary>
        /// <param name="item">Renglón a limpiar.</param>
        internal void CleanNodosPricingReference(InvoiceLineType item)
        {
            // Keeps only entry 0 whenever the array has exactly two entries, whatever entry 1
            // holds. Arrays of any other length, and a null PricingReference, are left alone.
            if (item.PricingReference != null)
            {
                var arrPriceType = item.PricingReference.AlternativeConditionPrice;
                if (arrPriceType.Length == 2)
                {
                    item.PricingReference.AlternativeConditionPrice = new PriceType[] { arrPriceType[0] };
                }
            }
        }

        /// <summary>
        /// Obtiene el código de moneda.
        /// </summary>
        /// <param name="valor">Tipo de Moneda</param>
        internal static UBL20.CurrencyCodeContentType GetMonedaCurrencyCode(string valor)
        {
            // Enum.Parse is case-sensitive here. Anything it rejects, including null or empty
            // text, falls back to PEN instead of throwing; for example, "xyz" gives PEN.
            try
            {
                return (UBL20.CurrencyCodeContentType)Enum.Parse(typeof(UBL20.CurrencyCodeContentType), valor);
            }
            catch
            {
                return UBL20.CurrencyCodeContentType.PEN;
            }
        }

        /// <summary>
        /// Obtiene el valor de la unidad de medida.
        /// </summary>
        /// <param name="valor">Unidad de medida</param>
        protected static UBL20.UnitCodeContentType GetUnidadMedidaUnitCode(string valor)
        {
            // The digit test runs before the try, so valor must be non-null and non-empty; the
            // callers in this class check IsNullOrEmpty first. The "Item" prefix matches enum
            // member names, which cannot start with a digit.
            if (Char.IsDigit(valor.Substring(0, 1).ToCharArray()[0])) valor = "Item" + valor;
            try
            {
                return (UBL20.UnitCodeContentType)Enum.Parse(typeof(UBL20.UnitCodeContentType), valor);
            }
            catch
            {
                // An unknown unit falls back to NIU instead of throwing.
                return UBL20.UnitCodeContentType.NIU;
            }
        }

        /// <summary>
        /// Genera y retorna los datos del transporte.
        /// </summary>
        /// <param name="seccion">Sección del esquema de campos SUNAT.</param>
        /// <param name="sunatAddtionalInformation">Información adicional a completar.</param>
        protected void FillSUNATEmbededDespatchAdvice(Constantes.SECCIONES_SUNAT seccion, UBL20.AdditionalInformationType1 sunatAddtionalInformation)
        {
            // Builds at most one embedded despatch advice. Every record writes into the same
            // object, so with several records the last non-empty value of each field wins. Nothing
            // is attached when the section has no records.
            this.FiltrarListas(seccion.ToString(), out this.mapeosSeccion, out this.camposSUNATSeccion);
            int cantidadRegistros = this.GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);

            if (cantidadRegistros == 0)
                return;

            SUNATEmbededDespatchAdviceType sunatEmbededDespatchAdvice = new SUNATEmbededDespatchAdviceType();
            sunatEmbededDespatchAdvice.OriginAddress = new AddressType();
            sunatEmbededDespatchAdvice.DeliveryAddress = new AddressType();
            // SUNATRoadTransport, the driver's PartyIdentification and the carrier's
            // PartyLegalEntity are one-slot arrays. Their slot stays null until PLACA_VEHICULO,
            // LICENCIA_CONDUCIR or RAZON_SOCIAL_TRANSPORTISTA fills it.
            sunatEmbededDespatchAdvice.SUNATRoadTransport = new SUNATRoadTransportType[1];
            sunatEmbededDespatchAdvice.DriverParty = new DriverPartyType();
            sunatEmbededDespatchAdvice.DriverParty.Party = new PartyType();
            sunatEmbededDespatchAdvice.DriverParty.Party.PartyIdentification = new PartyIdentificationType[1];
            sunatEmbededDespatchAdvice.SUNATCarrierParty = new SUNATCarrierPartyType();
            sunatEmbededDespatchAdvice.SUNATCarrierParty.Party = new PartyType();
            sunatEmbededDespatchAdvice.SUNATCarrierParty.Party.PartyLegalEntity = new PartyLegalEntityType[1];

            foreach (CampoSUNAT campoSUNAT in this.camposSUNATSeccion)
            {
                CampoSUNATErrores erroresCampo = new CampoSUNATErrores();
                List<string> valoresCampoSUNAT = this.GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, campoSUNAT, ref erroresCampo);

                if (valoresCampoSUNAT.Count == 0)
                {
                }
                else if (erroresCampo.Count != 0)
                {
                    this.Errores.AddRange(erroresCampo);
                }
                else
                {
                    for (int i = 0; i < cantidadRegistros; i++)
                    {
                        string valor = valoresCampoSUNAT[valoresCampoSUNAT.Count < cantidadRegistros ? 0 : i];

                        // Empty values are skipped for every field, so a blank record does not
                        // erase a value set by an earlier record.
                        if (!UtilsStrings.IsNullOrEmpty(valor))
                        {
                            switch (campoSUNAT.Campo)
                            {
                                case "CODIGO_UBIGEO": sunatEmbededDespatchAdvice.OriginAddress.ID = new IDType() { Value = valor }; break;
                                case "DIRECCION_PUNTO_PARTIDA": sunatEmbededDespatchAdvice.OriginAddress.StreetName = new StreetNameType() { Value = valor }; break;
                                case "URBANIZACION_PUNTO_PARTIDA": sunatEmbededDespatchAdvice.OriginAddress.CitySubdivisionName = new CitySubdivisionNameType() { Value = valor }; break;
                                case "PROVINCIA_PUNTO_PARTIDA": sunatEmbededDespatchAdvice.OriginAddress.CityName = new CityNameType() { Value = valor }; break;
                                case "DEPARTAMENTO_PUNTO_PARTIDA": sunatEmbededDespatchAdvice.OriginAddress.CountrySubentity = new CountrySubentityType() { Value = valor }; break;
                                case "DISTRITO_PUNTO_PARTIDA": sunatEmbededDespatchAdvice.OriginAddress.District = new DistrictType() { Value = valor }; break;
                                case "CODIGO_PAIS_PUNTO_PARTIDA": sunatEmbededDespatchAdvice.OriginAddress.Country = new CountryType() { IdentificationCode = new IdentificationCodeType() { Value = valor } }; break;
                                case "COD_UBIGEO_PUNTO_LLEGADA": sunatEmbededDespatchAdvice.DeliveryAddress.ID = new IDType() { Value = valor }; break;
                                case "DIRECCION_PUNTO_LLEGADA": sunatEmbededDespatchAdvice.DeliveryAddress.StreetName = new StreetNameType() { Value = valor }; break;
                                case "URBANIZACION_PUNTO_LLEGADA": sunatEmbededDespatchAdvice.DeliveryAddress.CitySubdivisionName = new CitySubdivisionNameType() { Value = valor }; break;
                                case "PROVINCIA_PUNTO_LLEGADA": sunatEmbededDespatchAdvice.DeliveryAddress.CityName = new CityNameType() { Value = valor }; break;
                                case "DEPARTAMENTO_PUNTO_LLEGADA": sunatEmbededDespatchAdvice.DeliveryAddress.CountrySubentity = new CountrySubentityType() { Value = valor }; break;
                                case "DISTRITO_PUNTO_LLEGADA": sunatEmbededDespatchAdvice.DeliveryAddress.District = new DistrictType() { Value = valor }; break;
                                case "CODIGO_PAIS_PUNTO_LLEGADA": sunatEmbededDespatchAdvice.DeliveryAddress.Country = new CountryType() { IdentificationCode = new IdentificationCodeType() { Value = valor } }; break;
                                // Creates the one road transport entry. CONSTANCIA_INSCRIPCION and
                                // MARCA_VEHICULO write into it without a null check, so the plate
                                // must come first in the schema.
                                case "PLACA_VEHICULO":
                                    sunatEmbededDespatchAdvice.SUNATRoadTransport[0] = new SUNATRoadTransportType();
                                    sunatEmbededDespatchAdvice.SUNATRoadTransport[0].LicensePlateID = new LicensePlateIDType() { Value = valor };
                                    break;
                                case "CONSTANCIA_INSCRIPCION": sunatEmbededDespatchAdvice.SUNATRoadTransport[0].TransportAuthorizationCode = new TransportAuthorizationCodeType() { Value = valor }; break;
                                case "MARCA_VEHICULO": sunatEmbededDespatchAdvice.SUNATRoadTransport[0].BrandName = new BrandNameType() { Value = valor }; break;
                                case "LICENCIA_CONDUCIR":
                                    sunatEmbededDespatchAdvice.DriverParty.Party.PartyIdentification[0] = new PartyIdentificationType() { ID = new IDType() { Value = valor } };
                                    break;
                                case "NUM_ID_TRANSPORTISTA": sunatEmbededDespatchAdvice.SUNATCarrierParty.CustomerAssignedAccountID = new CustomerAssignedAccountIDType() { Value = valor }; break;
                                // Each value replaces the carrier's AdditionalAccountID array with
                                // a new one-element array.
                                case "TIPO_DOC_ID_TRANSPORTISTA": sunatEmbededDespatchAdvice.SUNATCarrierParty.AdditionalAccountID = new AdditionalAccountIDType[1] { new AdditionalAccountIDType() { Value = valor } }; break;
                                case "RAZON_SOCIAL_TRANSPORTISTA":
                                    sunatEmbededDespatchAdvice.SUNATCarrierParty.Party.PartyLegalEntity[0] = new PartyLegalEntityType();
                                    sunatEmbededDespatchAdvice.SUNATCarrierParty.Party.PartyLegalEntity[0].RegistrationName = new RegistrationNameType() { Value = valor };
                                    break;
                                case "CODIGO_MODALIDAD_TRANSPORTE":
                                    if (!string.IsNullOrEmpty(valor))
                                    {
                                        sunatEmbededDespatchAdvice.TransportModeCode = new TransportModeCodeType1() { Value = valor };
                                    }
                                    break;
                                case "TOTAL_PESO_BRUTO":
                                    if (!string.IsNullOrEmpty(valor))
                                    {
                                        if (sunatEmbededDespatchAdvice.GrossWeightMeasure == null) sunatEmbededDespatchAdvice.GrossWeightMeasure = new GrossWeightMeasureType();
                                        // Replaces the measure object, dropping a unit code set
                                        // earlier, so CODIGO_UNIDAD_MEDIDA must come after
                                        // TOTAL_PESO_BRUTO.
                                        sunatEmbededDespatchAdvice.GrossWeightMeasure = new GrossWeightMeasureType() { Value = UtilsStrings.ToDecimal(valor, 2) };
                                    }
                                    break;
                                case "CODIGO_UNIDAD_MEDIDA":
                                    if (!string.IsNullOrEmpty(valor))
                                    {
                                        if (sunatEmbededDespatchAdvice.GrossWeightMeasure == null) sunatEmbededDespatchAdvice.GrossWeightMeasure = new GrossWeightMeasureType();
                                        // Enum.Parse throws on an unknown unit; this does not use
                                        // the NIU fallback of GetUnidadMedidaUnitCode.
                                        sunatEmbededDespatchAdvice.GrossWeightMeasure.unitCode = (UnitCodeContentType)Enum.Parse(typeof(UnitCodeContentType), valor);
                                    }
                                    break;

                            }
                        }
                    }
                }
            }

            // Attached whenever the section has records, even if every value was empty.
            sunatAddtionalInformation.SUNATEmbededDespatchAdvice = sunatEmbededDespatchAdvice;
        }

        /// <summary>
        /// Genera y retorna los datos del cargas.
        /// </summary>
        /// <param name="seccion">Sección del esquema de campos SUNAT.</param>
        /// <param name="additionalInformationType">Información adicional a completar.</param>
        protected void FillSUNATCosts(Constantes.SECCIONES_SUNAT seccion, UBL20.AdditionalInformationType1 additionalInformationType)
        {
            // Only NUMERO_PLACA_VEHICULO from this section is written; other fields are read and
            // validated but have no case. The costs object is attached whenever the section has
            // records, even when no plate was found.
            this.FiltrarListas(seccion.ToString(), out this.mapeosSeccion, out this.camposSUNATSeccion);
            int cantidadRegistros = this.GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);

            if (cantidadRegistros == 0)
                return;

            SUNATCostsType sunatCosts = new SUNATCostsType();

            foreach (CampoSUNAT campoSUNAT in this.camposSUNATSeccion)
            {
                CampoSUNATErrores erroresCampo = new CampoSUNATErrores();
                List<string> valoresCampoSUNAT = this.GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, campoSUNAT, ref erroresCampo);

                if (valoresCampoSUNAT.Count == 0)
                {
                }
                else if (erroresCampo.Count != 0)
                {
                    this.Errores.AddRange(erroresCampo);
                }
                else
                {
                    for (int i = 0; i < cantidadRegistros; i++)
                    {
                        int r = (i);
                        if (valoresCampoSUNAT.Count < cantidadRegistros) r = 0;

                        switch (campoSUNAT.Campo)
                        {
                            case "NUMERO_PLACA_VEHICULO": if (!string.IsNullOrEmpty(valoresCampoSUNAT[r]))
                                {
                                    // A new RoadTransport is made for each non-empty plate, so
                                    // with several records the last plate wins.
                                    sunatCosts.RoadTransport = new RoadTransportType();
                                    sunatCosts.RoadTransport.LicensePlateID = new LicensePlateIDType();
                                    sunatCosts.RoadTransport.LicensePlateID.Value = valoresCampoSUNAT[r];
                                    break;
                                }
                                break;
                        }
                    }
                }
            }

            additionalInformationType.SUNATCosts = sunatCosts;
        }

        /// <summary>
        /// Genera y retorna los datos del deducciones.
        /// </summary>
        /// <param name="seccion">Sección del esquema de campos SUNAT.</param>
        /// <param name="additionalInformationType">Información adicional a completar.</param>
        protected void FillSUNATDeductions(Constantes.SECCIONES_SUNAT seccion, UBL20.AdditionalInformationType1 additionalInformationType)
        {
            this.FiltrarListas(seccion.ToString(), out this.mapeosSeccion, out this.camposSUNATSeccion);
            int cantidadRegistros = this.GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);

            if (cantidadRegistros == 0)
                return;

            // Every node under the deductions object is created by the first field that needs it,
            // and each level holds a single element at index 0. Several records therefore
            // overwrite the same nodes.
            SUNATDeductionsType sunatDeductions = new SUNATDeductionsType();

            foreach (CampoSUNAT campoSUNAT in this.camposSUNATSeccion)
            {
                CampoSUNATErrores erroresCampo = new CampoSUNATErrores();
                List<string> valoresCampoSUNAT = this.GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, campoSUNAT, ref erroresCampo);

                if (valoresCampoSUNAT.Count == 0)
                {
                }
                else if (erroresCampo.Count != 0)
                {
                    this.Errores.AddRange(erroresCampo);
                }
                else
                {
                    for (int i = 0; i < cantidadRegistros; i++)
                    {
                        int r = (i);
                        if (valoresCampoSUNAT.Count < cantidadRegistros) r = 0;

                        switch (campoSUNAT.Campo)
                        {
                            case "MATRICULA_EMBARCACION":
                                if (!UtilsStrings.IsNullOrEmpty(valoresCampoSUNAT[r]))
                                {
                                    if (sunatDeductions.SUNATAquaticResources == null) sunatDeductions.SUNATAquaticResources = new SUNATAquaticResourcesType[] { new SUNATAquaticResourcesType() };
                                    if (sunatDeductions.SUNATAquaticResources[0].MaritimeTransport == null) sunatDeductions.SUNATAquaticResources[0].MaritimeTransport = new MaritimeTransportType();
                                    sunatDeductions.SUNATAquaticResources[0].MaritimeTransport.VesselID = new VesselIDType() { Value = valoresCampoSUNAT[r] };
                                }
                                break;
                            case "NOMBRE_EMBARCACION":
                                if (!UtilsStrings.IsNullOrEmpty(valoresCampoSUNAT[r]))
                                {
                                    if (sunatDeductions.SUNATAquaticResources == null) sunatDeductions.SUNATAquaticResources = new SUNATAquaticResourcesType[] { new SUNATAquaticResourcesType() };
                                    if (sunatDeductions.SUNATAquaticResources[0].MaritimeTransport == null) sunatDeductions.SUNATAquaticResources[0].MaritimeTransport = new MaritimeTransportType();
                                    sunatDeductions.SUNATAquaticResources[0].MaritimeTransport.VesselName = new VesselNameType() { Value = valoresCampoSUNAT[r] };
                                }
                                break;
                            case "DESCRIPCION_ESPECIE_VENDIDA":
                                if (!UtilsStrings.IsNullOrEmpty(valoresCampoSUNAT[r]))
                                {
                                    if (sunatDeductions.SUNATAquaticResources == null) sunatDeductions.SUNATAquaticResources = new SUNATAquaticResourcesType[] { new SUNATAquaticResourcesType() };
                                    sunatDeductions.SUNATAquaticResources[0].Description = new DescriptionType() { Value = valoresCampoSUNAT[r] };
                                }
                                break;
                            case "LUGAR_DESCARGA":
                                if (!UtilsStrings.IsNullOrEmpty(valoresCampoSUNAT[r]))
                                {
                                    if (sunatDeductions.SUNATAquaticResources == null) sunatDeductions.SUNATAquaticResources = new SUNATAquaticResourcesType[] { new SUNATAquaticResourcesType() };
                                    sunatDeductions.SUNATAquaticResources[0].StreetName = new StreetNameType() { Value = valoresCampoSUNAT[r] };
                                }
                                break;
                            case "FECHA_DESCARGA":
                                if (!UtilsStrings.IsNullOrEmpty(valoresCampoSUNAT[r]))
                                {
                                    if (sunatDeductions.SUNATAquaticResources == null) sunatDeductions.SUNATAquaticResources = new SUNATAquaticResourcesType[] { new SUNATAquaticResourcesType() };
                                    // Dates are read in SUNAT format through
                                    // UtilsStrings.SUNATDateToDateTime, not with DateTime.Parse.
                                    sunatDeductions.SUNATAquaticResources[0].DeliveryDate = new DeliveryDateType() { Value = UtilsStrings.SUNATDateToDateTime(valoresCampoSUNAT[r]) };
                                }
                                break;
                            case "MONTO_REFRENCIAL":
                                if (!UtilsStrings.IsNullOrEmpty(valoresCampoSUNAT[r]))
                                {
                                    if (sunatDeductions.SUNATReferenceValue == null) sunatDeductions.SUNATReferenceValue = new SUNATReferenceValueType();
                                    if (sunatDeductions.SUNATReferenceValue.Amount == null) sunatDeductions.SUNATReferenceValue.Amount = new AmountType1();
                                    // Amounts are rounded to 2 decimals, and the currency is set
                                    // independently by its own field.
                                    sunatDeductions.SUNATReferenceValue.Amount.Value = UtilsStrings.ToDecimal(valoresCampoSUNAT[r], 2);
                                }
                                break;
                            case "MONEDA_MONTO_REFERENCIAL":
                                if (!UtilsStrings.IsNullOrEmpty(valoresCampoSUNAT[r]))
                                {
                                    if (sunatDeductions.SUNATReferenceValue == null) sunatDeductions.SUNATReferenceValue = new SUNATReferenceValueType();
                                    if (sunatDeductions.SUNATReferenceValue.Amount == null) sunatDeductions.SUNATReferenceValue.Amount = new AmountType1();
                                    sunatDeductions.SUNATReferenceValue.Amount.currencyID = CDPSUNAT.GetMonedaCurrencyCode(valoresCampoSUNAT[r]);
                                }
                                break;
                            case "MONTO_REFERENCIAL_PRELIMINAR_VIAJE":
                                if (!UtilsStrings.IsNullOrEmpty(valoresCampoSUNAT[r]))
                                {
                                    if (sunatDeductions.SUNATReferenceValue == null) sunatDeductions.SUNATReferenceValue = new SUNATReferenceValueType();
                                    if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel == null) sunatDeductions.SUNATReferenceValue.SUNATValueTravel = new SUNATValueTravelType[] { new SUNATValueTravelType() };
                                    if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].Amount == null) sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].Amount = new AmountType1();
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].Amount.Value = UtilsStrings.ToDecimal(valoresCampoSUNAT[r], 2);
                                }
                                break;
                            case "MONEDA_MONTO_REFERENCIAL_PRELIMINAR_VIAJE":
                                if (!UtilsStrings.IsNullOrEmpty(valoresCampoSUNAT[r]))
                                {
                                    if (sunatDeductions.SUNATReferenceValue == null) sunatDeductions.SUNATReferenceValue = new SUNATReferenceValueType();
                                    if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel == null) sunatDeductions.SUNATReferenceValue.SUNATValueTravel = new SUNATValueTravelType[] { new SUNATValueTravelType() };
                                    if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].Amount == null) sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].Amount = new AmountType1();
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].Amount.currencyID = CDPSUNAT.GetMonedaCurrencyCode(valoresCampoSUNAT[r]);
                                }
                                break;
                            case "INDICA_FACTOR_RETORNO_VIAJE":
                                if (!UtilsStrings.IsNullOrEmpty(valoresCampoSUNAT[r]))
                                {
                                    if (sunatDeductions.SUNATReferenceValue == null) sunatDeductions.SUNATReferenceValue = new SUNATReferenceValueType();
                                    if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel == null) sunatDeductions.SUNATReferenceValue.SUNATValueTravel = new SUNATValueTravelType[] { new SUNATValueTravelType() };
                                    // Boolean.Parse accepts only "True" or "False", ignoring case.
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].ReturnabilityIndicator = new ReturnabilityIndicatorType() { Value = Boolean.Parse(valoresCampoSUNAT[r]) };
                                }
                                break;
                            case "PUNTO_ORIGEN_VIAJE":
                                if (!UtilsStrings.IsNullOrEmpty(valoresCampoSUNAT[r]))
                                {
                                    if (sunatDeductions.SUNATReferenceValue == null) sunatDeductions.SUNATReferenceValue = new SUNATReferenceValueType();
                                    if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel == null) sunatDeductions.SUNATReferenceValue.SUNATValueTravel = new SUNATValueTravelType[] { new SUNATValueTravelType() };
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].OriginAddress = new AddressType() { StreetName = new StreetNameType() { Value = valoresCampoSUNAT[r] } };
                                }
                                break;
                            case "PUNTO_DESTINO_VIAJE":
                                if (!UtilsStrings.IsNullOrEmpty(valoresCampoSUNAT[r]))
                                {
                                    if (sunatDeductions.SUNATReferenceValue == null) sunatDeductions.SUNATReferenceValue = new SUNATReferenceValueType();
                                    if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel == null) sunatDeductions.SUNATReferenceValue.SUNATValueTravel = new SUNATValueTravelType[] { new SUNATValueTravelType() };
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].DeliveryAddress = new AddressType() { StreetName = new StreetNameType() { Value = valoresCampoSUNAT[r] } };
                                }
                                break;
                            case "CARGA_EFECTIVA_TN_POR_VEHICULO":
                                if (!UtilsStrings.IsNullOrEmpty(valoresCampoSUNAT[r]))
                                {
                                    if (sunatDeductions.SUNATReferenceValue == null) sunatDeductions.SUNATReferenceValue = new SUNATReferenceValueType();
                                    if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel == null) sunatDeductions.SUNATReferenceValue.SUNATValueTravel = new SUNATValueTravelType[] { new SUNATValueTravelType() };
                                    if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle == null) sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle = new SUNATValueVehicleType[] { new SUNATValueVehicleType() };
                                    if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].Quantity == null) sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].Quantity = new QuantityType1();
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].Quantity.Value = UtilsStrings.ToDecimal(valoresCampoSUNAT[r], 2);
                                }
                                break;
                            case "UNIDAD_MEDIDA_CARGA_EFECTIVA_TN_POR_VEHICULO":
                                if (!UtilsStrings.IsNullOrEmpty(valoresCampoSUNAT[r]))
                                {
                                    if (sunatDeductions.SUNATReferenceValue == null) sunatDeductions.SUNATReferenceValue = new SUNATReferenceValueType();
                                    if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel == null) sunatDeductions.SUNATReferenceValue.SUNATValueTravel = new SUNATValueTravelType[] { new SUNATValueTravelType() };
                                    if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle == null) sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle = new SUNATValueVehicleType[] { new SUNATValueVehicleType() };
                                    if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].Quantity == null) sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].Quantity = new QuantityType1();
                                    // GetUnidadMedidaUnitCode falls back to NIU for an unknown
                                    // unit, so a non-empty value never throws here.
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].Quantity.unitCode = CDPSUNAT.GetUnidadMedidaUnitCode(valoresCampoSUNAT[r]);
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].Quantity.unitCodeSpecified = true;
                                }
                                break;
                            case "MONTO_REFERENCIAL_POR_VEHICULO":
                                if (!UtilsStrings.IsNullOrEmpty(valoresCampoSUNAT[r]))
                                {
                                    if (sunatDeductions.SUNATReferenceValue == null) sunatDeductions.SUNATReferenceValue = new SUNATReferenceValueType();
                                    if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel == null) sunatDeductions.SUNATReferenceValue.SUNATValueTravel = new SUNATValueTravelType[] { new SUNATValueTravelType() };
                                    if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle == null) sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle = new SUNATValueVehicleType[] { new SUNATValueVehicleType() };
                                    if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].Amount == null) sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].Amount = new AmountType1();
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].Amount.Value = UtilsStrings.ToDecimal(valoresCampoSUNAT[r], 2);
                                }
                                break;
                            case "MONEDA_MONTO_REFERENCIAL_POR_VEHICULO":
                                if (!UtilsStrings.IsNullOrEmpty(valoresCampoSUNAT[r]))
                                {
                                    if (sunatDeductions.SUNATReferenceValue == null) sunatDeductions.SUNATReferenceValue = new SUNATReferenceValueType();
                                    if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel == null) sunatDeductions.SUNATReferenceValue.SUNATValueTravel = new SUNATValueTravelType[] { new SUNATValueTravelType() };
                                    if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle == null) sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle = new SUNATValueVehicleType[] { new SUNATValueVehicleType() };
                                    if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].Amount == null) sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].Amount = new AmountType1();
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].Amount.currencyID = CDPSUNAT.GetMonedaCurrencyCode(valoresCampoSUNAT[r]);
                                }
                                break;
                            case "CONFIGURACION_VEHICULAR":
                                if (!UtilsStrings.IsNullOrEmpty(valoresCampoSUNAT[r]))
                                {
                                    if (sunatDeductions.SUNATReferenceValue == null) sunatDeductions.SUNATReferenceValue = new SUNATReferenceValueType();
                                    if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel == null) sunatDeductions.SUNATReferenceValue.SUNATValueTravel = new SUNATValueTravelType[] { new SUNATValueTravelType() };
                                    if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle == null) sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle = new SUNATValueVehicleType[] { new SUNATValueVehicleType() };
                                    if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport == null) sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport = new SUNATTransportType[] { new SUNATTransportType() };
                                    // The vehicle configuration code and the payload quantity
                                    // share the same SUNATTransport[0] entry.
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport[0].TransportMeansTypeCode = new TransportMeansTypeCodeType() { Value = valoresCampoSUNAT[r] };
                                }
                                break;
                            case "CARGA_UTIL_TN_VEHICULO_EN_VIAJE":
                                if (!UtilsStrings.IsNullOrEmpty(valoresCampoSUNAT[r]))
                                {
                                    if (sunatDeductions.SUNATReferenceValue == null) sunatDeductions.SUNATReferenceValue = new SUNATReferenceValueType();
                                    if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel == null) sunatDeductions.SUNATReferenceValue.SUNATValueTravel = new SUNATValueTravelType[] { new SUNATValueTravelType() };
                                    if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle == null) sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle = new SUNATValueVehicleType[] { new SUNATValueVehicleType() };
                                    if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport == null) sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport = new SUNATTransportType[] { new SUNATTransportType() };
                                    if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport[0].Quantity == null) sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport[0].Quantity = new QuantityType1();
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport[0].Quantity.Value = UtilsStrings.ToDecimal(valoresCampoSUNAT[r], 2);
                                }
                                break;
                            case "UNIDAD_MEDIDA_CARGA_UTIL_VEHICULO_EN_VIAJE":
                                if (!UtilsStrings.IsNullOrEmpty(valoresCampoSUNAT[r]))
                                {
                                    if (sunatDeductions.SUNATReferenceValue == null) sunatDeductions.SUNATReferenceValue = new SUNATReferenceValueType();
                                    if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel == null) sunatDeductions.SUNATReferenceValue.SUNATValueTravel = new SUNATValueTravelType[] { new SUNATValueTravelType() };
                                    if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle == null) sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle = new SUNATValueVehicleType[] { new SUNATValueVehicleType() };
                                    if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport == null) sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport = new SUNATTransportType[] { new SUNATTransportType() };
                                    if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport[0].Quantity == null) sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport[0].Quantity = new QuantityType1();
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport[0].Quantity.unitCode = CDPSUNAT.GetUnidadMedidaUnitCode(valoresCampoSUNAT[r]);
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport[0].Quantity.unitCodeSpecified = true;
                                }
                                break;
                            case "MONTO_REFERENCIAL_TM_VIAJE":
                                if (!UtilsStrings.IsNullOrEmpty(valoresCampoSUNAT[r]))
                                {
                                    if (sunatDeductions.SUNATReferenceValue == null) sunatDeductions.SUNATReferenceValue = new SUNATReferenceValueType();
                                    if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel == null) sunatDeductions.SUNATReferenceValue.SUNATValueTravel = new SUNATValueTravelType[] { new SUNATValueTravelType() };
                                    if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle == null) sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle = new SUNATValueVehicleType[] { new SUNATValueVehicleType() };
                                    if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport == null) sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport = new SUNATTransportType[] { new SUNATTransportType() };
                                    if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport[0].Amount == null) sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport[0].Amount = new AmountType1();
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport[0].Amount.Value = UtilsStrings.ToDecimal(valoresCampoSUNAT[r], 2);
                                }
                                break;
                            case "MONEDA_MONTO_REFERENCIAL_TM_VIAJE":
                                if (!UtilsStrings.IsNullOrEmpty(valoresCampoSUNAT[r]))
                                {
                                    if (sunatDeductions.SUNATReferenceValue == null) sunatDeductions.SUNATReferenceValue = new SUNATReferenceValueType();
                                    if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel == null) sunatDeductions.SUNATReferenceValue.SUNATValueTravel = new SUNATValueTravelType[] { new SUNATValueTravelType() };
                                    if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle == null) sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle = new SUNATValueVehicleType[] { new SUNATValueVehicleType() };
                                    if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport == null) sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport = new SUNATTransportType[] { new SUNATTransportType() };
                                    if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport[0].Amount == null) sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport[0].Amount = new AmountType1();
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport[0].Amount.currencyID = CDPSUNAT.GetMonedaCurrencyCode(valoresCampoSUNAT[r]);
                                }
                                break;
                        }
                    }
                }
            }

            // Attached whenever the section has records, even when every value was empty.
            additionalInformationType.SUNATDeductions = sunatDeductions;
        }

        /// <summary>
        /// Genera y retorna los datos adicionales del documento de garreren en AdditionalDocumentInformation.
        /// </summary>
        /// <param name="additionalDocumentInformation">Información adicional a completar.</param>
        /// <param name="seccion">Sección del esquema de campos SUNAT.</param>
        protected void FillAddInfoForGarrerenUblExtension(AdditionalDocumentInformation additionalDocumentInformation, Constantes.SECCIONES_SUNAT seccion)
        {
            // Unlike most fill methods, there is no early return. With zero records the header is
            // still replaced, but no field is written, because the inner loop does not run.
            this.FiltrarListas(seccion.ToString(), out this.mapeosSeccion, out this.camposSUNATSeccion);
            int cantidadRegistros = this.GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);
            // Header is replaced with a new object, so anything written into it earlier is lost.
            // The notes fill method, which writes Header.AdditionalProperty, therefore has to run
            // after this one.
            additionalDocumentInformation.Header = new AdditionalDocumentInformationHeader();

            foreach (CampoSUNAT campoSUNAT in this.camposSUNATSeccion)
            {
                CampoSUNATErrores erroresCampo = new CampoSUNATErrores();
                List<string> valoresCampoSUNAT = this.GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, campoSUNAT, ref erroresCampo);

                if (valoresCampoSUNAT.Count == 0)
                {
                }
                else if (erroresCampo.Count != 0)
                {
                    this.Errores.AddRange(erroresCampo);
                }
                else
                {
                    for (int i = 0; i < cantidadRegistros; i++)
                    {
                        string valor = valoresCampoSUNAT[valoresCampoSUNAT.Count < cantidadRegistros ? 0 : i];
                        switch (campoSUNAT.Campo)
                        {
                            case "NRO_RESOLUCION_SUNAT":
                                additionalDocumentInformation.Header.TaxAuthorityResolutionNumber = valor;
                                break;
                            case "CODIGO_IMPRESORA":
                                if (!string.IsNullOrEmpty(valor))
                                {
                                    additionalDocumentInformation.Header.Printer = valor;
                                }
                                break;
                            case "CODIGO_PLANTILLA":
                                if (!string.IsNullOrEmpty(valor))
                                {
                                    additionalDocumentInformation.Header.PDFTemplate = valor;
                                }
                                break;
                            case "CANTIDAD_COPIAS":
                                if (!string.IsNullOrEmpty(valor))
                                {
                                    additionalDocumentInformation.Header.Copies = valor;
                                }
                                break;
                            case "ES_BAJA":
                                // isCancel keeps the raw text; MOTIVO_BAJA compares it with "1".
                                additionalDocumentInformation.Header.isCancel = valor;
                                break;
                            case "MOTIVO_BAJA":
                                // The reason is kept only when ES_BAJA set isCancel to "1"
                                // earlier, so ES_BAJA must come before MOTIVO_BAJA in the schema.
                                if (additionalDocumentInformation.Header.isCancel == "1")
                                {
                                    additionalDocumentInformation.Header.CancelReason = valor;
                                }
                                break;
                            case "RECEPTOR_RUC":
                                // The receiver RUC is copied as text with no emptiness check, so
                                // an empty value is written too.
                                additionalDocumentInformation.Header.IDRecept = valor;
                                break;
                            case "CDP_TIPO":
                                additionalDocumentInformation.Header.DocumentSubType = valor;
                                break;
                            case "CAMPO_ADICIONAL":
                                if (!string.IsNullOrEmpty(valor))
                                {
                                    additionalDocumentInformation.Header.AdditionalInformation = valor;
                                }
                                break;
                            case "TOTAL_IMPUESTOS":
                                additionalDocumentInformation.Header.TotalTaxes = valor;
                                break;
                            case "TOTAL_DESCUENTOS":
                                additionalDocumentInformation.Header.GeneralTotalDiscounts = valor;
                                break;
                            case "FECHA_VENCIMIENTO":
                                if (!string.IsNullOrEmpty(valor))
                                {
                                    additionalDocumentInformation.Header.DueDate = valor;
                                }
                                break;
                            // Shares the header slot with NRO_RESOLUCION_SUNAT; the later of the
                            // two wins.
                            case "NUMERO_RESOLUCION":
                                additionalDocumentInformation.Header.TaxAuthorityResolutionNumber = valor;
                                break;
                            // Shares isCancel with ES_BAJA; the later field wins.
                            case "TIPO_ACCION_COMPROBANTE":
                                additionalDocumentInformation.Header.isCancel = valor;
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Genera y retorna datos adicionales para las Notas del documento de garreren en AdditionalDocumentInformation.
        /// </summary>
        /// <param name="additionalDocumentInformation">Información adicional a completar.</param>
        /// <param name="seccion">Sección del esquema de campos SUNAT.</param>
        protected void FillNotesForGarrerenUblExtension(AdditionalDocumentInformation additionalDocumentInformation, Constantes.SECCIONES_SUNAT seccion)
        {
            // Builds one property per record of the notes section, each holding an ID and a value.
            // Header must already exist, because the result is written into it.
            this.FiltrarListas(seccion.ToString(), out this.mapeosSeccion, out this.camposSUNATSeccion);
            int cantidadRegistros = this.GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);

            List<AdditionalDocumentInformationHeaderAdditionalProperty> listaProp = new List<AdditionalDocumentInformationHeaderAdditionalProperty>();

            // Without records, AdditionalProperty is left as it was instead of being set to an
            // empty array.
            if (cantidadRegistros == 0)
                return;

            for (int i = 0; i < cantidadRegistros; i++)
                listaProp.Add(new AdditionalDocumentInformationHeaderAdditionalProperty());

            foreach (CampoSUNAT campoSUNAT in this.camposSUNATSeccion)
            {
                CampoSUNATErrores erroresCampo = new CampoSUNATErrores();
                List<string> valoresCampoSUNAT = this.GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, campoSUNAT, ref erroresCampo);

                if (valoresCampoSUNAT.Count == 0)
                {
                }
                else if (erroresCampo.Count != 0)
                {
                    this.Errores.AddRange(erroresCampo);
                }
                else
                {
                    for (int i = 0; i < cantidadRegistros; i++)
                    {
                        int r = (i);
                        if (valoresCampoSUNAT.Count < cantidadRegistros) r = 0;

                        switch (campoSUNAT.Campo)
                        {
                            case "CODIGO_NOTA_ADICIONAL":
                            case "CODIGO":
                                // Either code field name sets ID and either description field name
                                // sets Value, so a schema may use either pair.
                                listaProp[i].ID = valoresCampoSUNAT[r];
                                break;
                            case "VALOR_NOTA_ADICIONAL":
                            case "DESCRIPCION":
                                listaProp[i].Value = valoresCampoSUNAT[r];
                                break;
                        }
                    }
                }
            }

            // Replaces any AdditionalProperty array set earlier; Header must be non-null at this
            // point.
            additionalDocumentInformation.Header.AdditionalProperty = listaProp.ToArray();
        }

        /// <summary>
        /// Genera y retorna los datos adicionales del documento de garreren en AdditionalDocumentInformation.
        /// </summary>
        /// <param name="additionalDocumentInformation">Información adicional a completar.</param>
        /// <param name="seccion">Sección del esquema de campos SUNAT.</param>
        protected void FillAddInfoForGarrerenUblExtensionRES274(AdditionalDocumentInformation additionalDocumentInformation, Constantes.SECCIONES_SUNAT seccion)
        {
            // Header fill for a different layout: it handles fewer fields, and MOTIVO_BAJA is kept
            // whenever it is non-empty, with no isCancel check.
            try
            {
                this.FiltrarListas(seccion.ToString(), out this.mapeosSeccion, out this.camposSUNATSeccion);
                int cantidadRegistros = this.GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);
                // As in the other header fill, Header is replaced here, so earlier header content
                // is discarded.
                additionalDocumentInformation.Header = new AdditionalDocumentInformationHeader();

                foreach (CampoSUNAT campoSUNAT in this.camposSUNATSeccion)
                {
                    CampoSUNATErrores erroresCampo = new CampoSUNATErrores();
                    List<string> valoresCampoSUNAT = this.GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, campoSUNAT, ref erroresCampo);

                    if (valoresCampoSUNAT.Count == 0)
                    {
                    }
                    else if (erroresCampo.Count != 0)
                    {
                        this.Errores.AddRange(erroresCampo);
                    }
                    else
                    {
                        for (int i = 0; i < cantidadRegistros; i++)
                        {
                            string valor = valoresCampoSUNAT[valoresCampoSUNAT.Count < cantidadRegistros ? 0 : i];
                            switch (campoSUNAT.Campo)
                            {
                                case "TIPO_ACCION_COMPROBANTE":
                                    additionalDocumentInformation.Header.isCancel = valor;
                                    break;
                                case "MOTIVO_BAJA":
                                    if (!string.IsNullOrEmpty(valor))
                                    {
                                        additionalDocumentInformation.Header.CancelReason = valor;
                                    }
                                    break;
                                case "NUMERO_RESOLUCION":
                                    additionalDocumentInformation.Header.TaxAuthorityResolutionNumber = valor;
                                    break;
                                case "CODIGO_PLANTILLA":
                                    if (!string.IsNullOrEmpty(valor))
                                    {
                                        additionalDocumentInformation.Header.PDFTemplate = valor;
                                    }
                                    break;
                                case "CANTIDAD_COPIAS":
                                    if (!string.IsNullOrEmpty(valor))
                                    {
                                        additionalDocumentInformation.Header.Copies = valor;
                                    }
                                    break;
                                case "CODIGO_IMPRESORA":
                                    if (!string.IsNullOrEmpty(valor))
                                    {
                                        additionalDocumentInformation.Header.Printer = valor;
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The original exception is wrapped as text through ex.ToString. Its type is lost,
                // but its message and stack trace end up in the new message.
                throw new Exception("Error en la asignacion en la seccion ENCABEZADO: " + ex.ToString());
            }
        }

        /// <summary>
        /// Metodo privado que genera los campos AdditionalInformation > DiscountCharge en AdditionalDocumentInformation. 
        /// Los query se filtraran segun sunatSection y se rellenaran los campos
        /// </summary>
        /// <param name="addDocInfoGarreren">
        /// representa el objeto que se serializara en el campo AdditionalInformation para el cdp de garreren
        /// </param>
        /// <param name="sunatSection">
        /// seccion del mapper xml de sunat que corresponde a la lista de descuentos y sobrecargos arreglo que se genera
        /// </param>
        protected void CreateSummaryChargesAndDiscountsElementsInGarrerenUblExtension(AdditionalDocumentInformation addDocInfoGarreren, Constantes.SECCIONES_SUNAT sunatSection)
        {
            // Requires addDocInfoGarreren.Summary to be non-null. The DiscountCharge array is
            // sized to the record count and its slots are filled on demand. With zero records the
            // array is left untouched and no field writes anything.
            this.FiltrarListas(sunatSection.ToString(), out this.mapeosSeccion, out this.camposSUNATSeccion);
            int cantidadRegistros = this.GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);

            if (cantidadRegistros > 0)
                addDocInfoGarreren.Summary.DiscountCharge = new AdditionalDocumentInformationSummaryDiscountCharge[cantidadRegistros];

            foreach (CampoSUNAT campoSUNAT in this.camposSUNATSeccion)
            {
                CampoSUNATErrores erroresCampo = new CampoSUNATErrores();
                List<string> valoresCampoSUNAT = this.GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, campoSUNAT, ref erroresCampo);

                if (valoresCampoSUNAT.Count == 0)
                {
                }
                else if (erroresCampo.Count != 0)
                {
                    this.Errores.AddRange(erroresCampo);
                }
                else
                {
                    for (int i = 0; i < cantidadRegistros; i++)
                    {
                        string valor = valoresCampoSUNAT[valoresCampoSUNAT.Count < cantidadRegistros ? 0 : i];
                        // A slot is created by the first field that has values for it. If every
                        // field is skipped, the slots stay null in the array.
                        if (addDocInfoGarreren.Summary.DiscountCharge[i] == null)
                            addDocInfoGarreren.Summary.DiscountCharge[i] = new AdditionalDocumentInformationSummaryDiscountCharge();

                        switch (campoSUNAT.Campo)
                        {
                            case "CODIGO":
                                if (!string.IsNullOrEmpty(valor)) addDocInfoGarreren.Summary.DiscountCharge[i].DiscountChargeTypeCode = valor;
                                break;
                            case "DESCRIPCION":
                                if (!string.IsNullOrEmpty(valor)) addDocInfoGarreren.Summary.DiscountCharge[i].Description = valor;
                                break;
                            case "IMPORTE":
                                // Written with two decimals in the current culture's format; an
                                // empty value still writes an amount.
                                addDocInfoGarreren.Summary.DiscountCharge[i].Amount = UtilsStrings.ToDecimal(valor, 2).ToString();
                                break;
                            case "PORCENTAJE":
                                // Unlike IMPORTE, an empty percent writes nothing.
                                if (!string.IsNullOrEmpty(valor)) addDocInfoGarreren.Summary.DiscountCharge[i].Percent = UtilsStrings.ToDecimal(valor, 2).ToString();
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Metodo privado que genera los elementos allowancecharge para cada item de garreren en AdditionalDocumentInformationItem. 
        /// Los query se filtraran segun sunatSection y se rellenaran los campos
        /// </summary>
        /// <param name="item">Item de la información adicional.</param>
        /// <param name="sunatSection">
        /// seccion del mapper xml de sunat que corresponde a la lista de descuentos y sobrecargos arreglo que se genera
        /// </param>
        /// <param name="erpSubrecords">
        /// seccion del erp que representara el subrecord de descuentos o sobrecargo que se genera, especificamente
        /// seria en donde se iteran los items para recuperar los valores de los campos
        /// </param>
        /// <param name="currencyId">Código de moneda del importe.</param>
        protected List<UBL20.AllowanceChargeType> CreateItemAllowanceChargeElements(AdditionalDocumentInformationItem item, Constantes.SECCIONES_SUNAT sunatSection, ERPRecords erpSubrecords, string currencyId)
        {
            // Collects the section's values over erpSubrecords into a single allowance. The list
            // holds at most one entry, and every record overwrites the same object, so the last
            // record's non-empty values win.
            List<AllowanceChargeType> subRegistro = new Common.Entities.Base.List<AllowanceChargeType>();

            this.FiltrarListas(sunatSection.ToString(), out this.mapeosSeccion, out this.camposSUNATSeccion);
            int cantidadRegistros = this.GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion, erpSubrecords);

            if (cantidadRegistros == 0)
                return subRegistro;

            AllowanceChargeType allow = new AllowanceChargeType();
            // Starts with ChargeIndicator false; an INDICADOR field may change it.
            allow.ChargeIndicator = new ChargeIndicatorType() { Value = false };
            subRegistro.Add(allow);

            foreach (CampoSUNAT campoSUNAT in this.camposSUNATSeccion)
            {
                CampoSUNATErrores erroresCampo = new CampoSUNATErrores();
                List<string> valoresCampoSUNAT = this.GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, campoSUNAT, erpSubrecords, ref erroresCampo);
                if (valoresCampoSUNAT.Count == 0)
                {
                }
                else if (erroresCampo.Count != 0)
                {
                    this.Errores.AddRange(erroresCampo);
                }
                else
                {
                    for (int i = 0; i < cantidadRegistros; i++)
                    {
                        string valor = valoresCampoSUNAT[valoresCampoSUNAT.Count < cantidadRegistros ? 0 : i];
                        switch (campoSUNAT.Campo)
                        {
                            case "CODIGO":
                                if (!string.IsNullOrEmpty(valor))
                                {
                                    allow.AllowanceChargeReasonCode = new AllowanceChargeReasonCodeType1() { Value = valor };
                                }
                                break;
                            case "DESCRIPCION":
                                if (!string.IsNullOrEmpty(valor))
                                {
                                    allow.AllowanceChargeReason = new AllowanceChargeReasonType() { Value = valor };
                                }
                                break;
                            case "IMPORTE":
                                // The amount is converted without a decimal count, and an empty
                                // value still creates it.
                                allow.Amount = new AmountType1() { Value = UtilsStrings.ToDecimal(valor) };
                                // The currency comes from the parameter, not from a mapped field.
                                allow.Amount.currencyID = CDPSUNAT.GetMonedaCurrencyCode(currencyId);
                                break;
                            case "INDICADOR":
                                allow.ChargeIndicator = new ChargeIndicatorType();
                                allow.ChargeIndicator.Value = UtilsStrings.ParseChargeIndicator(valor);
                                break;
                        }
                    }
                }
            }

            return subRegistro;
        }

        /// <summary>
        /// Metodo privado que genera los campos DiscountCharge, para cada item de garreren en AdditionalDocumentInformationItem. 
        /// Los query se filtraran segun sunatSection y se rellenaran los campos
        /// </summary>
        /// <param name="isInvoice">Indica si el documento es una factura.</param>
        /// <param name="item">Item de la información adicional.</param>
        /// <param name="sunatSection">
        /// seccion del mapper xml de sunat que corresponde a la lista de descuentos y sobrecargos arreglo que se genera
        /// </param>
        /// <param name="erpSubrecords">
        /// seccion del erp que representara el subrecord de descuentos o sobrecargo que se genera, especificamente
        /// seria en donde se iteran los items para recuperar los valores de los campos
        /// </param>
        protected List<AdditionalDocumentInformationItemDiscountCharge> CreateItemDiscountChargeElementsInGarrerenUblExtension(bool isInvoice, AdditionalDocumentInformationItem item, Constantes.SECCIONES_SUNAT sunatSection, ERPRecords erpSubrecords)
        {
            // Same single-entry pattern: all sub-records write into one discount/charge entry, so
            // the last non-empty value per field wins. ID_LINEA_FACTURA writes the item's
            // InvoiceLineID instead of the entry.
            List<AdditionalDocumentInformationItemDiscountCharge> listaDiscountCharge = new List<AdditionalDocumentInformationItemDiscountCharge>();

            this.FiltrarListas(sunatSection.ToString(), out this.mapeosSeccion, out this.camposSUNATSeccion);
            int cantidadRegistros = this.GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion, erpSubrecords);

            if (cantidadRegistros == 0)
                return listaDiscountCharge;

            AdditionalDocumentInformationItemDiscountCharge discountChage = new AdditionalDocumentInformationItemDiscountCharge();
            listaDiscountCharge.Add(discountChage);

            foreach (CampoSUNAT campoSUNAT in this.camposSUNATSeccion)
            {
                CampoSUNATErrores erroresCampo = new CampoSUNATErrores();
                List<string> valoresCampoSUNAT = this.GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, campoSUNAT, erpSubrecords, ref erroresCampo);

                if (valoresCampoSUNAT.Count == 0)
                {
                }
                else if (erroresCampo.Count != 0)
                {
                    this.Errores.AddRange(erroresCampo);
                }
                else
                {
                    for (int i = 0; i < cantidadRegistros; i++)
                    {
                        string valor = valoresCampoSUNAT[valoresCampoSUNAT.Count < cantidadRegistros ? 0 : i];
                        switch (campoSUNAT.Campo)
                        {
                            case "CODIGO":
                                if (!string.IsNullOrEmpty(valor)) discountChage.DiscountChargeTypeCode = valor;
                                break;
                            case "DESCRIPCION":
                                if (!string.IsNullOrEmpty(valor)) discountChage.Description = valor;
                                break;
                            case "IMPORTE":
                                // Amount, percent and original amount are stored as raw text, with
                                // no number conversion.
                                if (!string.IsNullOrEmpty(valor)) discountChage.Amount = valor; break;
                            case "PORCENTAJE":
                                if (!string.IsNullOrEmpty(valor)) discountChage.Percent = valor; break;
                            case "IMPORTE_ORIGINAL":
                                if (!string.IsNullOrEmpty(valor)) discountChage.OriginalAmount = valor; break;
                            case "ID_LINEA_FACTURA":
                                if (!string.IsNullOrEmpty(valor)) item.InvoiceLineID = UtilsStrings.ToInt(valor); break;
                        }
                    }
                }
            }

            return listaDiscountCharge;
        }

        #endregion

        /// <summary>
        /// Método para validar los campos del certificado de retenciones
        /// </summary>
        /// <param name="secciones">Secciones del esquema de campos SUNAT.</param>
        protected void ValidarDatosDeEntrada(string[] secciones)
        {
            // Runs validation only. For each named section it refilters the shared lists, reads
            // every field once through GetValorCampoSUNAT and keeps the errors; nothing is built.
            foreach (var s in secciones)
            {
                this.FiltrarListas(s, out this.mapeosSeccion, out this.camposSUNATSeccion);

                foreach (CampoSUNAT campoSUNAT in this.camposSUNATSeccion)
                {
                    CampoSUNATErrores erroresCampo = new CampoSUNATErrores();

                    // The value is discarded; only the errors collected in erroresCampo matter
                    // here.
                    GetValorCampoSUNAT(campoSUNAT, ref erroresCampo);

                    if (erroresCampo.Count != 0)
                    {
                        this.Errores.AddRange(erroresCampo);
                    }
                }
            }
        }

        /// <summary>
        /// Indexed validation: each COMPROBANTE_RELACIONADO or COMPROBANTE_RELACIONADO_ITEM section
        /// moves to the next occurrence. Sections listed before the first of those are read at
        /// index -1.
        /// </summary>
        protected void ValidarDatosDeEntradaPorComprobante(string[] secciones)
        {
            // Example: for sections ["A", "COMPROBANTE_RELACIONADO", "B",
            // "COMPROBANTE_RELACIONADO_ITEM", "C"], A is read at index -1, COMPROBANTE_RELACIONADO
            // and B at 0, and COMPROBANTE_RELACIONADO_ITEM and C at 1. The counter moves forward
            // before filtering, so each marker section uses its new index.
            int indiceComprobante = 0;
            foreach (string t in secciones)
            {
                if (t == "COMPROBANTE_RELACIONADO")
                {
                    indiceComprobante++;
                }

                if (t == "COMPROBANTE_RELACIONADO_ITEM")
                {
                    indiceComprobante++;
                }

                this.FiltrarListas(t, out this.mapeosSeccion, out this.camposSUNATSeccion);

                foreach (CampoSUNAT campoSUNAT in this.camposSUNATSeccion)
                {
                    CampoSUNATErrores erroresCampo = new CampoSUNATErrores();
                    // indiceComprobante - 1 turns the one-based count of marker sections into the
                    // zero-based occurrence expected by GetValorCampoSUNATPorIndice.
                    GetValorCampoSUNATPorIndice(campoSUNAT, ref erroresCampo, indiceComprobante - 1);
                    if (erroresCampo.Count != 0)
                    {
                        this.Errores.AddRange(erroresCampo);
                    }
                }
            }
        }

        #endregion
    }
}
