/*
 * Vertical ruler along the left of the canvas that measures the page height. It fills the top and
 * bottom paper margins dark gray and the span between them white. It draws tick marks and numeric
 * labels down the page and a red horizontal marker at the tracked mouse position. The base class
 * computes the tick spacing and calls PaintCore. OnMouseLocationChanged invalidates thin bands at
 * the old and new mouse Y so the next paint moves the marker.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Privivan.Drawing;
using Privivan.Resource;
using Privivan.Ui.Forms;

namespace Privivan.Diagram
{
    public sealed class LeftScaleUnitCanvasRuler : ScaleUnitCanvasRuler
    {
        public LeftScaleUnitCanvasRuler(CanvasControl objCanvasControl)
            : base(objCanvasControl)
        { }

        protected override float GetPageSizeInScaleUnits(SizeF szPageBoundsInUnits)
        {
            // The base class sizes the tick scale from this value, so this ruler counts along the
            // page height.
            return szPageBoundsInUnits.Height;
        }

        protected override void OnMouseLocationChanged(CanvasPageView objPageView, IDpiProvider objDpiProvider, PointF? pntOldPageLocation, PointF? pntNewPageLocation)
        {
            CanvasControl objCanvasControl = CanvasControl;
            Rectangle rcBounds = BoundsInPixels;
            if (pntOldPageLocation.HasValue)
            {
                PointF pntOldClientLocation = objPageView.PageToClient(objDpiProvider, pntOldPageLocation.Value);
                // A 5-pixel band across the full ruler width, centered on the truncated Y; e.g. a
                // client Y of 100.7 covers rows 98 to 102. Invalidating it erases the previous
                // marker.
                Rectangle rcInvalidBounds = new Rectangle(rcBounds.Left, (int)pntOldClientLocation.Y - 2, rcBounds.Width, 5);
                objCanvasControl.InvalidateCanvas(rcInvalidBounds);
            }
            if (pntNewPageLocation.HasValue)
            {
                PointF pntNewClientLocation = objPageView.PageToClient(objDpiProvider, pntNewPageLocation.Value);
                // This band makes the next paint draw the marker at its new place. A null new
                // location, as on mouse leave, invalidates only the old band.
                Rectangle rcInvalidBounds = new Rectangle(rcBounds.Left, (int)pntNewClientLocation.Y - 2, rcBounds.Width, 5);
                objCanvasControl.InvalidateCanvas(rcInvalidBounds);
            }
        }

        protected override void PaintCore(ControlDrawingContext e, CanvasPageView objPageView, StringFormat objFormat, in Rectangle rcRulerBoundsInPixels, in RectangleF rcPageBoundsInPageInPixels, int intTotalTicks, int intDisplayUnitsPrTick, float fltPixelsPrTick, int intTicksPrFullDisplayUnit)
        {
            Graphics objGraphics = e.Graphics;
            GraphicsDpiProvider objDpiProvider = new GraphicsDpiProvider(objGraphics);
            CanvasPage objPage = objPageView.Page;
            RectangleF rcRulerBoundsInPixels2 = rcRulerBoundsInPixels;
            // Only the part of the ruler inside the current clip rectangle is painted, and every
            // fill below is limited to it.
            RectangleF rcVisibleBoundsInPixels = RectangleUtility.IntersectF(rcRulerBoundsInPixels2, e.ClipRectangleInPixels);
            float fltInnerSizeInPixels = GetInnerSizeInPixels(objDpiProvider);
            // Pixels for one page scale unit at the current zoom, used to turn the margins into
            // pixel heights.
            float fltPixelsPerScaleUnit = objPageView.GetPixelsFromZoomedScaleUnits(objGraphics, 1);
            PaddingF objOuterPageMargins = objPage.GetPaperMargins(objPage.Orientation);
            // Paint top page margin
            RectangleF rcTopPageMargin = new RectangleF(INNER_LEFT_TOP_PADDING_SIZE_IN_PIXELS, rcPageBoundsInPageInPixels.Top,
                fltInnerSizeInPixels, objOuterPageMargins.Top * fltPixelsPerScaleUnit);
            // Filled only when part of the margin is visible, so a margin scrolled out of view or
            // of zero height is skipped.
            RectangleF rcVisibleTopPageMargin = RectangleUtility.IntersectF(rcTopPageMargin, rcVisibleBoundsInPixels);
            if (rcVisibleTopPageMargin.Width > 0 && rcVisibleTopPageMargin.Height > 0)
                objGraphics.FillRectangle(Brushes.DarkGray, rcVisibleTopPageMargin);
            // Paint bottom page margin.
            RectangleF rcRightPageMargin = new RectangleF(INNER_LEFT_TOP_PADDING_SIZE_IN_PIXELS, rcPageBoundsInPageInPixels.Bottom - (objOuterPageMargins.Bottom * fltPixelsPerScaleUnit),
                fltInnerSizeInPixels, objOuterPageMargins.Bottom * fltPixelsPerScaleUnit);
            RectangleF rcVisibleRightPageMargin = RectangleUtility.IntersectF(rcRightPageMargin, rcVisibleBoundsInPixels);
            if (rcVisibleRightPageMargin.Width > 0 && rcVisibleRightPageMargin.Height > 0)
                objGraphics.FillRectangle(Brushes.DarkGray, rcVisibleRightPageMargin);
            // Paint inner page.
            RectangleF rcInnerPage = new RectangleF(INNER_LEFT_TOP_PADDING_SIZE_IN_PIXELS, rcTopPageMargin.Bottom, fltInnerSizeInPixels, rcRightPageMargin.Top - rcTopPageMargin.Bottom);
            RectangleF rcVisibleInnerPage = RectangleUtility.IntersectF(rcInnerPage, rcVisibleBoundsInPixels);
            if (rcVisibleInnerPage.Width > 0 && rcVisibleInnerPage.Height > 0)
                objGraphics.FillRectangle(Brushes.White, rcVisibleInnerPage);
            // Paint page
            RectangleF rcPage = new RectangleF(INNER_LEFT_TOP_PADDING_SIZE_IN_PIXELS, rcPageBoundsInPageInPixels.Top, fltInnerSizeInPixels, rcPageBoundsInPageInPixels.Height);
            RectangleF rcVisiblePage = RectangleUtility.IntersectF(rcPage, rcVisibleBoundsInPixels);
            Font objFont = GetFont();
            //Paint ticks.
            using (Region objSavedClip = objGraphics.Clip)
            {
                // Clipped to the visible page span so marks and labels do not spill past the page
                // ends onto the rest of the ruler.
                objGraphics.IntersectClip(rcVisiblePage);
                // Tick marks are centered across the ruler's width: middle ticks are 6 pixels long
                // and small ticks 2.
                float fltMiddleTickMarkLeft = rcPage.Left + (rcPage.Width - MIDDLE_TICK_SIZE_IN_PIXELS) / 2;
                float fltMiddleTickMarkRight = fltMiddleTickMarkLeft + MIDDLE_TICK_SIZE_IN_PIXELS;
                float fltSmallTickMarkLeft = rcPage.Left + (rcPage.Width - SMALL_TICK_SIZE_IN_PIXELS) / 2;
                float fltSmallTickMarkRight = fltSmallTickMarkLeft + SMALL_TICK_SIZE_IN_PIXELS;
                // This is the tick at or above the top of the visible span; e.g. 50 pixels below
                // the page top at 18.9 pixels per tick gives tick 2. The last tick adds the
                // visible height divided by the spacing, rounded up.
                int intFirstTick = (int)((rcVisiblePage.Top - rcPage.Top) / fltPixelsPrTick);
                int intLastTick = intFirstTick + (int)Math.Ceiling((rcVisiblePage.Bottom - rcVisiblePage.Top) / fltPixelsPrTick);
                // Don't paint 0 tick and last tick
                if (intFirstTick <= 0)
                    intFirstTick = 1;
                if (intLastTick >= intTotalTicks)
                    intLastTick = intTotalTicks - 1;
                float fltTickLocationY = rcPage.Top + (fltPixelsPrTick * intFirstTick);
                for (int index = intFirstTick; index <= intLastTick; index++)
                {
                    // Every intTicksPrFullDisplayUnit-th tick marks a full display unit and gets a
                    // number instead of a mark, valued at the unit count times
                    // intDisplayUnitsPrTick. With 2 ticks per unit, tick 6 reads 3. The tick
                    // halfway between two labels gets the 6-pixel mark and the others the 2-pixel
                    // one. With 1 tick per unit, every tick is labelled.
                    if (index % intTicksPrFullDisplayUnit == 0)
                    {
                        string strText = ((index / intTicksPrFullDisplayUnit) * intDisplayUnitsPrTick).ToString();
                        if (!String.IsNullOrEmpty(strText))
                        {
                            RectangleF rcStringBounds = new RectangleF(rcPage.Left, fltTickLocationY - (fltPixelsPrTick / 2), rcPage.Width, fltPixelsPrTick);
                            rcStringBounds.Inflate(0.0f, 1.0f);
                            // The label is centered in a box one tick tall around the tick, grown
                            // by a pixel above and below. Unlike the top ruler's call, this one
                            // passes an angle argument of -90.
                            objGraphics.DrawString(strText, objFont, Brushes.Black, rcStringBounds, objFormat, -90.0f);
                        }
                    }
                    else if (index % intTicksPrFullDisplayUnit == intTicksPrFullDisplayUnit >> 1)
                        objGraphics.DrawLine(Pens.Gray, fltMiddleTickMarkLeft, fltTickLocationY, fltMiddleTickMarkRight, fltTickLocationY);
                    else
                        objGraphics.DrawLine(Pens.Gray, fltSmallTickMarkLeft, fltTickLocationY, fltSmallTickMarkRight, fltTickLocationY);
                    fltTickLocationY += fltPixelsPrTick;
                }
                // Restores the clip saved before the ticks, so the mouse marker below is not
                // limited to the page span.
                objGraphics.Clip = objSavedClip;
            }
            if (MousePageLocation != null)
            {
                PointF pntLocation = objPageView.PageToClient(new GraphicsDpiProvider(objGraphics), MousePageLocation.Value);
                // The marker is drawn only when the mouse point lies outside the ruler itself and
                // its Y falls between the page's top and bottom.
                if (!rcRulerBoundsInPixels.Contains(pntLocation.ToPoint()) && (pntLocation.Y >= rcPage.Top && pntLocation.Y <= rcPage.Bottom))
                {
                    SmoothingMode enmSavedSmoothingMode = objGraphics.SmoothingMode;
                    // Smoothing is turned off so the 1-pixel red line stays crisp, and the
                    // previous mode is restored afterwards.
                    objGraphics.SmoothingMode = SmoothingMode.None;
                    using (Pen objPen = new Pen(Color.Red, 1))
                    { objGraphics.DrawLine(objPen, rcPage.Left, pntLocation.Y, rcVisibleBoundsInPixels.Right, pntLocation.Y); }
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
