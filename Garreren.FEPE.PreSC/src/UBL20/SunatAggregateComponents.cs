/*
 * Describes the SUNAT additional information placed inside UBL extensions, and the per-document
 * reference entries of the perception and retention roots. AdditionalInformationType1 tops a tree
 * with repeated monetary totals and properties, then a transaction ID, an embedded despatch
 * advice, deductions and costs. The deductions nest value-travel, vehicle and transport entries.
 * The three classes with XmlRoot can be serialized on their own as a named element, the form an
 * ExtensionContent XmlElement holds. Every class is typed in Ns.Sac, but each property sets its
 * own element namespace, so cbc, cac and sac children mix under one parent.
 */
using System.Xml.Serialization;

namespace UBL20
{
    // sac aggregates (SUNAT aggregate components 1.0) and the extension-content roots: only the members the code uses, in schema order.

    [XmlRoot("AdditionalInformation", Namespace = Ns.Sac)]
    [XmlType(Namespace = Ns.Sac)]
    public class AdditionalInformationType1
    {
        /// <summary>
        /// Both arrays are written as repeated elements with no wrapper. Each singular member that
        /// follows appears at most once and is skipped when null.
        /// </summary>
        [XmlElement(Namespace = Ns.Sac)] public AdditionalMonetaryTotalType[] AdditionalMonetaryTotal { get; set; }
        [XmlElement(Namespace = Ns.Sac)] public AdditionalPropertyType[] AdditionalProperty { get; set; }
        [XmlElement(Namespace = Ns.Sac)] public SUNATTransactionType SUNATTransaction { get; set; }
        [XmlElement(Namespace = Ns.Sac)] public SUNATEmbededDespatchAdviceType SUNATEmbededDespatchAdvice { get; set; }
        [XmlElement(Namespace = Ns.Sac)] public SUNATDeductionsType SUNATDeductions { get; set; }
        [XmlElement(Namespace = Ns.Sac)] public SUNATCostsType SUNATCosts { get; set; }
    }

    [XmlType(Namespace = Ns.Sac)]
    public class AdditionalMonetaryTotalType
    {
        /// <summary>
        /// ID, PayableAmount and Percent are cbc elements, while ReferenceAmount and TotalAmount
        /// are sac elements. Namespaces alternate within one entry in exactly this child order.
        /// </summary>
        [XmlElement(Namespace = Ns.Cbc)] public IDType ID { get; set; }
        [XmlElement(Namespace = Ns.Sac)] public AmountType1 ReferenceAmount { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public PayableAmountType PayableAmount { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public PercentType Percent { get; set; }
        [XmlElement(Namespace = Ns.Sac)] public AmountType1 TotalAmount { get; set; }
    }

    [XmlType(Namespace = Ns.Sac)]
    public class AdditionalPropertyType
    {
        /// <summary>
        /// Each property entry is an ID, a Name of type NameType1 and a Value of type
        /// UBL20.ValueType, all three in Ns.Cbc.
        /// </summary>
        [XmlElement(Namespace = Ns.Cbc)] public IDType ID { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public NameType1 Name { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public ValueType Value { get; set; }
    }

    [XmlType(Namespace = Ns.Sac)]
    public class DriverPartyType
    {
        /// <summary>
        /// The driver is only a wrapper around one cac Party element.
        /// </summary>
        [XmlElement(Namespace = Ns.Cac)] public PartyType Party { get; set; }
    }

    [XmlType(Namespace = Ns.Sac)]
    public class SUNATAquaticResourcesType
    {
        [XmlElement(Namespace = Ns.Cbc)] public DescriptionType Description { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public StreetNameType StreetName { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public DeliveryDateType DeliveryDate { get; set; }
        /// <summary>
        /// MaritimeTransport is a cac element placed after three cbc elements within each
        /// aquatic-resource entry.
        /// </summary>
        [XmlElement(Namespace = Ns.Cac)] public MaritimeTransportType MaritimeTransport { get; set; }
    }

    [XmlType(Namespace = Ns.Sac)]
    public class SUNATCarrierPartyType
    {
        [XmlElement(Namespace = Ns.Cbc)] public CustomerAssignedAccountIDType CustomerAssignedAccountID { get; set; }
        /// <summary>
        /// CustomerAssignedAccountID is single but AdditionalAccountID repeats, one element per
        /// array item, before the carrier's Party.
        /// </summary>
        [XmlElement(Namespace = Ns.Cbc)] public AdditionalAccountIDType[] AdditionalAccountID { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public PartyType Party { get; set; }
    }

    [XmlType(Namespace = Ns.Sac)]
    public class SUNATCostsType
    {
        [XmlElement(Namespace = Ns.Cac)] public RoadTransportType RoadTransport { get; set; }
    }

    [XmlType(Namespace = Ns.Sac)]
    public class SUNATDeductionsType
    {
        /// <summary>
        /// A deduction holds at most one reference value, followed by any number of
        /// aquatic-resource entries.
        /// </summary>
        [XmlElement(Namespace = Ns.Sac)] public SUNATReferenceValueType SUNATReferenceValue { get; set; }
        [XmlElement(Namespace = Ns.Sac)] public SUNATAquaticResourcesType[] SUNATAquaticResources { get; set; }
    }

    /// <summary>
    /// Because of XmlRoot, this class can be serialized on its own as a SUNATEmbededDespatchAdvice
    /// element in Ns.Sac. Inside AdditionalInformationType1 it gets the same element name, because
    /// the property there bears that name.
    /// </summary>
    [XmlRoot("SUNATEmbededDespatchAdvice", Namespace = Ns.Sac)]
    [XmlType(Namespace = Ns.Sac)]
    public class SUNATEmbededDespatchAdviceType
    {
        /// <summary>
        /// DeliveryAddress precedes OriginAddress here, while SUNATValueTravelType lists
        /// OriginAddress first. Each class keeps its own order.
        /// </summary>
        [XmlElement(Namespace = Ns.Cac)] public AddressType DeliveryAddress { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public AddressType OriginAddress { get; set; }
        [XmlElement(Namespace = Ns.Sac)] public SUNATCarrierPartyType SUNATCarrierParty { get; set; }
        [XmlElement(Namespace = Ns.Sac)] public DriverPartyType DriverParty { get; set; }
        /// <summary>
        /// Each item is a SUNATRoadTransportType. XmlSerializer writes its inherited
        /// RoadTransportType members before TransportAuthorizationCode and BrandName.
        /// </summary>
        [XmlElement(Namespace = Ns.Sac)] public SUNATRoadTransportType[] SUNATRoadTransport { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public TransportModeCodeType1 TransportModeCode { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public GrossWeightMeasureType GrossWeightMeasure { get; set; }
    }

    /// <summary>
    /// Shares its first four members with SUNATRetentionDocumentReferenceType; only the information
    /// element at the end differs.
    /// </summary>
    [XmlType(Namespace = Ns.Sac)]
    public class SUNATPerceptionDocumentReferenceType
    {
        [XmlElement(Namespace = Ns.Cbc)] public IDType ID { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public IssueDateType IssueDate { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public TotalInvoiceAmountType TotalInvoiceAmount { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public PaymentType Payment { get; set; }
        [XmlElement(Namespace = Ns.Sac)] public SUNATPerceptionInformationType SUNATPerceptionInformation { get; set; }
    }

    [XmlType(Namespace = Ns.Sac)]
    public class SUNATPerceptionInformationType
    {
        /// <summary>
        /// Each referenced document carries two sac amounts and a sac date, plus an ExchangeRate
        /// that is a cac element.
        /// </summary>
        [XmlElement(Namespace = Ns.Sac)] public AmountType1 SUNATPerceptionAmount { get; set; }
        [XmlElement(Namespace = Ns.Sac)] public SUNATPerceptionDateType SUNATPerceptionDate { get; set; }
        [XmlElement(Namespace = Ns.Sac)] public AmountType1 SUNATNetTotalCashed { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public ExchangeRateType ExchangeRate { get; set; }
    }

    [XmlType(Namespace = Ns.Sac)]
    public class SUNATReferenceValueType
    {
        /// <summary>
        /// Amount is a cbc element although the class itself is in Ns.Sac.
        /// </summary>
        [XmlElement(Namespace = Ns.Cbc)] public AmountType1 Amount { get; set; }
        [XmlElement(Namespace = Ns.Sac)] public SUNATValueTravelType[] SUNATValueTravel { get; set; }
    }

    [XmlType(Namespace = Ns.Sac)]
    public class SUNATRetentionDocumentReferenceType
    {
        [XmlElement(Namespace = Ns.Cbc)] public IDType ID { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public IssueDateType IssueDate { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public TotalInvoiceAmountType TotalInvoiceAmount { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public PaymentType Payment { get; set; }
        [XmlElement(Namespace = Ns.Sac)] public SUNATRetentionInformationType SUNATRetentionInformation { get; set; }
    }

    [XmlType(Namespace = Ns.Sac)]
    public class SUNATRetentionInformationType
    {
        [XmlElement(Namespace = Ns.Sac)] public AmountType1 SUNATRetentionAmount { get; set; }
        [XmlElement(Namespace = Ns.Sac)] public SUNATRetentionDateType SUNATRetentionDate { get; set; }
        [XmlElement(Namespace = Ns.Sac)] public AmountType1 SUNATNetTotalPaid { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public ExchangeRateType ExchangeRate { get; set; }
    }

    /// <summary>
    /// Derived members follow the base class members on output, so the two added cbc elements
    /// always come last in each entry.
    /// </summary>
    [XmlType(Namespace = Ns.Sac)]
    public class SUNATRoadTransportType : RoadTransportType
    {
        [XmlElement(Namespace = Ns.Cbc)] public TransportAuthorizationCodeType TransportAuthorizationCode { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public BrandNameType BrandName { get; set; }
    }

    /// <summary>
    /// With no members, only the empty SUNATShipmentStage element is written, and any children are
    /// dropped on reading.
    /// </summary>
    [XmlRoot("SUNATShipmentStage", Namespace = Ns.Sac)]
    [XmlType(Namespace = Ns.Sac)]
    public class SUNATShipmentStageType
    {
    }

    [XmlType(Namespace = Ns.Sac)]
    public class SUNATTransactionType
    {
        /// <summary>
        /// The transaction is carried only as a cbc ID element.
        /// </summary>
        [XmlElement(Namespace = Ns.Cbc)] public IDType ID { get; set; }
    }

    [XmlType(Namespace = Ns.Sac)]
    public class SUNATTransportType
    {
        /// <summary>
        /// The transport means code, quantity and amount are written in this order, each at most
        /// once.
        /// </summary>
        [XmlElement(Namespace = Ns.Cbc)] public TransportMeansTypeCodeType TransportMeansTypeCode { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public QuantityType1 Quantity { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public AmountType1 Amount { get; set; }
    }

    [XmlType(Namespace = Ns.Sac)]
    public class SUNATValueTravelType
    {
        [XmlElement(Namespace = Ns.Cbc)] public AmountType1 Amount { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public ReturnabilityIndicatorType ReturnabilityIndicator { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public AddressType OriginAddress { get; set; }
        [XmlElement(Namespace = Ns.Cac)] public AddressType DeliveryAddress { get; set; }
        /// <summary>
        /// Vehicles nest one level further. The full path from AdditionalInformation is
        /// SUNATDeductions, SUNATReferenceValue, SUNATValueTravel, SUNATValueVehicle, then
        /// SUNATTransport.
        /// </summary>
        [XmlElement(Namespace = Ns.Sac)] public SUNATValueVehicleType[] SUNATValueVehicle { get; set; }
    }

    [XmlType(Namespace = Ns.Sac)]
    public class SUNATValueVehicleType
    {
        [XmlElement(Namespace = Ns.Cbc)] public QuantityType1 Quantity { get; set; }
        [XmlElement(Namespace = Ns.Cbc)] public AmountType1 Amount { get; set; }
        /// <summary>
        /// Each vehicle entry holds its own repeated SUNATTransport elements after its quantity and
        /// amount.
        /// </summary>
        [XmlElement(Namespace = Ns.Sac)] public SUNATTransportType[] SUNATTransport { get; set; }
    }
}
