/*
 * XmlSerializer model of the cts extension: a header with document-level settings and free
 * key/value properties, per-line items with their own discounts and charges, and a summary of
 * discounts and charges. Elements are named after the properties, and amounts are carried as
 * strings. Each class repeats the cts namespace so nested elements stay in it, and null string
 * properties are left out of the output.
 */
using System.Xml.Serialization;

namespace Common.Entities.UBL
{
    /// <summary>
    /// Garreren's own extension (prefix cts), written into ext:ExtensionContent: header data, per-item data and
    /// summary discounts/charges. No schema exists for it; element order is the declaration order.
    /// </summary>
    [XmlRoot(Constantes.ADDITIONALDOCUMENTINFORMATION, Namespace = Constantes.UBL_NS_GARREREN_AGGREGATE_COMPONENTS)]
    [XmlType(Namespace = Constantes.UBL_NS_GARREREN_AGGREGATE_COMPONENTS)]
    public class AdditionalDocumentInformation
    {
        /// <summary>
        /// Header is omitted from the output while null; Summary, created with the object, is
        /// written even when it has no discount, as an empty element.
        /// </summary>
        public AdditionalDocumentInformationHeader Header { get; set; }
        /// <summary>
        /// Serialized as an Items wrapper with one Item child per entry; IsNullable = false writes
        /// no element for a null entry.
        /// </summary>
        [XmlArrayItem("Item", IsNullable = false)]
        public AdditionalDocumentInformationItem[] Items { get; set; }
        // Callers fill Summary.DiscountCharge without creating Summary.
        public AdditionalDocumentInformationSummary Summary { get; set; } = new AdditionalDocumentInformationSummary();
    }

    [XmlType(Namespace = Constantes.UBL_NS_GARREREN_AGGREGATE_COMPONENTS)]
    public class AdditionalDocumentInformationHeader
    {
        /// <summary>"1" means the document is cancelled.</summary>
        public string isCancel { get; set; }
        public string CancelReason { get; set; }
        public string TaxAuthorityResolutionNumber { get; set; }
        public string PDFTemplate { get; set; }
        public string Copies { get; set; }
        public string Printer { get; set; }
        public string IDRecept { get; set; }
        public string DocumentSubType { get; set; }
        public string AdditionalInformation { get; set; }
        public string TotalTaxes { get; set; }
        public string GeneralTotalDiscounts { get; set; }
        public string DueDate { get; set; }
        /// <summary>
        /// XmlElement flattens the array: each property is written as a sibling AdditionalProperty
        /// element directly under Header, with no wrapper.
        /// </summary>
        [XmlElement("AdditionalProperty")]
        public AdditionalDocumentInformationHeaderAdditionalProperty[] AdditionalProperty { get; set; }
    }

    [XmlType(Namespace = Constantes.UBL_NS_GARREREN_AGGREGATE_COMPONENTS)]
    public class AdditionalDocumentInformationHeaderAdditionalProperty
    {
        public string ID { get; set; }
        public string Value { get; set; }
    }

    [XmlType(Namespace = Constantes.UBL_NS_GARREREN_AGGREGATE_COMPONENTS)]
    public class AdditionalDocumentInformationItem
    {
        public string LineNumber { get; set; }
        public string ProductID { get; set; }
        public string PriceAmount { get; set; }
        public string PriceTypeCode { get; set; }
        /// <summary>
        /// An int is always written, as 0 when never set, unlike the string members.
        /// </summary>
        public int InvoiceLineID { get; set; }
        [XmlElement("DiscountCharge")]
        public AdditionalDocumentInformationItemDiscountCharge[] DiscountCharge { get; set; }
    }

    [XmlType(Namespace = Constantes.UBL_NS_GARREREN_AGGREGATE_COMPONENTS)]
    public class AdditionalDocumentInformationItemDiscountCharge
    {
        public string DiscountChargeTypeCode { get; set; }
        public string Description { get; set; }
        public string Amount { get; set; }
        /// <summary>
        /// OriginalAmount exists only on item discounts; the summary version has the other four
        /// members.
        /// </summary>
        public string OriginalAmount { get; set; }
        public string Percent { get; set; }
    }

    [XmlType(Namespace = Constantes.UBL_NS_GARREREN_AGGREGATE_COMPONENTS)]
    public class AdditionalDocumentInformationSummary
    {
        [XmlElement("DiscountCharge")]
        public AdditionalDocumentInformationSummaryDiscountCharge[] DiscountCharge { get; set; }
    }

    [XmlType(Namespace = Constantes.UBL_NS_GARREREN_AGGREGATE_COMPONENTS)]
    public class AdditionalDocumentInformationSummaryDiscountCharge
    {
        public string DiscountChargeTypeCode { get; set; }
        public string Description { get; set; }
        public string Amount { get; set; }
        public string Percent { get; set; }
    }
}
