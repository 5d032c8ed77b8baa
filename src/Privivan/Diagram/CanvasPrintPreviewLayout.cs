/*
 * Lays out the visible pages of a canvas document in rows for a print preview and paints each page
 * through a source page layout. OnContentLayout places pages left to right and starts a new row
 * when the next page would not fit the canvas width. It caches a view and a zoom-1 bounds
 * rectangle for each visible page. OnPaint, ScrollPageInView and TryGetCurrentPageIndex read that
 * cache, so they act on nothing until a layout has run. The cache is emptied when the document
 * changes.
 */
using Privivan.Drawing;
using Privivan.Ui.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;
using Privivan.Collections;

namespace Privivan.Diagram
{
    public sealed class CanvasPrintPreviewLayout : CanvasLayout
    {
        /// <summary>
        /// Read only by OnContentLayout, which uses it to place the whole block of pages inside the
        /// canvas.
        /// </summary>
        public const ContentAlignment DefaultAlignment = ContentAlignment.TopLeft;
        /// <summary>
        /// Gap between pages: Width is the horizontal gap within a row and Height the vertical gap
        /// between rows. Both are added to page sizes that are already multiplied by the zoom
        /// factor.
        /// </summary>
        public const float DefaultMarginsInPixels = 24f;
        /// <summary>
        /// When true, Dispose also disposes the source page layout; when false, it only drops the
        /// reference.
        /// </summary>
        public const bool DefaultOwnsPageLayout = true;
        public const bool DefaultShowPageNumbers = false;

        /// <summary>
        /// Supplies each page's bounds during layout and does the actual page painting in OnPaint.
        /// </summary>
        private CanvasPageLayout m_objSourcePageLayout = null;
        /// <summary>
        /// Holds one entry per visible page, in document order; pages that are not Visible get no
        /// entry. Indexes into this list are therefore positions among visible pages.
        /// </summary>
        private List<PageInfo> m_objPages;
        private bool m_bShowPageNumbers = false;
        private ContentAlignment m_intAlignment = DefaultAlignment;
        private SizeF m_szMargins = new SizeF(DefaultMarginsInPixels, DefaultMarginsInPixels);
        private bool m_bOwnsPageLayout = DefaultOwnsPageLayout;

        public CanvasPrintPreviewLayout(CanvasPageLayout objPageLayout, bool bOwnsPageLayout = DefaultOwnsPageLayout) : base()
        {
            m_objSourcePageLayout = objPageLayout;
            m_bOwnsPageLayout = bOwnsPageLayout;
        }

        /// <summary>
        /// The setter only stores the value and triggers nothing, so a new alignment takes effect
        /// at the next content layout.
        /// </summary>
        [DefaultValue(DefaultAlignment)]
        public ContentAlignment Alignment
        {
            get
            {
                return m_intAlignment;
            }
            set
            {
                if (m_intAlignment != value)
                {
                    m_intAlignment = value;
                }
            }
        }

        /// <summary>
        /// Like Alignment, a new value is only picked up by the next content layout.
        /// </summary>
        public SizeF Margins
        {
            get
            {
                return m_szMargins;
            }
            set
            {
                if (m_szMargins != value)
                {
                    m_szMargins = value;
                }
            }
        }

        public CanvasPageLayout SourceLayout
        {
            get
            {
                return m_objSourcePageLayout;
            }
        }

        /// <summary>
        /// Read on every OnPaint, so a change shows at the next repaint without a new layout.
        /// </summary>
        public bool ShowPageNumbers
        {
            get
            {
                return m_bShowPageNumbers;
            }
            set
            {
                if (value != m_bShowPageNumbers)
                {
                    m_bShowPageNumbers = value;
                }
            }
        }

        /// <summary>
        /// Emptying the cache here stops OnPaint from painting page views of the outgoing document
        /// before the next layout rebuilds the list.
        /// </summary>
        protected override void OnDocumentChanging(EventArgs e)
        {
            if (m_objPages != null)
            {
                m_objPages.Clear();
            }

            base.OnDocumentChanging(e);
        }

        /// <summary>
        /// Creates the list on first use, so code paths that run before any layout still see an
        /// empty list rather than null.
        /// </summary>
        private List<PageInfo> PagesInternal
        {
            get
            {
                if (m_objPages == null)
                {
                    m_objPages = new List<PageInfo>();
                }

                return m_objPages;
            }
        }

        /// <summary>
        /// Pages are sized in zoomed pixels and placed with a running cursor. Example: canvas 1000
        /// wide, pages 400 wide, zoom 1, margin 24. Page 0 goes at x=0 and the cursor moves to 424.
        /// Page 1 fits (824 &lt; 1000), goes at x=424, and the cursor moves to 848. Page 2 does not
        /// fit (1248), so it wraps to x=0 on the next row, and the cursor moves to 424.
        /// </summary>
        protected override void OnContentLayout(ContentLayoutEventArgs e, CanvasControl objCanvasControl)
        {
            // Cleared before the null checks, so with no control, document or pages the cache
            // stays empty while the layout properties keep their previous values.
            PagesInternal.Clear();

            if (objCanvasControl != null)
            {
                CanvasDocument objDocument = objCanvasControl.Document;

                if (objDocument != null && objDocument.HasPages)
                {
                    Graphics objGraphics = e.Drawing.Graphics;
                    IDpiProvider objDpiProvider = new GraphicsDpiProvider(objGraphics);
                    Rectangle rcCanvasInPixels = objCanvasControl.GetCanvasRectangleInPixels(objDpiProvider);
                    // Sized by the full page count and indexed by document index, so slots of
                    // hidden pages keep the default RectangleF.
                    RectangleF[] arrPageBounds = new RectangleF[objDocument.Pages.Count];

                    // fltWidth is the x where the next page in the current row starts, fltTop is
                    // the top of the current row, and fltMaximumHeight is the tallest page in that
                    // row. All are in zoomed pixels.
                    float fltWidth = 0f, fltTop = 0f, fltMaximumHeight = 0f;
                    RectangleF rcPage;
                    PointF ptLayout;
                    CanvasPage objPage;
                    CanvasPageView objPageView;
                    RectangleF rcPageMetrics;
                    RectangleF rcPageBounds;

                    for (int i = 0; i < objDocument.Pages.Count; ++i)
                    {
                        objPage = objDocument.Pages[i];

                        if (objPage.Visibility == ECanvasElementVisibility.Visible)
                        {
                            objPageView = objCanvasControl.GetPageView(objPage);
                            // Page bounds from the source layout are converted from the page's own
                            // unit to pixels at the graphics DPI and then multiplied by the zoom
                            // factor.
                            rcPageMetrics = ScaleUnitUtility.Convert(this.SourceLayout.GetPageBoundsInScaleUnits(objPageView, EShapeLayerBoundsOptions.None), objPage.Unit, EScaleUnit.Pixel, new GraphicsDpiProvider(objGraphics));
                            rcPage = RectangleUtility.ScaleF(rcPageMetrics, objCanvasControl.ZoomFactor);

                            // The comparison is strict, so a page that would end exactly at the
                            // canvas edge wraps to a new row.
                            if (fltWidth + rcPage.Width < rcCanvasInPixels.Width)
                            {
                                rcPage.Location = new PointF(fltWidth, fltTop);

                                if (fltMaximumHeight < rcPage.Height)
                                {
                                    fltMaximumHeight = rcPage.Height;
                                }

                                fltWidth += rcPage.Width + this.Margins.Width;
                            }
                            else
                            {
                                // A page wider than the canvas, reached while the cursor is at 0,
                                // gets a row to itself. The next row begins below it plus the
                                // vertical margin, and the cursor stays at 0.
                                if (rcPage.Width > rcCanvasInPixels.Width && fltWidth == 0)
                                {
                                    rcPage.Location = new PointF(fltWidth, fltTop);
                                    fltWidth = 0f;
                                    fltTop += rcPage.Height;
                                    fltTop += this.Margins.Height;
                                }
                                else
                                {
                                    fltWidth = 0f;
                                    fltTop += fltMaximumHeight;

                                    // Page 0 reaches this branch only when its width equals the
                                    // canvas width exactly, since narrower pages fit and wider
                                    // ones take the branch above. The guard keeps a vertical
                                    // margin from being added above it.
                                    if (i > 0)
                                    {
                                        fltTop += Margins.Height;
                                    }

                                    // After the reset, the new row's height is just this page's
                                    // height; the next page in the row can raise it.
                                    fltMaximumHeight = 0f;
                                    rcPage.Location = new PointF(fltWidth, fltTop);

                                    if (fltMaximumHeight < rcPage.Height)
                                    {
                                        fltMaximumHeight = rcPage.Height;
                                    }

                                    // Assigned rather than added, because this page is the first
                                    // in the new row.
                                    fltWidth = rcPage.Width + this.Margins.Width;
                                }
                            }

                            // The zoomed rectangle feeds the union below. The cached copy is
                            // divided by the zoom so that painting, which runs under the zoomed
                            // canvas transform, sees zoom-1 pixels. Example: zoom 2, x=848, width
                            // 800 is stored as x=424, width 400.
                            arrPageBounds[i] = rcPage;
                            rcPageBounds = RectangleUtility.ScaleF(rcPage, 1f / objCanvasControl.ZoomFactor);
                            PagesInternal.Add(new PageInfo(objPageView, rcPageBounds));
                        }
                    }

                    RectangleF rcPagesBounds = RectangleUtility.UnionF(arrPageBounds);
                    SizeF szLayout = rcPagesBounds.Size;
                    SizeF szLayoutParent = rcCanvasInPixels.Size;
                    // A block larger than the canvas gives a negative offset. Clamping it to zero
                    // below keeps the first row and column at the canvas's left and top edges
                    // instead of shifting them out of view.
                    ptLayout = LayoutUtility.GetAlignmentOffset(szLayout, szLayoutParent, this.Alignment);

                    if (ptLayout.X < 0)
                    {
                        ptLayout.X = 0;
                    }

                    if (ptLayout.Y < 0)
                    {
                        ptLayout.Y = 0;
                    }

                    this.LayoutLocationInPixels = ptLayout.ToPoint();
                    this.BorderOffsetInPixels = Point.Empty;
                    this.LayoutSizeInPixels = rcPagesBounds.Size.ToSize();
                    // Page size equals layout size, so the base layout treats the whole block of
                    // pages as a single page.
                    this.PageSizeInPixels = rcPagesBounds.Size.ToSize();
                    this.PageLocationInPixels = rcPagesBounds.Location.ToPoint();
                }
            }
        }

        /// <summary>
        /// Looks up by position in the visible-page cache; any index outside the list yields false
        /// and a null entry.
        /// </summary>
        private bool TryGetPageInfoInternal(int intPageIndex, out PageInfo objOutPageInfo)
        {
            if (CollectionUtility.IsIndexInBounds(PagesInternal, intPageIndex))
            {
                objOutPageInfo = PagesInternal[intPageIndex];
                return true;
            }
            else
            {
                objOutPageInfo = null;
                return false;
            }
        }

        /// <summary>
        /// Paints the base layer first, then each cached page that meets the clip area, then an
        /// optional number badge per page. Last comes a highlight around the selected page.
        /// </summary>
        public override void OnPaint(CanvasElementPaintEventArgs e)
        {
            base.OnPaint(e);

            int intCount = PagesInternal.Count;

            if (intCount > 0)
            {
                CultureInfo objCultureInfo = CultureInfo.InvariantCulture;
                Graphics objGraphics = e.Graphics;
                CanvasControl objCanvasControl = (CanvasControl)e.PageView.CanvasControl;
                float fltZoomFactor = objCanvasControl.ZoomFactor;
                float fltInvertZoomFactor = 1f / fltZoomFactor;

                // The clip arrives in device pixels. It is mapped through the inverse canvas
                // transform into the zoom-1 space of the cached bounds, so the intersection test
                // compares rectangles in the same space.
                RectangleF rcClipBounds = (RectangleF)e.Drawing.ClipRectangleInPixels; 
                Matrix2D objMatrix2D = objCanvasControl.GetTransform(new GraphicsDpiProvider(objGraphics));
                Matrix2D objInverseMatrix2D = objMatrix2D.GetInverse();
                objInverseMatrix2D.TransformRectangleF(ref rcClipBounds);
                GraphicsDpiProvider objDpiProvider = new GraphicsDpiProvider(objGraphics);

                for (int i = 0; i < intCount; ++i)
                {
                    PageInfo objPageInfo = PagesInternal[i];
                    RectangleF rcPageBounds = objPageInfo.PageBoundsInPixels;

                    if (rcClipBounds.IntersectsWithF(ref rcPageBounds))
                    {
                        CanvasPageView objPageView = objPageInfo.PageView;
                        CanvasPage objPage = objPageView.Page;

                        // The current transform is captured and restored after each page, so one
                        // page's translation does not carry into the next.
                        using (Matrix objPreviewMatrix = objGraphics.Transform)
                        {
                            PointF ptPageLocation = rcPageBounds.Location;
                            // Prepending means page coordinates pass first through the page
                            // transform, then the offset to the page's preview slot, and then the
                            // existing canvas transform.
                            objGraphics.TranslateTransform(ref ptPageLocation, MatrixOrder.Prepend);
                            Matrix2D objPageMatrix2D = objPage.GetTransform(objDpiProvider);
                            objGraphics.MultiplyTransform(ref objPageMatrix2D, MatrixOrder.Prepend);

                            CanvasElementPaintEventArgs objSubArgs = new CanvasElementPaintEventArgs(e.Drawing, objPageView, e.PaintOptions);

                            // The source layout paints the page and then runs its post-paint step,
                            // in that order, with arguments bound to this page's view.
                            m_objSourcePageLayout.OnPaintPage(objSubArgs);
                            m_objSourcePageLayout.OnPostPaintPage(objSubArgs);

                            objGraphics.Transform = objPreviewMatrix;
                        }

                        if (this.ShowPageNumbers)
                        {
                            // The default label is the 1-based position among visible pages. A
                            // page that implements ICanvasPageWithPageNumber supplies its own text
                            // instead. A null or empty label draws no badge.
                            string strPageNumber = (i + 1).ToString(objCultureInfo);

                            if (objPage is ICanvasPageWithPageNumber objPageWithPageNumber)
                            {
                                strPageNumber = objPageWithPageNumber.GetPageNumber(objCultureInfo);
                            }

                            if (!string.IsNullOrEmpty(strPageNumber))
                            {
                                using (Matrix objPreviewMatrix = objGraphics.Transform)
                                {
                                    // The bounds are multiplied by the zoom while a 1/zoom scale
                                    // is prepended, so the badge keeps the same on-screen size at
                                    // any zoom.
                                    RectangleF rcPageNumberBounds = RectangleUtility.ScaleF(rcPageBounds, fltZoomFactor);
                                    objGraphics.ScaleTransform(fltInvertZoomFactor, MatrixOrder.Prepend);

                                    using (Region objClip = objGraphics.Clip)
                                    {
                                        // The clip is narrowed to the page so the badge cannot
                                        // spill past the page edge; the saved clip is restored
                                        // afterwards.
                                        objGraphics.IntersectClip(rcPageNumberBounds);

                                        using (Brush objBrush = new SolidBrush(Color.White))
                                        {
                                            using (StringFormat objStringFormat = StringFormatUtility.FromAlignment(ContentAlignment.TopLeft))
                                            {
                                                SizeF szPageNumber = objGraphics.MeasureString(strPageNumber, objCanvasControl.Font, ref rcPageNumberBounds, objStringFormat);
                                                RectangleF rcPageNumber = new RectangleF(rcPageNumberBounds.Location, szPageNumber);
                                                // The badge is the measured text size plus 12 pixels
                                                // in each direction, anchored at the page's top-left
                                                // corner, with the text centred inside it.
                                                rcPageNumber.Width += 12f;
                                                rcPageNumber.Height += 12f;
                                                objGraphics.FillRectangle(Brushes.Blue, rcPageNumber);

                                                using (StringFormat objStringFormat2 = StringFormatUtility.FromAlignment(ContentAlignment.MiddleCenter))
                                                {
                                                    objGraphics.DrawString(strPageNumber, objCanvasControl.Font, objBrush, rcPageNumber, objStringFormat2);
                                                }
                                            }
                                        }

                                        objGraphics.Clip = objClip;
                                    }

                                    objGraphics.Transform = objPreviewMatrix;
                                }
                            }
                        }
                    }
                }

                // With only one page there is nothing to tell apart, so no selection frame is
                // drawn.
                if (intCount > 1)
                {
                    // SelectedPageIndex is used here as a position in the visible-page cache.
                    if (this.TryGetPageInfoInternal(objCanvasControl.SelectedPageIndex, out PageInfo objCurrentPageInfo))
                    {
                        RectangleF rcPageBounds = objCurrentPageInfo.PageBoundsInPixels;

                        if (rcClipBounds.IntersectsWithF(ref rcPageBounds))
                        {
                            // Dividing by the zoom keeps the frame about 3 pixels wide on screen;
                            // at zoom 2 the pen is 1.5 units.
                            float fltPenSize = 3f / objCanvasControl.ZoomFactor;

                            using (Pen objPen = new Pen(Color.Blue, fltPenSize))
                            {
                                objGraphics.DrawRectangle(objPen, ref rcPageBounds);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Needs a selected page view, whose inverse transform maps the cached bounds into the
        /// coordinates that ScrollInView takes. intPageIndex is a position in the visible-page
        /// cache, and out-of-range values do nothing.
        /// </summary>
        public void ScrollPageInView(CanvasControl objCanvasControl, int intPageIndex)
        {
            if (objCanvasControl.TryGetSelectedPageView<CanvasPageView>(out CanvasPageView objPageView))
            {
                CanvasPage objPage = objPageView.Page;

                if (this.TryGetPageInfoInternal(intPageIndex, out PageInfo objPageInfo))
                {
                    RectangleF rcBounds = objPageInfo.PageBoundsInPixels;

                    // The Graphics is created only to supply the DPI for the transform and is
                    // disposed at once.
                    using (Graphics objGraphics = objCanvasControl.CreateGraphics())
                    {
                        Matrix2D objInverseMatrix = objPage.GetInverseTransform(new GraphicsDpiProvider(objGraphics));
                        RectangleF rcPageBoundsInPixels = objInverseMatrix.TransformRectangleF(rcBounds);
                        objCanvasControl.ScrollInView(rcPageBoundsInPixels, ContentAlignment.TopLeft, EScollInViewOptions.CenterOnOverflow);
                    }
                }
            }
        }

        /// <summary>
        /// Converts the visible client area into page coordinates and scans pages in order. The
        /// first page wholly inside the area wins. For the first page only partly inside, the next
        /// page is chosen if it has the same size and at least as much visible area. With no
        /// selected view or no visible page, the result is the last index, and false only when the
        /// cache is empty.
        /// </summary>
        public bool TryGetCurrentPageIndex(CanvasControl objCanvasControl, out int intOutPageIndex)
        {
            if (objCanvasControl.TryGetSelectedPageView<CanvasPageView>(out CanvasPageView objPageView))
            {
                CanvasPage objPage = objPageView.Page;

                using (Graphics objGraphics = objCanvasControl.CreateGraphics())
                {
                    objGraphics.PageUnit = GraphicsUnit.Pixel;
                    GraphicsDpiProvider objDpiProvider = new GraphicsDpiProvider(objGraphics);
                    Rectangle rcCanvas = objCanvasControl.GetCanvasRectangleInPixels(objDpiProvider);
                    RectangleF rcCanvas2 = objPageView.ClientToPage(objDpiProvider, rcCanvas);

                    for (int i = 0; i < PagesInternal.Count; ++i)
                    {
                        PageInfo objPageInfo = PagesInternal[i];
                        Matrix2D objInverseMatrix = objPage.GetInverseTransform(objDpiProvider);
                        RectangleF rcPageBoundsInPixels = objInverseMatrix.TransformRectangleF(objPageInfo.PageBoundsInPixels);

                        if (rcCanvas2.Contains(rcPageBoundsInPixels))
                        {
                            intOutPageIndex = i;
                            return true;
                        }
                        else if (rcCanvas2.IntersectsWith(rcPageBoundsInPixels))
                        {
                            if (i + 1 < PagesInternal.Count)
                            {
                                PageInfo objNextPageInfo = PagesInternal[i + 1];
                                RectangleF rcNextPageBoundsInPixels = objInverseMatrix.TransformRectangleF(objNextPageInfo.PageBoundsInPixels);

                                // Example: page 0 shows 30% of its area and page 1, the same size,
                                // shows 70%, so the method reports 1. Only the immediately
                                // following page is compared.
                                if (FloatUtility.Equals(rcPageBoundsInPixels.Width, rcNextPageBoundsInPixels.Width) &&
                                    FloatUtility.Equals(rcPageBoundsInPixels.Height, rcNextPageBoundsInPixels.Height))
                                {
                                    float fltPageArea = RectangleUtility.IntersectF(rcCanvas2, ref rcPageBoundsInPixels).Area();
                                    float fltCurrentPageArea = RectangleUtility.IntersectF(rcCanvas2, ref rcNextPageBoundsInPixels).Area();

                                    if (fltCurrentPageArea >= fltPageArea)
                                    {
                                        intOutPageIndex = i + 1;
                                        return true;
                                    }
                                }
                            }

                            intOutPageIndex = i;
                            return true;
                        }
                    }
                }
            }

            intOutPageIndex = PagesInternal.Count - 1;
            return intOutPageIndex >= 0;
        }

         /// <summary>
         /// The IsDisposed guard makes repeated calls skip the cleanup. The source layout is
         /// disposed only if owned, but the reference is dropped in either case.
         /// </summary>
         protected override void Dispose(bool bIsDisposing)
         {
             if (!base.IsDisposed)
             {
                 if (bIsDisposing)
                 {
                     if (m_objSourcePageLayout != null)
                     {
                         if (m_bOwnsPageLayout)
                         {
                             m_objSourcePageLayout.Dispose();
                         }

                         m_objSourcePageLayout = null;
                     }

                     m_objPages = null;
                 }
             }

             base.Dispose(bIsDisposing);
         }

        #region PageInfo Class

        /// <summary>
        /// Pairs a page view with its zoom-1 preview bounds; both are set once in the constructor.
        /// </summary>
        private class PageInfo
        {
            public PageInfo(CanvasPageView objPageView, in RectangleF rcPageBoundsInPixels)
            {
                this.PageView = objPageView;
                this.PageBoundsInPixels = rcPageBoundsInPixels;
            }

            public CanvasPageView PageView { get; private set; }
            public RectangleF PageBoundsInPixels { get; private set; }
        }

        #endregion PageInfo Class
    }
}
