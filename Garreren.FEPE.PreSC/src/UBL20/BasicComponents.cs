/*
 * Declares empty subclasses of the basic value types, grouped by the base they inherit, so each
 * value gets its own XML type name while sharing its base's content and attributes. XmlSerializer
 * takes each type's namespace from its XmlType attribute. The element names and element namespaces
 * that appear in a document come instead from the XmlElement attributes on the properties holding
 * these types. Every type here is in Ns.Cbc except the two SUNAT perception and retention date
 * types, which are in Ns.Sac.
 */
using System.Xml.Serialization;

namespace UBL20
{
    // cbc value classes: the value and its attributes come from the base class.

    // : IdentifierType
    [XmlType(Namespace = Ns.Cbc)] public class AdditionalAccountIDType : IdentifierType { }
    /// <summary>
    /// XmlSerializer names each type after its class within Ns.Cbc. Renaming a class changes that
    /// type name but not the elements that use it. Those are named by the holding property, for
    /// example CustomizationID on the document roots.
    /// </summary>
    [XmlType(Namespace = Ns.Cbc)] public class CustomerAssignedAccountIDType : IdentifierType { }
    [XmlType(Namespace = Ns.Cbc)] public class CustomizationIDType : IdentifierType { }
    [XmlType(Namespace = Ns.Cbc)] public class IDType : IdentifierType { }
    [XmlType(Namespace = Ns.Cbc)] public class InstructionIDType : IdentifierType { }
    [XmlType(Namespace = Ns.Cbc)] public class LicensePlateIDType : IdentifierType { }
    [XmlType(Namespace = Ns.Cbc)] public class ReferenceIDType : IdentifierType { }
    [XmlType(Namespace = Ns.Cbc)] public class UBLVersionIDType : IdentifierType { }
    [XmlType(Namespace = Ns.Cbc)] public class URIType : IdentifierType { }
    [XmlType(Namespace = Ns.Cbc)] public class VesselIDType : IdentifierType { }

    // : CodeType
    [XmlType(Namespace = Ns.Cbc)] public class AddressTypeCodeType : CodeType { }
    /// <summary>
    /// AllowanceChargeReasonType further down derives from TextType instead, so a coded reason and
    /// a free-text reason map to distinct types with different base content.
    /// </summary>
    [XmlType(Namespace = Ns.Cbc)] public class AllowanceChargeReasonCodeType1 : CodeType { }
    [XmlType(Namespace = Ns.Cbc)] public class DocumentCurrencyCodeType : CodeType { }
    [XmlType(Namespace = Ns.Cbc)] public class DocumentTypeCodeType : CodeType { }
    [XmlType(Namespace = Ns.Cbc)] public class IdentificationCodeType : CodeType { }
    [XmlType(Namespace = Ns.Cbc)] public class InvoiceTypeCodeType : CodeType { }
    [XmlType(Namespace = Ns.Cbc)] public class ItemClassificationCodeType : CodeType { }
    [XmlType(Namespace = Ns.Cbc)] public class PriceTypeCodeType : CodeType { }
    [XmlType(Namespace = Ns.Cbc)] public class ResponseCodeType : CodeType { }
    [XmlType(Namespace = Ns.Cbc)] public class SourceCurrencyCodeType : CodeType { }
    [XmlType(Namespace = Ns.Cbc)] public class TargetCurrencyCodeType : CodeType { }
    [XmlType(Namespace = Ns.Cbc)] public class TaxExemptionReasonCodeType : CodeType { }
    [XmlType(Namespace = Ns.Cbc)] public class TaxTypeCodeType : CodeType { }
    [XmlType(Namespace = Ns.Cbc)] public class TransportAuthorizationCodeType : CodeType { }
    [XmlType(Namespace = Ns.Cbc)] public class TransportMeansTypeCodeType : CodeType { }
    /// <summary>
    /// The documents' TransportModeCode property, in SUNATEmbededDespatchAdviceType, is typed with
    /// this subclass.
    /// </summary>
    [XmlType(Namespace = Ns.Cbc)] public class TransportModeCodeType1 : CodeType { }

    // : TextType
    [XmlType(Namespace = Ns.Cbc)] public class AllowanceChargeReasonType : TextType { }
    [XmlType(Namespace = Ns.Cbc)] public class CountrySubentityType : TextType { }
    [XmlType(Namespace = Ns.Cbc)] public class DescriptionType : TextType { }
    [XmlType(Namespace = Ns.Cbc)] public class DistrictType : TextType { }
    [XmlType(Namespace = Ns.Cbc)] public class DocumentTypeType : TextType { }
    [XmlType(Namespace = Ns.Cbc)] public class ElectronicMailType : TextType { }
    [XmlType(Namespace = Ns.Cbc)] public class LineType : TextType { }
    [XmlType(Namespace = Ns.Cbc)] public class NoteType : TextType { }
    [XmlType(Namespace = Ns.Cbc)] public class PostalZoneType : TextType { }
    [XmlType(Namespace = Ns.Cbc)] public class TierRangeType : TextType { }
    /// <summary>
    /// Inside namespace UBL20 the simple name ValueType resolves to this class, not to
    /// System.ValueType. AdditionalPropertyType.Value therefore gets this TextType subclass.
    /// </summary>
    [XmlType(Namespace = Ns.Cbc)] public class ValueType : TextType { }

    // : NameType
    [XmlType(Namespace = Ns.Cbc)] public class BrandNameType : NameType { }
    [XmlType(Namespace = Ns.Cbc)] public class CityNameType : NameType { }
    [XmlType(Namespace = Ns.Cbc)] public class CitySubdivisionNameType : NameType { }
    /// <summary>
    /// Properties use NameType1, for example AdditionalPropertyType.Name. NameType itself only
    /// serves as the base of this group.
    /// </summary>
    [XmlType(Namespace = Ns.Cbc)] public class NameType1 : NameType { }
    [XmlType(Namespace = Ns.Cbc)] public class RegistrationNameType : NameType { }
    [XmlType(Namespace = Ns.Cbc)] public class StreetNameType : NameType { }
    [XmlType(Namespace = Ns.Cbc)] public class VesselNameType : NameType { }

    // : AmountType1
    [XmlType(Namespace = Ns.Cbc)] public class AllowanceTotalAmountType : AmountType1 { }
    [XmlType(Namespace = Ns.Cbc)] public class BaseAmountType : AmountType1 { }
    [XmlType(Namespace = Ns.Cbc)] public class ChargeTotalAmountType : AmountType1 { }
    [XmlType(Namespace = Ns.Cbc)] public class LineExtensionAmountType : AmountType1 { }
    [XmlType(Namespace = Ns.Cbc)] public class PaidAmountType : AmountType1 { }
    [XmlType(Namespace = Ns.Cbc)] public class PayableAmountType : AmountType1 { }
    [XmlType(Namespace = Ns.Cbc)] public class PayableRoundingAmountType : AmountType1 { }
    [XmlType(Namespace = Ns.Cbc)] public class PrepaidAmountType : AmountType1 { }
    [XmlType(Namespace = Ns.Cbc)] public class PriceAmountType : AmountType1 { }
    [XmlType(Namespace = Ns.Cbc)] public class TaxAmountType : AmountType1 { }
    [XmlType(Namespace = Ns.Cbc)] public class TaxExclusiveAmountType : AmountType1 { }
    [XmlType(Namespace = Ns.Cbc)] public class TaxInclusiveAmountType : AmountType1 { }
    [XmlType(Namespace = Ns.Cbc)] public class TaxableAmountType : AmountType1 { }
    /// <summary>
    /// This type is used for the TotalInvoiceAmount of the Perception and Retention roots and of
    /// each of their document references.
    /// </summary>
    [XmlType(Namespace = Ns.Cbc)] public class TotalInvoiceAmountType : AmountType1 { }

    // : QuantityType1
    [XmlType(Namespace = Ns.Cbc)] public class CreditedQuantityType : QuantityType1 { }
    [XmlType(Namespace = Ns.Cbc)] public class DebitedQuantityType : QuantityType1 { }
    /// <summary>
    /// SUNATTransportType and SUNATValueVehicleType use QuantityType1 directly rather than one of
    /// these subclasses.
    /// </summary>
    [XmlType(Namespace = Ns.Cbc)] public class InvoicedQuantityType : QuantityType1 { }

    // : MeasureType1
    [XmlType(Namespace = Ns.Cbc)] public class GrossWeightMeasureType : MeasureType1 { }

    // : NumericType
    [XmlType(Namespace = Ns.Cbc)] public class CalculationRateType : NumericType { }
    [XmlType(Namespace = Ns.Cbc)] public class MultiplierFactorNumericType : NumericType { }

    // : DateType
    [XmlType(Namespace = Ns.Cbc)] public class DeliveryDateType : DateType { }
    [XmlType(Namespace = Ns.Cbc)] public class IssueDateType : DateType { }
    [XmlType(Namespace = Ns.Cbc)] public class PaidDateType : DateType { }
    [XmlType(Namespace = Ns.Cbc)] public class PaymentDueDateType : DateType { }
    /// <summary>
    /// Both date types use Ns.Sac rather than Ns.Cbc. They are the types of the SUNATPerceptionDate
    /// and SUNATRetentionDate elements, which the information classes also declare in Ns.Sac.
    /// </summary>
    [XmlType(Namespace = Ns.Sac)] public class SUNATPerceptionDateType : DateType { }
    [XmlType(Namespace = Ns.Sac)] public class SUNATRetentionDateType : DateType { }

    // : TimeType
    [XmlType(Namespace = Ns.Cbc)] public class IssueTimeType : TimeType { }

    // : IndicatorType
    [XmlType(Namespace = Ns.Cbc)] public class ChargeIndicatorType : IndicatorType { }
    /// <summary>
    /// SUNATValueTravelType.ReturnabilityIndicator is typed with this subclass.
    /// </summary>
    [XmlType(Namespace = Ns.Cbc)] public class ReturnabilityIndicatorType : IndicatorType { }
}
