/*
 * Horizontal ruler along the top of the canvas that measures the page width. It fills the left and
 * right paper margins dark gray with the white span between them. It draws ticks and numeric
 * labels across the page and a red vertical marker at the tracked mouse X. Tick spacing comes from
 * the base class through PaintCore. OnMouseLocationChanged invalidates narrow columns at the old
 * and new mouse X so the next paint moves the marker.
 */
using Privivan.Drawing;
using Privivan.Resource;
using Privivan.Ui.Forms;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Privivan.Diagram
{
    public sealed class TopScaleUnitCanvasRuler : ScaleUnitCanvasRuler
    {
        public TopScaleUnitCanvasRuler(CanvasControl objCanvasControl)
            : base(objCanvasControl)
        { }

        protected override float GetPageSizeInScaleUnits(SizeF szPageBoundsInUnits)
        {
            // The width makes this ruler's tick count follow the page's horizontal extent.
            return szPageBoundsInUnits.Width;
        }

        protected override void OnMouseLocationChanged(CanvasPageView objPageView, IDpiProvider objDpiProvider, PointF? pntOldPageLocation, PointF? pntNewPageLocation)
        {
            CanvasControl objCanvasControl = CanvasControl;
            Rectangle rcBounds = BoundsInPixels;
            if (pntOldPageLocation.HasValue)
            {
                PointF pntOldClientLocation = objPageView.PageToClient(objDpiProvider, pntOldPageLocation.Value);
                // A column 5 pixels wide and as tall as the ruler, starting 2 pixels left of the
                // truncated X; e.g. X 240.4 covers columns 238 to 242.
                Rectangle rcInvalidBounds = new Rectangle((int)pntOldClientLocation.X - 2, rcBounds.Top, 5, rcBounds.Height);
                objCanvasControl.InvalidateCanvas(rcInvalidBounds);
            }
            if (pntNewPageLocation.HasValue)
            {
                PointF pntNewClientLocation = objPageView.PageToClient(objDpiProvider, pntNewPageLocation.Value);
                // A null new location, as on mouse leave, leaves only the old column invalidated,
                // which removes the marker.
                Rectangle rcInvalidBounds = new Rectangle((int)pntNewClientLocation.X - 2, rcBounds.Top, 5, rcBounds.Height);
                objCanvasControl.InvalidateCanvas(rcInvalidBounds);
            }
        }

        protected override void PaintCore(ControlDrawingContext e, CanvasPageView objPageView, StringFormat objFormat, in Rectangle rcRulerBoundsInPixels, in RectangleF rcPageBoundsInPageInPixels, int intTotalTicks, int intDisplayUnitsPrTick, float fltPixelsPrTick, int intTicksPrFullDisplayUnit)
        {
            Graphics objGraphics = e.Graphics;
            GraphicsDpiProvider objDpiProvider = new GraphicsDpiProvider(objGraphics);
            CanvasPage objPage = objPageView.Page;
            RectangleF rcRulerBoundsInPixels2 = rcRulerBoundsInPixels;
            // Fills are limited to the part of the ruler inside the clip rectangle.
            RectangleF rcVisibleBoundsInPixels = RectangleUtility.IntersectF(rcRulerBoundsInPixels2, e.ClipRectangleInPixels);
            float fltInnerSizeInPixels = GetInnerSizeInPixels(objDpiProvider);
            float fltPixelsPerScaleUnit = objPageView.GetPixelsFromZoomedScaleUnits(objGraphics, 1);
            PaddingF objOuterPageMargins = objPage.GetPaperMargins(objPage.Orientation);
            // Paint left page margin
            RectangleF rcLeftPageMargin = new RectangleF(rcPageBoundsInPageInPixels.Left, INNER_LEFT_TOP_PADDING_SIZE_IN_PIXELS,
                objOuterPageMargins.Left * fltPixelsPerScaleUnit, fltInnerSizeInPixels);
            // Margin widths are the page's paper margins for its orientation, scaled by the pixels
            // of one zoomed page unit. Nothing is filled when the visible part is empty.
            RectangleF rcVisibleLeftPageMargin = RectangleUtility.IntersectF(rcLeftPageMargin, rcVisibleBoundsInPixels);
            if (rcVisibleLeftPageMargin.Width > 0 && rcVisibleLeftPageMargin.Height > 0)
                objGraphics.FillRectangle(Brushes.DarkGray, rcVisibleLeftPageMargin);
            // Paint right page margin.
            RectangleF rcRightPageMargin = new RectangleF(rcPageBoundsInPageInPixels.Right - (objOuterPageMargins.Right * fltPixelsPerScaleUnit),
                2, objOuterPageMargins.Right * fltPixelsPerScaleUnit, fltInnerSizeInPixels);
            RectangleF rcVisibleRightPageMargin = RectangleUtility.IntersectF(rcRightPageMargin, rcVisibleBoundsInPixels);
            if (rcVisibleRightPageMargin.Width > 0 && rcVisibleRightPageMargin.Height > 0)
                objGraphics.FillRectangle(Brushes.DarkGray, rcVisibleRightPageMargin);
            // Paint inner page
            RectangleF rcInnerPage = new RectangleF(rcLeftPageMargin.Right, INNER_LEFT_TOP_PADDING_SIZE_IN_PIXELS, rcRightPageMargin.Left - rcLeftPageMargin.Right, fltInnerSizeInPixels);
            RectangleF rcVisibleInnerPage = RectangleUtility.IntersectF(rcInnerPage, rcVisibleBoundsInPixels);
            if (rcVisibleInnerPage.Width > 0 && rcVisibleInnerPage.Height > 0)
                objGraphics.FillRectangle(Brushes.White, rcVisibleInnerPage);
            // Paint page
            RectangleF rcPage = new RectangleF(rcPageBoundsInPageInPixels.Left, INNER_LEFT_TOP_PADDING_SIZE_IN_PIXELS, rcPageBoundsInPageInPixels.Width, fltInnerSizeInPixels);
            RectangleF rcVisiblePage = RectangleUtility.IntersectF(rcPage, rcVisibleBoundsInPixels);
            Font objFont = GetFont();
            //Paint ticks.
            using (Region objSavedClip = objGraphics.Clip)
            {
                // Clipped to the visible page span so ticks and labels do not extend past the
                // page's left and right ends.
                objGraphics.IntersectClip(rcVisiblePage);
                float fltMiddleTickMarkTop = rcPage.Top + (rcPage.Height - MIDDLE_TICK_SIZE_IN_PIXELS) / 2;
                float fltMiddleTickMarkBottom = fltMiddleTickMarkTop + MIDDLE_TICK_SIZE_IN_PIXELS;
                float fltSmallTickMarkTop = rcPage.Top + (rcPage.Height - SMALL_TICK_SIZE_IN_PIXELS) / 2;
                float fltSmallTickMarkBottom = fltSmallTickMarkTop + SMALL_TICK_SIZE_IN_PIXELS;
                // First tick at or left of the visible start; e.g. a span starting 100 pixels into
                // the page at 25 pixels per tick starts at tick 4. The last tick lies at or past
                // the visible end.
                int intFirstTick = ((int)((rcVisiblePage.Left - rcPage.Left) / fltPixelsPrTick));
                int intLastTick = intFirstTick + ((int)Math.Ceiling((rcVisiblePage.Right - rcVisiblePage.Left) / fltPixelsPrTick));
                // Don't paint 0 tick and last tick
                if (intFirstTick <= 0)
                    intFirstTick = 1;
                if (intLastTick >= intTotalTicks)
                    intLastTick = intTotalTicks - 1;
                float fltTickLocationX = rcPage.Left + (fltPixelsPrTick * intFirstTick);
                for (int index = intFirstTick; index <= intLastTick; index++)
                {
                    // Full units get a centered label instead of a mark, valued at index /
                    // intTicksPrFullDisplayUnit * intDisplayUnitsPrTick. With 1 tick per unit and
                    // 2 units per tick, tick 3 reads 6. The half-unit tick gets the 6-pixel mark
                    // and the others the 2-pixel one.
                    if (index % intTicksPrFullDisplayUnit == 0)
                    {
                        string strText = ((index / intTicksPrFullDisplayUnit) * intDisplayUnitsPrTick).ToString();
                        if (!string.IsNullOrEmpty(strText))
                        {
                            // The label box is one tick wide, centered on the tick and widened by
                            // a pixel on each side. NoClip in the format lets longer labels
                            // overflow it.
                            RectangleF rcStringBounds = new RectangleF(fltTickLocationX - (fltPixelsPrTick / 2), rcPage.Top, fltPixelsPrTick, rcPage.Height);
                            rcStringBounds.Inflate(1.0f, 0.0f);
                            objGraphics.DrawString(strText, objFont, Brushes.Black, rcStringBounds, objFormat);
                        }
                    }
                    else if (index % intTicksPrFullDisplayUnit == intTicksPrFullDisplayUnit >> 1)
                        objGraphics.DrawLine(Pens.Gray, fltTickLocationX, fltMiddleTickMarkTop, fltTickLocationX, fltMiddleTickMarkBottom);
                    else
                        objGraphics.DrawLine(Pens.Gray, fltTickLocationX, fltSmallTickMarkTop, fltTickLocationX, fltSmallTickMarkBottom);
                    // Adding the spacing each pass keeps the X in step with index, starting from
                    // the first tick's offset.
                    fltTickLocationX += fltPixelsPrTick;
                }
                objGraphics.Clip = objSavedClip;
            }
            // Paint mouse location.
            if (MousePageLocation != null)
            {
                PointF pntLocation = objPageView.PageToClient(new GraphicsDpiProvider(objGraphics), MousePageLocation.Value);
                // The marker appears only when the mouse point is outside the ruler and its X lies
                // within the page's left and right edges. It runs from the top of the white span
                // down to the bottom of the visible ruler.
                if (!rcRulerBoundsInPixels.Contains(pntLocation.ToPoint()) && (pntLocation.X >= rcPage.Left && pntLocation.X <= rcPage.Right))
                {
                    SmoothingMode enmSavedSmoothingMode = objGraphics.SmoothingMode;
                    objGraphics.SmoothingMode = SmoothingMode.None;
                    using (Pen objPen = new Pen(Color.Red, 1))
                    { objGraphics.DrawLine(objPen, pntLocation.X, rcInnerPage.Top, pntLocation.X, rcVisibleBoundsInPixels.Bottom); }
                    objGraphics.SmoothingMode = enmSavedSmoothingMode;
                }
            }
        }

        #region Dispose

        protected override void Dispose(bool bIsDisposing)
        {
            if (!base.IsDisposed)
            {
            }
            base.Dispose(bIsDisposing);
        }

        #endregion
    }
}
