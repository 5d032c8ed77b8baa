/*
 * Shared engine of the horizontal and vertical scale rulers. OnPaint finds where the page lies in
 * client pixels and how many pixels one display unit takes at the current zoom. From the width of
 * the longest label it works out how many ticks fit per unit, then passes these numbers to the
 * subclass's PaintCore. The mouse move, leave and drag-over handlers keep the last page location
 * in one field, first telling the subclass the old and new location so it can invalidate both. The
 * subclass chooses which page dimension the ruler measures.
 */
using Privivan.Drawing;
using System.Drawing.Drawing2D;
using Privivan.Resource;
using Privivan.Ui.Forms;
using System;
using System.Drawing;

namespace Privivan.Diagram
{
    /// <summary>
    /// Provides the base functionality for a scale unit ruler being painted on a <see cref="CanvasControl"/>.
    /// </summary>
    public abstract class ScaleUnitCanvasRuler : CanvasRuler
    {
        /// <summary>
        /// Each padding is 2 pixels. The inner pair frames the label text, and the outer pair is
        /// added on top for the full ruler thickness.
        /// </summary>
        protected const int INNER_LEFT_TOP_PADDING_SIZE_IN_PIXELS = 2;
        protected const int INNER_RIGHT_BOTTOM_PADDING_SIZE_IN_PIXELS = 2;
        protected const int OUTER_LEFT_TOP_PADDING_SIZE_IN_PIXELS = 2;
        protected const int OUTER_RIGHT_BOTTOM_PADDING_SIZE_IN_PIXELS = 2;

        protected const int MIDDLE_TICK_SIZE_IN_PIXELS = 6;
        protected const int SMALL_TICK_SIZE_IN_PIXELS = 2;

        /// <summary>
        /// Last page location reported by a mouse move or drag over. It becomes null after the
        /// mouse leaves or the ruler is disposed.
        /// </summary>
        private PointF? m_pntMousePageLocation = null;

        protected ScaleUnitCanvasRuler(CanvasControl objCanvasControl)
            : base(objCanvasControl)
        { }

        protected EScaleUnit GetDisplayUnitInternal()
        {
            return CanvasControl.GetRulerUnit();
        }

        /// <summary>
        /// Gets the inner size of the ruler in pixels, excluding the outer padding.
        /// </summary>
        /// <returns></returns>
        public virtual int GetInnerSizeInPixels(IDpiProvider objDpiProvider)
        {
            // Font height rounded up plus both inner paddings; e.g. a 13.3-pixel font gives 14 + 2
            // + 2 = 18 pixels.
            return (int)Math.Ceiling(FontUtility.GetHeightInPixels(GetFont(), objDpiProvider)) + INNER_LEFT_TOP_PADDING_SIZE_IN_PIXELS + INNER_RIGHT_BOTTOM_PADDING_SIZE_IN_PIXELS;
        }

        /// <summary>
        /// Gets the total size of the canvas page ruler including padding.
        /// </summary>
        /// <returns></returns>
        public sealed override int GetRulerSizeInPixels(IDpiProvider objDpiProvider)
        {
            // Adds both outer paddings to the inner size, so the 18-pixel example becomes 22. The
            // method is sealed, so every scale ruler is sized this way.
            return GetInnerSizeInPixels(objDpiProvider) + OUTER_LEFT_TOP_PADDING_SIZE_IN_PIXELS + OUTER_RIGHT_BOTTOM_PADDING_SIZE_IN_PIXELS;
        }

        protected virtual StringFormat CreateStringFormat()
        {
            StringFormat objFormat = StringFormatUtility.CreateTypographic();
            // No wrapping, clipping or trimming and no line limit, so a label wider than its tick
            // box is still drawn whole and centered on the tick.
            objFormat.FormatFlags |= StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
            objFormat.Trimming = StringTrimming.None;
            objFormat.FormatFlags &= ~StringFormatFlags.LineLimit;
            StringFormatUtility.SetAlignment(objFormat, StringAlignment.Center, StringAlignment.Center);
            return objFormat;
        }

        protected PointF? MousePageLocation
        {
            get { return m_pntMousePageLocation; }
        }

        public sealed override void OnMouseEnter(CanvasElementEventArgs e)
        {
            base.OnMouseEnter(e);
        }

        public sealed override void OnMouseMove(CanvasElementMouseEventArgs e)
        {
            // The subclass is told the old and new location before the field is updated, so the
            // previous marker area can still be found and invalidated.
            OnMouseLocationChanged(e.PageView, new GraphicsDpiProvider(e.Graphics), m_pntMousePageLocation, e.Location);
            m_pntMousePageLocation = e.Location;
            base.OnMouseMove(e);
        }

        public sealed override void OnMouseLeave(CanvasElementEventArgs e)
        {
            // Passing null as the new location tells the subclass there is no longer a marker to
            // draw.
            OnMouseLocationChanged(e.PageView, new GraphicsDpiProvider(e.Graphics), m_pntMousePageLocation, null);
            m_pntMousePageLocation = null;
            base.OnMouseLeave(e);
        }

        public sealed override void OnDragOver(DropTargetElementDragEventArgs e)
        {
            OnMouseLocationChanged(e.PageView, new GraphicsDpiProvider(e.Graphics), m_pntMousePageLocation, e.PageLocation);
            m_pntMousePageLocation = e.PageLocation;
            base.OnDragOver(e);
        }

        public sealed override void OnPaint(ControlDrawingContext e, CanvasPageView objPageView)
        {
            Graphics objGraphics = e.Graphics;
            Rectangle rcRulerBoundsInPixels = BoundsInPixels;
            // Nothing is painted unless the ruler meets the clip rectangle, the control's layout
            // is a CanvasPageLayout and the page-to-client transform is available.
            if (rcRulerBoundsInPixels.IntersectsWith(e.ClipRectangleInPixels))
            {
                CanvasControl objCanvasControl = CanvasControl;
                CanvasPageLayout objLayout = objCanvasControl.PageLayout as CanvasPageLayout;
                if (objLayout != null)
                {
                    CanvasPage objPage = objPageView.Page;
                    Matrix2D objPageToClientTransform;
                    if (CanvasUtility.TryGetElementToClientTransform(objCanvasControl, objPage, new GraphicsDpiProvider(objGraphics), ETransformOptions.None, out objPageToClientTransform))
                    {
                        float fltZoomFactor = objCanvasControl.ZoomFactor;
                        GraphicsDpiProvider objDpiProvider = new GraphicsDpiProvider(objGraphics);
                        EScaleUnit enmDisplayUnit = GetDisplayUnitInternal();
                        // The rulers count from the paper's corner, not from shapes left of or above it.
                        RectangleF rcPageBoundsInPageUnits = new RectangleF(PointF.Empty, objPage.Size);
                        // The page rectangle in client pixels places the scale. The page length
                        // along the ruler, in zoomed pixels, limits how many ticks exist.
                        RectangleF rcPageBoundsInPixels = objPageToClientTransform.TransformRectangleF(rcPageBoundsInPageUnits);
                        float fltPageSizeInPageUnits = GetPageSizeInScaleUnits(rcPageBoundsInPageUnits.Size);
                        float fltPageSizeInPixels = objPageView.GetPixelsFromZoomedScaleUnits(objGraphics, fltPageSizeInPageUnits);
                        SizeF szConversionRatio;
                        if (!ScaleUnitUtility.TryGetConversionRatio(objDpiProvider, objPage.Unit, enmDisplayUnit, out szConversionRatio))
                            szConversionRatio = ScaleUnitUtility.NoScale;
                        float fltPageSizeInDisplayUnits = fltPageSizeInPageUnits * szConversionRatio.Width;
                        // Pixels that one display unit covers on screen: the page-unit length of
                        // one display unit is converted to pixels and multiplied by the zoom
                        // factor. If no conversion ratio was found, NoScale takes its place.
                        float fltTicksPerDisplayUnitAtZoom100 = ScaleUnitUtility.Convert(1 / szConversionRatio.Width, objPage.Unit, EScaleUnit.Pixel, objDpiProvider) * fltZoomFactor;
                        Font objFont = GetFont();
                        using (StringFormat objStringFormat = CreateStringFormat())
                        {
                            // Spacing is based on the widest label expected, the whole page length
                            // in display units as text, plus 2 pixels; e.g. a 210-unit page
                            // measures the text "210".
                            float fltTickMarkSize = objGraphics.MeasureString(((int)fltPageSizeInDisplayUnits).ToString(), objFont, objStringFormat).Width + 2;
                            int intMaxTicksPerFullDisplayUnit = 8;
                            // Example: 37.8 px per unit and 12 px labels give floor(3.15) = 3
                            // subdivisions; there are at most 8.
                            int intTicksPerFullDisplayUnit = Math.Min((int)Math.Floor(fltTicksPerDisplayUnitAtZoom100 / fltTickMarkSize), intMaxTicksPerFullDisplayUnit);
                            int intDisplayUnitsPrTick = 1;
                            // An odd count is lowered by one, so the tick at half the count sits
                            // exactly half a unit along; 3 becomes 2, giving 18.9 pixels per tick
                            // in the example above.
                            intTicksPerFullDisplayUnit -= intTicksPerFullDisplayUnit % 2;
                            float fltPixelsPerTick = 0.0f;
                            if (intTicksPerFullDisplayUnit > 0)
                            {
                                fltPixelsPerTick = fltTicksPerDisplayUnitAtZoom100 / intTicksPerFullDisplayUnit;
                            }
                            else
                            {
                                // When not even one tick fits per unit, every tick is labelled and
                                // ticks skip whole units. A 50-pixel label with 37.8 pixels per
                                // unit gives ceil(1.32) = 2 units per tick, 75.6 pixels apart.
                                intTicksPerFullDisplayUnit = 1;
                                intDisplayUnitsPrTick = Math.Max((int)Math.Ceiling(fltTickMarkSize / fltTicksPerDisplayUnitAtZoom100), 1);
                                fltPixelsPerTick = fltTicksPerDisplayUnitAtZoom100 * intDisplayUnitsPrTick;
                            }
                            // Truncated, so a final partial interval at the page end gets no tick.
                            int intTotalTicks = (int)(fltPageSizeInPixels / fltPixelsPerTick);
                            SmoothingMode enmSavedSmoothingMode = objGraphics.SmoothingMode;
                            System.Drawing.Text.TextRenderingHint enmSavedTextRenderingHint = objGraphics.TextRenderingHint;
                            objGraphics.SmoothingMode = SmoothingMode.None;
                            // Smoothing is off for crisp tick lines and text is antialiased; both
                            // settings are restored once PaintCore returns.
                            objGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                            PaintCore(e, objPageView, objStringFormat, rcRulerBoundsInPixels, rcPageBoundsInPixels, intTotalTicks, intDisplayUnitsPrTick, fltPixelsPerTick, intTicksPerFullDisplayUnit);
                            objGraphics.SmoothingMode = enmSavedSmoothingMode;
                            objGraphics.TextRenderingHint = enmSavedTextRenderingHint;
                        }
                    }
                }
            }
        }

        protected abstract float GetPageSizeInScaleUnits(SizeF szPageBoundsInUnits);

        /// <summary>
        /// Either location may be null: the old one before the first move, the new one on mouse
        /// leave.
        /// </summary>
        protected abstract void OnMouseLocationChanged(CanvasPageView objPageView, IDpiProvider objDpiProvider, PointF? pntOldPageLocation, PointF? pntNewPageLocation);

        /// <summary>
        /// Receives the tick layout: intTotalTicks ticks spaced fltPixelsPrTick apart, with a label
        /// every intTicksPrFullDisplayUnit ticks counting intDisplayUnitsPrTick units each.
        /// </summary>
        protected abstract void PaintCore(ControlDrawingContext e, CanvasPageView objPageView, StringFormat objStringFormat, in Rectangle rcRulerBoundsInPixels, in RectangleF rcPageBoundsInPixels, int intTotalTicks, int intDisplayUnitsPrTick, float fltPixelsPrTick, int intTicksPrFullDisplayUnit);

        #region Dispose

        protected override void Dispose(bool bIsDisposing)
        {
            if (!base.IsDisposed)
            {
                if (bIsDisposing)
                {
                    m_pntMousePageLocation = null;
                }
            }
            base.Dispose(bIsDisposing);
        }

        #endregion
    }
}
