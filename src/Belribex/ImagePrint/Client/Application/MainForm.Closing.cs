using System;
using System.Threading.Tasks;
using System.Windows.Forms;

using Privivan;
using Privivan.Api.Microsoft.Store;
using Privivan.Diagram;
using Privivan.Drawing;
using Privivan.Globalization;
using Privivan.Ui;
using Privivan.Ui.EntityModel.Forms;
using Privivan.Ui.Forms;
using Privivan.Ui.Forms.Controls;
using Privivan.Undo;

using Belribex.ImagePrint.Client.Data;
using Privivan.Ui.EntityModel;
namespace Belribex.ImagePrint.Client.Application
{
    /// <summary>
    ///     Provides the main form of the application showing the canvas control (that displays the diagram of the
    ///     loaded document) along with a navigation preview.
    /// </summary>
    public partial class MainForm :
        RendazoForm,
        IUndoProgressConsumer {

        /// <summary>
        ///     Handles the CloseQuery event of the Application main form.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Settings are saved on every close attempt, including ones that are later cancelled.
            if (base.HasUiService)
            {
                this.UiService.AppSettings.Save(); // bring settings up to date
            }

            // Prompts and validation apply only to a user-initiated close. Shutdown, task-manager
            // and Application.Exit closes skip straight to the base handler.
            if (e.CloseReason == CloseReason.UserClosing) 
            {
                ContainerControlUtility.PerformValidation(this);     // must perform validation first, because it might fail

                // Any pending in-place edit is committed before HasChanges is read, so an
                // unfinished edit counts as a change.
                this.objCanvasControl.EndInPlaceEdit();
                if (base.HasChanges)
                {
                    this.Activate();
                    DialogResult eResult = MessageBox.Show(this, this.resSaveChanges.ToString(), this.resSaveChangesCaption.ToString(), 
                        MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    if (eResult == DialogResult.Yes)
                    {
                        // Choosing Yes does not close the form here: the save runs asynchronously,
                        // and its completion callback queues Close through BeginInvoke. That later
                        // Close raises this handler again; HasChanges is expected to be false by
                        // then, so the prompt does not repeat.
                        this.SaveAsyncInternal(EBritetecFileSaveOptions.None,
                            delegate() // OnAfterDocumentSaved:
                            {
                                ControlUtility.BeginInvoke(this, (MethodInvoker)delegate() { this.Close(); }, EInvokeOptions.Logged);
                            });
                        e.Cancel = true; // close will be done after the document has been saved
                    }
                    else if (eResult == DialogResult.Cancel) 
                    {
                        e.Cancel = true;
                    }
                }
                // The store and support prompts run only when the user is actually leaving,
                // meaning the close was not cancelled by Cancel or by a pending save.
                if (!e.Cancel)
                {
                    bool bRatingPromptLaunched = false;
                    IMicrosoftStoreService objMicrosoftStoreService;
                    if (ServiceProviderUtility.TryGetService(this.UiService.UIManager, out objMicrosoftStoreService) && objMicrosoftStoreService.ShouldPromptUserToRateAndReviewApp) 
                    {
                        // ask user to rate the app in Microsoft Store
                        Task objPromptTask = objMicrosoftStoreService.PromptUserToRateAndReviewAppAsync();
                        if (objPromptTask != null)
                        {
                            // When the rating prompt finishes, the application exits instead of
                            // the form closing. The continuation runs on the UI thread (this
                            // thread's synchronization context), as Windows Forms needs.
                            Task objQuitApplicationTask = objPromptTask.ContinueWith(delegate (Task _)
                            {
                                try { System.Windows.Forms.Application.Exit(); }
                                catch { }
                            }, TaskScheduler.FromCurrentSynchronizationContext());
                            // don't close the main form yet until we finished the prompt
                            if (objQuitApplicationTask != null && ! objQuitApplicationTask.IsCompleted) 
                            {
                                e.Cancel = true;
                            }
                        }
                        // This is set even when no prompt task is returned, so the rating prompt
                        // and the coffee dialog are never both shown in one close.
                        bRatingPromptLaunched = true;
                    }
                    if (! bRatingPromptLaunched && BuyMeACoffeeUtility.ShouldShowDialog) 
                    {
                        BuyMeACoffeeUtility.ShowBuyMeACoffeeDialog(this); 
                    }
                }
            }
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            // Dispose may be called more than once. The listener removal below runs only on the
            // first call.
            if (! IsDisposed)
            {
                if( bIsDisposing )
                {
                    if (this.components != null)
                    {
                        this.components.Dispose();
                        this.components = null;
                    }

                    // Handlers are detached from the shared services so that those longer-lived
                    // objects no longer reference this form after disposal.
                    this.RemoveDiagramListenersInternal();
                    if (base.HasUiService)
                    {
                        if (this.UiService.HasClipboardService)    this.UiService.ClipboardService.DataChanged -= new EventHandler(this.ClipboardService_DataChanged);
                        if (this.UiService.HasUIManager)
                        {
                            UIManager objUIManager = this.UiService.UIManager;
                            if (objUIManager.HasUndoController)     objUIManager.UndoController.StateChanged -= new EventHandler(this.UndoController_StateChanged);
                            if (objUIManager.HasCultureManager)     objUIManager.CultureManager.CurrentCultureChanged -= new CultureChangedEventHandler(this.CultureManager_CurrentCultureChanged);
                        }
                    }
                    // The navigation control and canvas are unlinked from each other and from the
                    // document before base disposal tears down the child controls.
                    if (this.objNavigationControl != null)      this.objNavigationControl.CanvasControl = null;
                    if (this.objCanvasControl != null)          this.objCanvasControl.Document = null;

                    m_objImageToolboxItem = null;
                    m_objTilesToolboxItem = null;
                    m_objImageTransparentColorToolboxItem = null;
                }
            }

            base.Dispose(bIsDisposing);
        }
    }
}
