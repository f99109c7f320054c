/*
 * Describes the CAB record: 24 elements at positions 1 to 24, covering a document type, dates, a
 * time, a currency code, totals, a boolean, and optional texts and counts. Unlike the other
 * records here, the constructor forwards order, separator and isRequired to FEPE_Standard_Base.
 * GetText also puts two fixed values between the identifier and the element list. The third
 * element argument is true only for TipoDocumento, SerieCorrelativo, FechaEmision, TipoMoneda,
 * TotalValorVenta, MontoTotalImpuestos, ImporteTotalCargos, ImporteTotalAPagar and EsBaja.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21
{
    public class CAB : FEPE_Standard_Base
    {
        public FEPE_Tipo_DocumentoElement TipoDocumento { get; set; }
        public FEPE_StringElement SerieCorrelativo { get; set; }
        public FEPE_DateTimeElement FechaEmision { get; set; }
        public FEPE_StringElement HoraEmision { get; set; }
        public FEPE_StringElement TipoMoneda { get; set; }
        public FEPE_DecimalElement TotalValorVenta { get; set; }
        public FEPE_DecimalElement MontoTotalImpuestos { get; set; }
        public FEPE_DecimalElement TotalPrecioVenta { get; set; }
        public FEPE_DecimalElement ImporteTotalDescuentos { get; set; }
        public FEPE_DecimalElement ImporteTotalCargos { get; set; }
        public FEPE_DecimalElement MontoRedondeoImporteTotal { get; set; }
        public FEPE_DecimalElement ImporteTotalAPagar { get; set; }
        public FEPE_StringElement CodigoPlantilla { get; set; }
        public FEPE_BooleanElement EsBaja { get; set; }
        public FEPE_StringElement MotivoBaja { get; set; }
        public FEPE_StringElement OrdenCompra { get; set; }
        public FEPE_StringElement CondicionesPago { get; set; }
        public FEPE_DateTimeElement FechaVencimiento { get; set; }
        public FEPE_StringElement NumeroResolucionSUNAT { get; set; }
        public FEPE_StringElement CodigoImpresora { get; set; }
        public FEPE_IntElement CantidadCopiasPDFImprimir { get; set; }
        public FEPE_IntElement TipoOperacion { get; set; }
        public FEPE_DecimalElement TotalAnticipos { get; set; }
        public FEPE_StringElement INCOTERM { get; set; }

        public CAB(int order, string separator, bool isRequired) : base(order, separator, isRequired)
        {
            Identifier = "CAB";
            // Separator is assigned after the base constructor has run, so it reads "|" whatever
            // separator argument was passed in.
            Separator = "|";
            TipoDocumento = new FEPE_Tipo_DocumentoElement(1, "^.{0,3}$", true);
            SerieCorrelativo = new FEPE_StringElement(2, "^.{0,13}$", true);
            FechaEmision = new FEPE_DateTimeElement(3, "", true);
            // The time must be HH:mm:ss in 24-hour form: "23:59:59" matches, while "24:00:00" and
            // "9:05:00" do not.
            HoraEmision = new FEPE_StringElement(4, "^([0-1][0-9]|2[0-3])(:)([0-5][0-9])(:)([0-5][0-9])$", false);
            TipoMoneda = new FEPE_StringElement(5, "^.{0,3}$", true);
            // The amount fields share a pattern of up to 12 integer digits and up to two decimals.
            // An empty string also matches, because every part of the pattern is optional.
            TotalValorVenta = new FEPE_DecimalElement(6, "^\\d{0,12}([\\.]\\d{1,2})?$", true);
            MontoTotalImpuestos = new FEPE_DecimalElement(7, "^\\d{0,12}([\\.]\\d{1,2})?$", true);
            TotalPrecioVenta = new FEPE_DecimalElement(8, "^\\d{0,12}([\\.]\\d{1,2})?$", false);
            ImporteTotalDescuentos = new FEPE_DecimalElement(9, "^\\d{0,12}([\\.]\\d{1,2})?$", false);
            ImporteTotalCargos = new FEPE_DecimalElement(10, "^\\d{0,12}([\\.]\\d{1,2})?$", true);
            MontoRedondeoImporteTotal = new FEPE_DecimalElement(11, "^\\d{0,12}([\\.]\\d{1,2})?$", false);
            ImporteTotalAPagar = new FEPE_DecimalElement(12, "^\\d{0,12}([\\.]\\d{1,2})?$", true);
            CodigoPlantilla = new FEPE_StringElement(13, "^.{0,10}$", false);
            EsBaja = new FEPE_BooleanElement(14, "", true);
            MotivoBaja = new FEPE_StringElement(15, "^.{0,100}$", false);
            OrdenCompra = new FEPE_StringElement(16, "^.{0,20}$", false);
            CondicionesPago = new FEPE_StringElement(17, "^.{0,70}$", false);
            FechaVencimiento = new FEPE_DateTimeElement(18, "", false);
            NumeroResolucionSUNAT = new FEPE_StringElement(19, "^.{0,25}$", false);
            CodigoImpresora = new FEPE_StringElement(20, "^.{0,5}$", false);
            CantidadCopiasPDFImprimir = new FEPE_IntElement(21, "^[0-9]{0,5}$", false);
            TipoOperacion = new FEPE_IntElement(22, "^[0-9]{0,4}$", false);
            // TotalAnticipos allows up to 15 integer digits, three more than the other amounts in
            // this record.
            TotalAnticipos = new FEPE_DecimalElement(23, "^\\d{0,15}([\\.]\\d{1,2})?$", false);
            INCOTERM = new FEPE_StringElement(24, "^.{0,3}$", false);
        }

        public override string GetText()
        {
            // With Separator "|", the text begins "CAB|2.1|2.0|" and continues with the element
            // string from GetItemsString.
            return Identifier + string.Format("{0}2.1{0}2.0{0}", Separator) + GetItemsString(Separator);
        }
    }
}
