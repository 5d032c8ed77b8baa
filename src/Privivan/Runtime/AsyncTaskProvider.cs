/*
 * Starts tasks. BeginTask runs the caller's method as one invoke and passes it an
 * AsyncTask.AsyncInvokeProviderInternal for starting further invokes that are counted on the same
 * task. The task's completion callback runs only after the body invoke and all invokes started
 * through that provider have finished.
 */
using System;

namespace Privivan.Runtime
{
	public abstract class AsyncTaskProvider : AsyncInvokeProvider, IAsyncTaskProvider
	{
        public delegate void AsyncTaskCallback(IAsyncInvokeProvider objInvokes);

        protected AsyncTaskProvider()
		{
        }

        public AsyncTask BeginTask(AsyncTaskCallback objMethod)
		{
			return this.BeginTask(objMethod, null);
		}

		public AsyncTask BeginTask(AsyncTaskCallback objMethod, AsyncInvoke.AsyncInvokeCallback objCompletedCallback)
		{
			return this.BeginTask(objMethod, objCompletedCallback, null);
		}
		
		/// <summary>
		/// The synchronization context is fetched here on the calling thread and installed on the
		/// thread that runs the body, where it is also stored in the task context.
		/// </summary>
		public virtual AsyncTask BeginTask(AsyncTaskCallback objMethod, AsyncInvoke.AsyncInvokeCallback objCompletedCallback, Object objAsyncState)
		{
			AsyncTask objTask = new AsyncTask(this, objCompletedCallback);
			AsyncTaskContext objTaskContext = new AsyncTaskContext(objAsyncState);
			
			System.Threading.SynchronizationContext objSynchronizationContext = this.GetCreateSynchronizationContext();
            
			AsyncTask.AsyncInvokeProviderInternal objInvokeInvokes = new AsyncTask.AsyncInvokeProviderInternal(objTask, objTaskContext, this);
			
			// Counts the body itself, so the task cannot complete while the body is still starting
			// invokes; a body that starts two invokes raises the count to 3.
			objTask.AddInvokeRef();
			
			// The body sets AsyncTaskContext.Current only while it runs. The completion callback
			// ends the body invoke, ignoring an abort, and then always releases the body's
			// reference.
			this.BeginInvoke(delegate
					{
						AsyncInvokeContext objCurrentContext = AsyncInvokeContext.Current;

						// create context
						objTaskContext.SynchronizationContextInternal = objSynchronizationContext;
						
						// set execution context
						System.Threading.SynchronizationContext.SetSynchronizationContext(objSynchronizationContext);
						AsyncTaskContext.Current = objTaskContext;

						try
						{
							// execute the user callback
							objMethod(objInvokeInvokes);
						}
						finally
						{
							AsyncTaskContext.Current = null;
						}
					},
					delegate
					{
						AsyncInvokeContext objInvokeContext = AsyncInvokeContext.Current;

						try
						{
							objInvokeContext.EndInvokeIgnoreAbort();
						}
						finally
						{
							// ensure that the internal method is completed (RaiseCompletedInternal may occur inside inlines!!)
							objTask.RaiseCompletedInternal(objTaskContext, objInvokeInvokes);
						}
					});
			
			return objTask;
		}
	}
}
