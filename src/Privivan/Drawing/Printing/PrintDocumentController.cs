/*
 * Runs a print job for an IPrintDocument and defines the event arguments used along the way. Print
 * takes a shared printer lock, opens one device context from the document's merged DEVMODE, asks
 * the document for its page count, and walks the page ranges from the output settings. For each
 * page it asks the document for page settings, lets the subclass create a Graphics, raises
 * BeginPage, lets the document draw, and then raises EndPage. A Cancel set on any of these
 * argument objects is merged into the document-level arguments and stops the loop, and EndDocument
 * is raised however the loop ends.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using Privivan.Collections;
using Privivan.Windows.Win32;
using System.Security;

namespace Privivan.Drawing.Printing
{
    public class PrintDocumentControllerPageQuerySettingsEventArgs : PrintDocumentControllerEventArgs
    {
        public PrintDocumentControllerPageQuerySettingsEventArgs(IPrintDocument objDocument, int intPageIndex) : base(objDocument)
        {
            PageIndex = intPageIndex;
        }

        public int PageIndex { get; private set; }
        /// <summary>
        /// Left null unless the document's OnQueryPageSettings sets it. Print passes it unchanged
        /// to the page setup and page print arguments.
        /// </summary>
        public DocumentPagePrinterSettings PagePrinterSettings { get; set; }

        PaperMarginsF m_objPaperMargins;
        public PaperMarginsF PaperMargins
        {
            get
            {
                // Created on first read as zero margins in the document's unit, so the getter
                // never returns null, even after null has been assigned.
                if (m_objPaperMargins == null) m_objPaperMargins = new PaperMarginsF(0, base.Document.Unit);
                return m_objPaperMargins;
            }
            set
            {
                m_objPaperMargins = value;
            }
        }
    }

    public class PrintDocumentControllerPrintEventArgs : PrintDocumentControllerEventArgs
    {
        public PrintDocumentControllerPrintEventArgs(IPrintDocument objDocument, IPrinterDeviceContext objPrinterDeviceContext) : base(objDocument)
        {
            PrinterDeviceContext = objPrinterDeviceContext;
        }

        public IPrinterDeviceContext PrinterDeviceContext { get; private set; }
    }

    public sealed class PrintDocumentControllerPagePrintEventArgs : PrintDocumentControllerPageSetupEventArgs
    {
        public PrintDocumentControllerPagePrintEventArgs(IPrintDocument objDocument, IPrinterDeviceContext objPrinterDeviceContext, Graphics objGraphics, int intPageIndex, PaperMarginsF objPaperMargins, DocumentPagePrinterSettings objPagePrinterSettings, int intProgressValue) : base(objDocument, objPrinterDeviceContext, intPageIndex, objPaperMargins, objPagePrinterSettings)
        {
            Graphics = objGraphics;
            ProgressValue = intProgressValue;
        }

        public Graphics Graphics { get; private set; }
        /// <summary>
        /// The number of page indexes Print had visited before this page, skipped ones included, so
        /// it can be higher than the count of pages actually printed.
        /// </summary>
        public int ProgressValue { get; private set; }
    }

    public abstract class PrintDocumentController : DisposableObject, IPrintDocumentController
    {
        /// <summary>
        /// Print clamps the document's page count to the range 1 to MaximumPages; for example, 0
        /// becomes 1 and 750 becomes 500.
        /// </summary>
        public const int MaximumPages = 500;
        public const EScaleUnit DefaultPageUnit = EScaleUnit.Inch;

        public event PrintDocumentControllerPrintEventHandler BeginDocument;
        public event PrintDocumentControllerPrintEventHandler EndDocument;
        public event PrintDocumentControllerPagePrintEventHandler BeginPage;
        public event PrintDocumentControllerPagePrintEventHandler EndPage;

        protected PrintDocumentController() : base() { }

        /// <summary>
        /// Rejects a missing or invalid printer with ArgumentException. Otherwise builds a DEVMODE
        /// from the printer's settings overlaid with the document and default page settings, and
        /// opens a device context on it.
        /// </summary>
        protected virtual IPrinterDeviceContext CreatePrinterDeviceContext(IPrintDocument objDocument)
        {
            Printer objPrinter = objDocument.PrinterSettings.Printer;
            if (objPrinter == null) throw new ArgumentException("Printer is missing!", "objDocument");
            if (!objPrinter.IsValid) throw new ArgumentException("Invalid printer settings!", "objDocument");
            IntPtr hDevMode = objDocument.PrinterSettings.DefaultPagePrinterSettings.GetHDevMode(objPrinter);
            return CreatePrinterDeviceContext(objPrinter, hDevMode);
        }

        protected IPrinterDeviceContext CreatePrinterDeviceContext(Printer objPrinter, IntPtr hDevMode)
        {
            return objPrinter.CreateDeviceContext(hDevMode);
        }

        IPrinterDeviceContext IPrintDocumentController.CreatePrinterDeviceContext(IPrintDocument objDocument)
        {
            return this.CreatePrinterDeviceContext(objDocument);
        }

        /// <summary>
        /// Same checks and DEVMODE as for the device context, but opens an information context
        /// instead.
        /// </summary>
        protected virtual IPrinterDeviceContext CreatePrinterInformationContext(IPrintDocument objDocument)
        {
            Printer objPrinter = objDocument.PrinterSettings.Printer;
            if (objPrinter == null) throw new ArgumentException("Printer is missing!", "objDocument");
            if (!objPrinter.IsValid) throw new ArgumentException("Invalid printer settings!", "objDocument");
            IntPtr hDevMode = objDocument.PrinterSettings.DefaultPagePrinterSettings.GetHDevMode(objPrinter);
            return CreatePrinterInformationContext(objPrinter, hDevMode);
        }

        protected IPrinterDeviceContext CreatePrinterInformationContext(Printer objPrinter, IntPtr hDevMode)
        {
            return objPrinter.CreateInformationContext(hDevMode);
        }

        IPrinterDeviceContext IPrintDocumentController.CreatePrinterInformationContext(IPrintDocument objDocument)
        {
            return this.CreatePrinterInformationContext(objDocument);
        }

        /// <summary>
        /// Print sets interpolation, smoothing and text hints on the returned Graphics and disposes
        /// it after the page.
        /// </summary>
        protected abstract Graphics CreatePageGraphics(PrintDocumentControllerPageSetupEventArgs e);

        Graphics IPrintDocumentController.CreatePageGraphics(PrintDocumentControllerPageSetupEventArgs e)
        {
            return this.CreatePageGraphics(e);
        }

        /// <summary>
        /// Raised only when a handler is attached. The same arguments object serves the whole
        /// document, so a Cancel set here skips every page.
        /// </summary>
        protected virtual void OnBeginDocument(PrintDocumentControllerPrintEventArgs e)
        {
            if (BeginDocument != null) BeginDocument(this, e);
        }

        void IPrintDocumentController.OnBeginDocument(PrintDocumentControllerPrintEventArgs e)
        {
            this.OnBeginDocument(e);
        }

        protected virtual void OnEndDocument(PrintDocumentControllerPrintEventArgs e)
        {
            if (EndDocument != null) EndDocument(this, e);
        }

        void IPrintDocumentController.OnEndDocument(PrintDocumentControllerPrintEventArgs e)
        {
            this.OnEndDocument(e);
        }

        protected virtual void OnBeginPage(PrintDocumentControllerPagePrintEventArgs e)
        {
            if (BeginPage != null) BeginPage(this, e);
        }

        void IPrintDocumentController.OnBeginPage(PrintDocumentControllerPagePrintEventArgs e)
        {
            this.OnBeginPage(e);
        }

        protected virtual void OnEndPage(PrintDocumentControllerPagePrintEventArgs e)
        {
            if (EndPage != null) EndPage(this, e);
        }

        void IPrintDocumentController.OnEndPage(PrintDocumentControllerPagePrintEventArgs e)
        {
            this.OnEndPage(e);
        }

        /// <summary>
        /// Print assigns this value to each page's Graphics.
        /// </summary>
        protected virtual InterpolationMode InterpolationMode => InterpolationMode.HighQualityBicubic;

        /// <summary>
        /// Under .NET Framework this attribute lets the catch block below also see corrupted-state
        /// exceptions such as AccessViolationException, which derives from SystemException.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void Print(IPrintDocument objDocument)
        {
            // The lock is static, so print runs that use it proceed one at a time across all
            // controllers.
            lock (NativeMethods.PrinterLock)
            {
                try
                {
                    using (IPrinterDeviceContext objPrinterDeviceContext = CreatePrinterDeviceContext(objDocument))
                    {
                        // One device context serves every event of the document and is disposed
                        // when Print leaves this using block, including through an early return.
                        PrintDocumentControllerQuerySettingsEventArgs objQueryDocumentSettingsEventArgs = new PrintDocumentControllerQuerySettingsEventArgs(objDocument, objPrinterDeviceContext);

                        objDocument.OnQueryDocumentSettings(objQueryDocumentSettingsEventArgs);
                        if (!objQueryDocumentSettingsEventArgs.Cancel)
                        {
                            int intTotalPages = objQueryDocumentSettingsEventArgs.DocumentPageCount;
                            CompareUtility.Clamp(ref intTotalPages, 1, MaximumPages);
                            int intMaximumPageIndex = intTotalPages - 1;
                            int intRealTotalPages = 0;

                            PrintDocumentControllerPrintEventArgs objPrintEventArgs = new PrintDocumentControllerPrintEventArgs(objDocument, objPrinterDeviceContext);
                            try
                            {
                                OnBeginDocument(objPrintEventArgs);
                                if (!objPrintEventArgs.Cancel)
                                {
                                    // Ranges are requested for the clamped page count. Indexes
                                    // below 0 or above the last page index are skipped in the
                                    // loop.
                                    PageRangeCollection objPageRanges = objDocument.OutputSettings.GetPageRanges(intTotalPages);

                                    for (int intOuterMost = 0; intOuterMost < objPageRanges.Count; intOuterMost++)
                                    {
                                        PageRange objPageRange = objPageRanges[intOuterMost];
                                        int intOuterMostPageIndex = objPageRange.FromPage;
#pragma warning disable CC0004
                                        while (intOuterMostPageIndex <= objPageRange.ToPage)
                                        {
                                            // intRealTotalPages counts every index visited,
                                            // printed or skipped, so no more than intTotalPages
                                            // pages are printed across all ranges. Example: with 3
                                            // pages and ranges 0 to 2 twice, pages 0, 1 and 2
                                            // print; the next visit finds the count at 3 and
                                            // skips, and the one after that returns. Returning
                                            // here still runs OnEndDocument.
                                            if (intRealTotalPages > intTotalPages) return;
                                            // A Cancel merged from an earlier page stops the loop
                                            // before the next page's settings are queried.
                                            if (objPrintEventArgs.Cancel) return;
                                            if ((intOuterMostPageIndex >= 0) && (intOuterMostPageIndex <= intMaximumPageIndex) && (intRealTotalPages < intTotalPages))
                                            {
                                                PrintDocumentControllerPageQuerySettingsEventArgs objPageQuerySettingsEventArgs = new PrintDocumentControllerPageQuerySettingsEventArgs(objDocument, intOuterMostPageIndex);

                                                objDocument.OnQueryPageSettings(objPageQuerySettingsEventArgs);

                                                if (!objPageQuerySettingsEventArgs.Cancel)
                                                {
                                                    PrintDocumentControllerPageSetupEventArgs objPageSetupEventArgs = new PrintDocumentControllerPageSetupEventArgs(objDocument, objPrinterDeviceContext, intOuterMostPageIndex, objPageQuerySettingsEventArgs.PaperMargins, objPageQuerySettingsEventArgs.PagePrinterSettings);
                                                    using (Graphics objShadowImage = this.CreatePageGraphics(objPageSetupEventArgs))
                                                    {
                                                        // These options are set before the Cancel check, on
                                                        // whatever Graphics the subclass returned. Handlers
                                                        // can still change them in BeginPage.
                                                        objShadowImage.InterpolationMode = this.InterpolationMode;
                                                        objShadowImage.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                                                        objShadowImage.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                                                        // CreatePageGraphics receives the setup arguments
                                                        // and can cancel through them. The Graphics is
                                                        // disposed either way.
                                                        if (!objPageSetupEventArgs.Cancel)
                                                        {
                                                            PrintDocumentControllerPagePrintEventArgs objPagePrintEventArgs = new PrintDocumentControllerPagePrintEventArgs(objDocument, objPrinterDeviceContext, objShadowImage, intOuterMostPageIndex, objPageQuerySettingsEventArgs.PaperMargins, objPageQuerySettingsEventArgs.PagePrinterSettings, intRealTotalPages);
                                                            try
                                                            {
                                                                OnBeginPage(objPagePrintEventArgs);
                                                                if (!objPagePrintEventArgs.Cancel)
                                                                {
                                                                    objDocument.OnPrintPage(objPagePrintEventArgs);
                                                                }
                                                            }
                                                            finally
                                                            {
                                                                // EndPage is raised even when BeginPage cancels or a
                                                                // handler or OnPrintPage throws.
                                                                OnEndPage(objPagePrintEventArgs);
                                                            }
                                                            // Cancels are merged upward from the print, setup
                                                            // and query arguments in turn. The current page
                                                            // still completes, and the run ends at the next loop
                                                            // check.
                                                            objPrintEventArgs.Cancel |= objPagePrintEventArgs.Cancel;
                                                        }
                                                    } // objShadowImage
                                                    objPrintEventArgs.Cancel |= objPageSetupEventArgs.Cancel;
                                                }
                                                objPrintEventArgs.Cancel |= objPageQuerySettingsEventArgs.Cancel;
                                            }

                                            intOuterMostPageIndex++;
                                            intRealTotalPages++;
                                        } // Loop
#pragma warning restore CC0004
                                    }
                                }
                            }
                            finally
                            {
                                OnEndDocument(objPrintEventArgs);
                            }
                        }
                    }
                }
                catch (SystemException ex)
                {
                    // Any SystemException is rethrown as an ApplicationException that carries only
                    // the original's text, not the exception object. Other exceptions pass through
                    // unchanged.
                    throw new ApplicationException(ex.ToString());
                }
            }
        }

        void IPrintDocumentController.Print(IPrintDocument objDocument)
        {
            this.Print(objDocument);
        }

        protected override void Dispose(bool bIsDisposing)
        {
            // Handlers are dropped only on the first disposal with bIsDisposing true, so the
            // controller no longer holds references to subscribers. base.Dispose runs on every
            // call.
            if (!base.IsDisposed)
            {
                if (bIsDisposing)
                {
                    BeginDocument = null;
                    EndDocument = null;
                    BeginPage = null;
                    EndPage = null;
                }
            }
            base.Dispose(bIsDisposing);
        }
    }
}
