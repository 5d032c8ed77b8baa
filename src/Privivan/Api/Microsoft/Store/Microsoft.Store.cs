/*
 * Defines an exception type for store errors and a modal wait dialog that stays open until a given
 * task ends. The dialog adds a continuation to the task and also checks the task once right away.
 * It shows itself only if the task is still running. When the task ends, the continuation sets
 * DialogResult on the UI thread, which closes the modal form.
 */
using Privivan.Api.Microsoft.Store.Forms;
using Privivan.Ui.Forms;
using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.Versioning;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Privivan.Api.Microsoft.Store {
    public class MicrosoftStoreException : Exception {
        public MicrosoftStoreException(string strMessage) : base(strMessage) { }
        public MicrosoftStoreException(string strMessage, Exception objInnerException) : base(strMessage, objInnerException) { }
    }
}

namespace Privivan.Api.Microsoft.Store.Forms {
    public class MicrosoftStoreAsyncTaskWaitDialog : Form {
        private System.ComponentModel.IContainer components = null;
        private Label lblMessage;

        public MicrosoftStoreAsyncTaskWaitDialog() {
            this.InitializeComponent();
        }

        /// <summary>
        /// If the task has already ended, the direct OnTaskFinished call sets DialogResult, and
        /// that value is returned without showing the form.
        /// </summary>
        public DialogResult ShowDialog(IWin32Window objOwner, Task objTask, string strMessage) {
            objTask.ContinueWith(this.OnTaskFinished);
            this.OnTaskFinished(objTask);
            if(this.DialogResult == DialogResult.None) {
                // Text starts as the designer pattern "{0} - Microsoft Store - Please Wait", so
                // the title and version fill the placeholder.
                this.Text = string.Format(this.Text, ApplicationUtility.Title + " " + ApplicationUtility.ProductVersion);
                if(objOwner == null) {
                    this.StartPosition = FormStartPosition.CenterScreen;
                }
                this.SetApplicationIcon();
                this.lblMessage.Text = strMessage;
                return this.ShowDialog(objOwner);
            } else {
                return this.DialogResult;
            }
        }

        /// <summary>
        /// Marshals to the UI thread and waits there. Only the first result after None is kept. A
        /// faulted task and a canceled task both give Cancel, so callers must inspect the task
        /// itself for the exception.
        /// </summary>
        private void OnTaskFinished(Task objTask) {
            this.InvokeIfRequired(delegate () {
                if(this.DialogResult == DialogResult.None) {
                    if(objTask.Status == TaskStatus.RanToCompletion) {
                        this.DialogResult = DialogResult.OK;
                    } else if(objTask.IsCanceled) {
                        this.DialogResult = DialogResult.Cancel;
                    } else if(objTask.IsFaulted) {
                        this.DialogResult = DialogResult.Cancel;
                    }
                }
            }, EInvokeOptions.Wait);
        }

        protected override void Dispose(bool bIsDisposing) {
            if(this.IsDisposed == false) {
                if(bIsDisposing == true && components != null) {
                    components.Dispose();
                    components = null;
                }
            }
            base.Dispose(bIsDisposing);
        }

        private void InitializeComponent() {
            this.lblMessage = new Label();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMessage.Location = new System.Drawing.Point(0, 0);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(313, 198);
            this.lblMessage.TabIndex = 0;
            this.lblMessage.Text = "#Message#";
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // MicrosoftStoreAsyncTaskWaitDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(313, 198);
            this.ControlBox = false;
            this.Controls.Add(this.lblMessage);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MicrosoftStoreAsyncTaskWaitDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "{0} - Microsoft Store - Please Wait";
            this.ResumeLayout(false);
        }
    }
}
