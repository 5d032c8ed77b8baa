/*
 * Generates print-preview pages for a canvas preview control by running the assigned print
 * document through a preview controller that wraps a source controller, with a progress dialog
 * driving the print. PopulatePages adds nothing when no document is set. Otherwise pages are
 * copied only when the dialog's Print call returns true. A lazily created list of open progress
 * dialogs is passed to every Print call, and it is released along with the document reference on
 * disposal.
 */
namespace Privivan.Diagram
{
    using System.ComponentModel;
    using System.Windows.Forms;
    using Privivan.Drawing.Printing;
    using Privivan.Ui.Forms;
    using System.Collections.Generic;

    public class CanvasPrintPreviewControl : CanvasPreviewControl
    {
        private IPrintDocument m_objPrintDocument;
        private List<ProgressDialog> m_objOpenProgressDialogs;

        public CanvasPrintPreviewControl()
            : base()
        {}

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IPrintDocument PrintDocument
        {
            get { return m_objPrintDocument; }
            set
            {
                if (value != m_objPrintDocument)
                    m_objPrintDocument = value;
            }
        }

        /// <summary>
        /// Created on first access, so the list exists only once a preview has been generated.
        /// </summary>
        private List<ProgressDialog> OpenProgressDialogs
        {
            get
            {
                if (m_objOpenProgressDialogs == null)
                    m_objOpenProgressDialogs = new List<ProgressDialog>();
                return m_objOpenProgressDialogs;
            }
        }

        /// <summary>
        /// Subclasses may override this to supply another source controller. The preview controller
        /// wraps whatever is returned here.
        /// </summary>
        protected virtual IPrintDocumentController CreateSourcePrintControllerInstance() { return new StandardPrintDocumentController(); }

        protected override void PopulatePages(PreviewDocumentPageInfoCollection objPages)
        {
            IPrintDocument objDocument = PrintDocument;
            if (objDocument != null)
            {
                // The nested using blocks dispose the dialog first, then the preview controller,
                // then the source controller, which is the reverse of creation order.
                using (IPrintDocumentController objSourceController = this.CreateSourcePrintControllerInstance())
                {
                    using (PreviewPrintDocumentController objPreviewController = new PreviewPrintDocumentController(objSourceController))
                    {
                        using (PrintDocumentControllerProgressDialog objDlg = new PrintDocumentControllerProgressDialog(objPreviewController, objDocument, "Generating print preview of page {page_index}"
                            + "\r\n" + @"of the document '{file_name}'..."))
                        {
                            // When Print returns false, the collection is left unchanged and any
                            // generated pages are discarded with the preview controller.
                            if (objDlg.Print(this, EProgressDialogOptions.None, this.OpenProgressDialogs))
                                objPages.AddRange(objPreviewController.Pages);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Because of the IsDisposed check, a repeated dispose only reaches base.Dispose. Only the
        /// references are cleared here; no listed dialog is closed.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!this.IsDisposed)
            {
                if (bIsDisposing)
                {
                    if (m_objOpenProgressDialogs != null)
                        m_objOpenProgressDialogs = null;
                    m_objPrintDocument = null;
                }
            }
            base.Dispose(bIsDisposing);
        }
    }
}
