// Stand-in for the PDF417 encoder class Garreren.FEPE.TemplateEngine.PDF417Lib.PDF417Lib (outside code, not
// served by any registry), with only the members PDF417.GetPdf417 calls. The encoding is handed on to the
// PDF417 encoder BarcodePdf417 of the iTextSharp.LGPLv2.Core package; its Options bits are the ones callers
// pass (146 = fixed columns + use error level + invert bitmap, so dark modules come out as clear bits).
namespace Garreren.FEPE.TemplateEngine.PDF417Lib
{
    public class PDF417Lib
    {
        private readonly iTextSharp.text.pdf.BarcodePdf417 encoder = new iTextSharp.text.pdf.BarcodePdf417();

        public void setText(string s) { encoder.SetText(s); }

        public int CodeColumns { set { encoder.CodeColumns = value; } }

        public int Options { set { encoder.Options = value; } }

        public int ErrorLevel { set { encoder.ErrorLevel = value; } }

        public void paintCode() { encoder.PaintCode(); }

        /// <summary>The symbol's rows, each padded to whole bytes, most significant bit first.</summary>
        public sbyte[] OutBits { get { return (sbyte[])(System.Array)encoder.OutBits; } }

        public int BitColumns { get { return encoder.BitColumns; } }
    }
}
