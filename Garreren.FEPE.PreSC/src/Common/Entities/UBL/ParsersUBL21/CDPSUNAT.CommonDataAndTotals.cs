/*
 * Maps individual SUNAT field names and their string values onto a UBL 2.1 document and onto the
 * shared CDP, Hash and CDPTotales records. Callers invoke the Fill methods once per field, and
 * each method switches on the field name and writes one part of the target. CODIGO_MONEDA in
 * FillDatosComunes sets the shared TipoMoneda, which every amount written later by
 * FillMonetaryTotal uses as its currency, so common data must be filled before totals. The SUNAT
 * section methods first load the section's mappings into shared fields through FiltrarListas. They
 * then read per-record values and build a single extension node that replaces the one on the given
 * additional-information object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;
using System.Xml.XPath;

using Common.Entities.Mapeo;
using Common.Entities.Esquema;
using Common.Support;

using INVOICE_UBL = UBL21.InvoiceType;

using SIGNATURE_UBL = UBL21.SignatureType;
using PARTY_UBL = UBL21.PartyType;
using SIGNATORY_UBL = UBL21.SignatoryPartyType;
using SUPPLIERPARTY_UBL = UBL21.SupplierPartyType;
using CUSTOMERPARTY_UBL = UBL21.CustomerPartyType;
using CURRENCY_UBL = UBL21.CurrencyCodeContentType;
using EXTENSION_UBL = UBL21.UBLExtensionType;
using DOCUMENT_REFERENCE_UBL = UBL21.DocumentReferenceType;
using NOTE_UBL = UBL21.NoteType;
using INVOICELINE_UBL = UBL21.InvoiceLineType;
using PRICING_REFERENCE_UBL = UBL21.PricingReferenceType;
using PRICING_REFERENCE_UBL_IN = UBL21.PriceType;
using FORMAT_UBL = UBL21.FormatType;
using CODE_UBL = UBL21.CodeType;

namespace Common.Entities.UBL.ParsersUBL21
{
    public partial class CDPSUNAT
    {
        #region Seccion comun

        /// <summary>
        /// Routes one header field to both the UBL target and the internal records, so serie,
        /// number, date and total-related state stay consistent between the XML and CDP/Hash.
        /// Unknown field names fall through the switch and change nothing.
        /// </summary>
        internal void FillDatosComunes(string campoSUNAT, string valor, UBL21.IssueDateType IssueDate,
            UBL21.IDType ID, UBL21.UBLVersionIDType UBLVersionID, UBL21.CustomizationIDType CustomizationID,
            UBL21.DocumentCurrencyCodeType DocumentCurrencyCode, UBL21.IssueTimeType IssueTime, bool documentType)
        {
            switch (campoSUNAT)
            {
                case "ES_BAJA":
                    // Only the exact string "1" marks the document as voided; "0", "true", empty
                    // or null all give false.
                    CDP.EsBaja = valor == "1";
                    break;

                case "MOTIVO_BAJA":
                    CDP.MotivoBaja = valor;
                    break;

                case "FECHA_EMISION":
                    Hash.FechaEmision = valor;
                    // DateTime.Parse uses the current culture and throws FormatException on an
                    // unparseable or null value, while Hash keeps the raw string exactly as
                    // received.
                    CDP.FechaComprobante = DateTime.Parse(valor);
                    IssueDate.Value = DateTime.Parse(valor);
                    break;

                case "HORA_EMISION":
                    // An empty time is ignored entirely, leaving issuerHourValid, Hash, CDP and
                    // IssueTime untouched.
                    if (!String.IsNullOrEmpty(valor))
                    {
                        if (IssueTime == null)
                        {
                            IssueTime = new UBL21.IssueTimeType();
                        }
                        // This flag is raised only when a non-empty time arrives, so it tells
                        // later code whether an issue time was supplied.
                        issuerHourValid = true;
                        Hash.HoraEmision = valor;
                        CDP.HoraEmision = valor;
                        IssueTime.Value = valor;
                    }
                    break;

                case "CDP_NUMERO":
                    if (!String.IsNullOrEmpty(valor))
                    {
                        // Splits at the first hyphen, e.g. "F001-123" gives serie "F001" and
                        // correlativo "123"; a value with no hyphen makes IndexOf return -1 and
                        // Substring throws ArgumentOutOfRangeException.
                        Hash.Numero_serie = valor.Substring(0, valor.IndexOf('-'));
                        Hash.Numero_correlativo = valor.Substring(valor.IndexOf('-') + 1);
                        CDP.Serie = Hash.Numero_serie;
                        CDP.Numero = Hash.Numero_correlativo;
                        ID.Value = valor;
                    }
                    break;

                case "VERSION_UBL":
                    UBLVersionID.Value = valor;
                    break;

                case "VERSION_ESTRUCTURA":
                    CustomizationID.Value = valor;
                    // The agency name is written only in this method; FillDatosComunesCPE sets the
                    // customization value alone.
                    CustomizationID.schemeAgencyName = "PE:SUNAT";
                    break;

                case "CODIGO_MONEDA":
                    DocumentCurrencyCode.Value = valor;
                    TipoMoneda = GetMonedaCurrencyCode(valor);
                    // The ISO 4217 list attributes are added only when documentType is true;
                    // otherwise only the code value is written, while TipoMoneda is updated either
                    // way.
                    if (documentType)
                    {
                        DocumentCurrencyCode.listAgencyName = "United Nations Economic Commission for Europe";
                        DocumentCurrencyCode.listID = "ISO 4217 Alpha";
                        DocumentCurrencyCode.listName = "Currency";
                    }
                    
                    break;
            }
        }

        /// <summary>
        /// Same field routing as FillDatosComunes for the CPE variant, without issue time, list
        /// attributes or the agency name. CDP_NUMERO here has no empty check, so a null value
        /// throws NullReferenceException and an empty one throws on Substring.
        /// </summary>
        internal void FillDatosComunesCPE(string campoSUNAT, string valor, UBL21.IssueDateType IssueDate,
            UBL21.IDType ID, UBL21.UBLVersionIDType UBLVersionID, UBL21.CustomizationIDType CustomizationID,
            CURRENCY_UBL DocumentCurrencyCode)
        {
            switch (campoSUNAT)
            {
                case "ES_BAJA":
                    CDP.EsBaja = valor == "1";
                    break;

                case "MOTIVO_BAJA":
                    CDP.MotivoBaja = valor;
                    break;

                case "FECHA_EMISION":
                    Hash.FechaEmision = valor;
                    CDP.FechaComprobante = DateTime.Parse(valor);
                    IssueDate.Value = DateTime.Parse(valor);
                    break;

                case "CDP_NUMERO":
                    Hash.Numero_serie = valor.Substring(0, valor.IndexOf('-'));
                    Hash.Numero_correlativo = valor.Substring(valor.IndexOf('-') + 1);
                    CDP.Serie = Hash.Numero_serie;
                    CDP.Numero = Hash.Numero_correlativo;
                    ID.Value = valor;
                    break;

                case "VERSION_UBL":
                    UBLVersionID.Value = valor;
                    break;

                case "VERSION_ESTRUCTURA":
                    CustomizationID.Value = valor;
                    break;

                case "CODIGO_MONEDA":
                    DocumentCurrencyCode = GetMonedaCurrencyCode(valor);
                    break;
            }
        }

        /// <summary>
        /// Writes one monetary-total field, using TipoMoneda as the currency of each amount. The
        /// pre-creation blocks run before the switch so that the matching _MONEDA fields can set a
        /// currency on an object that already exists.
        /// </summary>
        internal void FillMonetaryTotal(string campoSUNAT, string valor, UBL21.MonetaryTotalType LegalMonetaryTotal,
            bool isDebitNote = false)
        {
            // The substring test matches both TOTAL_OTROS_CARGOS and TOTAL_OTROS_CARGOS_MONEDA,
            // and it creates a zero charge total even for an empty value; the TOTAL_OTROS_CARGOS
            // case below then removes it again when the value is empty.
            if (campoSUNAT.IndexOf("CARGO") != -1 && LegalMonetaryTotal.ChargeTotalAmount == null)
            {
                LegalMonetaryTotal.ChargeTotalAmount = new UBL21.ChargeTotalAmountType();
                LegalMonetaryTotal.ChargeTotalAmount.Value = 0.00M;
            }
            // The allowance total is pre-created only for a non-empty value, so
            // MONEDA_DESCUENTO_GLOBAL sets the currency only when the allowance total exists.
            if (campoSUNAT.IndexOf("DESCUENTO_GLOBAL") != -1 && (!String.IsNullOrEmpty(valor)
                && LegalMonetaryTotal.AllowanceTotalAmount == null))
            {
                LegalMonetaryTotal.AllowanceTotalAmount = new UBL21.AllowanceTotalAmountType();
                LegalMonetaryTotal.AllowanceTotalAmount.Value = 0.00M;
            }
            // Matches TOTAL_CON_IMPUESTOS, TOTAL_ACUMULADO_CON_IMPUESTOS and both _MONEDA fields,
            // but only for a non-empty value, so a currency field with a value can still set its
            // currency when no amount was sent.
            if (campoSUNAT.IndexOf("CON_IMPUESTOS") != -1 && (!String.IsNullOrEmpty(valor) && LegalMonetaryTotal.TaxInclusiveAmount == null))
            {
                LegalMonetaryTotal.TaxInclusiveAmount = new UBL21.TaxInclusiveAmountType();
                LegalMonetaryTotal.TaxInclusiveAmount.Value = 0.00M;
            }
            switch (campoSUNAT)
            {
                case "VALOR_VENTA":
                    LegalMonetaryTotal.LineExtensionAmount = new UBL21.LineExtensionAmountType();
                    LegalMonetaryTotal.LineExtensionAmount.Value = valor.ToDecimal();
                    LegalMonetaryTotal.LineExtensionAmount.currencyID = TipoMoneda;
                    break;

                case "TOTAL_OTROS_CARGOS":
                    if (!String.IsNullOrEmpty(valor))
                    {
                        // CDPTotales receives the same decimal as the XML amount, so the internal
                        // total of charges matches what is serialized.
                        LegalMonetaryTotal.ChargeTotalAmount.Value = valor.ToDecimal();
                        LegalMonetaryTotal.ChargeTotalAmount.currencyID = TipoMoneda;
                        CDPTotales.TotalCargos = valor.ToDecimal();
                    }
                    else
                    {
                        // An empty charge value drops the node, including the zero placeholder
                        // created above, so no zero ChargeTotalAmount is emitted.
                        LegalMonetaryTotal.ChargeTotalAmount = null;
                    }
                    break;

                case "TOTAL_OTROS_CARGOS_MONEDA":
                    // Relies on the charge total having been created by the CARGO pre-creation
                    // block, which runs for this field whatever the value is.
                    LegalMonetaryTotal.ChargeTotalAmount.currencyID = TipoMoneda;
                    break;

                case "TOTAL_GENERAL":
                    LegalMonetaryTotal.PayableAmount = LegalMonetaryTotal.PayableAmount ?? new UBL21.PayableAmountType();
                    // Hash keeps the total as text with two decimals and a period separator
                    // regardless of server culture, e.g. an input decimal of 1234.5 becomes
                    // "1234.50".
                    Hash.Total = valor.ToDecimal().ToString("F02", new CultureInfo("en-us"));
                    CDP.Total = LegalMonetaryTotal.PayableAmount.Value = valor.ToDecimal();
                    LegalMonetaryTotal.PayableAmount.currencyID = TipoMoneda;
                    break;

                case "TOTAL_GENERAL_MONEDA":
                    // Requires TOTAL_GENERAL to have been processed earlier, because only that
                    // case creates PayableAmount.
                    LegalMonetaryTotal.PayableAmount.currencyID = TipoMoneda;
                    break;

                case "MONTO_DESCUENTO_GLOBAL":
                    if (!String.IsNullOrEmpty(valor))
                    {
                        LegalMonetaryTotal.AllowanceTotalAmount.Value = valor.ToDecimal();
                        LegalMonetaryTotal.AllowanceTotalAmount.currencyID = TipoMoneda;
                    }
                    break;

                case "MONEDA_DESCUENTO_GLOBAL":
                    if (LegalMonetaryTotal.AllowanceTotalAmount != null)
                        LegalMonetaryTotal.AllowanceTotalAmount.currencyID = TipoMoneda;
                    break;

                // Both the accumulated and plain totals write the same node, so whichever field
                // arrives last determines TaxInclusiveAmount; a new object replaces the
                // placeholder created above.
                case "TOTAL_ACUMULADO_CON_IMPUESTOS":
                case "TOTAL_CON_IMPUESTOS":
                    if (!String.IsNullOrEmpty(valor))
                    {
                        LegalMonetaryTotal.TaxInclusiveAmount = new UBL21.TaxInclusiveAmountType();
                        LegalMonetaryTotal.TaxInclusiveAmount.Value = valor.ToDecimal();
                        LegalMonetaryTotal.TaxInclusiveAmount.currencyID = TipoMoneda;
                    }
                    break;

                case "TOTAL_ACUMULADO_CON_IMPUESTOS_MONEDA":
                case "TOTAL_CON_IMPUESTOS_MONEDA":
                    // Works only when a tax-inclusive amount already exists, either from an
                    // earlier non-empty total or from pre-creation triggered by a non-empty value
                    // here.
                    LegalMonetaryTotal.TaxInclusiveAmount.currencyID = TipoMoneda;
                    break;

                // TOTAL_ANTICIPO and TOTAL_ANTICIPOS both write PrepaidAmount, so when both are
                // sent the later one overwrites the earlier value.
                case "TOTAL_ANTICIPO":
                    if (UtilsStrings.IsNullOrEmpty(valor))
                        break;

                    if (LegalMonetaryTotal.PrepaidAmount == null)
                        LegalMonetaryTotal.PrepaidAmount = new UBL21.PrepaidAmountType();

                    LegalMonetaryTotal.PrepaidAmount.Value = valor.ToDecimal();
                    LegalMonetaryTotal.PrepaidAmount.currencyID = TipoMoneda;
                    break;

                case "TOTAL_ANTICIPO_MONEDA":
                    if (UtilsStrings.IsNullOrEmpty(valor))
                        break;

                    if (LegalMonetaryTotal.PrepaidAmount == null)
                        break;

                    LegalMonetaryTotal.PrepaidAmount.currencyID = TipoMoneda;
                    break;

                case "TOTAL_ANTICIPOS":
                    if (!string.IsNullOrEmpty(valor))
                    {

                        // Debit notes never receive a prepaid amount from TOTAL_ANTICIPOS,
                        // although TOTAL_ANTICIPO above still applies to them.
                        if (isDebitNote)
                            break;

                        if (UtilsStrings.IsNullOrEmpty(valor))
                            break;

                        if (LegalMonetaryTotal.PrepaidAmount == null)
                            LegalMonetaryTotal.PrepaidAmount = new UBL21.PrepaidAmountType();

                        LegalMonetaryTotal.PrepaidAmount.Value = valor.ToDecimal();
                        LegalMonetaryTotal.PrepaidAmount.currencyID = TipoMoneda;
                    }
                    break;

                // Each guard leaves the currency alone: for debit notes, for an empty value, and
                // when no prepaid amount was created earlier.
                case "TOTAL_ANTICIPOS_MONEDA":
                    if (isDebitNote)
                        break;

                    if (UtilsStrings.IsNullOrEmpty(valor))
                        break;

                    if (LegalMonetaryTotal.PrepaidAmount == null)
                        break;

                    LegalMonetaryTotal.PrepaidAmount.currencyID = TipoMoneda;
                    break;

                case "MONTO_REDONDEO_IMPORTE_TOTAL":
                    if (!String.IsNullOrEmpty(valor))
                    {
                        // Each non-empty rounding value builds a fresh node, so a repeated field
                        // replaces the previous rounding amount instead of adding to it.
                        LegalMonetaryTotal.PayableRoundingAmount = new UBL21.PayableRoundingAmountType();

                        LegalMonetaryTotal.PayableRoundingAmount.Value = valor.ToDecimal();
                        LegalMonetaryTotal.PayableRoundingAmount.currencyID = TipoMoneda;
                    }
                    break;
            }
        }

        /// <summary>
        /// Writes the legend into the first slot of invoice.Note, so the Note array must already
        /// exist with at least one element. LEYENDA_CATALOGO must come before VALOR_CODIGO_SUNAT,
        /// because the latter writes into the note the former creates.
        /// </summary>
        protected void FillDatosLeyenda(string campoSUNAT, string valor, INVOICE_UBL invoice)
        {
            switch (campoSUNAT)
            {
                case "LEYENDA_CATALOGO":
                    if (!valor.IsNullOrEmpty())
                    {
                        // A non-empty legend code replaces whatever note was in slot zero with a
                        // new one carrying only the locale attribute.
                        invoice.Note[0] = new UBL21.NoteType();
                        invoice.Note[0].languageLocaleID = valor;
                    }
                    break;

                case "VALOR_CODIGO_SUNAT":
                    if (!valor.IsNullOrEmpty())
                    {
                        // Fails with NullReferenceException if slot zero is still empty, i.e. when
                        // no non-empty LEYENDA_CATALOGO was processed first.
                        invoice.Note[0].Value = valor;
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns the note the caller should store: the one passed in when nothing applies, or a
        /// newly created note. VALOR_CODIGO_SUNAT produces a note only when a note was already
        /// passed in, and the exception handler rethrows unchanged.
        /// </summary>
        protected NOTE_UBL FillDatosLeyenda(string campoSUNAT, string valor, NOTE_UBL noteType)
        {
            try
            {
                switch (campoSUNAT)
                {
                    case "LEYENDA_CATALOGO":
                        if (!valor.IsNullOrEmpty())
                        {
                            NOTE_UBL newNoteType = new UBL21.NoteType();
                            newNoteType.languageLocaleID = valor;
                            noteType = newNoteType;
                        }
                        break;

                    case "VALOR_CODIGO_SUNAT":
                        // The new note carries only the Value, so the locale set by an earlier
                        // LEYENDA_CATALOGO call is not part of the returned object.
                        if (!valor.IsNullOrEmpty() && noteType != null)
                        {
                            NOTE_UBL newNoteType = new UBL21.NoteType();
                            newNoteType.Value = valor;
                            noteType = newNoteType;
                        }
                        break;
                }

                return noteType;
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        /// <summary>
        /// Trims the line's alternative condition prices when exactly two are present; both
        /// PricingReference and its AlternativeConditionPrice array must be non-null.
        /// </summary>
        internal void CleanNodosPricingReference(INVOICELINE_UBL item)
        {
            PRICING_REFERENCE_UBL_IN[] temp = item.PricingReference.AlternativeConditionPrice;

            // Only a length of two triggers the trim, keeping the first entry; lines with one,
            // three or more prices stay as they are.
            if (temp.Length == 2)
            {
                item.PricingReference.AlternativeConditionPrice = new PRICING_REFERENCE_UBL_IN[] { temp[0] };
            }
        }

        #region Funciones estaticas

        /// <summary>
        /// Converts a currency code into the UBL enum, falling back to PEN on any parse failure.
        /// </summary>
        internal static CURRENCY_UBL GetMonedaCurrencyCode(string valor)
        {
            try
            {
                // Enum.Parse is case-sensitive here and also accepts numeric strings, which map to
                // the enum member with that underlying value.
                return (CURRENCY_UBL)Enum.Parse(typeof(CURRENCY_UBL), valor);
            }
            catch
            {
                // Any failure, whether an unknown code, a wrong-case code, or a null or empty
                // value, yields PEN instead of an exception.
                return CURRENCY_UBL.PEN;
            }
        }

        /// <summary>
        /// Converts a unit-of-measure code into the UBL enum, falling back to NIU on an
        /// unrecognized code.
        /// </summary>
        protected static UBL21.UnitCodeContentType GetUnidadMedidaUnitCode(string valor)
        {
            // Codes starting with a digit get an "Item" prefix before parsing, e.g. "4A" is looked
            // up as "Item4A". An empty string throws ArgumentOutOfRangeException here, outside the
            // try block.
            if (Char.IsDigit(valor.Substring(0, 1).ToCharArray()[0]))
                valor = "Item" + valor;

            try
            {
                return (UBL21.UnitCodeContentType)Enum.Parse(typeof(UBL21.UnitCodeContentType), valor);
            }
            catch
            {
                return UBL21.UnitCodeContentType.NIU;
            }
        }
        
        #endregion

        #region SUNATEmbededDespatchAdvice Section

        /// <summary>
        /// Llenar los datos de la sección SUNAT Embeded Despatch Advice
        /// </summary>
        /// <param name="seccion">Sección actual</param>
        protected void FillSUNATEmbededDespatchAdvice(Constantes.SECCIONES_SUNAT seccion,
            UBL21.AdditionalInformationType1 sunatAddtionalInformation)
        {
            //Filtrar las listas de campos SUNAT y Mapeo
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);

            //Obtener la cantidad de registros
            int cantidadRegistros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);

            // A section with no records returns before the assignment at the end, so the
            // additional-information object keeps whatever despatch advice it already had.
            if (cantidadRegistros == 0)
                return;

            //Setear la información de la sección
            UBL21.SUNATEmbededDespatchAdviceType embededDespatchAdvice =
                new UBL21.SUNATEmbededDespatchAdviceType();
            // Containers are created up front so the cases below can set child nodes directly. The
            // one-element arrays start with a null slot until their field fills it.
            embededDespatchAdvice.OriginAddress = new UBL21.AddressType();
            embededDespatchAdvice.DeliveryAddress = new UBL21.AddressType();
            embededDespatchAdvice.SUNATRoadTransport = new UBL21.SUNATRoadTransportType[1];

            embededDespatchAdvice.DriverParty = new UBL21.DriverPartyType();
            embededDespatchAdvice.DriverParty.Party = new UBL21.PartyType();
            embededDespatchAdvice.DriverParty.Party.PartyIdentification = new UBL21.PartyIdentificationType[1];

            embededDespatchAdvice.SUNATCarrierParty = new UBL21.SUNATCarrierPartyType();
            embededDespatchAdvice.SUNATCarrierParty.Party = new UBL21.PartyType();
            embededDespatchAdvice.SUNATCarrierParty.Party.PartyLegalEntity = new UBL21.PartyLegalEntityType[1];

            // camposSUNATSeccion and mapeosSeccion are shared fields just loaded by FiltrarListas
            // for this section, so another Fill call in between would change them.
            foreach (CampoSUNAT campoSUNAT in camposSUNATSeccion)
            {
                CampoSUNATErrores errores = new CampoSUNATErrores();
                List<string> valoresCampoSUNAT = GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, campoSUNAT, ref errores);

                if (valoresCampoSUNAT.Count == 0)
                    continue;

                // A field with any mapping error contributes its errors to Errores and is skipped
                // entirely; the other fields are still processed.
                if (errores.Count != 0)
                {
                    Errores.AddRange(errores);
                }
                else
                {
                    for (int i = 0; i < cantidadRegistros; i++)
                    {
                        // A field with fewer values than records reuses its first value for every
                        // record. For example, with 3 records and 1 value, valoresCampoSUNAT[0] is
                        // applied three times. Because every record writes the same single node,
                        // the last non-empty record wins.
                        string valor = valoresCampoSUNAT[valoresCampoSUNAT.Count < cantidadRegistros ? 0 : i];

                        if (!UtilsStrings.IsNullOrEmpty(valor))
                        {
                            switch (campoSUNAT.Campo)
                            {
                                case "CODIGO_UBIGEO":
                                    embededDespatchAdvice.OriginAddress.ID = new UBL21.IDType { Value = valor };
                                    break;
                                case "DIRECCION_PUNTO_PARTIDA":
                                    embededDespatchAdvice.OriginAddress.StreetName = new UBL21.StreetNameType { Value = valor };
                                    break;
                                case "URBANIZACION_PUNTO_PARTIDA":
                                    embededDespatchAdvice.OriginAddress.CitySubdivisionName = new UBL21.CitySubdivisionNameType { Value = valor };
                                    break;
                                case "PROVINCIA_PUNTO_PARTIDA":
                                    embededDespatchAdvice.OriginAddress.CityName = new UBL21.CityNameType { Value = valor };
                                    break;
                                case "DEPARTAMENTO_PUNTO_PARTIDA":
                                    embededDespatchAdvice.OriginAddress.CountrySubentity = new UBL21.CountrySubentityType { Value = valor };
                                    break;
                                case "DISTRITO_PUNTO_PARTIDA":
                                    embededDespatchAdvice.OriginAddress.District = new UBL21.DistrictType { Value = valor };
                                    break;
                                case "CODIGO_PAIS_PUNTO_PARTIDA":
                                    embededDespatchAdvice.OriginAddress.Country = new UBL21.CountryType();
                                    embededDespatchAdvice.OriginAddress.Country.IdentificationCode = new UBL21.IdentificationCodeType()
                                    {
                                        Value = valor
                                    };
                                    break;
                                case "COD_UBIGEO_PUNTO_LLEGADA":
                                    embededDespatchAdvice.DeliveryAddress.ID = new UBL21.IDType { Value = valor };
                                    break;
                                case "DIRECCION_PUNTO_LLEGADA":
                                    embededDespatchAdvice.DeliveryAddress.StreetName = new UBL21.StreetNameType { Value = valor };
                                    break;
                                case "URBANIZACION_PUNTO_LLEGADA":
                                    embededDespatchAdvice.DeliveryAddress.CitySubdivisionName = new UBL21.CitySubdivisionNameType { Value = valor };
                                    break;
                                case "PROVINCIA_PUNTO_LLEGADA":
                                    embededDespatchAdvice.DeliveryAddress.CityName = new UBL21.CityNameType { Value = valor };
                                    break;
                                case "DEPARTAMENTO_PUNTO_LLEGADA":
                                    embededDespatchAdvice.DeliveryAddress.CountrySubentity = new UBL21.CountrySubentityType { Value = valor };
                                    break;
                                case "DISTRITO_PUNTO_LLEGADA":
                                    embededDespatchAdvice.DeliveryAddress.District = new UBL21.DistrictType { Value = valor };
                                    break;
                                case "CODIGO_PAIS_PUNTO_LLEGADA":
                                    embededDespatchAdvice.DeliveryAddress.Country = new UBL21.CountryType();
                                    embededDespatchAdvice.DeliveryAddress.Country.IdentificationCode = new UBL21.IdentificationCodeType()
                                    {
                                        Value = valor
                                    };
                                    break;
                                case "PLACA_VEHICULO":
                                    // Only this case creates the road-transport element, so
                                    // CONSTANCIA_INSCRIPCION and MARCA_VEHICULO need
                                    // PLACA_VEHICULO to come earlier in the field order, or they
                                    // dereference a null slot.
                                    embededDespatchAdvice.SUNATRoadTransport[0] = new UBL21.SUNATRoadTransportType();
                                    embededDespatchAdvice.SUNATRoadTransport[0].LicensePlateID = new UBL21.LicensePlateIDType { Value = valor };
                                    break;
                                case "CONSTANCIA_INSCRIPCION":
                                    // Assumes slot zero was filled by PLACA_VEHICULO earlier in
                                    // this loop.
                                    embededDespatchAdvice.SUNATRoadTransport[0].TransportAuthorizationCode =
                                        new UBL21.TransportAuthorizationCodeType { Value = valor };
                                    break;
                                case "MARCA_VEHICULO":
                                    embededDespatchAdvice.SUNATRoadTransport[0].BrandName = new UBL21.BrandNameType { Value = valor };
                                    break;
                                case "LICENCIA_CONDUCIR":
                                    embededDespatchAdvice.DriverParty.Party.PartyIdentification[0] = new UBL21.PartyIdentificationType();
                                    embededDespatchAdvice.DriverParty.Party.PartyIdentification[0].ID = new UBL21.IDType { Value = valor };
                                    break;
                                case "NUM_ID_TRANSPORTISTA":
                                    embededDespatchAdvice.SUNATCarrierParty.CustomerAssignedAccountID = new UBL21.CustomerAssignedAccountIDType
                                    {
                                        Value = valor
                                    };
                                    break;
                                case "TIPO_DOC_ID_TRANSPORTISTA":
                                    embededDespatchAdvice.SUNATCarrierParty.AdditionalAccountID = new UBL21.AdditionalAccountIDType[1];
                                    embededDespatchAdvice.SUNATCarrierParty.AdditionalAccountID[0] = new UBL21.AdditionalAccountIDType
                                    {
                                        Value = valor
                                    };
                                    break;
                                case "RAZON_SOCIAL_TRANSPORTISTA":
                                    embededDespatchAdvice.SUNATCarrierParty.Party.PartyLegalEntity[0] = new UBL21.PartyLegalEntityType();
                                    embededDespatchAdvice.SUNATCarrierParty.Party.PartyLegalEntity[0].RegistrationName =
                                        new UBL21.RegistrationNameType { Value = valor };
                                    break;
                                case "CODIGO_MODALIDAD_TRANSPORTE":
                                    if (!string.IsNullOrEmpty(valor))
                                    {
                                        embededDespatchAdvice.TransportModeCode = new UBL21.TransportModeCodeType1
                                        {
                                            Value = valor
                                        };
                                    }
                                    break;
                                case "TOTAL_PESO_BRUTO":
                                    if (!String.IsNullOrEmpty(valor))
                                    {
                                        if (embededDespatchAdvice.GrossWeightMeasure == null)
                                            embededDespatchAdvice.GrossWeightMeasure = new UBL21.GrossWeightMeasureType();
                                        // Replaces the whole weight node, so a unit code set
                                        // earlier by CODIGO_UNIDAD_MEDIDA is lost; the unit must
                                        // be processed after the weight to survive.
                                        embededDespatchAdvice.GrossWeightMeasure = new UBL21.GrossWeightMeasureType
                                        {
                                            Value = valor.ToInt()
                                        };
                                    }
                                    break;
                                case "CODIGO_UNIDAD_MEDIDA":
                                    if (!String.IsNullOrEmpty(valor))
                                    {
                                        if (embededDespatchAdvice.GrossWeightMeasure == null)
                                            embededDespatchAdvice.GrossWeightMeasure = new UBL21.GrossWeightMeasureType();
                                        // Unlike GetUnidadMedidaUnitCode, this parse has no
                                        // fallback or digit prefix, so an unrecognized unit code
                                        // throws ArgumentException out of the method.
                                        embededDespatchAdvice.GrossWeightMeasure.unitCode =
                                            (UBL21.UnitCodeContentType)Enum.Parse(typeof(UBL21.UnitCodeContentType), valor);
                                    }
                                    break;
                            }
                        }
                    }
                }
            }

            // Replaces any earlier despatch advice on the target, even when no field produced a
            // value, leaving only the empty pre-created containers.
            sunatAddtionalInformation.SUNATEmbededDespatchAdvice = embededDespatchAdvice;
        }

        /// <summary>
        /// Same section pattern as the despatch advice, but only NUMERO_PLACA_VEHICULO is mapped,
        /// into the road transport of a new SUNATCosts node.
        /// </summary>
        protected void FillSUNATCosts(Constantes.SECCIONES_SUNAT seccion, UBL21.AdditionalInformationType1 additionalInformationType)
        {
            //Filtrar las listas de campos SUNAT y Mapeo
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);

            //Obtener la cantidad de registros
            int cantidadRegistros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);

            // With zero records the target's SUNATCosts is left as it was; otherwise it is
            // replaced below.
            if (cantidadRegistros == 0)
                return;

            //Setear la información de la sección
            UBL21.SUNATCostsType sunatCosts = new UBL21.SUNATCostsType();

            foreach (CampoSUNAT campoSUNAT in camposSUNATSeccion)
            {
                CampoSUNATErrores errores = new CampoSUNATErrores();
                List<string> valoresCampoSUNAT = GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, campoSUNAT, ref errores);

                if (valoresCampoSUNAT.Count == 0)
                    continue;

                if (errores.Count != 0)
                {
                    Errores.AddRange(errores);
                }
                else
                {
                    for (int i = 0; i < cantidadRegistros; i++)
                    {
                        // A field with fewer values than records falls back to its first value for
                        // every record, e.g. 2 records with 1 value read index 0 twice.
                        int indice = i;
                        if (valoresCampoSUNAT.Count < cantidadRegistros)
                            indice = 0;

                        switch (campoSUNAT.Campo)
                        {
                            case "NUMERO_PLACA_VEHICULO":
                                if (!String.IsNullOrEmpty(valoresCampoSUNAT[indice]))
                                {
                                    // Each non-empty plate builds a new RoadTransport, so with
                                    // several records the last non-empty plate is the one kept.
                                    sunatCosts.RoadTransport = new UBL21.RoadTransportType();
                                    sunatCosts.RoadTransport.LicensePlateID =
                                        new UBL21.LicensePlateIDType();
                                    sunatCosts.RoadTransport.LicensePlateID.Value =
                                        valoresCampoSUNAT[indice];
                                }
                                break;
                        }
                    }
                }
            }

            // Assigned whenever the section has records, even if no plate was set, which leaves an
            // empty SUNATCosts node.
            additionalInformationType.SUNATCosts = sunatCosts;
        }

        #endregion
    }
}
