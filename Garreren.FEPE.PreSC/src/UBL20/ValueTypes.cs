/*
 * Declares the UBL 2.0 unqualified (udt) value types that XmlSerializer maps to XML. Each class
 * carries its content as an [XmlText] Value and its qualifiers as XML attributes, and the Ns
 * constants set each type's namespace. AmountType1, QuantityType1, MeasureType1 and PercentType
 * add no members; they only put the same shape in the cbc type namespace. Enum attributes are
 * written by member name, so only the listed codes can be produced.
 */
using System;
using System.Xml.Serialization;

namespace UBL20
{
    /// <summary>XML namespaces of UBL 2.0 and of SUNAT's extensions; UBLSerializer gives them their prefixes.</summary>
    internal static class Ns
    {
        public const string Cac = "urn:oasis:names:specification:ubl:schema:xsd:CommonAggregateComponents-2";
        public const string Cbc = "urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2";
        public const string Ext = "urn:oasis:names:specification:ubl:schema:xsd:CommonExtensionComponents-2";
        public const string Udt = "urn:un:unece:uncefact:data:specification:UnqualifiedDataTypesSchemaModule:2";
        public const string Sac = "urn:sunat:names:specification:ubl:peru:schema:xsd:SunatAggregateComponents-1";
        public const string Invoice = "urn:oasis:names:specification:ubl:schema:xsd:Invoice-2";
        public const string CreditNote = "urn:oasis:names:specification:ubl:schema:xsd:CreditNote-2";
        public const string DebitNote = "urn:oasis:names:specification:ubl:schema:xsd:DebitNote-2";
        public const string Perception = "urn:sunat:names:specification:ubl:peru:schema:xsd:Perception-1";
        public const string Retention = "urn:sunat:names:specification:ubl:peru:schema:xsd:Retention-1";
        public const string SummaryDocuments = "urn:sunat:names:specification:ubl:peru:schema:xsd:SummaryDocuments-1";
        public const string VoidedDocuments = "urn:sunat:names:specification:ubl:peru:schema:xsd:VoidedDocuments-1";
    }

    /// <summary>ISO 4217 currency codes (the ones the code and its data use), parsed by name.</summary>
    [XmlType(Namespace = "urn:un:unece:uncefact:codelist:specification:54217:2001")]
    public enum CurrencyCodeContentType { EUR, PEN, USD }

    /// <summary>UN/ECE Rec. 20 unit codes (the ones the code and its data use), parsed by name.</summary>
    [XmlType(Namespace = "urn:un:unece:uncefact:codelist:specification:66411:2001")]
    public enum UnitCodeContentType { KGM, NIU, ZZ }

    [XmlType(Namespace = Ns.Udt)]
    public class IdentifierType
    {
        /// <summary>
        /// A null string attribute is left out of the element.
        /// </summary>
        [XmlAttribute] public string schemeID { get; set; }
        [XmlAttribute] public string schemeName { get; set; }
        [XmlAttribute] public string schemeAgencyName { get; set; }
        [XmlText] public string Value { get; set; }
    }

    [XmlType(Namespace = Ns.Udt)]
    public class CodeType
    {
        [XmlAttribute] public string listID { get; set; }
        [XmlAttribute] public string listName { get; set; }
        [XmlAttribute] public string listAgencyName { get; set; }
        [XmlAttribute] public string listURI { get; set; }
        [XmlText] public string Value { get; set; }
    }

    [XmlType(Namespace = Ns.Udt)]
    public class TextType { [XmlText] public string Value { get; set; } }

    [XmlType(Namespace = Ns.Udt)]
    public class NameType { [XmlText] public string Value { get; set; } }

    [XmlType(Namespace = Ns.Udt)]
    public class AmountType
    {
        /// <summary>
        /// There is no Specified flag, so currencyID is written whenever the amount is. If it is
        /// left unset it holds the first member, so a new AmountType with Value 118.5m serializes
        /// with currencyID="EUR".
        /// </summary>
        [XmlAttribute] public CurrencyCodeContentType currencyID { get; set; }
        /// <summary>
        /// The decimal keeps its scale through invariant-culture formatting: 118.50m is written as
        /// 118.50 and 118.5m as 118.5. The decimals written are whatever scale the caller assigned.
        /// </summary>
        [XmlText] public decimal Value { get; set; }
    }

    [XmlType(Namespace = Ns.Cbc)]
    public class AmountType1 : AmountType { }

    [XmlType(Namespace = Ns.Udt)]
    public class QuantityType
    {
        [XmlAttribute] public UnitCodeContentType unitCode { get; set; }
        /// <summary>
        /// XmlSerializer reads this flag to decide whether to emit unitCode. While the flag is
        /// false, which is its default, the attribute is left out even when unitCode was set.
        /// </summary>
        [XmlIgnore] public bool unitCodeSpecified { get; set; }
        [XmlText] public decimal Value { get; set; }
    }

    [XmlType(Namespace = Ns.Cbc)]
    public class QuantityType1 : QuantityType { }

    [XmlType(Namespace = Ns.Udt)]
    public class MeasureType
    {
        /// <summary>
        /// With no Specified flag, unitCode is written with every measure and defaults to KGM.
        /// </summary>
        [XmlAttribute] public UnitCodeContentType unitCode { get; set; }
        [XmlText] public decimal Value { get; set; }
    }

    [XmlType(Namespace = Ns.Cbc)]
    public class MeasureType1 : MeasureType { }

    [XmlType(Namespace = Ns.Udt)]
    public class NumericType { [XmlText] public decimal Value { get; set; } }

    [XmlType(Namespace = Ns.Cbc)]
    public class PercentType : NumericType { }

    /// <summary>
    /// DataType "date" writes only the calendar date, so any time of day in the DateTime is
    /// dropped.
    /// </summary>
    [XmlType(Namespace = Ns.Udt)]
    public class DateType { [XmlText(DataType = "date")] public DateTime Value { get; set; } }

    /// <summary>
    /// The time is kept as a string, so it is written exactly as the caller stores it.
    /// </summary>
    [XmlType(Namespace = Ns.Udt)]
    public class TimeType { [XmlText] public string Value { get; set; } }

    /// <summary>
    /// Written as the xsd:boolean literal true or false.
    /// </summary>
    [XmlType(Namespace = Ns.Udt)]
    public class IndicatorType { [XmlText] public bool Value { get; set; } }
}
