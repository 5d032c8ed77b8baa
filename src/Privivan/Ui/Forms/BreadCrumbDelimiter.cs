/*
 * Draws a dark gray right-pointing triangle as the separator between breadcrumb entries. OnMeasure
 * computes the triangle's rectangle and stores it in TriangleBounds, and OnPaint only reads that
 * stored rectangle, so measuring must happen before painting. The separator never reports a hit.
 */
using System.Drawing;

using Privivan.Drawing;

namespace Privivan.Ui.Forms
{
    public class BreadCrumbDelimiter : BreadCrumbItem
    {
        private const int ITEM_ARROW_WIDTH = 5;
        private const int ITEM_ARROW_HEIGHT = 10;

        public BreadCrumbDelimiter()
            : base()
        {
            // Nothing to do.
        }

        protected RectangleF TriangleBounds { get; set; }

        public override void OnPaint(BreadCrumbItemPaintEventArgs e)
        {
            TriangleUtility.PaintTriangle(e.Graphics, this.TriangleBounds,
                ETriangleDirection.Right, Brushes.DarkGray,
                null, null, null);
        }

        public override SizeF OnMeasure(BreadCrumbItemMeasureEventArgs e,
            float fltMaxWidth)
        {
            Graphics objGraphics = e.Graphics;
            int intHeight = ITEM_ARROW_HEIGHT;
            SizeF szHeight = objGraphics.MeasureString("#",
                e.SelectedFont, e.Format);

            SizeF szArrowSize = new SizeF(
                ITEM_ARROW_WIDTH, ITEM_ARROW_HEIGHT);

            // initialize the size of the Item
            SizeF szItemSize = new SizeF(
                szArrowSize.Width + intHeight * 2, szHeight.Height);

            // The triangle is centred in the item box. For example, with a 15-unit font height the
            // item is 5 + 10 * 2 = 25 wide and 15 high, so the triangle sits at x = (25 - 5) / 2 =
            // 10, y = (15 - 10) / 2 = 2.5.
            this.TriangleBounds = new RectangleF(
                (szItemSize.Width - szArrowSize.Width) / 2,
                (szItemSize.Height - szArrowSize.Height) / 2,
                szArrowSize.Width, szArrowSize.Height);

            this.Size = szItemSize;
            return szItemSize;
        }

        public override bool HitTest(PointF pntLocation)
        {
            // No point counts as inside the delimiter, whatever its location.
            return false;
        }
    }
}
