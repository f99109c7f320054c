/*
 * Collects document totals as decimals, by category and by tax, with the currency held as text.
 * Every amount starts at 0 and MonedaImpuesto at null, so a total never set reads as zero, not
 * missing.
 */
namespace Common.Entities
{
    /// <summary>Document totals the builders and XML parsers collect.</summary>
    public class CDPTotales
    {
        public decimal TotalGravado { get; set; }
        public decimal TotalInafecto { get; set; }
        public decimal TotalExonerado { get; set; }
        public decimal TotalGratuitas { get; set; }
        public decimal TotalExp { get; set; }
        public decimal TotalIGV { get; set; }
        public decimal TotalISC { get; set; }
        public decimal TotalOtrosTributos { get; set; }
        public decimal TotalCargos { get; set; }
        /// <summary>
        /// The TaxTotal properties are separate from the Total ones; setting one does not update
        /// the other.
        /// </summary>
        public decimal TaxTotalIGV { get; set; }
        public decimal TaxTotalEXO { get; set; }
        public decimal TaxTotalEXP { get; set; }
        public decimal TaxTotalGRA { get; set; }
        public decimal TaxTotalINA { get; set; }
        public decimal BaseImponible { get; set; }
        public decimal Factor { get; set; }
        public decimal PerAdCombustible { get; set; }
        public decimal PerTasaEspecial { get; set; }
        public decimal PerVentaInterna { get; set; }
        public decimal TotalMontoTotalPer { get; set; }
        public string MonedaImpuesto { get; set; }
    }
}
