/*
 * Defines the four UBL document roots that XmlSerializer reads and writes: Invoice, CreditNote,
 * DebitNote and DespatchAdvice. Each root has its own namespace, and the attribute on each
 * property places its child element in the cbc, cac or ext namespace. A serializer built for one
 * root class accepts only that root element, so each document kind needs its own serializer.
 * Within a class, properties are written in declaration order, which sets the element order in the
 * output. A null property or array writes no element, and extension content travels as raw XML
 * nodes beside the typed members.
 */
using System.Xml;
using System.Xml.Serialization;

namespace UBL21
{
    /// <summary>
    /// These are the namespace URIs shared by the property attributes. The serializer picks its own
    /// prefixes for them unless the caller passes an XmlSerializerNamespaces that maps them.
    /// </summary>
    internal static class XmlNs
    {
        internal const string Cac = "urn:oasis:names:specification:ubl:schema:xsd:CommonAggregateComponents-2";
        internal const string Cbc = "urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2";
        internal const string Ext = "urn:oasis:names:specification:ubl:schema:xsd:CommonExtensionComponents-2";
        /// <summary>
        /// Unlike the other three, this is not a UBL namespace; only the sac classes in
        /// SunatAggregateComponents use it.
        /// </summary>
        internal const string Sac = "urn:sunat:names:specification:ubl:peru:schema:xsd:SunatAggregateComponents-1";
    }

    /// <summary>ext:UBLExtension; the content is kept as an XML node (ds:Signature,
    /// sac:AdditionalInformation, cts:AdditionalDocumentInformation).</summary>
    public class UBLExtensionType
    {
        /// <summary>
        /// The serializer copies this DOM node in and out as it stands, so its children are neither
        /// typed nor checked by these classes.
        /// </summary>
        [XmlElement(Namespace = XmlNs.Ext)] public XmlElement ExtensionContent { get; set; }
    }

    [XmlRoot("Invoice", Namespace = "urn:oasis:names:specification:ubl:schema:xsd:Invoice-2", IsNullable = false)]
    public class InvoiceType
    {
        /// <summary>
        /// A null array leaves out the ext:UBLExtensions wrapper entirely, while an empty array
        /// writes the wrapper with no children. Null entries are skipped because the items are not
        /// nullable.
        /// </summary>
        [XmlArray(Namespace = XmlNs.Ext)]
        [XmlArrayItem("UBLExtension", Namespace = XmlNs.Ext, IsNullable = false)]
        public UBLExtensionType[] UBLExtensions { get; set; }
        /// <summary>
        /// Each single-valued member is written only when it is not null; its text and attributes
        /// come from the value classes.
        /// </summary>
        [XmlElement(Namespace = XmlNs.Cbc)] public UBLVersionIDType UBLVersionID { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public CustomizationIDType CustomizationID { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public IDType ID { get; set; }
        /// <summary>
        /// IssueDate writes only the date and IssueTime is free text, so a full timestamp has to be
        /// split across the two.
        /// </summary>
        [XmlElement(Namespace = XmlNs.Cbc)] public IssueDateType IssueDate { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public IssueTimeType IssueTime { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public InvoiceTypeCodeType InvoiceTypeCode { get; set; }
        /// <summary>
        /// Without XmlArray, the array is flattened: each entry becomes one cbc:Note directly under
        /// the root with no wrapper element, and reading collects every repeated Note back into the
        /// array.
        /// </summary>
        [XmlElement("Note", Namespace = XmlNs.Cbc)] public NoteType[] Note { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public DocumentCurrencyCodeType DocumentCurrencyCode { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public OrderReferenceType OrderReference { get; set; }
        [XmlElement("DespatchDocumentReference", Namespace = XmlNs.Cac)] public DocumentReferenceType[] DespatchDocumentReference { get; set; }
        [XmlElement("AdditionalDocumentReference", Namespace = XmlNs.Cac)] public DocumentReferenceType[] AdditionalDocumentReference { get; set; }
        /// <summary>
        /// This cac:Signature is a separate element from the ds:Signature that the extension block
        /// can hold.
        /// </summary>
        [XmlElement("Signature", Namespace = XmlNs.Cac)] public SignatureType1[] Signature { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public SupplierPartyType AccountingSupplierParty { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public CustomerPartyType AccountingCustomerParty { get; set; }
        /// <summary>
        /// AccountingCustomerParty and BuyerCustomerParty share one class, so the property, not the
        /// class, decides the element name.
        /// </summary>
        [XmlElement(Namespace = XmlNs.Cac)] public CustomerPartyType BuyerCustomerParty { get; set; }
        [XmlElement("Delivery", Namespace = XmlNs.Cac)] public DeliveryType[] Delivery { get; set; }
        [XmlElement("PaymentMeans", Namespace = XmlNs.Cac)] public PaymentMeansType[] PaymentMeans { get; set; }
        [XmlElement("PaymentTerms", Namespace = XmlNs.Cac)] public PaymentTermsType[] PaymentTerms { get; set; }
        [XmlElement("AllowanceCharge", Namespace = XmlNs.Cac)] public AllowanceChargeType[] AllowanceCharge { get; set; }
        [XmlElement("TaxTotal", Namespace = XmlNs.Cac)] public TaxTotalType[] TaxTotal { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public MonetaryTotalType LegalMonetaryTotal { get; set; }
        /// <summary>
        /// Each InvoiceLineType becomes one cac:InvoiceLine, in array order.
        /// </summary>
        [XmlElement("InvoiceLine", Namespace = XmlNs.Cac)] public InvoiceLineType[] InvoiceLine { get; set; }
    }

    /// <summary>
    /// Compared with Invoice, CreditNote has no type code and no Delivery, PaymentMeans or
    /// AllowanceCharge members. It adds DiscrepancyResponse and BillingReference ahead of the other
    /// references.
    /// </summary>
    [XmlRoot("CreditNote", Namespace = "urn:oasis:names:specification:ubl:schema:xsd:CreditNote-2", IsNullable = false)]
    public class CreditNoteType
    {
        [XmlArray(Namespace = XmlNs.Ext)]
        [XmlArrayItem("UBLExtension", Namespace = XmlNs.Ext, IsNullable = false)]
        public UBLExtensionType[] UBLExtensions { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public UBLVersionIDType UBLVersionID { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public CustomizationIDType CustomizationID { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public IDType ID { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public IssueDateType IssueDate { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public IssueTimeType IssueTime { get; set; }
        [XmlElement("Note", Namespace = XmlNs.Cbc)] public NoteType[] Note { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public DocumentCurrencyCodeType DocumentCurrencyCode { get; set; }
        [XmlElement("DiscrepancyResponse", Namespace = XmlNs.Cac)] public ResponseType[] DiscrepancyResponse { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public OrderReferenceType OrderReference { get; set; }
        [XmlElement("BillingReference", Namespace = XmlNs.Cac)] public BillingReferenceType[] BillingReference { get; set; }
        [XmlElement("DespatchDocumentReference", Namespace = XmlNs.Cac)] public DocumentReferenceType[] DespatchDocumentReference { get; set; }
        [XmlElement("AdditionalDocumentReference", Namespace = XmlNs.Cac)] public DocumentReferenceType[] AdditionalDocumentReference { get; set; }
        [XmlElement("Signature", Namespace = XmlNs.Cac)] public SignatureType1[] Signature { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public SupplierPartyType AccountingSupplierParty { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public CustomerPartyType AccountingCustomerParty { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public CustomerPartyType BuyerCustomerParty { get; set; }
        [XmlElement("PaymentTerms", Namespace = XmlNs.Cac)] public PaymentTermsType[] PaymentTerms { get; set; }
        [XmlElement("TaxTotal", Namespace = XmlNs.Cac)] public TaxTotalType[] TaxTotal { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public MonetaryTotalType LegalMonetaryTotal { get; set; }
        [XmlElement("CreditNoteLine", Namespace = XmlNs.Cac)] public CreditNoteLineType[] CreditNoteLine { get; set; }
    }

    /// <summary>
    /// Laid out like CreditNote, but it keeps PaymentMeans and puts its totals in
    /// RequestedMonetaryTotal instead of LegalMonetaryTotal.
    /// </summary>
    [XmlRoot("DebitNote", Namespace = "urn:oasis:names:specification:ubl:schema:xsd:DebitNote-2", IsNullable = false)]
    public class DebitNoteType
    {
        [XmlArray(Namespace = XmlNs.Ext)]
        [XmlArrayItem("UBLExtension", Namespace = XmlNs.Ext, IsNullable = false)]
        public UBLExtensionType[] UBLExtensions { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public UBLVersionIDType UBLVersionID { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public CustomizationIDType CustomizationID { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public IDType ID { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public IssueDateType IssueDate { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public IssueTimeType IssueTime { get; set; }
        [XmlElement("Note", Namespace = XmlNs.Cbc)] public NoteType[] Note { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public DocumentCurrencyCodeType DocumentCurrencyCode { get; set; }
        [XmlElement("DiscrepancyResponse", Namespace = XmlNs.Cac)] public ResponseType[] DiscrepancyResponse { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public OrderReferenceType OrderReference { get; set; }
        [XmlElement("BillingReference", Namespace = XmlNs.Cac)] public BillingReferenceType[] BillingReference { get; set; }
        [XmlElement("DespatchDocumentReference", Namespace = XmlNs.Cac)] public DocumentReferenceType[] DespatchDocumentReference { get; set; }
        [XmlElement("AdditionalDocumentReference", Namespace = XmlNs.Cac)] public DocumentReferenceType[] AdditionalDocumentReference { get; set; }
        [XmlElement("Signature", Namespace = XmlNs.Cac)] public SignatureType1[] Signature { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public SupplierPartyType AccountingSupplierParty { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public CustomerPartyType AccountingCustomerParty { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public CustomerPartyType BuyerCustomerParty { get; set; }
        [XmlElement("PaymentMeans", Namespace = XmlNs.Cac)] public PaymentMeansType[] PaymentMeans { get; set; }
        [XmlElement("PaymentTerms", Namespace = XmlNs.Cac)] public PaymentTermsType[] PaymentTerms { get; set; }
        [XmlElement("TaxTotal", Namespace = XmlNs.Cac)] public TaxTotalType[] TaxTotal { get; set; }
        /// <summary>
        /// This is the same MonetaryTotalType that the other documents use for LegalMonetaryTotal;
        /// only the element name differs.
        /// </summary>
        [XmlElement(Namespace = XmlNs.Cac)] public MonetaryTotalType RequestedMonetaryTotal { get; set; }
        [XmlElement("DebitNoteLine", Namespace = XmlNs.Cac)] public DebitNoteLineType[] DebitNoteLine { get; set; }
    }

    /// <summary>
    /// Has no currency, tax or monetary totals. The goods are described through Shipment and the
    /// DespatchLine entries, with the parties in despatch and delivery roles.
    /// </summary>
    [XmlRoot("DespatchAdvice", Namespace = "urn:oasis:names:specification:ubl:schema:xsd:DespatchAdvice-2", IsNullable = false)]
    public class DespatchAdviceType
    {
        [XmlArray(Namespace = XmlNs.Ext)]
        [XmlArrayItem("UBLExtension", Namespace = XmlNs.Ext, IsNullable = false)]
        public UBLExtensionType[] UBLExtensions { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public UBLVersionIDType UBLVersionID { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public CustomizationIDType CustomizationID { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public IDType ID { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public IssueDateType IssueDate { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public IssueTimeType IssueTime { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public DespatchAdviceTypeCodeType DespatchAdviceTypeCode { get; set; }
        [XmlElement("Note", Namespace = XmlNs.Cbc)] public NoteType[] Note { get; set; }
        /// <summary>
        /// Unlike the other documents, OrderReference is an array here, so several
        /// cac:OrderReference elements can follow one another.
        /// </summary>
        [XmlElement("OrderReference", Namespace = XmlNs.Cac)] public OrderReferenceType[] OrderReference { get; set; }
        [XmlElement("AdditionalDocumentReference", Namespace = XmlNs.Cac)] public DocumentReferenceType[] AdditionalDocumentReference { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public SupplierPartyType DespatchSupplierParty { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public CustomerPartyType DeliveryCustomerParty { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public SupplierPartyType SellerSupplierParty { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public ShipmentType Shipment { get; set; }
        [XmlElement("DespatchLine", Namespace = XmlNs.Cac)] public DespatchLineType[] DespatchLine { get; set; }
    }
}
