namespace Common.Entities
{
    /// <summary>The summary values SUNAT prints as barcode (PDF417) and QR code.</summary>
    public class HashSUNAT
    {
        public string RUCEmisor { get; set; }
        public string TipoComprobante { get; set; }
        public string Numero_serie { get; set; }
        public string Numero_correlativo { get; set; }
        public string IGV { get; set; }
        public string Total { get; set; }
        public string FechaEmision { get; set; }
        public string HoraEmision { get; set; }
        public string TipoDocumentoReceptor { get; set; }
        public string NumeroDocumentoReceptor { get; set; }
        public string DigestValue { get; set; }
        public string SignatureValue { get; set; }

        /// <summary>PDF417 text: RUC|TIPO|SERIE|NUMERO|IGV|TOTAL|FECHA|TIPO DOC ADQUIRENTE|NUM DOC ADQUIRENTE|DigestValue|SignatureValue|</summary>
        public string GetPipeSeparated()
        {
            return GetQrCodeTextPipeSeparated() + SignatureValue + "|";
        }

        /// <summary>QR text: the PDF417 text without the signature value.</summary>
        public string GetQrCodeTextPipeSeparated()
        {
            return string.Join("|", RUCEmisor, TipoComprobante, Numero_serie, Numero_correlativo, IGV, Total,
                FechaEmision, TipoDocumentoReceptor, NumeroDocumentoReceptor, DigestValue) + "|";
        }
    }
}
