/*
 * Adapts a single CanvasPage to the ContentPrintDocument printing pipeline. The page supplies the
 * scale unit, content bounds, paper size and margins. The printer's default page settings supply
 * the paper and orientation used for counting and printing pages. OnPrintPage hands the drawing of
 * each page index to CanvasPageRenderDocument. ApplyToPage works the other way and pushes the
 * printer's paper choice back onto the page.
 */
using System.Drawing;
using Privivan.Drawing;
using Privivan.Drawing.Printing;
using Privivan.Globalization;
using Privivan.Resource;

namespace Privivan.Diagram
{
    /// <summary>
    /// Provides functionality to print a <see cref="CanvasPage"/>.
    /// </summary>
    public class CanvasPagePrintDocument : CanvasPrintDocument
    {
        /// <summary>
        /// Null only when the object is built through the protected constructor or after disposal.
        /// The members that dereference Page assume it is set.
        /// </summary>
        private CanvasPage m_objPage = null;

        protected CanvasPagePrintDocument()
        { }

        /// <summary>
        /// Initializes an instance of a <see cref="CanvasPagePrintDocument"/> class.
        /// </summary>
        /// <param name="objPage"></param>
        public CanvasPagePrintDocument(CanvasPage objPage)
        {
            m_objPage = objPage;
        }

        protected override CloneableObject CloneCore()
        {
            CanvasPagePrintDocument objClone = (CanvasPagePrintDocument)base.CloneCore();
            // The clone shares the same page object, so a change made through ApplyToPage on
            // either document is seen by both.
            objClone.m_objPage = m_objPage;
            return objClone;
        }

        public CanvasPage Page
        {
            get { return m_objPage; }
        }

        public sealed override EScaleUnit Unit
        {
            get { return Page.Unit; }
        }

        public virtual bool ApplyToPage()
        {
            CanvasPage objPage = Page;
            DocumentPagePrinterSettings objPagePrinterSettings = base.PrinterSettings.DefaultPagePrinterSettings;
            bool bModified = false;
            // Layout is suspended so that changing both size and orientation leads to one layout.
            // ResumeLayout(true) sits in the finally block so layout resumes even if a setter
            // throws.
            objPage.SuspendLayout();
            try
            {
                if (objPage.PaperSize != objPagePrinterSettings.PaperSize)
                {
                    // The printer's size is converted into the unit the page already uses, so
                    // assigning it does not change the page's unit.
                    objPage.PaperSize = objPagePrinterSettings.PaperSize.ChangeUnit(objPage.PaperSize.Unit);
                    bModified = true;
                }
                if (objPage.Orientation != objPagePrinterSettings.Orientation)
                {
                    objPage.Orientation = objPagePrinterSettings.Orientation;
                    bModified = true;
                }
            }
            finally
            { objPage.ResumeLayout(true); }
            // True when either the size or the orientation was replaced; false means the page
            // already matched the printer defaults.
            return bModified;
        }

        public override void OnQueryDocumentSettings(PrintDocumentControllerQuerySettingsEventArgs e)
        {
            base.OnQueryDocumentSettings(e);
        }

        public override void OnQueryPageSettings(PrintDocumentControllerPageQuerySettingsEventArgs e)
        {
            base.OnQueryPageSettings(e);
            CanvasPage objPage = Page;
            // Margins come from the page, in scale units, while the paper settings come from the
            // printer defaults, so each queried page gets the same settings.
            e.PaperMargins = objPage.GetPaperMarginsInScaleUnits();
            e.PagePrinterSettings = PrinterSettings.DefaultPagePrinterSettings;
        }

        public override ScaleUnitRectangleF GetContentBoundsInScaleUnits()
        {
            return Page.GetContentBounds();
        }

        public override PaperSizeF GetContentPagePaperSize()
        {
            return Page.PaperSize;
        }

        public override int GetPageCount(IDpiProvider objDpiProvider)
        {
            PaperSizeF objPaperSize = PrinterSettings.DefaultPagePrinterSettings.PaperSize;
            EPaperOrientation enuOrientation = PrinterSettings.DefaultPagePrinterSettings.Orientation;
            ScaleUnitRectangleF rcContentBounds = GetContentBoundsInScaleUnits();
            CanvasPage objPage = Page;
            int intCountPerRow;
            int intCountPerColum;
            // The row and column counts are discarded and only the total number of used pages is
            // returned. The count is based on the printer's paper and orientation, not on the
            // page's own paper size.
            return PageUtility.GetUsedPages(objDpiProvider, objPaperSize, enuOrientation, rcContentBounds, objPage.GetPaperMarginsInScaleUnits(), OutputSettings.CustomPageScale,
                out intCountPerRow, out intCountPerColum);
        }

        public override void OnPrintPage(PrintDocumentControllerPagePrintEventArgs e)
        {
            base.OnPrintPage(e);
            CanvasPage objPage = Page;
            // Each call paints only the part of the content for e.PageIndex, using the paper,
            // orientation and margins carried by the event arguments together with the custom page
            // scale.
            CanvasPageRenderDocument.OnPaintPage(
                e.Graphics,
                objPage,
                GetContentBoundsInScaleUnits(),
                e.PageIndex,
                e.PagePrinterSettings.PaperSize,
                e.PagePrinterSettings.Orientation,
                e.PaperMargins,
                OutputSettings.CustomPageScale);
        }

        protected override void Dispose(bool bIsDisposing)
        {
            if (!base.IsDisposed)
            {
                if (bIsDisposing)
                {
                    m_objPage = null;
                }
            }
            base.Dispose(bIsDisposing);
        }
    }
}
