/*
 * RendazoControl is a base Windows Forms control that loads its data through an asynchronous load
 * manager and shows progress on the UI thread. The load manager is created on first use by the UI
 * service, and it also supplies the lock object and the loading state. The explicit
 * ILoadableControl members pass each load stage to protected virtual hooks that subclasses
 * override, and LoadDataAsync hands the control to the load manager to run them. The progress
 * manager is built in InitializeComponent and gets its colors once the UI service is initialized.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using Privivan;
using Privivan.Ui.Forms;
using Privivan.Ui;

namespace Privivan.Ui.EntityModel.Forms
{
	/// <summary>
	/// Represents a system control.
	/// </summary>
	public class RendazoControl :
		UiServiceControl,
		ILoadableControl,
		ILoadableControlStatusProvider,
		IInvokeManagerProvider,
		IAsyncLoadManagerProvider
	{
		#region Constructors
			
		/// <summary>
		/// Creates an instance of the RendazoControl object.
		/// </summary>
		public RendazoControl()
		{
			// This creates m_objProgressManager, which the progress methods check for null before
			// use.
			InitializeComponent();
		}

		#endregion

		#region OnUiServiceInitialized(e)

		protected override void OnUiServiceInitialized(EventArgs e)
		{
			base.OnUiServiceInitialized(e);

			// The base call runs first, then the progress manager built in InitializeComponent
			// takes the service's color table.
			m_objProgressManager.ApplyColorTable(
				this.UiService.ColorTable);
		}

		#endregion
		#region InvokeManager
			
		private InvokeManager m_objInvokeManager;

		/// <summary>
		/// Gets the InvokeManager object.
		/// </summary>
		public InvokeManager InvokeManager
		{
			get
			{
				// The manager is created on first access and tied to this control through
				// ParentComponent. Later calls return the same instance until Dispose clears it.
				if(m_objInvokeManager == null)
				{
					InvokeManager objInvokeManager = new InvokeManager();
					objInvokeManager.ParentComponent = this;
					m_objInvokeManager = objInvokeManager;
				}

				return m_objInvokeManager;
			}
		}

		IInvokeManager IInvokeManagerProvider.InvokeManager
		{
			get
			{
				return InvokeManager;
			}
		}

		#endregion

		#region WndProc(ref m)

		/// <summary>
		/// Retrieves windows messages.
		/// </summary>
		protected override void WndProc(ref Message m)
		{			
			// The invoke manager sees each message first, and the base control handles it only
			// when the invoke manager reports it unhandled.
			if(!InvokeManager.WndProc(m_objInvokeManager, ref m))
			{
				base.WndProc (ref m);
			}
		}

		#endregion
		#region LoadManager
			
		private IAsyncLoadManager m_objLoadManager;

		/// <summary>
		/// Gets the asynchronous load manager.
		/// </summary>
		public IAsyncLoadManager LoadManager
		{
			get
			{
				if(m_objLoadManager == null)
				{
					// The manager is created on first access by the UI service, so reading
					// LoadManager, Lock or IsLoading needs UiService to be available.
					m_objLoadManager = UiService.CreateAsyncLoadManager(this);
				}

				return m_objLoadManager;
			}
		}
			
		#endregion
		#region Lock

		/// <summary>
		/// Gets a lock object.
		/// </summary>
		protected object Lock
		{
			get
			{
				// Subclasses that lock on this share the object owned by the load manager.
				return LoadManager.Lock;
			}
		}

		#endregion

		#region IsLoading

		/// <summary>
		/// Gets whether data is being loaded.
		/// </summary>
		public virtual bool IsLoading
		{
			get
			{
				if(LoadManager.IsLoading)
				{
					return true;
				}

				return false;
			}
		}

		#endregion

		#region ToolStripManager

		ToolStripParentManager ILoadableControl.ToolStripManager
		{
			get { return this.ToolStripManager; }
		}

		#endregion

		#region Progress

		/// <summary>
		/// Gets whether the control should show progress.
		/// </summary>
		protected virtual bool SupportsProgress
		{
			get
			{
				return true;
			}
		}
		
		private ProgressManager m_objProgressManager;

		/// <summary>
		/// Starts progress.
		/// </summary>
		public void StartProgress()
		{
			// Start and Stop do nothing when a subclass returns false from SupportsProgress or
			// when the progress manager is null.
			if(SupportsProgress
				&& m_objProgressManager != null)
			{
				m_objProgressManager.Start();
			}
		}

		/// <summary>
		/// Ends progress.
		/// </summary>
		public void StopProgress()
		{
			if(SupportsProgress
				&& m_objProgressManager != null)
			{
				m_objProgressManager.Stop();
			}
		}

		public void UpdateProgress(
			Privivan.Runtime.AsyncInvokeProgressEventArgs e)
		{
			// Reports are ignored once the control is no longer valid for loading or the invoke
			// manager reports cancellation.
			if(AsyncLoadContext.IsValidControl(this)
				&& m_objInvokeManager.IsCancelled == false)
			{
				// The update runs on the UI thread. It applies only when there is no load context
				// or the context is still the current version, so reports from a superseded load
				// are dropped. For example, Value 3 and Maximum 10 raise ProgressChanged with 3 of
				// 10 and then move the progress display to the same values.
				m_objInvokeManager.InvokeIfRequired(new MethodInvoker(delegate()
				{
					IAsyncLoadContext state = (IAsyncLoadContext)e.State;

					if(state == null
						|| state.IsValidVersion == true)
					{
						this.OnProgressChanged(
							new RendazoControlProgressChangedEventArgs(
							e.Value, e.Maximum));

						if(m_objProgressManager != null)
						{
							m_objProgressManager.UpdateProgress(
								e.Value, e.Maximum);
						}
					}
				}));				
			}
		}

		/// <summary>
		/// Raises ProgressChanged event.
		/// </summary>
		protected virtual void OnProgressChanged(
			RendazoControlProgressChangedEventArgs e)
		{
			if(ProgressChanged != null)
			{
				ProgressChanged(this, e);
			}
		}

		[field: NonSerialized]
		public event RendazoControlProgressChangedEventHandler ProgressChanged;

		#endregion
		#region ILoadableControl

		/// <summary>
		/// Each explicit member forwards to a protected virtual hook that is empty by default.
		/// </summary>
		void ILoadableControl.OnBeforeLoadData(
			EventArgs e)
		{
			OnBeforeLoadData(e);
		}

		protected virtual void OnBeforeLoadData(
			EventArgs e)
		{
		}

		void ILoadableControl.OnLoadData(
			AsyncLoadContextEventArgs e)
		{
			OnLoadData(e);
		}

		protected virtual void OnLoadData(
			AsyncLoadContextEventArgs e)
		{
		}

		void ILoadableControl.OnBindData(
			EventArgs e)
		{
			OnBindData(e);			
		}

		protected virtual void OnBindData(
			EventArgs e)
		{
		}

		void ILoadableControl.OnLoadDataCompleted(
			EventArgs e)
		{
			OnLoadDataCompleted(e);
		}

		protected virtual void OnLoadDataCompleted(
			EventArgs e)
		{
		}
		
		public void LoadDataAsync()
		{
			// The load manager receives this control as the ILoadableControl whose stage hooks it
			// calls.
			this.LoadManager.LoadDataAsync(this);
		}

		void ILoadableControl.UnloadData()
		{
			this.UnloadData();
		}

		protected virtual void UnloadData()
		{
		}

		#endregion

		#region Dispose()

		protected override void Dispose(bool bIsDisposing)
		{
			// After the first Dispose the release steps are skipped, but base.Dispose still runs
			// every time.
			if(this.IsDisposed == false)
			{
				if(bIsDisposing == true)
				{
					if(components != null)
					{
						components.Dispose();
						components = null;
					}

					if(m_objLoadManager != null)
					{
						m_objLoadManager.Dispose();
						m_objLoadManager = null;
					}

					if(m_objInvokeManager != null)
					{
						m_objInvokeManager.Dispose();
						m_objInvokeManager = null;
					}							
	
					// Clearing the event drops the references to its subscribers.
					ProgressChanged = null;
				}
			}
			
			base.Dispose(bIsDisposing);
		}
		#endregion

		#region InitializeComponent()

		private IContainer components;
		private ResourceStringContainer resourceStrings;

		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RendazoControl));
            this.m_objProgressManager = new ProgressManager(this.components);
            this.resourceStrings = new Privivan.Ui.Forms.ResourceStringContainer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.m_objProgressManager)).BeginInit();
            this.SuspendLayout();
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
            // RendazoControl
            // 
            this.Name = "RendazoControl";
            ((System.ComponentModel.ISupportInitialize)(this.m_objProgressManager)).EndInit();
            this.ResumeLayout(false);

		}

		#endregion
	}
}
