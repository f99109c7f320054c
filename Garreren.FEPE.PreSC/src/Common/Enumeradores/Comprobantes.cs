namespace Common.Enumeradores
{
    /// <summary>Document type codes (SUNAT catálogo 01) of the XML documents read by the parsers.</summary>
    public enum Comprobantes
    {
        Factura = 1,
        Boleta = 3,
        NotaCredito = 7,
        NotaDebito = 8
    }
}
