// Stand-in for Gma.QrCodeNet.Encoding.Windows.Render (the QrCode.Net library, not served by any registry),
// with only the members GeneratorCdp and GeneratorCdp21 call in GetImageQrCodeFromString: it draws the
// matrix that the QRCoder-backed QrEncoder stand-in made, with System.Drawing.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Gma.QrCodeNet.Encoding.Windows.Render
{
    public enum QuietZoneModules
    {
        Two = 2
    }

    public class FixedModuleSize
    {
        public FixedModuleSize(int moduleSize, QuietZoneModules quietZone)
        {
            ModuleSize = moduleSize;
            QuietZone = (int)quietZone;
        }

        internal int ModuleSize { get; private set; }

        internal int QuietZone { get; private set; }
    }

    public class GraphicsRenderer
    {
        private readonly FixedModuleSize size;
        private readonly Brush darkBrush;
        private readonly Brush lightBrush;

        public GraphicsRenderer(FixedModuleSize size, Brush darkBrush, Brush lightBrush)
        {
            this.size = size;
            this.darkBrush = darkBrush;
            this.lightBrush = lightBrush;
        }

        /// <summary>Draws each module as a square of ModuleSize pixels inside a light quiet zone.</summary>
        public void WriteToStream(BitMatrix matrix, ImageFormat format, Stream stream)
        {
            int m = size.ModuleSize;
            int side = (matrix.Width + 2 * size.QuietZone) * m;
            using (var bitmap = new Bitmap(side, side))
            {
                using (var g = Graphics.FromImage(bitmap))
                {
                    g.FillRectangle(lightBrush, 0, 0, side, side);
                    for (int y = 0; y < matrix.Width; y++)
                        for (int x = 0; x < matrix.Width; x++)
                            if (matrix[x, y])
                                g.FillRectangle(darkBrush, (x + size.QuietZone) * m, (y + size.QuietZone) * m, m, m);
                }
                bitmap.Save(stream, format);
            }
        }
    }
}
