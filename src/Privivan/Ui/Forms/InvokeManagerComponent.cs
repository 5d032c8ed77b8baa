/*
 * Hooks the parent control's native window so its messages pass first through the base
 * InvokeManager's WndProc, letting delegates be marshalled to that control's thread. The hook is
 * attached lazily, only when a delegate must run on another thread, and released when the handle
 * is destroyed or the manager closes; the inherited Lock guards it.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
	[ToolboxItem(true)]
	public class InvokeManagerComponent : InvokeManager
	{
		private sealed class ControlNativeWindow : NativeWindow
		{
			public ControlNativeWindow(InvokeManagerComponent objInvokeManager)
			{
				InvokeManager = objInvokeManager;
			}

			public InvokeManagerComponent InvokeManager { get; private set; }

			/// <summary>
			/// Messages the manager reports as handled skip default processing; the rest go to the
			/// window's earlier procedure.
			/// </summary>
			protected override void WndProc(ref Message m)
			{
				if (!InvokeManager.WndProc(ref m))
				{
					base.WndProc(ref m);
				}
			}
		}

		private ControlNativeWindow m_objNativeWindow;

		public InvokeManagerComponent()
		{
		}

		public InvokeManagerComponent(IContainer objContainer)
			: base(objContainer)
		{
		}

		// Must lock
		private void AttachWindowInternal(Control objParentComponent)
		{
			// A zero handle attaches nothing; the null check inside the lock keeps a second caller
			// from hooking the window twice.
			IntPtr ptrHwnd = ControlUtility.GetSafeHandle(objParentComponent);
			if (ptrHwnd != IntPtr.Zero)
			{
				lock (Lock)
				{
					if (m_objNativeWindow == null)
					{
						m_objNativeWindow = new ControlNativeWindow(this);
						m_objNativeWindow.AssignHandle(ptrHwnd);
					}
				}
			}
		}

		// May lock
		private void DetachWindowInternal()
		{
			lock (Lock)
			{
				if (m_objNativeWindow != null)
				{
					// ReleaseHandle unhooks the window before the field is cleared, so a later
					// attach starts fresh.
					m_objNativeWindow.ReleaseHandle();
					m_objNativeWindow = null;
				}
			}
		}

		/// <summary>
		/// Called after the handle is destroyed.
		/// </summary>
		protected override void OnHandleDestroyed(Control objParentComponent)
		{
			base.OnHandleDestroyed(objParentComponent);
			DetachWindowInternal();
		}

		/// <summary>
		/// Called before a delegate is invoked
		/// </summary>
		/// <param name="bExecuteInCurrentThread">True when the delegate is invoked in the current thread</param>
		protected override void OnBeforeInvoke(Control objParentComponent, bool bExecuteInCurrentThread)
		{
			base.OnBeforeInvoke(objParentComponent, bExecuteInCurrentThread);
			// Calls run in the current thread need no message hook; the nested lock in
			// AttachWindowInternal is allowed because Monitor locks are reentrant.
			if (!bExecuteInCurrentThread)
			{
				lock (Lock)
				{
					if (m_objNativeWindow == null)
					{
						AttachWindowInternal(objParentComponent);
					}
				}
			}
		}

		/// <summary>
		/// Called after a close happened
		/// </summary>
		/// <param name="intAction">Close Action</param>
		protected override void OnClose(EInvokeManagerCloseAction intAction)
		{
			base.OnClose(intAction);
			DetachWindowInternal();
		}
	}
}
