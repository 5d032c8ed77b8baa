/*
 * Hosts data-loading screens as an MDI form and links them to an async load manager, a progress
 * indicator and a dialog interface. The explicit ILoadableControl members forward to protected
 * virtual hooks that subclasses override. LoadDataAsync hands the form to the load manager, and
 * IsLoading and Lock read from that manager. Window messages go to the invoke manager first, and
 * only unhandled ones reach the base form. Closing is refused while a load is running. Dispose
 * releases the designer container and both managers.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using Privivan.Ui.Forms;

namespace Privivan.Ui.EntityModel.Forms
{
	/// <summary>
	/// A standard form for Rendazo UI.
	/// </summary>
	public class RendazoForm : UiServiceMdiForm, IDialog, ILoadableControl, IInvokeManagerProvider
	{
        /// <summary>
        /// Null until LoadManager is first read, and set back to null on disposal.
        /// </summary>
        IAsyncLoadManager m_objLoadManager;
        InvokeManager m_objInvokeManager;
        private IContainer components;
        private ProgressManager m_objProgressManager;
        private ResourceString resFormCloseLoading;
        private ResourceString resFormCloseLoadingCaption;
        private ResourceStringContainer resourceStrings;

        /// <summary>
        /// Creates new instance.
        /// </summary>
        public RendazoForm()
        {
            InitializeComponent();
        }

        public InvokeManager InvokeManager
        {
            get
            {
                // Created on first access and owned by this form, which disposes it.
                if (m_objInvokeManager == null)
                {
                    m_objInvokeManager = new InvokeManager();
                    m_objInvokeManager.ParentComponent = this;
                }
                return m_objInvokeManager;
            }
        }
        IInvokeManager IInvokeManagerProvider.InvokeManager
        {
            get { return InvokeManager; }
        }

        protected override void WndProc(ref Message m)
        {
            // A true result means the message was handled, so base processing is skipped for it.
            if (!InvokeManager.WndProc(m_objInvokeManager, ref m))
            {
                base.WndProc(ref m);
            }
        }

        protected override void OnUiServiceInitialized(EventArgs e)
        {
            base.OnUiServiceInitialized(e);
        }

        protected override ToolStripParentManager CreateToolStripManagerInstance()
        {
            return new ToolStripParentManager(this, false);
        }

        /// <summary>
        /// Raises the 'Load' event.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // With no colour table, the progress manager keeps the colours set in
            // InitializeComponent.
            UiProfessionalColorTable colorTable = ColorTable;
            if (colorTable != null)
            {
                m_objProgressManager.ApplyColorTable(colorTable);
            }
        }

        /// <summary>
        /// Gets the async load manager.
        /// </summary>
        [Browsable(false)]
        public IAsyncLoadManager LoadManager
        {
            get
            {
                if (m_objLoadManager == null)
                {
                    // Any read of IsLoading or Lock creates the manager here, and so does the
                    // close check in OnFormClosing.
                    m_objLoadManager = UiService.CreateAsyncLoadManager(this);
                }
                return m_objLoadManager;
            }
        }

        /// <summary>
        /// Gets whether data is loading asynchrounously or not.
        /// </summary>
        /// <value>
        /// true if data is loading; false otherwise.
        /// </value>
        [Browsable(false)]
        public virtual bool IsLoading
        {
            get
            {
                if (LoadManager.IsLoading)
                {
                    return true;
                }
                return false;
            }
        }

        [Browsable(false)]
        protected object Lock
        {
            // Reading this forces the load manager to be created.
            get { return LoadManager.Lock; }
        }

        #region ILoadableControl Members

        ToolStripParentManager ILoadableControl.ToolStripManager
        {
            get { return ToolStripManager; }
        }

        void ILoadableControl.OnBeforeLoadData(System.EventArgs e)
        {
            OnBeforeLoadData(e);
        }

        protected virtual void OnBeforeLoadData(System.EventArgs e)
        {
        }

        void ILoadableControl.OnLoadData(AsyncLoadContextEventArgs e)
        {
            OnLoadData(e);
        }
        protected virtual void OnLoadData(AsyncLoadContextEventArgs e)
        {
        }

        void ILoadableControl.OnBindData(System.EventArgs e)
        {
            // An exception thrown by a subclass's OnBindData is caught and shown to the user, so
            // it does not reach the caller.
            try
            {
                OnBindData(e);
            }
            catch (Exception ex)
            {

                // The text starts with "OnBindData:", then the exception text, then a "Source:"
                // line with the application title and version, and the caption adds the product
                // version.
                ErrorMessageDialog.Show(this, string.Format("{0}:\r\n {1}\r\n\r\nSource: {2} {3}", "OnBindData",ex,ApplicationUtility.Title,ApplicationUtility.Version ),"Unhandled Error - " +ApplicationUtility.Title +" " + ApplicationUtility.ProductVersion);
            }
        }

        protected virtual void OnBindData(System.EventArgs e)
        {
        }

        void ILoadableControl.OnLoadDataCompleted(System.EventArgs e)
        {
            OnLoadDataCompleted(e);
        }

        protected virtual void OnLoadDataCompleted(System.EventArgs e)
        {
        }

        public void LoadDataAsync()
        {
            LoadManager.LoadDataAsync(this);
        }

        void ILoadableControl.UnloadData()
        {
            UnloadData();
        }

        protected virtual void UnloadData()
        {
        }


        /// <summary>
        /// Internal entry point for save code in the same assembly, which lets subclasses react
        /// through the virtual hook.
        /// </summary>
        internal void FireOnBeforeSave()
        {
            OnBeforeSave();
        }

        protected virtual void OnBeforeSave()
        {
        }

        internal void FireOnAfterSave()
        {
            OnAfterSave();
        }
        protected virtual void OnAfterSave()
        {
        }

        public void StartProgress()
        {
            // The progress calls and ProgressText do nothing once the progress manager is null.
            if (m_objProgressManager != null)
                m_objProgressManager.Start();
        }
        public void StopProgress()
        {
            if (m_objProgressManager != null)
                m_objProgressManager.Stop();
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ProgressText
        {
            get
            {
                if (m_objProgressManager != null)
                {
                    return m_objProgressManager.Text;
                }
                return null;
            }
            set
            {
                if (m_objProgressManager != null)
                {
                    m_objProgressManager.Text = value;
                }
            }
        }

        public void UpdateProgress(Runtime.AsyncInvokeProgressEventArgs e)
        {
            // The cast throws if State is set to something other than an IAsyncLoadContext.
            IAsyncLoadContext state = (IAsyncLoadContext)e.State;
            // A null state is accepted, but progress from a context whose IsValidVersion is false
            // is dropped and not shown.
            if (state == null || state.IsValidVersion)
            {
                if (m_objProgressManager != null)
                {
                    m_objProgressManager.UpdateProgress(e.Value, e.Maximum);
                }
            }
        }

        #endregion

        /// <summary>
        /// Raises the FormClosing event.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // No warning when the close is already cancelled. Otherwise a running load cancels the
            // close before the FormClosing event is raised.
            if (IsLoading && !e.Cancel)
            {
                e.Cancel = true;
                // ResourceString values are cast to string to get the localized message and
                // caption.
                MessageBox.Show(this, (string)resFormCloseLoading, (string)resFormCloseLoadingCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            base.OnFormClosing(e);
        }

        protected override void Dispose(bool bIsDisposing)
        {
            // A second Dispose call skips the release step but still reaches base.Dispose.
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    if (components != null)
                    {
                        components.Dispose();
                        // The fields are nulled so that later lazy getters build new instances and
                        // do not return disposed ones.
                        components = null;
                    }
                    
                    if (m_objLoadManager != null)
                    {
                        m_objLoadManager.Dispose();
                        m_objLoadManager = null;
                    }
                    if (m_objInvokeManager != null)
                    {
                        m_objInvokeManager.Dispose();
                        m_objInvokeManager = null;
                    }
                }
            }
            base.Dispose(bIsDisposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RendazoForm));
			this.resFormCloseLoading = new Privivan.Ui.Forms.ResourceString();
			this.resFormCloseLoadingCaption = new Privivan.Ui.Forms.ResourceString();
			this.m_objProgressManager = new Privivan.Ui.EntityModel.Forms.ProgressManager(this.components);
			this.resourceStrings = new Privivan.Ui.Forms.ResourceStringContainer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.m_objProgressManager)).BeginInit();
			this.SuspendLayout();
			// 
			// resFormCloseLoading
			// 
			resources.ApplyResources(this.resFormCloseLoading, "resFormCloseLoading");
			// 
			// resFormCloseLoadingCaption
			// 
			resources.ApplyResources(this.resFormCloseLoadingCaption, "resFormCloseLoadingCaption");
			// 
			// m_objProgressManager
			// 
			this.m_objProgressManager.CircleBorderColor = System.Drawing.Color.White;
			this.m_objProgressManager.CurrentCircleColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.m_objProgressManager.ForeColor = System.Drawing.Color.Black;
			this.m_objProgressManager.NormalCircleColor = System.Drawing.Color.DarkGray;
			this.m_objProgressManager.ParentComponent = this;
			resources.ApplyResources(this.m_objProgressManager, "m_objProgressManager");
			// 
			// resourceStrings
			// 
			this.resourceStrings.Items.Add(this.resFormCloseLoading);
			this.resourceStrings.Items.Add(this.resFormCloseLoadingCaption);
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.Name = "RendazoForm";
			((System.ComponentModel.ISupportInitialize)(this.m_objProgressManager)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion


        #region IDialog Members

        /// <summary>
        /// The IDialog members map straight onto the matching Form properties, method and events,
        /// so callers can use the form through the interface.
        /// </summary>
        IButtonControl IDialog.AcceptButton
        {
            get
            {
                return AcceptButton;
            }
            set
            {
                AcceptButton = value;
            }
        }

        IButtonControl IDialog.CancelButton
        {
            get
            {
                return CancelButton;
            }
            set
            {
                CancelButton = value;
            }
        }

        DialogResult IDialog.DialogResult
        {
            get
            {
                return DialogResult;
            }
            set
            {
                DialogResult = value;
            }
        }

        void IDialog.Close()
        {
            Close();
        }

        /// <summary>
        /// Handlers added through IDialog are attached to the form's own FormClosing event, so they
        /// run after the load check in OnFormClosing.
        /// </summary>
        event FormClosingEventHandler IDialog.FormClosing
        {
            add
            {
                this.FormClosing += value;
            }
            remove
            {
                this.FormClosing -= value;
            }
        }

        event FormClosedEventHandler IDialog.FormClosed
        {
            add
            {
                this.FormClosed += value;
            }
            remove
            {
                this.FormClosed -= value;
            }
        }

        #endregion
    }
}
