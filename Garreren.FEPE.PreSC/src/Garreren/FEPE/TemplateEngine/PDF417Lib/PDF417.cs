/*
 * Renders text as a PDF417 barcode image. GetPdf417 configures a PDF417Lib encoder, which produces
 * packed bit rows. DrawBarcodeImage then paints each bit as a scaled block of pixels, 3 wide and 6
 * tall.
 */
using Garreren.FEPE.TemplateEngine.PDF417Lib;

namespace Garreren.FEPE.TemplateEngine.PDF417Lib
{
    public static class PDF417
    {
        public static System.Drawing.Image GetPdf417(string text)
        {
            var pd = new PDF417Lib();
            pd.setText(text);
            // These settings are fixed, and paintCode must run after them so that OutBits and
            // BitColumns reflect them.
            pd.CodeColumns = 12;
            pd.Options = 146;
            pd.ErrorLevel = 5;
            pd.paintCode();
            return DrawBarcodeImage(pd, 3, 6);
        }

        private static System.Drawing.Image DrawBarcodeImage(PDF417Lib pd, int scale_x, int scale_y)
        {
            System.Drawing.Bitmap bitmap;
            sbyte[] bts;
            int bytesPerRow;
            int column = 0;
            int row = -1;
            bts = pd.OutBits;
            bytesPerRow = (pd.BitColumns - 1) / 8 + 1; //number of bytes needed for each line.
            // Rows equal the OutBits length divided by bytesPerRow; for example, 20 columns give 3
            // bytes per row, so 30 bytes make 10 rows and a 60 by 60 bitmap.
            bitmap = new System.Drawing.Bitmap(pd.BitColumns * scale_x, (pd.OutBits.Length / bytesPerRow) * scale_y);

            System.Drawing.Color color;
            for (int i = 0; i < bts.Length; i++)
            {

                // At each new row's first byte, row moves to the next row and column goes
                // back to column 0.
                if ((i % bytesPerRow) == 0)
                {
                    row = row + 1;
                    column = 0;

                }
                // Masking with 255 maps the signed byte to 0 to 255, so -1 becomes 255; the OR
                // with 256 sets a bit that the loop never tests.
                int num = (int)bts[i] & 255 | 256;

                for (int p = 0; p < 8; p++) //bits
                {
                    // Bits are read from most significant down, and a clear bit paints black while
                    // a set bit paints white.
                    if ((num & (128 >> p)) == 0)
                    {
                        color = System.Drawing.Color.Black;
                    }
                    else
                    {
                        color = System.Drawing.Color.White;
                    }
            
                    for (int j = 0; j < scale_x; j++)
                    {
                        for (int k = 0; k < scale_y; k++)
                        {
                            bitmap.SetPixel(column * scale_x + j, row * scale_y + k, color);

                        }
                    }
                    column = column + 1;

                    // Stops at the last real column, so the padding bits in each row's final byte
                    // are not painted.
                    if (column == pd.BitColumns)
                    {
                        break;
                    }
                }
            }
            return bitmap;
        }
    }
}
