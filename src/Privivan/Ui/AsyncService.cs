using Privivan.Runtime;

namespace Privivan.Ui
{
	/// <summary>
	/// The UI's shared pool for work off the interface thread; the pool is created on first use and
	/// disposed with the service.
	/// </summary>
	public class AsyncService : DisposableObject, IAsyncService
	{
		private AsyncInvokePool m_objAsyncInvokePool;

		public AsyncService()
		{
		}

		public AsyncInvokePool AsyncInvokePool
		{
			get
			{
				if (m_objAsyncInvokePool == null)
				{
					m_objAsyncInvokePool = new AsyncInvokePool();
				}
				return m_objAsyncInvokePool;
			}
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if (IsDisposed == false)
			{
				if (bIsDisposing)
				{
					if (m_objAsyncInvokePool != null)
					{
						m_objAsyncInvokePool.Dispose();
						m_objAsyncInvokePool = null;
					}
				}
			}
			base.Dispose(bIsDisposing);
		}
	}
}
