/*
 * Pairs a printer paper size with an orientation as a read-only value and renders both as a single
 * line of text.
 */
using System.Linq;
using System.Text;

namespace Privivan.Drawing
{
    public class PaperSizeAndOrientationF
    {
        public PaperSizeAndOrientationF(PrinterPaperSizeF objPaperSize, EPaperOrientation intOrientation)
        {
            PaperSize = objPaperSize;
            Orientation = intOrientation;
        }

        public PrinterPaperSizeF PaperSize { get; private set; }

        public EPaperOrientation Orientation { get; private set; }

        #region Miscellaneous

        /// <summary>
        /// Builds "paper text, orientation". When PaperSize is null or its text is empty, no
        /// separator is added and only the orientation name is returned.
        /// </summary>
        public override string ToString()
        {
            StringBuilder objString = new StringBuilder();
            PrinterPaperSizeF objPaperSize = PaperSize;
            if (objPaperSize != null)
            {
                string paperSizeString = objPaperSize.ToString();
                if (!string.IsNullOrEmpty(paperSizeString))
                {
                    objString.Append(paperSizeString);
                }
            }

            if (objString.Length > 0)
            {
                objString.Append(", ");
            }

            objString.Append(Orientation.ToString());

            return objString.ToString();
        }

        #endregion
    }
}
