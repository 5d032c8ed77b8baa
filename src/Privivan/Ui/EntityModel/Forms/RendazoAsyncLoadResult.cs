/*
 * Owns a lazily created pool of asynchronous invocations and reports whether they have finished.
 * Disposing releases the pool.
 */
using Privivan.Runtime;
using System;

namespace Privivan.Ui.EntityModel.Forms
{
	public class RendazoAsyncLoadResult : DisposableObject
	{
		public RendazoAsyncLoadResult()
		{
		}

		public bool IsCompleted
		{
			get { return Invokes.IsCompleted; }
		}

		private IAsyncInvokeProvider m_objInvokes;
		public IAsyncInvokeProvider Invokes
		{
			get
			{
				// The pool is created on first access, so reading IsCompleted also creates it.
				if (m_objInvokes == null)
				{
					m_objInvokes = new AsyncInvokePool();
				}
				return m_objInvokes;
			}
		}


		protected override void Dispose(bool bIsDisposing)
		{
			if (this.IsDisposed == false)
			{
				if (bIsDisposing)
				{
					if (m_objInvokes != null)
					{
						// An unfinished pool makes Dispose throw before either the pool or the
						// base class is disposed.
						if (m_objInvokes.IsCompleted == false)
						{
							throw new ApplicationException("Weird, the invokes are still loading!");
						}

						m_objInvokes.Dispose();
						m_objInvokes = null;
					}
				}
			}

			base.Dispose(bIsDisposing);
		}
	}
}
