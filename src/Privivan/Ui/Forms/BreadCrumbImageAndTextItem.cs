/*
 * Base for breadcrumb entries that show an optional image followed by text, laid out left to
 * right. OnMeasure prepares the text, measures it and caches Text, ImageBounds, TextBounds and
 * Bounds. OnPaint and HitTest then read those cached values, so measuring must come first.
 * Subclasses supply the image, the raw text and the actual drawing and text measuring through the
 * abstract members.
 */
using System.Drawing;

using Privivan.Drawing;
using Privivan.Text;

namespace Privivan.Ui.Forms
{
    public abstract class BreadCrumbImageAndTextItem : BreadCrumbItem
    {
        private const int MAX_TEXT_LENGTH = 99;
        private const float IMAGE_TEXT_SPACE = 3f;

        public BreadCrumbImageAndTextItem()
            : base()
        {
            // Nothing to do.
        }

        protected string Text { get; set; }

        protected RectangleF Bounds { get; set; }

        protected RectangleF ImageBounds { get; set; }

        protected RectangleF TextBounds { get; set; }

        public override void OnPaint(BreadCrumbItemPaintEventArgs e)
        {
            Graphics objGraphics = e.Graphics;

            this.DrawImage(e, this.ImageBounds);

            string strText = this.Text;

            if (!string.IsNullOrEmpty(strText))
            {
                RectangleF rcTextBounds = this.TextBounds;
                // The text is skipped when the measured text box has no area, for example when
                // measuring left no width for it.
                if (rcTextBounds.Width > 0 && rcTextBounds.Height > 0)
                {
                    this.DrawText(e, strText, rcTextBounds);
                }
            }
        }

        public override SizeF OnMeasure(
            BreadCrumbItemMeasureEventArgs e, float fltMaxWidth)
        {
            Graphics objGraphics = e.Graphics;
            int intImageTextSpace = e.Control.Space;
            SizeF szItemSize;
            Size szImageSize = this.GetImageSize();

            szItemSize = SizeF.Empty;
            float fltImageWidth = 0.0f;
            // When an image is present, its width plus the fixed 3-unit gap is reserved ahead of
            // the text. The image itself sits at the item's origin.
            if (this.HasImage)
            {
                fltImageWidth = szImageSize.Width + IMAGE_TEXT_SPACE;
                szItemSize.Width = fltImageWidth;
                szItemSize.Height = szImageSize.Height;
                this.ImageBounds = new RectangleF(PointF.Empty, szImageSize);
            }

            string strText = this.GetText();
            strText = StringUtility.Trim(strText);
            // The trimmed and length-limited string is stored in Text so that OnPaint draws
            // exactly the string that was measured.
            strText = StringUtility.TruncateWithDots(strText, MAX_TEXT_LENGTH);
            this.Text = strText;
            // The text gets only the width left after the image. For example, with fltMaxWidth 200
            // and a 16-wide image, 200 - 19 = 181 remains.
            SizeF szTextSize = MeasureText(e, strText,
                fltMaxWidth - fltImageWidth);
            szItemSize.Width += szTextSize.Width;
            // The item height is the larger of the text height and the GetImageSize height. That
            // image height is read whether or not HasImage is true.
            szItemSize.Height = System.Math.Max(szTextSize.Height,
                szImageSize.Height);

            // The text box starts just after the image and its gap and spans the full item height.
            // For example, with a 16x16 image and 50x13 text, this gives (19, 0, 50, 16).
            this.TextBounds = new RectangleF(fltImageWidth, 0,
                szTextSize.Width, szItemSize.Height);

            if (this.HasImage)
            {
                // Continuing the example, the union of (0,0,16,16) and (19,0,50,16) gives Bounds
                // (0,0,69,16).
                this.Bounds = RectangleUtility.UnionF(
                    this.ImageBounds, this.TextBounds);
            }
            else
            {
                this.Bounds = this.TextBounds;
            }

            // Size is stored on the item as well as returned.
            this.Size = this.Bounds.Size;

            return this.Bounds.Size;
        }

        public override bool HitTest(PointF pntLocation)
        {
            // The point is tested against Bounds from the last OnMeasure, which always starts at
            // (0,0).
            return Bounds.Contains(pntLocation);
        }

        /// <summary>
        /// Draws strText into the text rectangle that OnMeasure computed.
        /// </summary>
        protected abstract void DrawText(
            BreadCrumbItemPaintEventArgs e,
            string strText, RectangleF rcTextBounds);

        /// <summary>
        /// Decides whether OnMeasure reserves room for an image.
        /// </summary>
        protected abstract bool HasImage { get; }

        /// <summary>
        /// The returned size drives both the image bounds and the item height.
        /// </summary>
        protected abstract Size GetImageSize();

        protected abstract void DrawImage(
            BreadCrumbItemPaintEventArgs e,
            RectangleF rcImageBounds);

        /// <summary>
        /// Returns the raw text, which OnMeasure trims and limits in length before use.
        /// </summary>
        protected abstract string GetText();

        /// <summary>
        /// fltMaxWidth is already reduced by the image width and gap.
        /// </summary>
        protected abstract SizeF MeasureText(
            BreadCrumbItemMeasureEventArgs e,
            string strText,
            float fltMaxWidth);
    }
}
