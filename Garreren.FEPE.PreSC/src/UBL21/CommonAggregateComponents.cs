/*
 * Maps the UBL 2.1 common aggregate components for XmlSerializer. Each class is one cac element
 * whose properties become child elements: basic values go in the XmlNs.Cbc namespace and nested
 * aggregates in XmlNs.Cac, chosen per property. XmlSerializer writes the properties in declaration
 * order, so moving a property moves its element. A null property or null array writes nothing, and
 * an array with an explicit element name is written as repeated sibling elements with no wrapper.
 * The aggregates nest into one tree; for example, a line's TaxTotal holds TaxSubtotal, which holds
 * TaxCategory, which holds TaxScheme.
 */
using System.Xml.Serialization;

namespace UBL21
{
    // UBL 2.1 common aggregate components (cac), members in schema order.
    public class AddressLineType
    {
        /// <summary>
        /// Each entry holds a single Line, so several free-text lines need several AddressLineType
        /// entries in AddressType.AddressLine.
        /// </summary>
        [XmlElement(Namespace = XmlNs.Cbc)] public LineType Line { get; set; }
    }

    /// <summary>
    /// The same address shape is reused for postal, registration, delivery, despatch, origin and
    /// location addresses. Only the fields the caller fills are written, so an address can be as
    /// small as one ID.
    /// </summary>
    public class AddressType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public IDType ID { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public AddressTypeCodeType AddressTypeCode { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public StreetNameType StreetName { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public CitySubdivisionNameType CitySubdivisionName { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public CityNameType CityName { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public CountrySubentityType CountrySubentity { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public DistrictType District { get; set; }
        [XmlElement("AddressLine", Namespace = XmlNs.Cac)] public AddressLineType[] AddressLine { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public CountryType Country { get; set; }
    }

    public class AllowanceChargeType
    {
        /// <summary>
        /// ChargeIndicator comes first and tells a charge from an allowance. Nothing here derives
        /// Amount from BaseAmount and MultiplierFactorNumeric, so the caller keeps them consistent,
        /// for example a factor of 0.05 on a base of 200.00 with an amount of 10.00.
        /// </summary>
        [XmlElement(Namespace = XmlNs.Cbc)] public ChargeIndicatorType ChargeIndicator { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public AllowanceChargeReasonCodeType1 AllowanceChargeReasonCode { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public AllowanceChargeReasonType AllowanceChargeReason { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public MultiplierFactorNumericType MultiplierFactorNumeric { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public AmountType1 Amount { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public BaseAmountType BaseAmount { get; set; }
    }

    public class AttachmentType
    {
        /// <summary>
        /// The attachment reaches its URI through ExternalReference, which is the path
        /// SignatureType1.DigitalSignatureAttachment takes.
        /// </summary>
        [XmlElement(Namespace = XmlNs.Cac)] public ExternalReferenceType ExternalReference { get; set; }
    }

    public class BillingReferenceType
    {
        /// <summary>
        /// The referenced invoice is a full DocumentReferenceType, so its ID, dates and type code
        /// are written under InvoiceDocumentReference.
        /// </summary>
        [XmlElement(Namespace = XmlNs.Cac)] public DocumentReferenceType InvoiceDocumentReference { get; set; }
    }

    public class CommodityClassificationType
    {
        /// <summary>
        /// Holds one code; ItemType repeats CommodityClassification to give several.
        /// </summary>
        [XmlElement(Namespace = XmlNs.Cbc)] public ItemClassificationCodeType ItemClassificationCode { get; set; }
    }

    public class ConsignmentType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public IDType ID { get; set; }
        /// <summary>
        /// CarrierServiceInstructions and TransportHandlingUnit repeat as siblings. The pickup and
        /// delivery events each reach a place through a LocationType1.
        /// </summary>
        [XmlElement("CarrierServiceInstructions", Namespace = XmlNs.Cbc)] public CarrierServiceInstructionsType[] CarrierServiceInstructions { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public DeclaredForCarriageValueAmountType DeclaredForCarriageValueAmount { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public TransportEventType PlannedPickupTransportEvent { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public TransportEventType PlannedDeliveryTransportEvent { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public DeliveryTermsType DeliveryTerms { get; set; }
        [XmlElement("TransportHandlingUnit", Namespace = XmlNs.Cac)] public TransportHandlingUnitType[] TransportHandlingUnit { get; set; }
    }

    public class ContactType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public TelephoneType Telephone { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public ElectronicMailType ElectronicMail { get; set; }
    }

    /// <summary>
    /// A country reduces to a single identification code.
    /// </summary>
    public class CountryType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public IdentificationCodeType IdentificationCode { get; set; }
    }

    /// <summary>
    /// A credit-note line has the invoice line's layout except that its quantity element is
    /// CreditedQuantity and it has no Delivery or AllowanceCharge.
    /// </summary>
    public class CreditNoteLineType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public IDType ID { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public CreditedQuantityType CreditedQuantity { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public LineExtensionAmountType LineExtensionAmount { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public PricingReferenceType PricingReference { get; set; }
        [XmlElement("TaxTotal", Namespace = XmlNs.Cac)] public TaxTotalType[] TaxTotal { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public ItemType Item { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public PriceType Price { get; set; }
    }

    /// <summary>
    /// Unlike SupplierPartyType, the customer side can also carry repeated AdditionalAccountID
    /// elements before Party.
    /// </summary>
    public class CustomerPartyType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public CustomerAssignedAccountIDType CustomerAssignedAccountID { get; set; }
        [XmlElement("AdditionalAccountID", Namespace = XmlNs.Cbc)] public AdditionalAccountIDType[] AdditionalAccountID { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public PartyType Party { get; set; }
    }

    /// <summary>
    /// A debit-note line differs from CreditNoteLineType only in its quantity element,
    /// DebitedQuantity.
    /// </summary>
    public class DebitNoteLineType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public IDType ID { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public DebitedQuantityType DebitedQuantity { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public LineExtensionAmountType LineExtensionAmount { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public PricingReferenceType PricingReference { get; set; }
        [XmlElement("TaxTotal", Namespace = XmlNs.Cac)] public TaxTotalType[] TaxTotal { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public ItemType Item { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public PriceType Price { get; set; }
    }

    /// <summary>
    /// Delivery terms carry an ID and an amount. DeliveryType allows several of them and
    /// ConsignmentType one.
    /// </summary>
    public class DeliveryTermsType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public IDType ID { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public AmountType1 Amount { get; set; }
    }

    /// <summary>
    /// DeliveryType and ShipmentType contain each other through Delivery.Shipment and
    /// Shipment.Delivery, and TransportEquipmentType also holds a Delivery, so the tree nests as
    /// deep as the caller builds it.
    /// </summary>
    public class DeliveryType
    {
        [XmlElement(Namespace = XmlNs.Cac)] public AddressType DeliveryAddress { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public LocationType1 DeliveryLocation { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public PartyType DeliveryParty { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public DespatchType Despatch { get; set; }
        [XmlElement("DeliveryTerms", Namespace = XmlNs.Cac)] public DeliveryTermsType[] DeliveryTerms { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public ShipmentType Shipment { get; set; }
    }

    /// <summary>
    /// A despatch line has no amounts. It links back to order lines through repeated
    /// OrderLineReference entries, each holding one LineID.
    /// </summary>
    public class DespatchLineType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public IDType ID { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public DeliveredQuantityType DeliveredQuantity { get; set; }
        [XmlElement("OrderLineReference", Namespace = XmlNs.Cac)] public OrderLineReferenceType[] OrderLineReference { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public ItemType Item { get; set; }
    }

    public class DespatchType
    {
        /// <summary>
        /// Instructions repeat before the despatch address.
        /// </summary>
        [XmlElement("Instructions", Namespace = XmlNs.Cbc)] public InstructionsType[] Instructions { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public AddressType DespatchAddress { get; set; }
    }

    public class DimensionType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public AttributeIDType AttributeID { get; set; }
        /// <summary>
        /// The measure brings its own unitCode, so each dimension pairs an AttributeID with a value
        /// and its unit.
        /// </summary>
        [XmlElement(Namespace = XmlNs.Cbc)] public MeasureType1 Measure { get; set; }
    }

    /// <summary>
    /// IssueDate and IssueTime are separate elements, and DocumentDescription may repeat.
    /// </summary>
    public class DocumentReferenceType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public IDType ID { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public IssueDateType IssueDate { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public IssueTimeType IssueTime { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public DocumentTypeCodeType DocumentTypeCode { get; set; }
        [XmlElement("DocumentDescription", Namespace = XmlNs.Cbc)] public DocumentDescriptionType[] DocumentDescription { get; set; }
    }

    public class ExternalReferenceType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public URIType URI { get; set; }
    }

    public class FinancialAccountType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public IDType ID { get; set; }
    }

    /// <summary>
    /// On an invoice line, Delivery and AllowanceCharge sit between PricingReference and TaxTotal.
    /// Line-level charges and discounts go in AllowanceCharge, and the line's taxes go in its
    /// TaxTotal entries.
    /// </summary>
    public class InvoiceLineType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public IDType ID { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public InvoicedQuantityType InvoicedQuantity { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public LineExtensionAmountType LineExtensionAmount { get; set; }
        /// <summary>
        /// Alternative prices sit beside Price. Each AlternativeConditionPrice is a PriceType, and
        /// its PriceTypeCode tells the alternatives apart.
        /// </summary>
        [XmlElement(Namespace = XmlNs.Cac)] public PricingReferenceType PricingReference { get; set; }
        [XmlElement("Delivery", Namespace = XmlNs.Cac)] public DeliveryType[] Delivery { get; set; }
        [XmlElement("AllowanceCharge", Namespace = XmlNs.Cac)] public AllowanceChargeType[] AllowanceCharge { get; set; }
        [XmlElement("TaxTotal", Namespace = XmlNs.Cac)] public TaxTotalType[] TaxTotal { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public ItemType Item { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public PriceType Price { get; set; }
    }

    public class ItemIdentificationType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public IDType ID { get; set; }
    }

    public class ItemPropertyType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public NameType1 Name { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public NameCodeType NameCode { get; set; }
        /// <summary>
        /// ValueType is resolved in namespace UBL21; System is not imported in this file, so it
        /// does not mean System.ValueType.
        /// </summary>
        [XmlElement(Namespace = XmlNs.Cbc)] public ValueType Value { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public ValueQuantityType ValueQuantity { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public PeriodType UsabilityPeriod { get; set; }
    }

    /// <summary>
    /// Description repeats while Name appears once. The seller and standard item codes each wrap
    /// one ID, and ClassifiedTaxCategory reuses the TaxCategoryType that the tax subtotals use.
    /// </summary>
    public class ItemType
    {
        [XmlElement("Description", Namespace = XmlNs.Cbc)] public DescriptionType[] Description { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public NameType1 Name { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public ItemIdentificationType SellersItemIdentification { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public ItemIdentificationType StandardItemIdentification { get; set; }
        [XmlElement("CommodityClassification", Namespace = XmlNs.Cac)] public CommodityClassificationType[] CommodityClassification { get; set; }
        [XmlElement("ClassifiedTaxCategory", Namespace = XmlNs.Cac)] public TaxCategoryType[] ClassifiedTaxCategory { get; set; }
        [XmlElement("AdditionalItemProperty", Namespace = XmlNs.Cac)] public ItemPropertyType[] AdditionalItemProperty { get; set; }
    }

    /// <summary>
    /// A location is an ID plus an optional full address. Deliveries, a party's physical location,
    /// transport events and the first arrival port all reuse it.
    /// </summary>
    public class LocationType1
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public IDType ID { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public AddressType Address { get; set; }
    }

    /// <summary>
    /// A vessel is identified by two separate elements, its ID and its name.
    /// </summary>
    public class MaritimeTransportType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public VesselIDType VesselID { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public VesselNameType VesselName { get; set; }
    }

    /// <summary>
    /// The totals are plain amounts set by the caller, and nothing here checks that they agree. A
    /// line sum of 100.00 plus 18.00 tax gives a TaxInclusiveAmount of 118.00 only if the caller
    /// writes it so.
    /// </summary>
    public class MonetaryTotalType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public LineExtensionAmountType LineExtensionAmount { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public TaxInclusiveAmountType TaxInclusiveAmount { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public AllowanceTotalAmountType AllowanceTotalAmount { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public ChargeTotalAmountType ChargeTotalAmount { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public PrepaidAmountType PrepaidAmount { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public PayableRoundingAmountType PayableRoundingAmount { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public PayableAmountType PayableAmount { get; set; }
    }

    public class OrderLineReferenceType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public LineIDType LineID { get; set; }
    }

    /// <summary>
    /// The order is referenced by its ID and an optional type code.
    /// </summary>
    public class OrderReferenceType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public IDType ID { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public OrderTypeCodeType OrderTypeCode { get; set; }
    }

    /// <summary>
    /// Holds one ID; PartyType repeats PartyIdentification so that a party can carry several
    /// identifiers.
    /// </summary>
    public class PartyIdentificationType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public IDType ID { get; set; }
    }

    /// <summary>
    /// RegistrationName and CompanyID come before the registration address, and the shareholders
    /// come last.
    /// </summary>
    public class PartyLegalEntityType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public RegistrationNameType RegistrationName { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public CompanyIDType CompanyID { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public AddressType RegistrationAddress { get; set; }
        /// <summary>
        /// Each shareholder wraps a whole PartyType, which nests one party inside another party's
        /// legal entity.
        /// </summary>
        [XmlElement("ShareholderParty", Namespace = XmlNs.Cac)] public ShareholderPartyType[] ShareholderParty { get; set; }
    }

    public class PartyNameType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public NameType1 Name { get; set; }
    }

    /// <summary>
    /// AgentParty is itself a PartyType, so an agent is written with the same layout one level
    /// deeper. PartyIdentification, PartyName and PartyLegalEntity repeat.
    /// </summary>
    public class PartyType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public MarkAttentionIndicatorType MarkAttentionIndicator { get; set; }
        [XmlElement("PartyIdentification", Namespace = XmlNs.Cac)] public PartyIdentificationType[] PartyIdentification { get; set; }
        [XmlElement("PartyName", Namespace = XmlNs.Cac)] public PartyNameType[] PartyName { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public AddressType PostalAddress { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public LocationType1 PhysicalLocation { get; set; }
        [XmlElement("PartyLegalEntity", Namespace = XmlNs.Cac)] public PartyLegalEntityType[] PartyLegalEntity { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public ContactType Contact { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public PartyType AgentParty { get; set; }
    }

    /// <summary>
    /// PaymentID repeats, and the payee account is reduced to its ID.
    /// </summary>
    public class PaymentMeansType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public IDType ID { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public PaymentMeansCodeType1 PaymentMeansCode { get; set; }
        [XmlElement("PaymentID", Namespace = XmlNs.Cbc)] public PaymentIDType[] PaymentID { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public FinancialAccountType PayeeFinancialAccount { get; set; }
    }

    /// <summary>
    /// PaymentMeansID refers to a PaymentMeansType by its ID. Both a percent and an amount can be
    /// given, and nothing here ties them together.
    /// </summary>
    public class PaymentTermsType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public IDType ID { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public PaymentMeansIDType PaymentMeansID { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public PaymentPercentType PaymentPercent { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public AmountType1 Amount { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public PaymentDueDateType PaymentDueDate { get; set; }
    }

    /// <summary>
    /// StartDate and StartTime are separate elements. The period has no end time, only EndDate and
    /// an optional DurationMeasure.
    /// </summary>
    public class PeriodType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public StartDateType StartDate { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public StartTimeType StartTime { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public EndDateType EndDate { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public DurationMeasureType DurationMeasure { get; set; }
    }

    public class PersonType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public IDType ID { get; set; }
    }

    public class PriceType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public PriceAmountType PriceAmount { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public PriceTypeCodeType PriceTypeCode { get; set; }
    }

    public class PricingReferenceType
    {
        [XmlElement("AlternativeConditionPrice", Namespace = XmlNs.Cac)] public PriceType[] AlternativeConditionPrice { get; set; }
    }

    /// <summary>
    /// A response pairs the ReferenceID of the document it answers with a ResponseCode, and
    /// Description may repeat.
    /// </summary>
    public class ResponseType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public ReferenceIDType ReferenceID { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public ResponseCodeType ResponseCode { get; set; }
        [XmlElement("Description", Namespace = XmlNs.Cbc)] public DescriptionType[] Description { get; set; }
    }

    public class RoadTransportType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public LicensePlateIDType LicensePlateID { get; set; }
    }

    public class ShareholderPartyType
    {
        [XmlElement(Namespace = XmlNs.Cac)] public PartyType Party { get; set; }
    }

    /// <summary>
    /// A shipment stage lists its transport mode, transit period, repeated carriers and repeated
    /// drivers. Road vehicles are reached through TransportMeans.RoadTransport.
    /// </summary>
    public class ShipmentStageType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public TransportModeCodeType1 TransportModeCode { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public PeriodType TransitPeriod { get; set; }
        [XmlElement("CarrierParty", Namespace = XmlNs.Cac)] public PartyType[] CarrierParty { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public TransportMeansType TransportMeans { get; set; }
        [XmlElement("DriverPerson", Namespace = XmlNs.Cac)] public PersonType[] DriverPerson { get; set; }
    }

    /// <summary>
    /// TransportHandlingUnit appears both here and inside Consignment, so which one the caller
    /// fills decides where the units are written.
    /// </summary>
    public class ShipmentType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public IDType ID { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public HandlingCodeType HandlingCode { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public InformationType Information { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public GrossWeightMeasureType GrossWeightMeasure { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public TotalTransportHandlingUnitQuantityType TotalTransportHandlingUnitQuantity { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public SplitConsignmentIndicatorType SplitConsignmentIndicator { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public ConsignmentType Consignment { get; set; }
        [XmlElement("ShipmentStage", Namespace = XmlNs.Cac)] public ShipmentStageType[] ShipmentStage { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public DeliveryType Delivery { get; set; }
        [XmlElement("TransportHandlingUnit", Namespace = XmlNs.Cac)] public TransportHandlingUnitType[] TransportHandlingUnit { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public AddressType OriginAddress { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public LocationType1 FirstArrivalPortLocation { get; set; }
    }

    // Named only by the type aliases of the 2.1 builders.
    public class SignatoryPartyType { }

    /// <summary>
    /// Has no members, so XmlSerializer writes an instance as an empty element.
    /// </summary>
    public class SignatureType { }

    /// <summary>
    /// Has no members either, so it also serializes as an empty element.
    /// </summary>
    public class FormatType { }

    /// <summary>
    /// Holds the signature reference: its ID, the signing party, and through AttachmentType the URI
    /// of the signature.
    /// </summary>
    public class SignatureType1
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public IDType ID { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public PartyType SignatoryParty { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public AttachmentType DigitalSignatureAttachment { get; set; }
    }

    public class SupplierPartyType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public CustomerAssignedAccountIDType CustomerAssignedAccountID { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public PartyType Party { get; set; }
    }

    /// <summary>
    /// Percent may be set both here and on TaxSubtotalType, and each is written where it is set.
    /// The category ends with exactly one TaxScheme.
    /// </summary>
    public class TaxCategoryType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public IDType ID { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public PercentType Percent { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public PerUnitAmountType PerUnitAmount { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public TaxExemptionReasonCodeType TaxExemptionReasonCode { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public TierRangeType TierRange { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public TaxSchemeType TaxScheme { get; set; }
    }

    /// <summary>
    /// The scheme is written as ID, then Name, then TaxTypeCode.
    /// </summary>
    public class TaxSchemeType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public IDType ID { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public NameType1 Name { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public TaxTypeCodeType TaxTypeCode { get; set; }
    }

    /// <summary>
    /// Nothing here computes TaxAmount. A subtotal with a TaxableAmount of 100.00 at Percent 18
    /// carries a TaxAmount of 18.00 only if the caller sets it.
    /// </summary>
    public class TaxSubtotalType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public TaxableAmountType TaxableAmount { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public TaxAmountType TaxAmount { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public PercentType Percent { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public BaseUnitMeasureType BaseUnitMeasure { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public TaxCategoryType TaxCategory { get; set; }
    }

    /// <summary>
    /// TaxAmount holds the total for the whole TaxTotal, and the per-tax breakdown follows as
    /// repeated TaxSubtotal elements.
    /// </summary>
    public class TaxTotalType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public TaxAmountType TaxAmount { get; set; }
        [XmlElement("TaxSubtotal", Namespace = XmlNs.Cac)] public TaxSubtotalType[] TaxSubtotal { get; set; }
    }

    /// <summary>
    /// A piece of equipment can carry a full DeliveryType of its own after its size code and
    /// returnability indicator.
    /// </summary>
    public class TransportEquipmentType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public IDType ID { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public SizeTypeCodeType SizeTypeCode { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public ReturnabilityIndicatorType ReturnabilityIndicator { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public DeliveryType Delivery { get; set; }
    }

    /// <summary>
    /// A transport event carries only a location.
    /// </summary>
    public class TransportEventType
    {
        [XmlElement(Namespace = XmlNs.Cac)] public LocationType1 Location { get; set; }
    }

    /// <summary>
    /// A handling unit repeats its equipment and its measurement dimensions as sibling elements.
    /// </summary>
    public class TransportHandlingUnitType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public IDType ID { get; set; }
        [XmlElement("TransportEquipment", Namespace = XmlNs.Cac)] public TransportEquipmentType[] TransportEquipment { get; set; }
        [XmlElement("MeasurementDimension", Namespace = XmlNs.Cac)] public DimensionType[] MeasurementDimension { get; set; }
    }

    /// <summary>
    /// The registration nationality comes before RoadTransport, which holds the licence plate.
    /// </summary>
    public class TransportMeansType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public RegistrationNationalityIDType RegistrationNationalityID { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public RoadTransportType RoadTransport { get; set; }
    }
}
