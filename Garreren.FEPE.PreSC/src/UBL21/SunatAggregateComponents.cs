/*
 * Defines the classes behind the SUNAT sac extension elements, nested from AdditionalInformation
 * down into monetary totals, an embedded despatch advice, deductions and costs. Each property sets
 * its own namespace, so sac parents mix in cbc and cac children built from the shared UBL classes.
 * The three types that carry XmlRoot can be passed directly to XmlSerializer, which then writes
 * that root name. When used as ordinary properties, their element names come from the property
 * instead.
 */
using System.Xml.Serialization;

namespace UBL21
{
    // SUNAT aggregate components (sac) and the extension contents serialized on their own.
    [XmlRoot("AdditionalInformation", Namespace = XmlNs.Sac, IsNullable = false)]
    public class AdditionalInformationType1
    {
        /// <summary>
        /// Flattened array: each entry is one sac:AdditionalMonetaryTotal directly under
        /// AdditionalInformation, and a null array writes none.
        /// </summary>
        [XmlElement("AdditionalMonetaryTotal", Namespace = XmlNs.Sac)] public AdditionalMonetaryTotalType[] AdditionalMonetaryTotal { get; set; }
        [XmlElement(Namespace = XmlNs.Sac)] public SUNATEmbededDespatchAdviceType SUNATEmbededDespatchAdvice { get; set; }
        [XmlElement(Namespace = XmlNs.Sac)] public SUNATDeductionsType SUNATDeductions { get; set; }
        [XmlElement(Namespace = XmlNs.Sac)] public SUNATCostsType SUNATCosts { get; set; }
    }

    [XmlRoot("SUNATEmbededDespatchAdvice", Namespace = XmlNs.Sac, IsNullable = false)]
    public class SUNATEmbededDespatchAdviceType
    {
        /// <summary>
        /// The two addresses are cac elements while the carrier and driver are sac elements,
        /// because each property carries its own namespace.
        /// </summary>
        [XmlElement(Namespace = XmlNs.Cac)] public AddressType DeliveryAddress { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public AddressType OriginAddress { get; set; }
        [XmlElement(Namespace = XmlNs.Sac)] public SUNATCarrierPartyType SUNATCarrierParty { get; set; }
        [XmlElement(Namespace = XmlNs.Sac)] public DriverPartyType DriverParty { get; set; }
        [XmlElement("SUNATRoadTransport", Namespace = XmlNs.Sac)] public SUNATRoadTransportType[] SUNATRoadTransport { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public TransportModeCodeType1 TransportModeCode { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public GrossWeightMeasureType GrossWeightMeasure { get; set; }
    }

    /// <summary>
    /// Has no members, so it is written as an empty sac:SUNATShipmentStage element.
    /// </summary>
    [XmlRoot("SUNATShipmentStage", Namespace = XmlNs.Sac, IsNullable = false)]
    public class SUNATShipmentStageType { }

    public class AdditionalMonetaryTotalType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public IDType ID { get; set; }
        /// <summary>
        /// ReferenceAmount and TotalAmount are sac elements of the plain AmountType1 class, while
        /// PayableAmount is the cbc one. All three carry a currencyID attribute and decimal text.
        /// </summary>
        [XmlElement(Namespace = XmlNs.Sac)] public AmountType1 ReferenceAmount { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public PayableAmountType PayableAmount { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public PercentType Percent { get; set; }
        [XmlElement(Namespace = XmlNs.Sac)] public AmountType1 TotalAmount { get; set; }
    }

    public class AdditionalPropertyType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public IDType ID { get; set; }
    }

    public class DriverPartyType
    {
        [XmlElement(Namespace = XmlNs.Cac)] public PartyType Party { get; set; }
    }

    public class SUNATAquaticResourcesType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public DescriptionType Description { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public StreetNameType StreetName { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public DeliveryDateType DeliveryDate { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public MaritimeTransportType MaritimeTransport { get; set; }
    }

    public class SUNATCarrierPartyType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public CustomerAssignedAccountIDType CustomerAssignedAccountID { get; set; }
        [XmlElement("AdditionalAccountID", Namespace = XmlNs.Cbc)] public AdditionalAccountIDType[] AdditionalAccountID { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public PartyType Party { get; set; }
    }

    public class SUNATCostsType
    {
        [XmlElement(Namespace = XmlNs.Cac)] public RoadTransportType RoadTransport { get; set; }
    }

    public class SUNATDeductionsType
    {
        [XmlElement(Namespace = XmlNs.Sac)] public SUNATReferenceValueType SUNATReferenceValue { get; set; }
        [XmlElement("SUNATAquaticResources", Namespace = XmlNs.Sac)] public SUNATAquaticResourcesType[] SUNATAquaticResources { get; set; }
    }

    public class SUNATReferenceValueType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public AmountType1 Amount { get; set; }
        /// <summary>
        /// SUNATReferenceValue nests SUNATValueTravel, which in turn nests SUNATValueVehicle and
        /// then SUNATTransport. Every level is a flattened array, so a null or empty level writes
        /// nothing.
        /// </summary>
        [XmlElement("SUNATValueTravel", Namespace = XmlNs.Sac)] public SUNATValueTravelType[] SUNATValueTravel { get; set; }
    }

    /// <summary>
    /// XmlSerializer writes base-class members before derived ones, so each entry writes the
    /// inherited RoadTransportType members first, then TransportAuthorizationCode and BrandName.
    /// </summary>
    public class SUNATRoadTransportType : RoadTransportType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public TransportAuthorizationCodeType TransportAuthorizationCode { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public BrandNameType BrandName { get; set; }
    }

    public class SUNATTransportType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public TransportMeansTypeCodeType TransportMeansTypeCode { get; set; }
        /// <summary>
        /// The quantity's unitCode appears only if unitCodeSpecified is set on the instance.
        /// </summary>
        [XmlElement(Namespace = XmlNs.Cbc)] public QuantityType1 Quantity { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public AmountType1 Amount { get; set; }
    }

    public class SUNATValueTravelType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public AmountType1 Amount { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public ReturnabilityIndicatorType ReturnabilityIndicator { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public AddressType OriginAddress { get; set; }
        [XmlElement(Namespace = XmlNs.Cac)] public AddressType DeliveryAddress { get; set; }
        [XmlElement("SUNATValueVehicle", Namespace = XmlNs.Sac)] public SUNATValueVehicleType[] SUNATValueVehicle { get; set; }
    }

    public class SUNATValueVehicleType
    {
        [XmlElement(Namespace = XmlNs.Cbc)] public QuantityType1 Quantity { get; set; }
        [XmlElement(Namespace = XmlNs.Cbc)] public AmountType1 Amount { get; set; }
        [XmlElement("SUNATTransport", Namespace = XmlNs.Sac)] public SUNATTransportType[] SUNATTransport { get; set; }
    }
}
