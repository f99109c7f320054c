using Garreren.FEPE.TemplateEngine.PDF417Lib;

namespace Garreren.FEPE.TemplateEngine.PDF417Lib
{
    public static class PDF417
    {
        /// <summary>
        /// Encodes the text as a PDF417 symbol and draws it with each module 3 pixels wide and 6
        /// pixels tall.
        /// </summary>
        public static System.Drawing.Image GetPdf417(string hash)
        {
            var pd = new PDF417Lib();
            pd.setText(hash);
            pd.CodeColumns = 12;
            pd.Options = 146;
            pd.ErrorLevel = 5;
            pd.paintCode();
            var pdfimg = DrawBarcodeImage(pd, 3, 6);
            return pdfimg;
        }

        private static System.Drawing.Image DrawBarcodeImage(PDF417Lib pd, int scale_x, int scale_y)
        {
            System.Drawing.Bitmap bitmap;
            sbyte[] bts;
            int bytes_per_colum;
            int ctr_of_y = 0;
            int ctr_of_x = -1;
            bts = pd.OutBits;
            // Bytes per row, rounded up. For example, 20 bit columns gives (19 / 8) + 1 = 3 bytes.
            bytes_per_colum = (pd.BitColumns - 1) / 8 + 1; //number of bytes needed for each line.
            // The width is bit columns times scale_x, and the height is the number of rows times
            // scale_y.
            bitmap = new System.Drawing.Bitmap(pd.BitColumns * scale_x, (pd.OutBits.Length / bytes_per_colum) * scale_y);

            System.Drawing.Color color;
            for (int i = 0; i < bts.Length; i++)
            {

                // At each new row's first byte, ctr_of_x moves to the next row and ctr_of_y goes
                // back to column 0.
                if ((i % bytes_per_colum) == 0)
                {
                    ctr_of_x = ctr_of_x + 1;
                    ctr_of_y = 0;

                }
                // The & 255 turns the signed byte into 0 to 255, so -1 becomes 255. Only the low 8
                // bits are tested below.
                int num = (int)bts[i] & 255 | 256;

                for (int p = 0; p < 8; p++) //bits
                {
                    // The bits are read from the most significant bit down. A clear bit is painted
                    // black and a set bit white.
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
                            bitmap.SetPixel(ctr_of_y * scale_x + j, ctr_of_x * scale_y + k, color);

                        }
                    }
                    ctr_of_y = ctr_of_y + 1;

                    // The loop stops at the row width, so padding bits in a row's last byte are
                    // not drawn.
                    if (ctr_of_y == pd.BitColumns)
                    {
                        break;
                    }
                }
            }
            return bitmap;
        }
    }
}
