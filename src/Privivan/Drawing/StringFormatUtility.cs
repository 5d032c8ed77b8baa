using System.Drawing;
using System.Windows.Forms;

namespace Privivan.Drawing
{
    /// <summary>
    /// Creates string formats and sets their alignment from the alignments that controls and
    /// shapes use (content, cell and horizontal alignment). Every format returned is a new one;
    /// the caller owns and disposes it.
    /// </summary>
    public static class StringFormatUtility
    {
        #region Create

        /// <summary>
        /// A copy of the generic typographic format (no padding around the text, fitted black box,
        /// line limit, no clipping), so that measured and drawn text lines up exactly.
        /// </summary>
        public static StringFormat CreateTypographic()
        {
            return (StringFormat)StringFormat.GenericTypographic.Clone();
        }

        /// <summary>
        /// A new default format (clipped, wrapping) aligned as the content alignment says.
        /// </summary>
        public static StringFormat FromAlignment(ContentAlignment intAlignment)
        {
            StringFormat objFormat = new StringFormat();

            objFormat.SetAlignment(intAlignment);

            return objFormat;
        }

        /// <summary>
        /// A new default format (clipped, wrapping) aligned horizontally as given, at the top.
        /// </summary>
        public static StringFormat FromAlignment(HorizontalAlignment intAlignment)
        {
            StringFormat objFormat = new StringFormat();

            objFormat.SetAlignment(StringFormatUtility.ToStringAlignment(intAlignment), StringAlignment.Near);

            return objFormat;
        }

        #endregion

        #region SetAlignment

        /// <summary>
        /// Sets the horizontal (Alignment) and vertical (LineAlignment) alignment of the format.
        /// </summary>
        public static void SetAlignment(this StringFormat objFormat, StringAlignment intHorizontalAlignment, StringAlignment intVerticalAlignment)
        {
            objFormat.Alignment = intHorizontalAlignment;
            objFormat.LineAlignment = intVerticalAlignment;
        }

        /// <summary>
        /// Sets the format's alignment from the column (left, center, right) and the row (top,
        /// middle, bottom) of the content alignment.
        /// </summary>
        public static void SetAlignment(this StringFormat objFormat, ContentAlignment intAlignment)
        {
            StringAlignment intHorizontal;
            StringAlignment intVertical;

            switch (intAlignment)
            {
                case ContentAlignment.TopCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.BottomCenter:
                    intHorizontal = StringAlignment.Center;
                    break;
                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    intHorizontal = StringAlignment.Far;
                    break;
                default:
                    intHorizontal = StringAlignment.Near;
                    break;
            }

            switch (intAlignment)
            {
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.MiddleRight:
                    intVertical = StringAlignment.Center;
                    break;
                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    intVertical = StringAlignment.Far;
                    break;
                default:
                    intVertical = StringAlignment.Near;
                    break;
            }

            objFormat.SetAlignment(intHorizontal, intVertical);
        }

        /// <summary>
        /// Sets the format's alignment from a grid cell's alignment; NotSet leaves it top left.
        /// </summary>
        public static void SetAlignment(this StringFormat objFormat, DataGridViewContentAlignment intAlignment)
        {
            // DataGridViewContentAlignment has the same values as ContentAlignment (NotSet is 0).
            objFormat.SetAlignment(intAlignment == DataGridViewContentAlignment.NotSet ?
                ContentAlignment.TopLeft : (ContentAlignment)(int)intAlignment);
        }

        private static StringAlignment ToStringAlignment(HorizontalAlignment intAlignment)
        {
            switch (intAlignment)
            {
                case HorizontalAlignment.Center:
                    return StringAlignment.Center;
                case HorizontalAlignment.Right:
                    return StringAlignment.Far;
                default:
                    return StringAlignment.Near;
            }
        }

        #endregion
    }
}
