/*
 * Shows a progress dialog, with cancel support, while a RenderDocumentController renders one
 * document. The constructor subscribes to the controller's document and page events. Render then
 * runs the controller inside ProgressDialog.Execute and stores the progress state and cancellation
 * source it receives in fields that the event handlers read. Each handler folds a cancellation
 * request into the event's Cancel flag and, if not cancelled, updates the dialog text or bar. The
 * controller must raise these events only during Render, because both fields are still null before
 * it runs; Dispose detaches the handlers.
 */
using Privivan.Collections;
using Privivan.Drawing;
using Privivan.Drawing.Printing;
using Privivan.Text;
using System;
using System.Drawing.Printing;
using System.Globalization;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    public class RenderDocumentControllerProgressDialog : DisposableObject
    {
        private RenderDocumentController m_objRenderController;
        private IRenderDocument m_objRenderDocument;
        private string m_strStatusTemplateText;
        private IProgressState m_objProgressState;
        private System.Threading.CancellationTokenSource m_objCancellationTokenSource;
        /// <summary>
        /// Page count used as the denominator of the status text and as the bar's maximum; it is
        /// recomputed at the start of each document.
        /// </summary>
        private int m_intTotalPages;

        public RenderDocumentControllerProgressDialog
        (
            RenderDocumentController objRenderController,
            IRenderDocument objRenderDocument,
            string strStatusTemplateText
        )
        {
            m_objRenderController = objRenderController;
            m_objRenderDocument = objRenderDocument;
            m_strStatusTemplateText = strStatusTemplateText;
            m_objRenderController.BeginDocument += RenderController_BeginDocument;
            m_objRenderController.EndDocument += RenderController_EndDocument;
            m_objRenderController.BeginPage += RenderController_BeginPage;
            m_objRenderController.EndPage += RenderController_EndPage;
        }

        private void RenderController_BeginDocument(object sender, RenderDocumentControllerEventArgs e)
        {
            // Using |= keeps a cancel already set by another subscriber, and it turns a user
            // cancel in the dialog into a cancel of the rendering.
            e.Cancel |= m_objCancellationTokenSource.IsCancellationRequested;
            if (e.Cancel == false)
            {
                IDpiProvider objDpi = new ScreenDpiProvider();
                m_intTotalPages = RenderDocumentUtility.GetPageRangeCount(m_objRenderDocument, objDpi);
                // The count is held between 1 and 500, so an empty range still gives a nonzero bar
                // maximum, and an 800-page range is shown as 500.
                CompareUtility.Clamp(ref m_intTotalPages, 1, 500);
            }
        }

        private void RenderController_EndDocument(object sender, RenderDocumentControllerEventArgs e)
        {
            e.Cancel |= m_objCancellationTokenSource.IsCancellationRequested;
            if (e.Cancel == false)
            {
                m_objProgressState.Description = "Finalizing...";
                m_objProgressState.Update();
            }
        }

        private void RenderController_BeginPage(object sender, RenderDocumentControllerPageEventArgs e)
        {
            e.Cancel |= m_objCancellationTokenSource.IsCancellationRequested;
            if (e.Cancel == false)
            {
                CultureInfo objCulture = CultureInfo.CurrentCulture;
                var objFormatKeywordResolver = new FormatKeywordResolver();
                // The keywords are resolved through delegates when the template is formatted.
                // page_index is one-based and uses the current culture, so ProgressValue 0 with 12
                // total pages reads 1 / 12.
                objFormatKeywordResolver.Add<string>("file_name", () => m_objRenderDocument.Name);
                objFormatKeywordResolver.Add<string>
                (
                    "page_index",
                    () => String.Format
                    (
                        "{0} / {1}",
                        (e.ProgressValue + 1).ToString(objCulture),
                        m_intTotalPages.ToString(objCulture)
                    )
                );
                m_objProgressState.Description =
                    m_strStatusTemplateText.FormatWith
                    (
                        objFormatKeywordResolver,
                        new StringFormatterErrorFormatter()
                    );
                m_objProgressState.Update();
            }
        }

        private void RenderController_EndPage(object sender, RenderDocumentControllerPageEventArgs e)
        {
            e.Cancel |= m_objCancellationTokenSource.IsCancellationRequested;
            if (e.Cancel == false)
            {
                // The range is reset on every page so that it follows m_intTotalPages, and the bar
                // value is taken directly from the event's ProgressValue.
                m_objProgressState.Minimum = 0;
                m_objProgressState.Maximum = m_intTotalPages;
                m_objProgressState.Value = e.ProgressValue;
                m_objProgressState.Update();
            }
        }

        public bool Render
        (
            IWin32Window objOwner,
            EProgressDialogOptions intOptions,
            System.Collections.Generic.IList<ProgressDialog> objOpenProgressDialogs = null,
            ProgressDialogExecuteCallback objCallback = null
        )
        {
            return
                ProgressDialog.Execute
                (
                    objOwner,
                    (objProgressState, objCancellationTokenSource) =>
                    {
                        // These fields must be set before the controller starts, because its event
                        // handlers dereference them.
                        m_objProgressState = objProgressState;
                        m_objCancellationTokenSource = objCancellationTokenSource;

                        m_objRenderController.Render(m_objRenderDocument);
                        // The optional follow-up callback runs only when rendering ended without a
                        // cancellation request; the method returns whatever ProgressDialog.Execute
                        // reports.
                        if (objCallback != null && objCancellationTokenSource.IsCancellationRequested == false)
                        {
                            objCallback(objProgressState, objCancellationTokenSource);
                        }
                    },
                    intOptions,
                    objOpenProgressDialogs
                );
        }

        protected override void Dispose(bool bIsDisposing)
        {
            // The IsDisposed check and the null test make a repeated Dispose skip the unsubscribe.
            // Removing the handlers stops the controller from calling into a disposed dialog or
            // keeping it reachable.
            if (IsDisposed == false)
            {
                if (bIsDisposing)
                {
                    if (m_objRenderController != null)
                    {
                        m_objRenderController.BeginDocument -= RenderController_BeginDocument;
                        m_objRenderController.EndDocument -= RenderController_EndDocument;
                        m_objRenderController.BeginPage -= RenderController_BeginPage;
                        m_objRenderController.EndPage -= RenderController_EndPage;
                        m_objRenderController = null;
                    }
                    m_objRenderDocument = null;
                    m_strStatusTemplateText = null;
                    m_objCancellationTokenSource = null;
                    m_objProgressState = null;
                }
            }
            base.Dispose(bIsDisposing);
        }
    }
}
