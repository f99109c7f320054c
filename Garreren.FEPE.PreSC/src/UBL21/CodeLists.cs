using System.Xml.Serialization;

namespace UBL21
{
    /// <summary>ISO 4217 currency codes (currencyID). AED stays the first member: default(T) and the
    /// builders' initial TipoMoneda are AED, as in the full code list.</summary>
    public enum CurrencyCodeContentType
    {
        AED,
        EUR,
        PEN,
        USD,
    }

    /// <summary>UN/ECE Rec. 20 unit codes (unitCode). Item04 stays the first member (default(T) and
    /// new UnitCodeContentType() give it, as in the full code list); codes that start with a digit are
    /// named "Item" + code. NIU keeps its place 885 in the full list: the tax builders cast 885.</summary>
    public enum UnitCodeContentType
    {
        [XmlEnum("04")]
        Item04,
        [XmlEnum("4A")]
        Item4A,
        BX,
        DAY,
        KGM,
        LTR,
        MTR,
        NIU = 885,
        TNE,
        ZZ,
    }
}
