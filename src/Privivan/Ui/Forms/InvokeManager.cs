using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using Privivan.ComponentModel;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Marshals calls onto the thread of its parent control. Once the parent's window is destroyed,
	/// the parent is disposed or the manager itself is disposed, the manager is cancelled: calls
	/// handed to it afterwards, and calls still queued, are dropped instead of reaching a dead
	/// control.
	/// </summary>
	public class InvokeManager : ChildComponent<Control>, IInvokeManager
	{
		#region Constants

		private const int WM_DESTROY = 0x0002;

		#endregion

		#region Fields

		[NonSerialized]
		private readonly object m_objLock = new object();

		/// <summary>
		/// Set once by the first close; never reset.
		/// </summary>
		private volatile bool m_bIsCancelled;

		/// <summary>
		/// The calls queued to the parent's thread that have not run yet.
		/// </summary>
		private int m_intPendingCount;

		#endregion

		#region Constructors

		public InvokeManager()
		{
		}

		public InvokeManager(IContainer objContainer)
			: base(objContainer)
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Guards the state of derived managers (such as an attached window).
		/// </summary>
		protected object Lock
		{
			get { return m_objLock; }
		}

		/// <summary>
		/// Gets whether the manager has been closed; calls are then dropped.
		/// </summary>
		[Browsable(false)]
		public bool IsCancelled
		{
			get { return m_bIsCancelled || IsDisposed; }
		}

		/// <summary>
		/// True when the caller is on another thread than the parent control's.
		/// </summary>
		[Browsable(false)]
		public bool InvokeRequired
		{
			get
			{
				Control objParentComponent = ParentComponent;
				return objParentComponent != null && objParentComponent.InvokeRequired;
			}
		}

		#endregion

		#region Window messages

		/// <summary>
		/// Called from the parent's window procedure with its field, which may still be null. Returns
		/// true when the message was consumed and the window's own procedure must not run.
		/// </summary>
		public static bool WndProc(InvokeManager objInvokeManager, ref Message m)
		{
			if (objInvokeManager != null)
			{
				return objInvokeManager.WndProc(ref m);
			}
			return false;
		}

		/// <summary>
		/// Watches the parent's messages: a destroy that is not part of a handle recreation closes the
		/// manager before the window goes. The manager consumes no message, so the window's own
		/// procedure always runs after it.
		/// </summary>
		public bool WndProc(ref Message m)
		{
			if (m.Msg == WM_DESTROY)
			{
				Control objParentComponent = ParentComponent;
				if (objParentComponent != null && objParentComponent.RecreatingHandle == false)
				{
					CloseInternal(EInvokeManagerCloseAction.HandleDestroyed);
				}
			}
			return false;
		}

		#endregion

		#region ISynchronizeInvoke

		/// <summary>
		/// Queues the call to the parent's thread. A cancelled manager runs nothing and returns a
		/// result that is already completed.
		/// </summary>
		public IAsyncResult BeginInvoke(Delegate objMethod, params object[] arrArguments)
		{
			if (objMethod == null)
			{
				throw new ArgumentNullException("objMethod");
			}
			Control objParentComponent = ParentComponent;
			if (IsCancelled || objParentComponent == null)
			{
				return new DroppedAsyncResult();
			}
			OnBeforeInvoke(objParentComponent, false);
			Interlocked.Increment(ref m_intPendingCount);
			try
			{
				return objParentComponent.BeginInvoke(new Func<object>(delegate()
				{
					try
					{
						return InvokeCoreInternal(objMethod, arrArguments);
					}
					finally
					{
						Interlocked.Decrement(ref m_intPendingCount);
					}
				}));
			}
			catch
			{
				Interlocked.Decrement(ref m_intPendingCount);
				throw;
			}
		}

		public object EndInvoke(IAsyncResult objResult)
		{
			if (objResult is DroppedAsyncResult)
			{
				return null;
			}
			Control objParentComponent = ParentComponent;
			if (objParentComponent == null)
			{
				throw new InvalidOperationException("The invoke manager has no parent control.");
			}
			return objParentComponent.EndInvoke(objResult);
		}

		/// <summary>
		/// Runs the call on the parent's thread and waits for it; on that thread itself the call runs
		/// at once. A cancelled manager runs nothing and returns null.
		/// </summary>
		public object Invoke(Delegate objMethod, params object[] arrArguments)
		{
			if (objMethod == null)
			{
				throw new ArgumentNullException("objMethod");
			}
			Control objParentComponent = ParentComponent;
			if (IsCancelled || objParentComponent == null)
			{
				return null;
			}
			bool bExecuteInCurrentThread = objParentComponent.InvokeRequired == false;
			OnBeforeInvoke(objParentComponent, bExecuteInCurrentThread);
			if (bExecuteInCurrentThread)
			{
				return InvokeCoreInternal(objMethod, arrArguments);
			}
			return objParentComponent.Invoke(new Func<object>(delegate()
			{
				return InvokeCoreInternal(objMethod, arrArguments);
			}));
		}

		/// <summary>
		/// Checked again when the call runs, so a call queued before the close is dropped.
		/// </summary>
		private object InvokeCoreInternal(Delegate objMethod, object[] arrArguments)
		{
			if (IsCancelled)
			{
				return null;
			}
			return objMethod.DynamicInvoke(arrArguments);
		}

		#endregion

		#region Wait and Cancel

		/// <summary>
		/// Lets the calls queued so far run: on the parent's thread they run here, from another thread
		/// the caller waits for them. A cancelled manager, or a parent without a window, has nothing
		/// left to run.
		/// </summary>
		public void Wait()
		{
			Control objParentComponent = ParentComponent;
			while (Thread.VolatileRead(ref m_intPendingCount) > 0 && IsCancelled == false &&
				objParentComponent != null && objParentComponent.IsHandleCreated)
			{
				if (objParentComponent.InvokeRequired)
				{
					Thread.Sleep(1);
				}
				else
				{
					Application.DoEvents();
				}
			}
		}

		/// <summary>
		/// Closes the manager: no more calls are queued, and those still queued are dropped.
		/// </summary>
		public void Cancel()
		{
			CloseInternal(EInvokeManagerCloseAction.Cancelled);
		}

		#endregion

		#region Parent

		protected override void OnSubscribeParentComponentEvents(Control objParentComponent)
		{
			base.OnSubscribeParentComponentEvents(objParentComponent);
			objParentComponent.HandleDestroyed += new EventHandler(ParentComponent_HandleDestroyed);
			objParentComponent.Disposed += new EventHandler(ParentComponent_Disposed);
		}

		protected override void OnUnsubscribeParentComponentEvents(Control objParentComponent)
		{
			objParentComponent.HandleDestroyed -= new EventHandler(ParentComponent_HandleDestroyed);
			objParentComponent.Disposed -= new EventHandler(ParentComponent_Disposed);
			base.OnUnsubscribeParentComponentEvents(objParentComponent);
		}

		private void ParentComponent_HandleDestroyed(object sender, EventArgs e)
		{
			Control objParentComponent = (Control)sender;
			OnHandleDestroyed(objParentComponent);
			if (objParentComponent.RecreatingHandle == false)
			{
				CloseInternal(EInvokeManagerCloseAction.HandleDestroyed);
			}
		}

		private void ParentComponent_Disposed(object sender, EventArgs e)
		{
			CloseInternal(EInvokeManagerCloseAction.ParentDisposed);
		}

		#endregion

		#region Hooks

		/// <summary>
		/// Called after the parent's handle is destroyed (also when it is only recreated).
		/// </summary>
		protected virtual void OnHandleDestroyed(Control objParentComponent)
		{
		}

		/// <summary>
		/// Called before a delegate is invoked.
		/// </summary>
		/// <param name="bExecuteInCurrentThread">True when the delegate is invoked in the current thread</param>
		protected virtual void OnBeforeInvoke(Control objParentComponent, bool bExecuteInCurrentThread)
		{
		}

		/// <summary>
		/// Called once, after the manager has been cancelled.
		/// </summary>
		protected virtual void OnClose(EInvokeManagerCloseAction intAction)
		{
		}

		#endregion

		#region Close

		private void CloseInternal(EInvokeManagerCloseAction intAction)
		{
			lock (m_objLock)
			{
				if (m_bIsCancelled)
				{
					return;
				}
				m_bIsCancelled = true;
			}
			OnClose(intAction);
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if (IsDisposed == false)
			{
				if (bIsDisposing)
				{
					CloseInternal(EInvokeManagerCloseAction.Disposed);
				}
			}
			base.Dispose(bIsDisposing);
		}

		#endregion

		#region DroppedAsyncResult

		/// <summary>
		/// The result of a call that a cancelled manager did not queue.
		/// </summary>
		private sealed class DroppedAsyncResult : IAsyncResult
		{
			private static readonly ManualResetEvent s_objCompletedEvent = new ManualResetEvent(true);

			public object AsyncState
			{
				get { return null; }
			}

			public WaitHandle AsyncWaitHandle
			{
				get { return s_objCompletedEvent; }
			}

			public bool CompletedSynchronously
			{
				get { return true; }
			}

			public bool IsCompleted
			{
				get { return true; }
			}
		}

		#endregion
	}
}
