/*
 * Static helpers that each build one fragment of a UBL 2.0 document object graph: a supplier
 * party, an amount, a payment, or a tax total. Each call creates a new object tree, copies its
 * arguments into the leaf Value and currencyID fields, and returns the tree for the caller to
 * attach to a larger document. The helpers share no state, and only the supplier helper reads from
 * the shared Constantes table. A serializable class holding three strings of field metadata sits
 * alongside them.
 */
using System;
using UBL20;
using System.Xml.XPath;
using System.Xml.Schema;

namespace Common.Entities.UBL
{
    /// <summary>
    /// Métodos utilitarios para la construcción de un XML en UBL
    /// </summary>
    public class Utils
    {

        /// <summary>
        /// The legal name goes into a one-element legal-entity array, RUC becomes
        /// CustomerAssignedAccountID, and the additional account ID is fixed to the document-type
        /// code for RUC.
        /// </summary>
        public static SupplierPartyType GetSupplierPartyType(String RazonSocial, String RUC)
        {
            SupplierPartyType supplier = new SupplierPartyType();

            supplier.Party = new PartyType();

            PartyLegalEntityType partyLegalEntity = new PartyLegalEntityType();
            partyLegalEntity.RegistrationName = new RegistrationNameType();
            partyLegalEntity.RegistrationName.Value = RazonSocial;

            supplier.Party.PartyLegalEntity = new PartyLegalEntityType[] { partyLegalEntity };

            supplier.CustomerAssignedAccountID = new CustomerAssignedAccountIDType();
            supplier.CustomerAssignedAccountID.Value = RUC;

            AdditionalAccountIDType adId = new AdditionalAccountIDType();
            // The code is read from the shared table entry keyed "RUC", so the value written here
            // changes whenever that table entry changes.
            adId.Value = Constantes.TIPOS_DOCUMENTOS_IDENTIDAD["RUC"];

            supplier.AdditionalAccountID = new AdditionalAccountIDType[] { adId };

            return supplier;
        }

        /// <summary>
        /// The amount is stored as given, without the two-decimal rounding that GetPaymentType
        /// applies.
        /// </summary>
        public static AmountType1 GetAmountType1(decimal importe, CurrencyCodeContentType moneda)
        {
            AmountType1 payableAmount = new AmountType1();
            payableAmount.Value = importe;
            payableAmount.currencyID = moneda;

            return payableAmount;
        }

        public static PaymentType GetPaymentType(decimal importe, CurrencyCodeContentType moneda, string ID)
        {

            PaymentType pmtype = new PaymentType();
            pmtype.PaidAmount = new PaidAmountType();
            // Formatting with "F2" and parsing back fixes the value to two decimals, for example
            // 12.3456 becomes "12.35" and then 12.35, and 10 becomes 10.00. Both steps use the
            // current culture, so the decimal separator matches on the way out and back.
            pmtype.PaidAmount.Value = Convert.ToDecimal(importe.ToString("F2"));
            pmtype.PaidAmount.currencyID = moneda;
            pmtype.InstructionID = new InstructionIDType();
            pmtype.InstructionID.Value = ID;

            return pmtype;
        }

        /// <summary>
        /// The same amount goes to both the total and its single subtotal, so the two always match.
        /// The tax scheme is built from the three code and name strings as given.
        /// </summary>
        public static TaxTotalType_1 GetTaxSubtotal(decimal importe, CurrencyCodeContentType moneda, string taxId, string taxName, string taxCode)
        {
            TaxTotalType_1 taxTotal = new TaxTotalType_1();

            taxTotal.TaxAmount = new TaxAmountType();
            taxTotal.TaxAmount.Value = importe;
            taxTotal.TaxAmount.currencyID = moneda;

            TaxSubtotalType taxSubTotal = new TaxSubtotalType();
            taxSubTotal.TaxAmount = new TaxAmountType();
            taxSubTotal.TaxAmount.Value = importe;
            taxSubTotal.TaxAmount.currencyID = moneda;
            taxSubTotal.TaxCategory = new TaxCategoryType();
            taxSubTotal.TaxCategory.TaxScheme = new TaxSchemeType();
            taxSubTotal.TaxCategory.TaxScheme.ID = new IDType();
            taxSubTotal.TaxCategory.TaxScheme.ID.Value = taxId;
            taxSubTotal.TaxCategory.TaxScheme.Name = new NameType1();
            taxSubTotal.TaxCategory.TaxScheme.Name.Value = taxName;
            taxSubTotal.TaxCategory.TaxScheme.TaxTypeCode = new TaxTypeCodeType();
            taxSubTotal.TaxCategory.TaxScheme.TaxTypeCode.Value = taxCode;

            taxTotal.TaxSubtotal = new TaxSubtotalType[] { taxSubTotal };

            return taxTotal;
        }

        /// <summary>
        /// Builds the same tree as GetTaxSubtotal and differs only in returning TaxTotalType
        /// instead of TaxTotalType_1.
        /// </summary>
        public static TaxTotalType GetTaxSubtotalIGV(decimal importe, CurrencyCodeContentType moneda, string taxId, string taxName, string taxCode)
        {
            TaxTotalType taxTotal = new TaxTotalType();

            taxTotal.TaxAmount = new TaxAmountType();
            taxTotal.TaxAmount.Value = importe;
            taxTotal.TaxAmount.currencyID = moneda;

            TaxSubtotalType taxSubTotal = new TaxSubtotalType();
            taxSubTotal.TaxAmount = new TaxAmountType();
            taxSubTotal.TaxAmount.Value = importe;
            taxSubTotal.TaxAmount.currencyID = moneda;
            taxSubTotal.TaxCategory = new TaxCategoryType();
            taxSubTotal.TaxCategory.TaxScheme = new TaxSchemeType();
            taxSubTotal.TaxCategory.TaxScheme.ID = new IDType();
            taxSubTotal.TaxCategory.TaxScheme.ID.Value = taxId;
            taxSubTotal.TaxCategory.TaxScheme.Name = new NameType1();
            taxSubTotal.TaxCategory.TaxScheme.Name.Value = taxName;
            taxSubTotal.TaxCategory.TaxScheme.TaxTypeCode = new TaxTypeCodeType();
            taxSubTotal.TaxCategory.TaxScheme.TaxTypeCode.Value = taxCode;

            taxTotal.TaxSubtotal = new TaxSubtotalType[] { taxSubTotal };

            return taxTotal;
        }

    
    }

    /// <summary>
    /// Holds three strings per field, and the parameterless constructor lets serializers create an
    /// instance before they set its properties.
    /// </summary>
    [Serializable]
    public class XMLSUNATFieldMetadata
    {
        public string UBL { get; set; }

        public string Format { get; set; }

        public string Validar { get; set; }

        public XMLSUNATFieldMetadata()
        {
        }

        /// <summary>
        /// Stores the arguments exactly as passed, nulls included, with no validation.
        /// </summary>
        public XMLSUNATFieldMetadata(String UBL, String formato, String validacion)
        {
            this.UBL = UBL;
            this.Format = formato;
            this.Validar = validacion;
        }
    }
}
