using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using Privivan.Runtime;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Loads the data of one control through an invoke pool. Every load takes a new version; a load
	/// whose version is no longer current, or whose control is gone, is not bound.
	/// </summary>
	[DesignerCategory("Code")]
	public class AsyncLoadManager : AsyncInvokeManager, IAsyncLoadManager
	{
		private Control m_objControl;
		private int m_intVersion;

		public AsyncLoadManager(IAsyncInvokeProvider objProvider, Control objControl)
			: base(objProvider)
		{
			m_objControl = objControl;
		}

		/// <summary>
		/// The current version; contexts of another version are outdated.
		/// </summary>
		public int Version
		{
			get { return Thread.VolatileRead(ref m_intVersion); }
		}

		public void NextVersion()
		{
			Interlocked.Increment(ref m_intVersion);
		}

		public IAsyncLoadContext CreateContext()
		{
			return new AsyncLoadContext(this, Version);
		}

		/// <summary>
		/// A new load outdates the loads still running. The control's tool strips stay disabled
		/// from the start of the load until its data is bound; a load that is outdated, aborted or
		/// whose control is gone binds nothing and leaves them to the newer load.
		/// </summary>
		public void LoadDataAsync(ILoadableControl objControl)
		{
			if (objControl == null)
			{
				throw new ArgumentNullException("objControl");
			}

			NextVersion();
			IAsyncLoadContext objContext = CreateContext();
			Control objTarget = (objControl as Control) ?? m_objControl;

			ToolStripParentManager objToolStripManager = objControl.ToolStripManager;
			if (objToolStripManager != null)
			{
				objToolStripManager.Enabled = false;
			}

			objControl.OnBeforeLoadData(EventArgs.Empty);

			BeginTask(delegate(IAsyncInvokeProvider objInvokes)
			{
				objControl.OnLoadData(new AsyncLoadContextEventArgs(objInvokes));
			},
			delegate()
			{
				AsyncTaskContext objTaskContext = AsyncTaskContext.Current;
				// Read on the loader side; the posted delegate runs later on the control's thread.
				bool bIsAborted = objTaskContext.IsAborted;
				objTaskContext.PostAlways(delegate()
				{
					if (bIsAborted || objContext.IsValidVersion == false || AsyncLoadContext.IsValidControl(objTarget) == false)
					{
						return;
					}
					try
					{
						objControl.OnBindData(EventArgs.Empty);
					}
					finally
					{
						if (objToolStripManager != null)
						{
							objToolStripManager.Enabled = true;
						}
					}
					objControl.OnLoadDataCompleted(EventArgs.Empty);
				});
			});
		}

		/// <summary>
		/// Outdates the running loads, so none of them binds after the manager is gone.
		/// </summary>
		protected override void Dispose(bool bIsDisposing)
		{
			if (IsDisposed == false)
			{
				if (bIsDisposing)
				{
					NextVersion();
					m_objControl = null;
				}
			}
			base.Dispose(bIsDisposing);
		}
	}
}
