/*
 * Groups several invokes under one reference count and runs the task's completion callback once
 * the count drops to zero. BeginTask raises the count once for the task body. The nested
 * AsyncInvokeProviderInternal raises it once more for each invoke the body starts. Each invoke's
 * completion callback lowers it through RaiseCompletedInternal. The caller that brings it to zero
 * runs the user callback, then posts work that waits for the current invoke's callback handle and
 * disposes the internal provider.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace Privivan.Runtime
{
	public class AsyncTask
	{
		private IAsyncTaskProvider m_objTaskProvider;
		[NonSerialized]
        private AsyncInvoke.AsyncInvokeCallback m_objTaskCompletedCallback;
		/// <summary>
		/// Reference count changed through SafeCounter; zero means every counted invoke has
		/// reported completion.
		/// </summary>
		private Int32 m_intInvokeRef;
        
        [NonSerialized]
        private readonly Object m_objLock = new Object();
            
		internal AsyncTask(IAsyncTaskProvider objTaskProvider, AsyncInvoke.AsyncInvokeCallback objTaskCompletedCallback)
		{
			m_objTaskProvider = objTaskProvider;
			m_objTaskCompletedCallback = objTaskCompletedCallback;
		}

		public Int32 AddInvokeRef()
		{
			return SafeCounter.Increment(ref m_intInvokeRef);
		}

		public Int32 RemoveInvokeRef()
		{
			return SafeCounter.Decrement(ref m_intInvokeRef);
		}

        private Object Lock
        {
            [System.Diagnostics.DebuggerStepThrough]
            [System.Diagnostics.DebuggerNonUserCode]
            get { return m_objLock; }
        }

		/// <summary>
		/// Must run on a thread that has an AsyncInvokeContext, because reading
		/// AsyncInvokeContext.Current throws otherwise. For example, a task whose body started two
		/// invokes has a count of 3. The first two calls bring it to 2 and then 1 and do nothing;
		/// the third reaches 0 and completes the task.
		/// </summary>
		internal void RaiseCompletedInternal(AsyncTaskContext objTaskContext, IAsyncInvokeProvider objInvokeProvider)
		{
			if (this.RemoveInvokeRef() == 0)
			{
				// execute the user callback
				AsyncTaskContext.Current = objTaskContext;
				objTaskContext.InvokeContext = AsyncInvokeContext.Current;

				try
				{
					// notify that the task is completed
					if (m_objTaskCompletedCallback != null)
						m_objTaskCompletedCallback();
				}
				finally
				{
					objTaskContext.InvokeContext = null;

					AsyncTaskContext.Current = null;

					// make sure that the outsideCompleted has been executed successfully in any case
					AsyncInvokeContext objInvokeContext = AsyncInvokeContext.Current;
					WaitHandle objCompletedEvent = objInvokeContext.CallbackWaitHandle;

					// The posted work blocks with no timeout until the current invoke's callback
					// handle is signalled, so the provider is disposed only after that callback
					// has ended.
					objTaskContext.PostAlways(new MethodInvoker(delegate
						{
							if (objCompletedEvent.WaitOne(Timeout.Infinite) == false)
								throw new TimeoutException();

							// ensure manager is killed
							if (objInvokeProvider != null)
							{
								objInvokeProvider.Dispose();
								objInvokeProvider = null;
							}
						}));
				}
			}
		}

		/// <summary>
		/// Provider handed to the task body: each invoke begun through it is counted on the task
		/// and reports to the task when its callback ends.
		/// </summary>
		internal class AsyncInvokeProviderInternal : AsyncInvokeManager
		{
			private AsyncTask m_objTask;
			private AsyncTaskContext m_objTaskContext;

			public AsyncInvokeProviderInternal(AsyncTask objTask, AsyncTaskContext objTaskContext, IAsyncTaskProvider objTaskProvider) : base(objTaskProvider)
			{
				m_objTask = objTask;
				m_objTaskContext = objTaskContext;
			}

			private AsyncTask Task
			{
				get { return m_objTask; }
			}

			private AsyncTaskContext TaskContext
			{
				get { return m_objTaskContext; }
			}

			/// <summary>
			/// The count is raised before the invoke starts, so the task cannot reach zero while
			/// this invoke is pending. RaiseCompletedInternal runs in finally, so a throwing user
			/// callback still lowers the count.
			/// </summary>
			public override AsyncInvokeVoid BeginInvoke(AsyncInvokeVoid.InvokeVoidCallback objMethod, AsyncInvoke.AsyncInvokeCallback objCompletedCallback, Object objAsyncState, EAsyncInvokeMode intThreadMode)
			{
				this.Task.AddInvokeRef();

				return base.BeginInvoke(delegate
					{
						objMethod();
					},
					delegate
					{
						try
						{
							if (objCompletedCallback != null)
								objCompletedCallback();
						}
						finally
						{
							Task.RaiseCompletedInternal(this.TaskContext, this);
						}
                    }, objAsyncState, intThreadMode);
            }

			protected override void Dispose(Boolean bIsDisposing)
			{
				if (this.IsDisposed == false)
				{
					if (bIsDisposing)
					{
						m_objTask = null;
						m_objTaskContext = null;
					}
				}
				
				base.Dispose(bIsDisposing);
			}
		}
	}

	public class AsyncTaskManager
	{
		public AsyncTaskManager()
		{}
	}
}
