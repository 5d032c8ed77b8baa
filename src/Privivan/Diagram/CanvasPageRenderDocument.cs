/*
 * Adapts a CanvasPage to the RenderDocument printing model. Unit, margins and content bounds are
 * read from the page, and the page count comes from tiling the content bounds over the printable
 * area of the paper. Each sheet is painted by wrapping the page in a temporary export control and
 * page view, then drawing through a clipped, shifted and optionally scaled Graphics. ApplyToPage
 * copies this document's paper size and orientation back onto the page, and clones share the same
 * page object.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

using Privivan.Collections;
using Privivan.Drawing.Printing;
using Privivan.Drawing;
using Privivan.Io;
using Privivan.Ui.Forms;

using TD = System.ComponentModel.TypeDescriptor;

#endregion

namespace Privivan.Diagram
{
    /// <summary>
    /// Printing support for <see cref="CanvasPage"/> Documents.
    /// </summary>
    public class CanvasPageRenderDocument
        : RenderDocument
    {
        /// <summary>
        /// Page being printed; set by the public constructor, shared by reference with clones and
        /// cleared on dispose. The protected constructor leaves it null, and members that read Page
        /// dereference it, so it must be assigned before they are used.
        /// </summary>
        private CanvasPage m_objPage;

        /// <summary>
        ///  Empty constructor.
        /// </summary>
        protected CanvasPageRenderDocument()
        {
        }

        /// <summary>
        ///  Creates a CanvasPageRenderDocument instance based on a specified <see cref="CanvasPage"/>.
        /// </summary>
        /// <param name="objPage">The <see cref="CanvasPage"/> to export to print.</param>
        public CanvasPageRenderDocument(CanvasPage objPage)
        {
            m_objPage = objPage;
        }

        /// <summary>
        ///  Gets the <see cref="CanvasPage"/> used for exporting to the printer.
        /// </summary>
        public CanvasPage Page
        {
            get
            {
                return (m_objPage);
            }
        }

        /// <summary>
        /// Pushes this document's paper size and orientation onto the page and returns true if
        /// either differed. Layout is suspended so both changes land in one layout pass, and the
        /// finally block resumes it even when a setter throws.
        /// </summary>
        public virtual Boolean ApplyToPage()
        {
            CanvasPage objPage = Page;
            Boolean bHasChanged = false;
            objPage.SuspendLayout();
            try
            {
                if (objPage.PaperSize != this.PaperSize)
                {
                    // The paper size is converted to the unit the page already uses, so copying it
                    // leaves the page's unit unchanged.
                    objPage.PaperSize = this.PaperSize.ChangeUnit(objPage.PaperSize.Unit, null);
                    bHasChanged = true;
                }
                if (objPage.Orientation != this.PaperOrientation)
                {
                    objPage.Orientation = this.PaperOrientation;
                    bHasChanged = true;
                }
            }
            finally
            {
                objPage.ResumeLayout(true);
            }
            return (bHasChanged);
        }

        public sealed override EScaleUnit Unit
        {
            get
            {
                return (Page.Unit);
            }
        }

        public override PaperMarginsF PaperMargins
        {
            get
            {
                return (Page.GetPaperMarginsInScaleUnits());
            }
        }

        protected override CloneableObject CloneCore()
        {
            // The clone gets the same page reference, so both documents print and modify one page
            // object.
            CanvasPageRenderDocument objClone = (CanvasPageRenderDocument)base.CloneCore();
            objClone.m_objPage = m_objPage;
            return (objClone);
        }

        public override ScaleUnitRectangleF GetContentBoundsInScaleUnits()
        {
            return (Page.GetContentBounds());
        }

        /// <summary>
        /// Counts sheets from this document's own paper settings and custom scale; the horizontal
        /// and vertical counts are discarded.
        /// </summary>
        public override Int32 GetPageCount(IDpiProvider objDpiProvider)
        {
            ScaleUnitRectangleF rcBounds = GetContentBoundsInScaleUnits();

            Int32 intHorzPages;
            Int32 intVertPages;
            return (PageUtility.GetUsedPages(objDpiProvider, this.PaperSize, this.PaperOrientation, rcBounds, this.PaperMargins, this.CustomPageScale, out intHorzPages, out intVertPages));
        }

        /// <summary>
        /// Paper settings come from the event arguments rather than this document's properties,
        /// while page and content bounds come from this document.
        /// </summary>
        public override void OnPaintPage(RenderDocumentPaintPageEventArgs e)
        {
            base.OnPaintPage(e);
            OnPaintPage(e.Graphics, this.Page, this.GetContentBoundsInScaleUnits(), e.PageIndex, e.PaperSize, e.PaperOrientation, e.PaperMargins, e.CustomPageScale);
        }

        public static void OnPaintPage(Graphics objGraphics, CanvasPage objPage, ScaleUnitRectangleF objContentBoundsInScaleUnits, Int32 intPageIndex, PaperSizeF objPaperSize, EPaperOrientation intPaperOrientation, PaperMarginsF objPaperMargins, Single fltCustomPageScale)
        {
            const EControlDrawingContextOptions intDrawingContextOptions = EControlDrawingContextOptions.None;

            // DPI comes from the target Graphics so unit conversions match the output device.
            IDpiProvider objDpiProvider = new GraphicsDpiProvider(objGraphics);

            Int32 intHorzPages;
            Int32 intVertPages;
            Int32 intPageCount = PageUtility.GetUsedPages(objDpiProvider, objPaperSize, intPaperOrientation, objContentBoundsInScaleUnits, objPaperMargins, fltCustomPageScale, out intHorzPages, out intVertPages);

            ScaleUnitRectangleF rcPrintableArea = objPaperSize.GetPrintableArea(objDpiProvider, objContentBoundsInScaleUnits.Unit, objPaperMargins, intPaperOrientation);

            // A page index outside the used page range paints nothing.
            if (intPageIndex.IsBetween(0, intPageCount) == true)
            {
                // Splits the flat index by the vertical page count: with intVertPages 3, index 4
                // gives column 1 and row 1.
                Int32 intHorzPageIndex = (intPageIndex % intVertPages);
                Int32 intVertPageIndex = (intPageIndex / intVertPages);

                // Tile origin in content units: column 1 with a printable width of 190 starts at
                // 190.
                Single fltPageX = (intHorzPageIndex * rcPrintableArea.Width);
                Single fltPageY = (intVertPageIndex * rcPrintableArea.Height);

                RectangleF rcPaperBounds = objPaperSize.GetPaperBounds(objDpiProvider, EScaleUnit.Pixel, intPaperOrientation).Rectangle;
                Rectangle rcPaint = RectangleUtility.Ceiling(ref rcPaperBounds);

                Single fltXOffset = ScaleUnitUtility.Convert(fltPageX, objContentBoundsInScaleUnits.Unit, EScaleUnit.Pixel, objDpiProvider);
                Single fltYOffset = ScaleUnitUtility.Convert(fltPageY, objContentBoundsInScaleUnits.Unit, EScaleUnit.Pixel, objDpiProvider);
                
                using (ControlDrawingContext objDrawingContext = new ControlDrawingContext(objGraphics,
                    ref rcPaint,
                    intDrawingContextOptions))
                {
                    CanvasPage objDividedPage = objPage;
                    // Control bounds are the paper area divided by the custom scale and moved by
                    // the pixel offset, also divided by it. At scale 0.5, an 800-pixel-wide paper
                    // gives 1600 and a 400-pixel offset gives 800, so the view lays out the larger
                    // area that the scaled drawing fits onto one sheet.
                    RectangleF rcClientBounds = (RectangleF)rcPaint;
                    rcClientBounds.ScaleF(1.0F / fltCustomPageScale, 1.0F / fltCustomPageScale);
                    rcClientBounds.OffsetF(fltXOffset / fltCustomPageScale, fltYOffset / fltCustomPageScale);
                    Rectangle rcControlBounds = RectangleUtility.Ceiling(ref rcClientBounds);

                    using (ExportCanvasControlWrapper objControl = new ExportCanvasControlWrapper(objDividedPage, rcControlBounds, System.Windows.Forms.Control.DefaultFont, 1.0F))
                    {
                        using (CanvasPageView objView = objPage.CreatePageView(objControl))
                        {
                            // The caller's clip and transform are captured here and reassigned
                            // after drawing, so the Graphics returns to its prior state.
                            using (Region objOldClip = objGraphics.Clip)
                            {
                                // Clipping to the printable area keeps neighbouring tiles and
                                // margin content off this sheet.
                                objGraphics.IntersectClip(rcPrintableArea.Rectangle);

                                using (Matrix objOldMatrix = objGraphics.Transform)
                                {
                                    // Shifting by the negative tile origin brings this tile's
                                    // content under the printable area.
                                    objGraphics.TranslateTransform(-fltPageX, -fltPageY, MatrixOrder.Prepend);

                                    //  If the scale is not 100%, we offset and scale the graphics!
                                    if (FloatUtility.Equals(fltCustomPageScale, 1.0f) == false)
                                    {
                                        // Because the scale is prepended last it applies to points
                                        // first, and this translation then keeps the printable
                                        // origin fixed. A point at X maps to s·X + X·(1 − s) = X,
                                        // so with s 0.5 and X 50 it stays at 25 + 25 = 50.
                                        objGraphics.TranslateTransform(rcPrintableArea.X * (1 - fltCustomPageScale), rcPrintableArea.Y * (1 - fltCustomPageScale), MatrixOrder.Prepend);
                                        objGraphics.ScaleTransform(fltCustomPageScale, fltCustomPageScale, MatrixOrder.Prepend);
                                    }
                                    // Draws the view for printing with connectors shown, limited
                                    // to the printable area.
                                    objView.Draw(objDrawingContext, rcPrintableArea.Rectangle, ECanvasPageViewPaintOptions.Paint, ECanvasElementPaintOptions.IsPrinting | ECanvasElementPaintOptions.ShowConnectors);

                                    objGraphics.Transform = objOldMatrix;
                                }

                                objGraphics.Clip = objOldClip;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the first disposing call drops the page reference; the base class is called every
        /// time.
        /// </summary>
        protected override void Dispose(Boolean bIsDisposing)
        {
            if (IsDisposed == false)
            {
                if (bIsDisposing == true)
                {
                    m_objPage = null;
                }
            }
            base.Dispose(bIsDisposing);
        }
    }
}
