/*
 * Checks three entities: HashSUNAT's two pipe-joined texts, CDP's file name and state text when
 * built from a CDPBase, and CDPAnexo reading compressed and plain content.
 */
using System.Text;
using Common.Entities;
using Common.Support;
using Xunit;

namespace Garreren.Tests
{
    public class CommonEntitiesTests
    {
        static HashSUNAT KnownHash() => new HashSUNAT
        {
            RUCEmisor = "20123456789", TipoComprobante = "01", Numero_serie = "F001", Numero_correlativo = "123",
            IGV = "18.00", Total = "118.00", FechaEmision = "2019-05-20", HoraEmision = "10:00:00",
            TipoDocumentoReceptor = "6", NumeroDocumentoReceptor = "20987654321",
            DigestValue = "q1w2e3=", SignatureValue = "SiGn=="
        };

        [Fact]
        public void HashSunatGivesTheBarcodeAndQrTexts()
        {
            var h = KnownHash();
            // Each value is followed by "|", and HoraEmision appears in neither text. The QR text
            // is the barcode text without the signature value.
            Assert.Equal("20123456789|01|F001|123|18.00|118.00|2019-05-20|6|20987654321|q1w2e3=|SiGn==|", h.GetPipeSeparated());
            Assert.Equal("20123456789|01|F001|123|18.00|118.00|2019-05-20|6|20987654321|q1w2e3=|", h.GetQrCodeTextPipeSeparated());
        }

        [Fact]
        public void CdpBuiltFromTheBuilderHeaderNamesItsFileAndStates()
        {
            // The file name keeps only the part of Serie before the dash ("F001-X" gives "F001")
            // and pads type "1" to "01". Estado 6 gives "DADO DE BAJA".
            var cdp = new CDP(new CDPBase { RUCemisor = "20123456789", Serie = "F001-X", Numero = "123", Estado = 6 });
            cdp.IdTipoComprobante = "1";
            Assert.Equal("20123456789-01-F001-123", cdp.CDPFileName);
            Assert.Equal("DADO DE BAJA", cdp.descripcionEstado);
            Assert.False(cdp.EsBoletaONotaAsociada);
            // Type "3" counts as a boleta or associated note, while "1" does not.
            cdp.IdTipoComprobante = "3";
            Assert.True(cdp.EsBoletaONotaAsociada);

            Assert.Equal("Aceptado Con Observaciones", SunatLegalStates.Descriptions[SunatLegalStates.AcceptedWithObservations]);
        }

        [Fact]
        public void CdpAnexoReadsGzipAndPlainContent()
        {
            const string xml = "<Invoice>Año ñandú</Invoice>";
            // Round trip through GZipCompress; Decompressed_bytes are the ISO-8859-1 bytes, so
            // each accented letter is one byte.
            var zipped = new CDPAnexo { Anexo = UtilsStrings.GZipCompress(xml) };
            Assert.Equal(xml, zipped.Decompressed_anexo);
            Assert.Equal(Encoding.GetEncoding("ISO-8859-1").GetBytes(xml), zipped.Decompressed_bytes);

            // The false argument reads Anexo as plain UTF-16 text, which ToString returns as is.
            var plain = new CDPAnexo(false) { Anexo = Encoding.Unicode.GetBytes(xml) };
            Assert.Equal(xml, plain.ToString());
        }
    }
}
