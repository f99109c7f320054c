// Stand-in for Gma.QrCodeNet.Encoding (the QrCode.Net library, not served by any registry), with only the
// members GeneratorCdp and GeneratorCdp21 call in GetImageQrCodeFromString. The encoding is handed on to
// the QRCoder package; the module matrix comes back without QRCoder's quiet zone.
using QRCoder;

namespace Gma.QrCodeNet.Encoding
{
    public enum ErrorCorrectionLevel
    {
        Q
    }

    public class QrEncoder
    {
        // Q is the only level the callers ask for.
        public QrEncoder(ErrorCorrectionLevel level)
        {
        }

        public QrCode Encode(string content)
        {
            using (var generator = new QRCodeGenerator())
            using (var data = generator.CreateQrCode(content, QRCodeGenerator.ECCLevel.Q))
            {
                int side = 17 + 4 * data.Version;
                int zone = (data.ModuleMatrix.Count - side) / 2;
                var matrix = new BitMatrix(side);
                for (int y = 0; y < side; y++)
                    for (int x = 0; x < side; x++)
                        matrix[x, y] = data.ModuleMatrix[y + zone][x + zone];
                return new QrCode(matrix);
            }
        }
    }

    public class QrCode
    {
        internal QrCode(BitMatrix matrix)
        {
            Matrix = matrix;
        }

        public BitMatrix Matrix { get; private set; }
    }

    /// <summary>Square matrix of modules, true for a dark module.</summary>
    public class BitMatrix
    {
        private readonly bool[,] modules;

        internal BitMatrix(int width)
        {
            modules = new bool[width, width];
        }

        public int Width { get { return modules.GetLength(0); } }

        public bool this[int x, int y]
        {
            get { return modules[x, y]; }
            set { modules[x, y] = value; }
        }
    }
}
