/*
 * Maps the cac aggregate elements of UBL 2.0 documents to classes that XmlSerializer reads and
 * writes. Each class stands for one cac complex type, and each property for a child element named
 * after the property, in the namespace its XmlElement attribute gives. Aggregates nest by
 * referring to one another: a line class reaches its item, taxes and prices through typed
 * properties, and PartyType refers to itself. Array properties map to repeated sibling elements
 * with no wrapper. A null property writes no element and stays null when its element is absent.
 */
using System.Xml.Serialization;

namespace UBL20
{
    // cac aggregates (UBL 2.0 common aggregate components): only the members the code uses, in schema order.

    [XmlType(Namespace = Ns.Cac)]
    public class AddressLineType
    {
        /// <summary>
        /// Line is a cbc element inside a cac type, so each property sets its own namespace rather
        /// than taking the type's.
        /// </summary>
        [XmlElement(Namespace = Ns.Cbc)] public LineType Line { get; set; }
    }

    /// <summary>
    /// One address shape serves several roles. The element name comes from the referring property
    /// (PostalAddress, Address, RegistrationAddress or OriginAddress), not from this class.
    /// </summary>
    [XmlType(Namespace = Ns.Cac)]
    public class AddressType
    {
        [XmlElement(Namespace = Ns.Cbc)] public IDType ID { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public AddressTypeCodeType AddressTypeCode { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public StreetNameType StreetName { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public CitySubdivisionNameType CitySubdivisionName { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public CityNameType CityName { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public PostalZoneType PostalZone { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public CountrySubentityType CountrySubentity { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public DistrictType District { get; set; }
        /// <summary>
        /// Each array entry becomes its own AddressLine sibling element; a null array writes none.
        /// </summary>
        [XmlElement(Namespace = Ns.Cac)] public AddressLineType[] AddressLine { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public CountryType Country { get; set; }
    }

    /// <summary>
    /// In UBL a true ChargeIndicator marks a charge and false an allowance. Amount is usually
    /// BaseAmount times MultiplierFactorNumeric, so 200.00 at 0.10 gives 20.00. These properties
    /// only carry the values and compute nothing.
    /// </summary>
    [XmlType(Namespace = Ns.Cac)]
    public class AllowanceChargeType
    {
        [XmlElement(Namespace = Ns.Cbc)] public ChargeIndicatorType ChargeIndicator { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public AllowanceChargeReasonCodeType1 AllowanceChargeReasonCode { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public AllowanceChargeReasonType AllowanceChargeReason { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public MultiplierFactorNumericType MultiplierFactorNumeric { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public AmountType1 Amount { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public BaseAmountType BaseAmount { get; set; }
    }

    /// <summary>
    /// Reached from SignatureType1.DigitalSignatureAttachment; it holds only the external reference
    /// whose URI locates the digital signature.
    /// </summary>
    [XmlType(Namespace = Ns.Cac)]
    public class AttachmentType
    {
        [XmlElement(Namespace = Ns.Cac)] public ExternalReferenceType ExternalReference { get; set; }
    }

    /// <summary>
    /// The referenced invoice is written as InvoiceDocumentReference using DocumentReferenceType;
    /// only the property name sets it apart from a plain DocumentReference.
    /// </summary>
    [XmlType(Namespace = Ns.Cac)]
    public class BillingReferenceType
    {
        [XmlElement(Namespace = Ns.Cac)] public DocumentReferenceType InvoiceDocumentReference { get; set; }
    }

    [XmlType(Namespace = Ns.Cac)]
    public class CommodityClassificationType
    {
        [XmlElement(Namespace = Ns.Cbc)] public ItemClassificationCodeType ItemClassificationCode { get; set; }
    }

    [XmlType(Namespace = Ns.Cac)]
    public class ContactType
    {
        [XmlElement(Namespace = Ns.Cbc)] public ElectronicMailType ElectronicMail { get; set; }
    }

    [XmlType(Namespace = Ns.Cac)]
    public class CountryType
    {
        [XmlElement(Namespace = Ns.Cbc)] public IdentificationCodeType IdentificationCode { get; set; }
    }

    /// <summary>
    /// Has the same members as DebitNoteLineType except the quantity element, CreditedQuantity.
    /// Unlike InvoiceLineType it has no AllowanceCharge member, so this class cannot carry line
    /// allowances or charges.
    /// </summary>
    [XmlType(Namespace = Ns.Cac)]
    public class CreditNoteLineType
    {
        [XmlElement(Namespace = Ns.Cbc)] public IDType ID { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public CreditedQuantityType CreditedQuantity { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public LineExtensionAmountType LineExtensionAmount { get; set; }
        /// <summary>
        /// DocumentReference, TaxTotal and the other arrays write one sibling element per entry, in
        /// array order.
        /// </summary>
        [XmlElement(Namespace = Ns.Cac)] public DocumentReferenceType[] DocumentReference { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public PricingReferenceType PricingReference { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public TaxTotalType[] TaxTotal { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public ItemType Item { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public PriceType Price { get; set; }
    }

    /// <summary>
    /// Has the same members as SupplierPartyType. AdditionalAccountID is an array, so several
    /// account codes may appear, one element each.
    /// </summary>
    [XmlType(Namespace = Ns.Cac)]
    public class CustomerPartyType
    {
        [XmlElement(Namespace = Ns.Cbc)] public CustomerAssignedAccountIDType CustomerAssignedAccountID { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public AdditionalAccountIDType[] AdditionalAccountID { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public PartyType Party { get; set; }
    }

    /// <summary>
    /// Differs from the credit note line only in DebitedQuantity; every other member is read and
    /// written the same way.
    /// </summary>
    [XmlType(Namespace = Ns.Cac)]
    public class DebitNoteLineType
    {
        [XmlElement(Namespace = Ns.Cbc)] public IDType ID { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public DebitedQuantityType DebitedQuantity { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public LineExtensionAmountType LineExtensionAmount { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public DocumentReferenceType[] DocumentReference { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public PricingReferenceType PricingReference { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public TaxTotalType[] TaxTotal { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public ItemType Item { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public PriceType Price { get; set; }
    }

    [XmlType(Namespace = Ns.Cac)]
    public class DeliveryTermsType
    {
        [XmlElement(Namespace = Ns.Cbc)] public IDType ID { get; set; }
    }

    /// <summary>
    /// Shared by line document references and billing references. DocumentTypeCode holds a code and
    /// DocumentType a text name for the same reference.
    /// </summary>
    [XmlType(Namespace = Ns.Cac)]
    public class DocumentReferenceType
    {
        [XmlElement(Namespace = Ns.Cbc)] public IDType ID { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public IssueDateType IssueDate { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public DocumentTypeCodeType DocumentTypeCode { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public DocumentTypeType DocumentType { get; set; }
    }

    /// <summary>
    /// CalculationRate converts amounts in SourceCurrencyCode into TargetCurrencyCode, so 100.00 at
    /// a rate of 3.50 gives 350.00; Date dates the rate.
    /// </summary>
    [XmlType(Namespace = Ns.Cac)]
    public class ExchangeRateType
    {
        [XmlElement(Namespace = Ns.Cbc)] public SourceCurrencyCodeType SourceCurrencyCode { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public TargetCurrencyCodeType TargetCurrencyCode { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public CalculationRateType CalculationRate { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public DateType Date { get; set; }
    }

    [XmlType(Namespace = Ns.Cac)]
    public class ExternalReferenceType
    {
        [XmlElement(Namespace = Ns.Cbc)] public URIType URI { get; set; }
    }

    /// <summary>
    /// Quantity is InvoicedQuantity here, and of the three line classes only this one carries
    /// AllowanceCharge.
    /// </summary>
    [XmlType(Namespace = Ns.Cac)]
    public class InvoiceLineType
    {
        [XmlElement(Namespace = Ns.Cbc)] public IDType ID { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public InvoicedQuantityType InvoicedQuantity { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public LineExtensionAmountType LineExtensionAmount { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public DocumentReferenceType[] DocumentReference { get; set; }
        /// <summary>
        /// Holds alternative prices as an array of PriceType, each with its own PriceTypeCode,
        /// beside the line's own Price.
        /// </summary>
        [XmlElement(Namespace = Ns.Cac)] public PricingReferenceType PricingReference { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public AllowanceChargeType[] AllowanceCharge { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public TaxTotalType[] TaxTotal { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public ItemType Item { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public PriceType Price { get; set; }
    }

    [XmlType(Namespace = Ns.Cac)]
    public class ItemIdentificationType
    {
        [XmlElement(Namespace = Ns.Cbc)] public IDType ID { get; set; }
    }

    [XmlType(Namespace = Ns.Cac)]
    public class ItemPropertyType
    {
        [XmlElement(Namespace = Ns.Cbc)] public NameType1 Name { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public ValueType Value { get; set; }
    }

    /// <summary>
    /// An item may carry several Description elements. Sellers and Standard identifications are
    /// single, while Additional ones repeat, all three using ItemIdentificationType.
    /// </summary>
    [XmlType(Namespace = Ns.Cac)]
    public class ItemType
    {
        [XmlElement(Namespace = Ns.Cbc)] public DescriptionType[] Description { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public ItemIdentificationType SellersItemIdentification { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public ItemIdentificationType StandardItemIdentification { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public ItemIdentificationType[] AdditionalItemIdentification { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public CommodityClassificationType[] CommodityClassification { get; set; }
        /// <summary>
        /// Each entry is a Name and Value pair written as its own AdditionalItemProperty element.
        /// </summary>
        [XmlElement(Namespace = Ns.Cac)] public ItemPropertyType[] AdditionalItemProperty { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public AddressType[] OriginAddress { get; set; }
    }

    /// <summary>
    /// Used as PartyType.PhysicalLocation: an optional description plus a full address.
    /// </summary>
    [XmlType(Namespace = Ns.Cac)]
    public class LocationType1
    {
        [XmlElement(Namespace = Ns.Cbc)] public DescriptionType Description { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public AddressType Address { get; set; }
    }

    [XmlType(Namespace = Ns.Cac)]
    public class MaritimeTransportType
    {
        [XmlElement(Namespace = Ns.Cbc)] public VesselIDType VesselID { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public VesselNameType VesselName { get; set; }
    }

    /// <summary>
    /// Each total is a separate value; none of them is computed from the others here.
    /// </summary>
    [XmlType(Namespace = Ns.Cac)]
    public class MonetaryTotalType
    {
        [XmlElement(Namespace = Ns.Cbc)] public TaxExclusiveAmountType TaxExclusiveAmount { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public TaxInclusiveAmountType TaxInclusiveAmount { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public AllowanceTotalAmountType AllowanceTotalAmount { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public ChargeTotalAmountType ChargeTotalAmount { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public PrepaidAmountType PrepaidAmount { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public PayableAmountType PayableAmount { get; set; }
    }

    [XmlType(Namespace = Ns.Cac)]
    public class OrderReferenceType
    {
        [XmlElement(Namespace = Ns.Cbc)] public IDType ID { get; set; }
    }

    [XmlType(Namespace = Ns.Cac)]
    public class PartyIdentificationType
    {
        [XmlElement(Namespace = Ns.Cbc)] public IDType ID { get; set; }
    }

    [XmlType(Namespace = Ns.Cac)]
    public class PartyLegalEntityType
    {
        [XmlElement(Namespace = Ns.Cbc)] public RegistrationNameType RegistrationName { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public AddressType RegistrationAddress { get; set; }
    }

    [XmlType(Namespace = Ns.Cac)]
    public class PartyNameType
    {
        [XmlElement(Namespace = Ns.Cbc)] public NameType1 Name { get; set; }
    }

    /// <summary>
    /// PartyIdentification, PartyName and PartyLegalEntity are arrays, so a party may carry several
    /// of each.
    /// </summary>
    [XmlType(Namespace = Ns.Cac)]
    public class PartyType
    {
        [XmlElement(Namespace = Ns.Cac)] public PartyIdentificationType[] PartyIdentification { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public PartyNameType[] PartyName { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public AddressType PostalAddress { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public LocationType1 PhysicalLocation { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public PartyLegalEntityType[] PartyLegalEntity { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public ContactType Contact { get; set; }
        /// <summary>
        /// AgentParty nests another PartyType, so parties can nest to any depth; a null AgentParty
        /// ends the chain and writes nothing.
        /// </summary>
        [XmlElement(Namespace = Ns.Cac)] public PartyType AgentParty { get; set; }
    }

    [XmlType(Namespace = Ns.Cac)]
    public class PaymentMeansType
    {
        [XmlElement(Namespace = Ns.Cbc)] public PaymentDueDateType PaymentDueDate { get; set; }
    }

    [XmlType(Namespace = Ns.Cac)]
    public class PaymentTermsType
    {
        [XmlElement(Namespace = Ns.Cbc)] public IDType ID { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public AmountType1 Amount { get; set; }
    }

    [XmlType(Namespace = Ns.Cac)]
    public class PaymentType
    {
        [XmlElement(Namespace = Ns.Cbc)] public IDType ID { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public PaidAmountType PaidAmount { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public PaidDateType PaidDate { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public InstructionIDType InstructionID { get; set; }
    }

    /// <summary>
    /// The same type gives the line's Price and each AlternativeConditionPrice; PriceTypeCode tells
    /// the alternative prices apart.
    /// </summary>
    [XmlType(Namespace = Ns.Cac)]
    public class PriceType
    {
        [XmlElement(Namespace = Ns.Cbc)] public PriceAmountType PriceAmount { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public PriceTypeCodeType PriceTypeCode { get; set; }
    }

    [XmlType(Namespace = Ns.Cac)]
    public class PricingReferenceType
    {
        [XmlElement(Namespace = Ns.Cac)] public PriceType[] AlternativeConditionPrice { get; set; }
    }

    /// <summary>
    /// ReferenceID names the referenced document and ResponseCode the kind of response. Description
    /// is an array, one element per text.
    /// </summary>
    [XmlType(Namespace = Ns.Cac)]
    public class ResponseType
    {
        [XmlElement(Namespace = Ns.Cbc)] public ReferenceIDType ReferenceID { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public ResponseCodeType ResponseCode { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public DescriptionType[] Description { get; set; }
    }

    [XmlType(Namespace = Ns.Cac)]
    public class RoadTransportType
    {
        [XmlElement(Namespace = Ns.Cbc)] public LicensePlateIDType LicensePlateID { get; set; }
    }

    /// <summary>
    /// Holds the cac:Signature block in the document body, a separate element from the ds:Signature
    /// that XMLSigner.FirmarXML builds; SignatoryParty reuses the full PartyType.
    /// </summary>
    [XmlType(Namespace = Ns.Cac)]
    public class SignatureType1
    {
        [XmlElement(Namespace = Ns.Cbc)] public IDType ID { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public PartyType SignatoryParty { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public AttachmentType DigitalSignatureAttachment { get; set; }
    }

    [XmlType(Namespace = Ns.Cac)]
    public class SupplierPartyType
    {
        [XmlElement(Namespace = Ns.Cbc)] public CustomerAssignedAccountIDType CustomerAssignedAccountID { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public AdditionalAccountIDType[] AdditionalAccountID { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public PartyType Party { get; set; }
    }

    /// <summary>
    /// TaxExemptionReasonCode and TierRange qualify the category, and TaxScheme names the tax
    /// itself.
    /// </summary>
    [XmlType(Namespace = Ns.Cac)]
    public class TaxCategoryType
    {
        [XmlElement(Namespace = Ns.Cbc)] public TaxExemptionReasonCodeType TaxExemptionReasonCode { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public TierRangeType TierRange { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public TaxSchemeType TaxScheme { get; set; }
    }

    /// <summary>
    /// ID, Name and TaxTypeCode identify the tax. Name uses NameType1, the same type used for party
    /// names and item property names.
    /// </summary>
    [XmlType(Namespace = Ns.Cac)]
    public class TaxSchemeType
    {
        [XmlElement(Namespace = Ns.Cbc)] public IDType ID { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public NameType1 Name { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public TaxTypeCodeType TaxTypeCode { get; set; }
    }

    /// <summary>
    /// In UBL, TaxAmount is normally TaxableAmount times Percent divided by 100, so 100.00 at 18
    /// gives 18.00. These properties compute nothing and keep whatever values are set.
    /// </summary>
    [XmlType(Namespace = Ns.Cac)]
    public class TaxSubtotalType
    {
        [XmlElement(Namespace = Ns.Cbc)] public TaxableAmountType TaxableAmount { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public TaxAmountType TaxAmount { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public PercentType Percent { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public TaxCategoryType TaxCategory { get; set; }
    }

    /// <summary>
    /// TaxAmount is the block total and TaxSubtotal breaks it down by category; nothing here checks
    /// that the subtotals add up to it.
    /// </summary>
    [XmlType(Namespace = Ns.Cac)]
    public class TaxTotalType
    {
        [XmlElement(Namespace = Ns.Cbc)] public TaxAmountType TaxAmount { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public TaxSubtotalType[] TaxSubtotal { get; set; }
    }

    /// <summary>
    /// Has the same two members and namespaces as TaxTotalType, so a property of either type writes
    /// identical XML under that property's name.
    /// </summary>
    [XmlType(Namespace = Ns.Cac)]
    public class TaxTotalType_1
    {
        [XmlElement(Namespace = Ns.Cbc)] public TaxAmountType TaxAmount { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public TaxSubtotalType[] TaxSubtotal { get; set; }
    }
}
