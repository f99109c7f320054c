/*
 * Maps UBL 2.1 basic values onto XML through XmlSerializer. In each base class, the Value property
 * marked XmlText becomes the element's text and every other property becomes an attribute. The
 * element's name and namespace come from whichever property in the document classes holds the
 * instance. String attributes left null are left out of the output, while decimal, bool and
 * DateTime text is always written when the element is, so an unset number comes out as 0. The
 * empty subclasses add no members and inherit this mapping unchanged.
 */
using System;
using System.Xml.Serialization;

namespace UBL21
{
    // Value types of the UBL 2.1 unqualified/qualified data types: only the base classes carry the
    // text value and the attributes; each cbc element has its own empty class.

    public class IdentifierType
    {
        /// <summary>
        /// Each null attribute is left off the element. A set value is written exactly as given,
        /// with no check against any scheme list.
        /// </summary>
        [XmlAttribute] public string schemeID { get; set; }
        [XmlAttribute] public string schemeName { get; set; }
        [XmlAttribute] public string schemeAgencyID { get; set; }
        [XmlAttribute] public string schemeAgencyName { get; set; }
        [XmlAttribute] public string schemeURI { get; set; }
        /// <summary>
        /// The element is still written when Value is null, as long as the holding property is not
        /// null; it simply has no text.
        /// </summary>
        [XmlText] public string Value { get; set; }
    }

    public class CodeType
    {
        [XmlAttribute] public string listID { get; set; }
        [XmlAttribute] public string listAgencyName { get; set; }
        [XmlAttribute] public string listName { get; set; }
        [XmlAttribute] public string name { get; set; }
        [XmlAttribute] public string listURI { get; set; }
        [XmlText] public string Value { get; set; }
    }

    public class TextType
    {
        /// <summary>
        /// A null value leaves the language attribute out. NameType below has no such attribute at
        /// all.
        /// </summary>
        [XmlAttribute] public string languageLocaleID { get; set; }
        [XmlText] public string Value { get; set; }
    }

    public class NameType
    {
        [XmlText] public string Value { get; set; }
    }

    public class AmountType
    {
        /// <summary>
        /// Unlike QuantityType.unitCode, this has no Specified flag beside it, so nothing in this
        /// class switches the attribute off.
        /// </summary>
        [XmlAttribute] public CurrencyCodeContentType currencyID { get; set; }
        /// <summary>
        /// XmlSerializer formats the decimal with the invariant culture and keeps its scale:
        /// 118.00m is written as 118.00 and 118m as 118. The number of decimals shown therefore
        /// follows the scale of the assigned value.
        /// </summary>
        [XmlText] public decimal Value { get; set; }
    }

    public class AmountType1 : AmountType { }

    public class QuantityType
    {
        [XmlAttribute] public UnitCodeContentType unitCode { get; set; }
        /// <summary>
        /// XmlSerializer writes unitCode only while this flag is true, and sets the flag to true
        /// when it reads an element that has the attribute. Assigning unitCode without setting this
        /// flag leaves the attribute out.
        /// </summary>
        [XmlIgnore] public bool unitCodeSpecified { get; set; }
        [XmlAttribute] public string unitCodeListID { get; set; }
        [XmlAttribute] public string unitCodeListAgencyName { get; set; }
        [XmlText] public decimal Value { get; set; }
    }

    public class QuantityType1 : QuantityType { }

    public class MeasureType
    {
        /// <summary>
        /// There is no unitCodeSpecified here, so unlike QuantityType the attribute's presence is
        /// not controlled by a flag.
        /// </summary>
        [XmlAttribute] public UnitCodeContentType unitCode { get; set; }
        [XmlText] public decimal Value { get; set; }
    }

    public class MeasureType1 : MeasureType { }

    public class NumericType
    {
        [XmlText] public decimal Value { get; set; }
    }

    public class PercentType : NumericType { }

    public class DateType
    {
        /// <summary>
        /// The date data type writes only the calendar date, so any time of day set here is dropped
        /// on output and reads back as midnight.
        /// </summary>
        [XmlText(DataType = "date")] public DateTime Value { get; set; }
    }

    public class TimeType
    {
        /// <summary>
        /// Kept as a string, so the text is written exactly as assigned; no time format is applied
        /// or checked.
        /// </summary>
        [XmlText] public string Value { get; set; }
    }

    public class IndicatorType
    {
        /// <summary>
        /// Written as true or false; on reading, 1 and 0 are accepted as well.
        /// </summary>
        [XmlText] public bool Value { get; set; }
    }

    /// <summary>
    /// XmlSerializer writes a property only when the instance's class is the declared one or a
    /// class named through XmlInclude. None of these classes carry XmlInclude, so each property
    /// must receive exactly its declared class.
    /// </summary>
    public class AdditionalAccountIDType : IdentifierType { }
    public class AttributeIDType : IdentifierType { }
    public class CompanyIDType : IdentifierType { }
    public class CustomerAssignedAccountIDType : IdentifierType { }
    public class CustomizationIDType : IdentifierType { }
    public class IDType : IdentifierType { }
    public class LicensePlateIDType : IdentifierType { }
    public class LineIDType : IdentifierType { }
    public class PaymentIDType : IdentifierType { }
    public class PaymentMeansIDType : IdentifierType { }
    public class ReferenceIDType : IdentifierType { }
    public class RegistrationNationalityIDType : IdentifierType { }
    public class UBLVersionIDType : IdentifierType { }
    public class URIType : IdentifierType { }
    public class VesselIDType : IdentifierType { }

    public class AddressTypeCodeType : CodeType { }
    public class AllowanceChargeReasonCodeType1 : CodeType { }
    public class DespatchAdviceTypeCodeType : CodeType { }
    public class DocumentCurrencyCodeType : CodeType { }
    public class DocumentTypeCodeType : CodeType { }
    public class HandlingCodeType : CodeType { }
    public class IdentificationCodeType : CodeType { }
    public class InvoiceTypeCodeType : CodeType { }
    public class ItemClassificationCodeType : CodeType { }
    public class NameCodeType : CodeType { }
    public class OrderTypeCodeType : CodeType { }
    public class PaymentMeansCodeType1 : CodeType { }
    public class PriceTypeCodeType : CodeType { }
    public class ResponseCodeType : CodeType { }
    public class SizeTypeCodeType : CodeType { }
    public class TaxExemptionReasonCodeType : CodeType { }
    public class TaxTypeCodeType : CodeType { }
    public class TransportAuthorizationCodeType : CodeType { }
    public class TransportMeansTypeCodeType : CodeType { }
    public class TransportModeCodeType1 : CodeType { }

    public class AllowanceChargeReasonType : TextType { }
    public class CarrierServiceInstructionsType : TextType { }
    public class CountrySubentityType : TextType { }
    public class DescriptionType : TextType { }
    public class DistrictType : TextType { }
    public class DocumentDescriptionType : TextType { }
    public class ElectronicMailType : TextType { }
    public class InformationType : TextType { }
    public class InstructionsType : TextType { }
    public class LineType : TextType { }
    public class NoteType : TextType { }
    public class TelephoneType : TextType { }
    public class TierRangeType : TextType { }
    public class ValueType : TextType { }

    public class BrandNameType : NameType { }
    public class CityNameType : NameType { }
    public class CitySubdivisionNameType : NameType { }
    public class NameType1 : NameType { }
    public class RegistrationNameType : NameType { }
    public class StreetNameType : NameType { }
    public class VesselNameType : NameType { }

    public class AllowanceTotalAmountType : AmountType1 { }
    public class BaseAmountType : AmountType1 { }
    public class ChargeTotalAmountType : AmountType1 { }
    public class DeclaredForCarriageValueAmountType : AmountType1 { }
    public class LineExtensionAmountType : AmountType1 { }
    public class PayableAmountType : AmountType1 { }
    public class PayableRoundingAmountType : AmountType1 { }
    public class PerUnitAmountType : AmountType1 { }
    public class PrepaidAmountType : AmountType1 { }
    public class PriceAmountType : AmountType1 { }
    public class TaxAmountType : AmountType1 { }
    public class TaxInclusiveAmountType : AmountType1 { }
    public class TaxableAmountType : AmountType1 { }

    /// <summary>
    /// They inherit unitCodeSpecified, so a quantity built for output needs that flag set for its
    /// unit to appear.
    /// </summary>
    public class CreditedQuantityType : QuantityType1 { }
    public class DebitedQuantityType : QuantityType1 { }
    public class DeliveredQuantityType : QuantityType1 { }
    public class InvoicedQuantityType : QuantityType1 { }
    public class TotalTransportHandlingUnitQuantityType : QuantityType1 { }
    public class ValueQuantityType : QuantityType1 { }

    public class BaseUnitMeasureType : MeasureType1 { }
    public class DurationMeasureType : MeasureType1 { }
    public class GrossWeightMeasureType : MeasureType1 { }

    /// <summary>
    /// These derive from NumericType directly, not from PercentType, so a PaymentPercentType cannot
    /// be assigned where a PercentType is declared.
    /// </summary>
    public class MultiplierFactorNumericType : NumericType { }
    public class PaymentPercentType : NumericType { }

    public class DeliveryDateType : DateType { }
    public class EndDateType : DateType { }
    public class IssueDateType : DateType { }
    public class PaymentDueDateType : DateType { }
    public class StartDateType : DateType { }

    public class IssueTimeType : TimeType { }
    public class StartTimeType : TimeType { }

    public class ChargeIndicatorType : IndicatorType { }
    public class MarkAttentionIndicatorType : IndicatorType { }
    public class ReturnabilityIndicatorType : IndicatorType { }
    public class SplitConsignmentIndicatorType : IndicatorType { }
}
