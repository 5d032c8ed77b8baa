/******************************************************************************/
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Globalization;
using Privivan;
using Privivan.Text;
using Privivan.Collections;
using Privivan.Drawing;
using Privivan.Drawing.Printing;
/******************************************************************************/
namespace Privivan.Ui.Forms
{
    /******************************************************************************/
    public class PrintDocumentControllerProgressDialog : DisposableObject
    {
        /******************************************************************************/
        private PrintDocumentController m_objPrintController;
        private IPrintDocument m_objPrintDocument;
        private string m_strStatusTemplateText;
        /// <summary>
        /// Null until Print's callback runs. The event handlers dereference this field and the
        /// cancellation source, so the controller must raise events only from within Print.
        /// </summary>
        private IProgressState m_objProgressState;
        private CancellationTokenSource m_objCancellationTokenSource;
        /// <summary>
        /// Page count clamped to 1 through 500. It serves as the progress maximum and as the total
        /// shown in the status text.
        /// </summary>
        private int m_intTotalPages;
        /******************************************************************************/
        public PrintDocumentControllerProgressDialog(PrintDocumentController objPrintController, IPrintDocument objPrintDocument,
            string strStatusTemplateText)
        {
            m_objPrintController = objPrintController;
            m_objPrintDocument = objPrintDocument;
            m_strStatusTemplateText = strStatusTemplateText;


            // The handlers are attached for the lifetime of this object; Dispose detaches them.
            m_objPrintController.BeginDocument += PrintController_BeginDocument;
            m_objPrintController.EndDocument += PrintController_EndDocument;
            m_objPrintController.BeginPage += PrintController_BeginPage;
            m_objPrintController.EndPage += PrintController_EndPage;
        }
        private void PrintController_BeginDocument(object sender, PrintDocumentControllerPrintEventArgs e)
        {
            // The cancellation flag is OR-ed in, so a cancel already set by another handler is
            // never cleared.
            e.Cancel |= m_objCancellationTokenSource.IsCancellationRequested;
            if (!e.Cancel)
            {
                m_intTotalPages = PrintDocumentUtility.GetPageRangeCount(m_objPrintDocument, e.PrinterDeviceContext);
                // Example: a range count of 0 becomes 1, and 800 becomes 500.
                CompareUtility.Clamp(ref m_intTotalPages, 1, 500);
            }
        }
        private void PrintController_EndDocument(object sender, PrintDocumentControllerPrintEventArgs e)
        {
            e.Cancel |= m_objCancellationTokenSource.IsCancellationRequested;
            if (!e.Cancel)
            {
                m_objProgressState.Description = "Finalizing...";
                m_objProgressState.Update();
            }
        }
        private void PrintController_BeginPage(object sender, PrintDocumentControllerPagePrintEventArgs e)
        {
            e.Cancel |= m_objCancellationTokenSource.IsCancellationRequested;
            if (!e.Cancel)
            {
                // The status text is rebuilt from the template for each page using the current
                // culture.
                var objCulture = CultureInfo.CurrentCulture;

                FormatKeywordResolver objFormatKeywordResolver = new FormatKeywordResolver();
                objFormatKeywordResolver.Add<string>(file_name => m_objPrintDocument.Name);
                // The page number is 1-based: a ProgressValue of 0 with 12 total pages gives "1 /
                // 12".
                objFormatKeywordResolver.Add<string>(page_index => string.Format("{0} / {1}", (e.ProgressValue + 1).ToString(objCulture), m_intTotalPages.ToString(objCulture)));

                m_objProgressState.Description = objFormatKeywordResolver.FormatWith(m_strStatusTemplateText, StringFormatterErrorFormatter.Default, false, objCulture);
                m_objProgressState.Update();
            }
        }
        private void PrintController_EndPage(object sender, PrintDocumentControllerPagePrintEventArgs e)
        {
            e.Cancel |= m_objCancellationTokenSource.IsCancellationRequested;
            if (!e.Cancel)
            {
                // The range and value are set at the end of each page, so the bar advances only
                // after a page finishes.
                m_objProgressState.Minimum = 0;
                m_objProgressState.Maximum = m_intTotalPages;
                m_objProgressState.Value = e.ProgressValue;
                m_objProgressState.Update();
            }
        }
        public bool Print(IWin32Window objOwner, EProgressDialogOptions intOptions, IList<ProgressDialog> objOpenProgressDialogs = null)
        {
            // The callback stores the dialog's progress state and cancellation source before
            // printing starts, so the event handlers can see them. The result comes from
            // ProgressDialog.Execute.
            return ProgressDialog.Execute(
                objOwner,
                (objProgressState, objCancellationTokenSource) =>
                {
                    m_objProgressState = objProgressState;
                    m_objCancellationTokenSource = objCancellationTokenSource;
                    m_objPrintController.Print(m_objPrintDocument);
                },
                intOptions,
                objOpenProgressDialogs);
        }
        protected override void Dispose(bool bIsDisposing)
        {
            // The IsDisposed guard makes a second Dispose skip the cleanup. Detaching the handlers
            // stops the controller from calling into this object afterwards.
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    if (m_objPrintController != null)
                    {
                        m_objPrintController.BeginDocument -= PrintController_BeginDocument;
                        m_objPrintController.EndDocument -= PrintController_EndDocument;
                        m_objPrintController.BeginPage -= PrintController_BeginPage;
                        m_objPrintController.EndPage -= PrintController_EndPage;
                        m_objPrintController = null;
                    }
                    m_objPrintDocument = null;
                    m_strStatusTemplateText = null;
                    m_objCancellationTokenSource = null;
                    m_objProgressState = null;
                }
            }
            base.Dispose(bIsDisposing);
        }
        /******************************************************************************/
    }
    /******************************************************************************/
}
/******************************************************************************/
