/*
 * Checks the string, number, date, compression and validation helpers of UtilsStrings, and the
 * configuration lookup of ConfigUtils, by comparing their results on fixed inputs.
 */
using System;
using System.Configuration;
using System.IO;
using Common.Support;
using Xunit;

namespace Garreren.Tests
{
    public class UtilsStringsTests
    {
        [Fact]
        public void PeruvianRucAndDniCheckDigits()
        {
            // RUC and DNI numbers pass only when their last character matches the check computed
            // from the other digits.
            Assert.True(UtilsStrings.ValidarDocumentoPeru("20131312955"));
            Assert.True(UtilsStrings.ValidarDocumentoPeru("10254824220")); // 11 - rest = 10 -> 0
            Assert.True(UtilsStrings.ValidarDocumentoPeru("20100000131")); // 11 - rest = 11 -> 1
            Assert.False(UtilsStrings.ValidarDocumentoPeru("20131312954"));
            // An eight-digit DNI is accepted with its check character after a hyphen or as a
            // trailing letter.
            Assert.True(UtilsStrings.ValidarDocumentoPeru("12345678-1"));
            Assert.True(UtilsStrings.ValidarDocumentoPeru("12345678e"));
            Assert.False(UtilsStrings.ValidarDocumentoPeru("123456782"));
            Assert.False(UtilsStrings.ValidarDocumentoPeru(""));
        }

        [Fact]
        public void GzipAndBase64RoundTrips()
        {
            const string text = "<a>Año ñandú</a>";
            // The accented and ñ characters show that compression and decompression keep the
            // text's encoding.
            Assert.Equal(text, UtilsStrings.GZipDecompress(UtilsStrings.GZipCompress(text)));

            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            File.WriteAllBytes(file, UtilsStrings.GetBytesUBL(text));
            // The try/finally deletes the temporary file even when the assertion fails.
            try { Assert.Equal(text, UtilsStrings.GZipDecompress(UtilsStrings.ReadAndCompressFile(file))); }
            finally { File.Delete(file); }

            byte[] bytes = UtilsStrings.GetBytesUBL(text);
            Assert.Equal(bytes, UtilsStrings.Base64Decode(UtilsStrings.Base64Encode(bytes)));
            // Assert.Throws needs the exact type, so malformed input must surface as
            // ApplicationException and not as a subclass.
            Assert.Throws<ApplicationException>(() => UtilsStrings.Base64Decode("no es base64!"));
        }

        [Fact]
        public void SunatDatesAndNumbers()
        {
            Assert.Equal(new DateTime(2009, 1, 30), "2009-01-30".SUNATDateToDateTime());
            // A single-digit month is refused, so the date must have the full yyyy-MM-dd form.
            Assert.Throws<Exception>(() => "2009-1-30".SUNATDateToDateTime());
            Assert.Equal("2009-01-30", UtilsStrings.SQLDate(new DateTime(2009, 1, 30)));
            Assert.Equal(-15, "  -15 ".ToInt());
            Assert.Equal("007", 7.Fill0(3));
            // A comma is taken as the decimal separator, giving 12.5.
            Assert.Equal(12.5m, "12,5".ToDecimal());
            // ToDecimal(3) gives the value a scale of three, so the invariant text is "12.500" and
            // not "12.5".
            Assert.Equal("12.500", "12.5".ToDecimal(3).ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        [Fact]
        public void FieldCheckersReportLengthAndContent()
        {
            // "an..4" allows up to four alphanumerics: "F001" passes, and the five-character
            // "F0012" gives exactly one error.
            Assert.Empty(UtilsStrings.UBLFieldChecker("F001", "an..4"));
            Assert.Single(UtilsStrings.UBLFieldChecker("F0012", "an..4"));
            // The error text echoes the received value in brackets.
            Assert.Contains("Dato recibido: [12a]", UtilsStrings.UBLFieldChecker("12a", "n3")[0]);
            Assert.Empty(UtilsStrings.UBLFieldChecker("123.45", "d(5,2)"));
            // "d(5,2)" allows two decimals, so the third decimal in "123.456" is one error.
            Assert.Single(UtilsStrings.UBLFieldChecker("123.456", "d(5,2)"));
            // "an(3,10)" sets a minimum length of three, so "AB" fails.
            Assert.Single(UtilsStrings.UBLFieldChecker("AB", "an(3,10)"));
            Assert.Single(UtilsStrings.UBLFieldChecker("1", "A"));

            // EAN13 returns the code when its check digit fits and "" otherwise; EAN-13 weights
            // the first twelve digits 1,3,1,3… for a sum of 89, so the check digit is 1.
            Assert.Equal("4006381333931", UtilsStrings.EAN13("4006381333931"));
            Assert.Equal("", UtilsStrings.EAN13("4006381333932"));
            // With CUIT weights 5,4,3,2,7,6,5,4,3,2 the first ten digits sum to 148; 148 mod 11 is
            // 5, and 11 − 5 gives the check digit 6.
            Assert.True(UtilsStrings.ValidarCUIT("20123456786"));
            Assert.False(UtilsStrings.ValidarCUIT("20123456787"));
            Assert.True(UtilsStrings.ValidarCUIT("20000000060")); // sum % 11 == 0: check digit 0
            Assert.True(UtilsStrings.ValidarEMail("facturas@empresa.com.pe"));
            Assert.False(UtilsStrings.ValidarEMail("facturas.empresa"));
        }

        [Fact]
        public void MissingConfigurationKeyRaisesTheCodesError()
        {
            // The Guid suffix makes a key that cannot exist in the configuration, and the message
            // must start with the fixed text followed by that key.
            var ex = Assert.Throws<ConfigurationErrorsException>(() => ConfigUtils.GetConfigKeyValue("NoExiste_" + Guid.NewGuid()));
            Assert.StartsWith("No se encontró la llave en el archivo de configuración: NoExiste_", ex.Message);
        }
    }
}
