/*
 * Wraps an IAsyncInvokeProvider and records each invoke it sees reach Completed or Aborted in a
 * Completed collection. Those results can later be collected in one batch with EndInvoke or
 * EndInvokeAndDispose. The queue, method and callback bookkeeping comes from the inherited
 * provider logic. Each state change, each dispatch request and the synchronization context are
 * passed on to the wrapped provider. Aborting the manager also aborts the invokes it has already
 * collected.
 */
using System;
using System.ComponentModel;
using System.Threading;

namespace Privivan.Runtime
{
	[DesignerCategory("Code")]
	public class AsyncInvokeManager : AsyncTaskProvider, IAsyncInvokeManager
	{
		private IAsyncInvokeProvider m_objProvider;
        /// <summary>
        /// Created on first use by the Completed property.
        /// </summary>
        private AsyncInvokeCollection m_objCompleted;

		public AsyncInvokeManager(IAsyncInvokeProvider objProvider)
		{
			m_objProvider = objProvider;
        }

		protected IAsyncInvokeProvider Provider
		{
			get { return m_objProvider; }
		}

		public override SynchronizationContext GetCreateSynchronizationContext()
		{
			return m_objProvider.GetCreateSynchronizationContext();
		}
		
		public override Boolean IsLoading
		{
			get
			{
				if (base.IsLoading)
					return true;
				else
                    return false;
            }
        }
        
        /// <summary>
        /// Creates the collection on first use under InvokesLock; code that adds to it or ends its
        /// invokes locks on Lock instead.
        /// </summary>
        protected AsyncInvokeCollection Completed
        {
            get
            {
                lock (this.InvokesLock)
                    if (m_objCompleted == null)
					    m_objCompleted = new AsyncInvokeCollection();

                return m_objCompleted;
            }
        }
        
        protected override void OnAbortCore(AsyncAbortableObjectAbortEventArgs e)
        {
            base.OnAbortCore(e);
            
            this.Completed.Abort();
        }

        public void EndInvoke()
		{
            lock (this.Lock)
                this.Completed.EndInvoke();
        }

		public void EndInvokeAndDispose()
		{
			this.EndInvokeAndDispose<Object>();
        }

		public R[] EndInvoke<R>()
		{
            lock (this.Lock)
                return this.Completed.EndInvoke<R>();
		}
		
		public R[] EndInvokeAndDispose<R>()
		{
            lock (this.Lock)
                return this.Completed.EndInvokeAndDispose<R>();
		}

		/// <summary>
		/// Runs in this order. First the invoke is added to Completed. Then the base bookkeeping
		/// removes it from the in-progress lists, raises AsyncInvokeCompleted and dispatches. Last,
		/// the wrapped provider is told of the state. That last step runs even when the base call
		/// throws, but not once this manager is disposed.
		/// </summary>
		protected override void AsyncInvokeStateChangedCore(AsyncInvoke objInvoke, AsyncInvokeDispatcherState intState)
		{
			try
			{
                // collect ALL events in here, avoiding calling EndInvoke!
                switch (intState)
                {
                    case AsyncInvokeDispatcherState.Completed:
                    case AsyncInvokeDispatcherState.Aborted:
                        lock (this.Lock)
                            this.Completed.Add(objInvoke);

                        break;
                }

                base.AsyncInvokeStateChangedCore(objInvoke, intState);
            }
            finally
            {
				if (this.IsDisposed == false)
                {
				    IAsyncInvokeProvider objProvider = this.Provider;

					if (objProvider != null)
						objProvider.AsyncInvokeStateChanged(objInvoke, intState);
				}
			}
		}

        /// <summary>
        /// Passes the dispatch request on to the wrapped provider.
        /// </summary>
        protected override void DispatchQueueCore()
		{
			m_objProvider.DispatchQueue();
        }
		
		/// <summary>
		/// Drops the references to the collected invokes and to the provider under Lock; the
		/// invokes are not aborted or ended here.
		/// </summary>
		protected override void Dispose(Boolean bIsDisposing)
		{
			if (this.IsDisposed == false)
			{
				if (bIsDisposing)
				{
                    lock (this.Lock)
                    {
                        if (m_objCompleted != null)
                        {
                            m_objCompleted = null;
                        }

                        if (m_objProvider != null)
                            m_objProvider = null;
                    }
				}
			}

			base.Dispose(bIsDisposing);
		}
	}
}
