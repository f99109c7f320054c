/*
 * Maps the document roots onto XmlSerializer classes. XmlRoot names the element used when an
 * instance is the top-level object, and XmlType covers the class when it appears as a type.
 * XmlSerializer writes properties in declaration order, so reordering them changes the element
 * order of every document written. The five non-empty roots each open with a UBLExtensions wrapper
 * whose items carry raw XmlElement content, followed by typed cbc, cac or sac members. Null
 * properties and null arrays are left out on writing.
 */
using System.Xml.Serialization;

namespace UBL20
{
    // Document roots: UBL 2.0 Invoice, CreditNote, DebitNote and SUNAT's Perception, Retention, SummaryDocuments, VoidedDocuments; only the members the code uses, in schema order.

    [XmlRoot("Invoice", Namespace = Ns.Invoice)]
    [XmlType(Namespace = Ns.Invoice)]
    public class InvoiceType
    {
        /// <summary>
        /// XmlArray with XmlArrayItem writes one wrapper element holding one UBLExtension child per
        /// array entry, in array order. When the array is null, the wrapper is not written at all.
        /// </summary>
        [XmlArray("UBLExtensions", Namespace = Ns.Ext)]
        [XmlArrayItem("UBLExtension", Namespace = Ns.Ext, IsNullable = false)]
        public UBLExtensionType[] UBLExtensions { get; set; }
        /// <summary>
        /// Each element's namespace comes from its own XmlElement attribute, not from the class.
        /// Cbc and cac children therefore mix freely under an Invoice root that is itself in
        /// Ns.Invoice.
        /// </summary>
        [XmlElement(Namespace = Ns.Cbc)] public UBLVersionIDType UBLVersionID { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public CustomizationIDType CustomizationID { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public IDType ID { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public IssueDateType IssueDate { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public IssueTimeType IssueTime { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public InvoiceTypeCodeType InvoiceTypeCode { get; set; }
        /// <summary>
        /// An array marked XmlElement writes one sibling Note element per item, with no wrapper. On
        /// reading, every repeated Note is collected into the array.
        /// </summary>
        [XmlElement(Namespace = Ns.Cbc)] public NoteType[] Note { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public DocumentCurrencyCodeType DocumentCurrencyCode { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public OrderReferenceType OrderReference { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public DocumentReferenceType[] DespatchDocumentReference { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public DocumentReferenceType[] AdditionalDocumentReference { get; set; }
        /// <summary>
        /// In the invoice and the notes, Signature follows the document references. In Perception
        /// and Retention it comes right after CustomizationID, before ID.
        /// </summary>
        [XmlElement(Namespace = Ns.Cac)] public SignatureType1[] Signature { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public SupplierPartyType AccountingSupplierParty { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public CustomerPartyType AccountingCustomerParty { get; set; }
        /// <summary>
        /// PayeeParty takes the plain PartyType, while the supplier and customer parties use their
        /// own wrapper types.
        /// </summary>
        [XmlElement(Namespace = Ns.Cac)] public PartyType PayeeParty { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public SupplierPartyType SellerSupplierParty { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public DeliveryTermsType DeliveryTerms { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public PaymentMeansType[] PaymentMeans { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public PaymentTermsType[] PaymentTerms { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public PaymentType[] PrepaidPayment { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public AllowanceChargeType[] AllowanceCharge { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public TaxTotalType[] TaxTotal { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public MonetaryTotalType LegalMonetaryTotal { get; set; }
        /// <summary>
        /// Lines come last: each InvoiceLineType item becomes a separate InvoiceLine element after
        /// LegalMonetaryTotal.
        /// </summary>
        [XmlElement(Namespace = Ns.Cac)] public InvoiceLineType[] InvoiceLine { get; set; }
    }

    /// <summary>
    /// Compared with InvoiceType, this class adds DiscrepancyResponse and BillingReference. It has
    /// no InvoiceTypeCode and no payee, seller, delivery, payment or allowance members, and its
    /// lines are CreditNoteLine elements.
    /// </summary>
    [XmlRoot("CreditNote", Namespace = Ns.CreditNote)]
    [XmlType(Namespace = Ns.CreditNote)]
    public class CreditNoteType
    {
        [XmlArray("UBLExtensions", Namespace = Ns.Ext)]
        [XmlArrayItem("UBLExtension", Namespace = Ns.Ext, IsNullable = false)]
        public UBLExtensionType[] UBLExtensions { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public UBLVersionIDType UBLVersionID { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public CustomizationIDType CustomizationID { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public IDType ID { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public IssueDateType IssueDate { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public IssueTimeType IssueTime { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public NoteType[] Note { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public DocumentCurrencyCodeType DocumentCurrencyCode { get; set; }
        /// <summary>
        /// DiscrepancyResponse comes before OrderReference and BillingReference after it. Moving
        /// these properties moves the elements, because declaration order is output order.
        /// </summary>
        [XmlElement(Namespace = Ns.Cac)] public ResponseType[] DiscrepancyResponse { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public OrderReferenceType OrderReference { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public BillingReferenceType[] BillingReference { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public DocumentReferenceType[] DespatchDocumentReference { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public DocumentReferenceType[] AdditionalDocumentReference { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public SignatureType1[] Signature { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public SupplierPartyType AccountingSupplierParty { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public CustomerPartyType AccountingCustomerParty { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public TaxTotalType[] TaxTotal { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public MonetaryTotalType LegalMonetaryTotal { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public CreditNoteLineType[] CreditNoteLine { get; set; }
    }

    /// <summary>
    /// The members and their order match CreditNoteType except for the totals element and the line
    /// elements.
    /// </summary>
    [XmlRoot("DebitNote", Namespace = Ns.DebitNote)]
    [XmlType(Namespace = Ns.DebitNote)]
    public class DebitNoteType
    {
        [XmlArray("UBLExtensions", Namespace = Ns.Ext)]
        [XmlArrayItem("UBLExtension", Namespace = Ns.Ext, IsNullable = false)]
        public UBLExtensionType[] UBLExtensions { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public UBLVersionIDType UBLVersionID { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public CustomizationIDType CustomizationID { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public IDType ID { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public IssueDateType IssueDate { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public IssueTimeType IssueTime { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public NoteType[] Note { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public DocumentCurrencyCodeType DocumentCurrencyCode { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public ResponseType[] DiscrepancyResponse { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public OrderReferenceType OrderReference { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public BillingReferenceType[] BillingReference { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public DocumentReferenceType[] DespatchDocumentReference { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public DocumentReferenceType[] AdditionalDocumentReference { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public SignatureType1[] Signature { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public SupplierPartyType AccountingSupplierParty { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public CustomerPartyType AccountingCustomerParty { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public TaxTotalType[] TaxTotal { get; set; }
        /// <summary>
        /// MonetaryTotalType is reused here, but the element is RequestedMonetaryTotal rather than
        /// LegalMonetaryTotal. The property name sets the element name, so renaming it changes the
        /// XML.
        /// </summary>
        [XmlElement(Namespace = Ns.Cac)] public MonetaryTotalType RequestedMonetaryTotal { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public DebitNoteLineType[] DebitNoteLine { get; set; }
    }

    /// <summary>
    /// The document-level part comes first: agent and receiver parties, the SUNAT system code and
    /// percent, and the totals. It is followed by one reference entry per document covered.
    /// </summary>
    [XmlRoot("Perception", Namespace = Ns.Perception)]
    [XmlType(Namespace = Ns.Perception)]
    public class PerceptionType
    {
        [XmlArray("UBLExtensions", Namespace = Ns.Ext)]
        [XmlArrayItem("UBLExtension", Namespace = Ns.Ext, IsNullable = false)]
        public UBLExtensionType[] UBLExtensions { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public UBLVersionIDType UBLVersionID { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public CustomizationIDType CustomizationID { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public SignatureType1[] Signature { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public IDType ID { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public IssueDateType IssueDate { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public IssueTimeType IssueTime { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public PartyType AgentParty { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public PartyType ReceiverParty { get; set; }
        /// <summary>
        /// These SUNAT members are Ns.Sac elements even though they use generic types such as
        /// IDType, which is itself a cbc type. The XmlElement namespace decides the element's
        /// namespace, not the type's own.
        /// </summary>
        [XmlElement(Namespace = Ns.Sac)] public IDType SUNATPerceptionSystemCode { get; set; }
        [XmlElement(Namespace = Ns.Sac)] public PercentType SUNATPerceptionPercent { get; set; }
        /// <summary>
        /// Only the perception root has ExceptionalIndicator; RetentionType has no matching member.
        /// </summary>
        [XmlElement(Namespace = Ns.Sac)] public TextType ExceptionalIndicator { get; set; }
        /// <summary>
        /// Note is a single NoteType here, unlike the Note arrays of the UBL roots, so at most one
        /// Note element is written.
        /// </summary>
        [XmlElement(Namespace = Ns.Cbc)] public NoteType Note { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public TotalInvoiceAmountType TotalInvoiceAmount { get; set; }
        /// <summary>
        /// SUNATTotalCashed uses the plain AmountType1 in Ns.Sac; its counterpart in RetentionType
        /// is SUNATTotalPaid.
        /// </summary>
        [XmlElement(Namespace = Ns.Sac)] public AmountType1 SUNATTotalCashed { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public PayableRoundingAmountType PayableRoundingAmount { get; set; }
        /// <summary>
        /// One SUNATPerceptionDocumentReference element is written per array item, after
        /// PayableRoundingAmount, as the last children of the root.
        /// </summary>
        [XmlElement(Namespace = Ns.Sac)] public SUNATPerceptionDocumentReferenceType[] SUNATPerceptionDocumentReference { get; set; }
    }

    /// <summary>
    /// Mirrors PerceptionType member for member with retention names and types, in the same order,
    /// but has no ExceptionalIndicator.
    /// </summary>
    [XmlRoot("Retention", Namespace = Ns.Retention)]
    [XmlType(Namespace = Ns.Retention)]
    public class RetentionType
    {
        [XmlArray("UBLExtensions", Namespace = Ns.Ext)]
        [XmlArrayItem("UBLExtension", Namespace = Ns.Ext, IsNullable = false)]
        public UBLExtensionType[] UBLExtensions { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public UBLVersionIDType UBLVersionID { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public CustomizationIDType CustomizationID { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public SignatureType1[] Signature { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public IDType ID { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public IssueDateType IssueDate { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public IssueTimeType IssueTime { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public PartyType AgentParty { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public PartyType ReceiverParty { get; set; }
        [XmlElement(Namespace = Ns.Sac)] public IDType SUNATRetentionSystemCode { get; set; }
        [XmlElement(Namespace = Ns.Sac)] public PercentType SUNATRetentionPercent { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public NoteType Note { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public TotalInvoiceAmountType TotalInvoiceAmount { get; set; }
        [XmlElement(Namespace = Ns.Sac)] public AmountType1 SUNATTotalPaid { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public PayableRoundingAmountType PayableRoundingAmount { get; set; }
        [XmlElement(Namespace = Ns.Sac)] public SUNATRetentionDocumentReferenceType[] SUNATRetentionDocumentReference { get; set; }
    }

    /// <summary>
    /// With no members, writing an instance gives only the SummaryDocuments root element in its
    /// namespace. On reading, XmlSerializer treats any children as unknown nodes and stores none of
    /// them.
    /// </summary>
    [XmlRoot("SummaryDocuments", Namespace = Ns.SummaryDocuments)]
    [XmlType(Namespace = Ns.SummaryDocuments)]
    public class SummaryDocumentsType
    {
    }

    /// <summary>
    /// Like SummaryDocumentsType, this class serializes to the bare VoidedDocuments root and keeps
    /// no child content when read.
    /// </summary>
    [XmlRoot("VoidedDocuments", Namespace = Ns.VoidedDocuments)]
    [XmlType(Namespace = Ns.VoidedDocuments)]
    public class VoidedDocumentsType
    {
    }
}
