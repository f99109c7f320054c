/*
 * Checks the image and script helpers. PDF417 bitmaps are measured against iTextSharp's own
 * encoder, and QR PNGs are decoded back through the zbarimg tool. The JScript evaluator's results
 * and error text are checked, along with how the preprocessor trims and rejoins lines.
 */
using System.Diagnostics;
using System.Drawing;
using System.IO;
using Xunit;

namespace Garreren.Tests
{
    public class ImageAndScriptTests
    {
        [Fact]
        public void Pdf417SymbolHasTheEncodersColumnsAndRowsWithDarkModulesBlack()
        {
            const string text = "20100066603|01|F001|00000123|18.00|118.00|2017-05-10|6|20123456789|";
            // Reference encoder with the same settings; PaintCode fills in BitColumns and
            // CodeRows.
            var encoder = new iTextSharp.text.pdf.BarcodePdf417 { CodeColumns = 12, Options = 146, ErrorLevel = 5 };
            encoder.SetText(text);
            encoder.PaintCode();

            using (var img = (Bitmap)Garreren.FEPE.TemplateEngine.PDF417Lib.PDF417.GetPdf417(text))
            {
                // Each module is 3 pixels wide and each row 6 pixels tall, so the 8-module start
                // bar covers x 0 to 23.
                Assert.Equal(encoder.BitColumns * 3, img.Width);
                Assert.Equal(encoder.CodeRows * 6, img.Height);
                // The start pattern opens with an 8-module bar, then a space; the stop pattern ends in a bar.
                Assert.Equal(Color.Black.ToArgb(), img.GetPixel(0, 0).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), img.GetPixel(8 * 3 - 1, img.Height - 1).ToArgb());
                Assert.Equal(Color.White.ToArgb(), img.GetPixel(8 * 3, 0).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), img.GetPixel(img.Width - 1, 0).ToArgb());
            }
        }

        [Fact]
        public void GeneratorGivesAQrPngThatDecodesBackToTheTextAndAPdf417Gif()
        {
            const string text = "20100066603|01|F001|00000123|18.00|118.00|2017-05-10|6|20123456789|";
            var generator = new Garreren.FEPE.PreSC.Core.GeneratorCdp();
            byte[] png = generator.GetImageQrCodeFromString(text);
            using (var gif = new Bitmap(new MemoryStream(generator.GetImageBarCodeFromString(text))))
            using (var pdf417 = (Bitmap)Garreren.FEPE.TemplateEngine.PDF417Lib.PDF417.GetPdf417(text))
            {
                Assert.Equal(System.Drawing.Imaging.ImageFormat.Gif, gif.RawFormat);
                // The generator's GIF has the same pixel size as the PDF417 bitmap.
                Assert.Equal(pdf417.Size, gif.Size);
            }
            Assert.Equal(text, ReadQr(png));
            // 5-pixel modules after a 2-module light quiet zone: the finder pattern's 7 dark modules span 10..44.
            using (var img = new Bitmap(new MemoryStream(png)))
            {
                // Two modules of 5 pixels make a 10-pixel quiet zone, so x=9 is light; seven dark
                // modules run from 10 through 44.
                Assert.Equal(Color.White.ToArgb(), img.GetPixel(9, 9).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), img.GetPixel(10, 10).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), img.GetPixel(44, 10).ToArgb());
                Assert.Equal(Color.White.ToArgb(), img.GetPixel(45, 10).ToArgb());
                Assert.Equal(0, img.Width % 5);
            }
        }

        [Fact]
        public void EvalJScriptReturnsTheLastValueOrTheErrorText()
        {
            var js = new Common.Support.EvalJS();
            Assert.Equal("ab", js.EvalJScript("var a = 'a'; a + 'b';"));
            // A syntax error comes back as text instead of an exception.
            var error = (string)js.EvalJScript("var x = ;");
            Assert.StartsWith("*** ERROR en la compilación del script:\r\n", error);
            Assert.True(error.Length > "*** ERROR en la compilación del script:\r\n".Length);
        }

        [Fact]
        public void PreProcessReturnsTheTextAsTheScriptRewroteIt()
        {
            var pre = new Common.Entities.Mapeo.EvalJSPreprocess();
            // Trailing spaces and the blank line go; the apostrophe and the backslash pass through
            // unchanged.
            const string file = "CAB|O'Brien \\x  \r\n\r\nITE|1\r\n";
            // Lines come to the script trimmed, without empty ones, each ended by \r\n.
            Assert.Equal("CAB;O'Brien \\x\r\nITE;1\r\n", pre.PreProcess("origen.replace(/\\|/g, ';');", file));
            // An empty script gives back the input unchanged.
            Assert.Equal(file, pre.PreProcess("", file));
            // Lines ended by \n come back ended by \r\n.
            Assert.Equal("CAB;1\r\nITE;1\r\n", pre.PreProcess("origen.replace(/\\|/g, ';');", "CAB|1\nITE|1\n"));
        }

        /// <summary>Decodes a QR code PNG with zbarimg (Debian zbar-tools).</summary>
        internal static string ReadQr(byte[] png)
        {
            // A temp file per call, removed in finally.
            string file = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid() + ".png");
            File.WriteAllBytes(file, png);
            try
            {
                // --raw prints only the decoded data and -q suppresses the status lines.
                var psi = new ProcessStartInfo("zbarimg", "--raw -q \"" + file + "\"")
                { RedirectStandardOutput = true, UseShellExecute = false };
                using (var p = Process.Start(psi))
                {
                    string output = p.StandardOutput.ReadToEnd();
                    p.WaitForExit();
                    // The trailing newline is removed; with no code found the result is empty.
                    return output.TrimEnd('\n');
                }
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
