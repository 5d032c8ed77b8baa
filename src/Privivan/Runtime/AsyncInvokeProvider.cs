/*
 * Base class that starts asynchronous invokes and tracks each one in three lists by its dispatcher
 * state: Queue, Method and Callback. State changes arrive through
 * IAsyncInvokeDispatcher.AsyncInvokeStateChanged, which moves the invoke between the lists under
 * Lock. On Completed or Aborted the invoke is removed, AsyncInvokeCompleted is raised, and then
 * the abstract DispatchQueueCore is called so a subclass can start queued work. IsLoading stays
 * true while any list has items or a dispatcher call, counted by m_intMethodCounter, is running.
 * Abort and wait operations go over the lists in the order Queue, Method, Callback.
 */
using System;
using System.ComponentModel;
using System.Threading;

namespace Privivan.Runtime
{
	[DesignerCategory("")]
	public abstract class AsyncInvokeProvider : AsyncAbortableObject, IAsyncInvokeProvider
	{
		#region public event AsyncInvokeCompletedEventHandler AsyncInvokeCompleted
		public event AsyncInvokeCompletedEventHandler AsyncInvokeCompleted;
		#endregion

		/// <summary>
		/// The three lists are created on first use by their properties and set back to null on
		/// Dispose; an invoke moves from Queue to Method to Callback as its state changes.
		/// </summary>
		private AsyncInvokeCollection m_objQueue;
		private AsyncInvokeCollection m_objMethod;
		private AsyncInvokeCollection m_objCallback;
		/// <summary>
		/// Number of dispatcher calls running at the moment. IsLoading stays true while it is above
		/// zero, so the provider does not look idle after a finished invoke has left the lists but
		/// while its completion event and dispatch are still running.
		/// </summary>
		private volatile Int32 m_intMethodCounter;
		
        /// <summary>
        /// Guards only the creation of the lists; Lock guards what they contain.
        /// </summary>
        [NonSerialized]
        private readonly Object m_objInvokesLock = new Object();
        [NonSerialized]
        private readonly Object m_objLock = new Object();
            
		protected AsyncInvokeProvider()
		{}

        /// <summary>
        /// Taken around each add and remove on the three lists and by IsLoading, so the lists are
        /// seen between moves, never in the middle of one.
        /// </summary>
        public Object Lock
        {
            [System.Diagnostics.DebuggerStepThrough]
            [System.Diagnostics.DebuggerNonUserCode]
            get { return m_objLock; }
        }

        protected Object InvokesLock
        {
            [System.Diagnostics.DebuggerStepThrough]
            [System.Diagnostics.DebuggerNonUserCode]
            get { return m_objInvokesLock; }
        }

		/// <summary>
		/// Creates the list under InvokesLock on first use and returns it after that lock is
		/// released; Method and Callback follow the same pattern.
		/// </summary>
		protected AsyncInvokeCollection Queue
		{
			get
            {
                lock (this.InvokesLock)
				    if (m_objQueue == null)
					    m_objQueue = new AsyncInvokeCollection();

                return m_objQueue;
            }
		}

		protected AsyncInvokeCollection Method
		{
			get
            {
                lock (this.InvokesLock)
				    if (m_objMethod == null)
					    m_objMethod = new AsyncInvokeCollection();

                return m_objMethod;
            }
		}

		protected AsyncInvokeCollection Callback
		{
			get
            {
                lock (this.InvokesLock)
				    if (m_objCallback == null)
					    m_objCallback = new AsyncInvokeCollection();

                return m_objCallback;
            }
		}

		public override Boolean SupportsAbort
		{
			get { return true; }
		}

		/// <summary>
		/// Aborts the invokes that are waiting, running and in their callback, in that order; it
		/// does not wait for them to stop.
		/// </summary>
		protected override void OnAbortCore(AsyncAbortableObjectAbortEventArgs e)
		{
			this.Queue.Abort();
			this.Method.Abort();
			this.Callback.Abort();
        }
        
        protected sealed override Boolean AutoResetAborted
        {
            get { return true; }
        }
		
		/// <summary>
		/// Each list is snapshotted only when its turn comes, so invokes that reach Method or
		/// Callback while Queue is being waited on are still included.
		/// </summary>
		public void WaitAllCompletedOrAborted(EAsyncInvokeWaitMode intWait)
		{
			this.Queue.WaitAllCompletedOrAborted(intWait);
			this.Method.WaitAllCompletedOrAborted(intWait);
			this.Callback.WaitAllCompletedOrAborted(intWait);
		}
		
		/// <summary>
		/// Only the Method list reports progress, so the callback counts running methods, not
		/// queued invokes or callbacks.
		/// </summary>
		public void WaitAllCompletedOrAborted(EAsyncInvokeWaitMode intWait, AsyncInvokeCollection.AsyncInvokeProgressCallback objCallback, Object objState)
		{
			this.Queue.WaitAllCompletedOrAborted(intWait);
			this.Method.WaitAllCompletedOrAborted(intWait, objCallback, objState);
			this.Callback.WaitAllCompletedOrAborted(intWait);
		}

		/// <summary>
		/// Checked under Lock, so an invoke being moved, for example from Method to Callback, is
		/// found in one of the two lists and not missed.
		/// </summary>
		public virtual Boolean IsLoading
		{
			get
            {
                lock (this.Lock)
                {
				    if (this.Queue.IsCompleted == false)
					    return true;
				    if (this.Method.IsCompleted == false)
					    return true;
				    if (this.Callback.IsCompleted == false)
					    return true;
                    if (SafeCounter.Get(ref m_intMethodCounter) > 0)
                        return true;

				    return false;
                }
            }
        }
        
		public Boolean IsCompleted
		{
			get { return (!this.IsLoading); }
		}

		/// <summary>
		/// Each call returns a new manager wrapping this provider, with its own set of collected
		/// finished invokes.
		/// </summary>
		public IAsyncInvokeManager CreateInvokeManager()
		{
			return new AsyncInvokeManager(this);
		}

		/// <summary>
		/// Clears the lists and the event subscribers without aborting or waiting for running
		/// invokes; call WaitAllCompletedOrAborted first when they must finish.
		/// </summary>
		protected override void Dispose(Boolean bIsDisposing)
		{
			if (this.IsDisposed == false)
			{
				if (bIsDisposing)
				{
                    lock (this.Lock)
                    {
                        if (m_objQueue != null)
                        {
                            m_objQueue = null;
                        }

                        if (m_objMethod != null)
                        {
                            m_objMethod = null;
                        }

                        if (m_objCallback != null)
                        {
                            m_objCallback = null;
                        }
                    }

                    this.AsyncInvokeCompleted = null;
				}
			}
			
			base.Dispose(bIsDisposing);
		}

		/// <summary>
		/// These overloads default to EAsyncInvokeMode.Message, no completion callback and no async
		/// state.
		/// </summary>
		public AsyncInvokeVoid BeginInvoke(AsyncInvokeVoid.InvokeVoidCallback objMethod)
		{
			return this.BeginInvoke(objMethod, null);
		}

		public AsyncInvokeVoid BeginInvoke(AsyncInvokeVoid.InvokeVoidCallback objMethod, AsyncInvoke.AsyncInvokeCallback objCompletedCallback)
		{
			return this.BeginInvoke(objMethod, objCompletedCallback, null, EAsyncInvokeMode.Message);
		}

		public AsyncInvokeVoid BeginInvoke(AsyncInvokeVoid.InvokeVoidCallback objMethod, AsyncInvoke.AsyncInvokeCallback objCompletedCallback, Object objAsyncState)
		{
			return this.BeginInvoke(objMethod, objCompletedCallback, objAsyncState, EAsyncInvokeMode.Message);
		}

		public AsyncInvokeVoid BeginInvoke(AsyncInvokeVoid.InvokeVoidCallback objMethod, AsyncInvoke.AsyncInvokeCallback objCompletedCallback, EAsyncInvokeMode intThreadMode)
		{
			return this.BeginInvoke(objMethod, objCompletedCallback, null, intThreadMode);
		}

		public AsyncInvokeVoid BeginInvoke(AsyncInvokeVoid.InvokeVoidCallback objMethod, EAsyncInvokeMode intThreadMode)
		{
			return this.BeginInvoke(objMethod, null, null, intThreadMode);
		}

		public virtual SynchronizationContext GetCreateSynchronizationContext()
		{
			return AsyncInvoke.GetCreateSynchronizationContext();
		}

		/// <summary>
		/// Creates the invoke with this provider as its dispatcher, so its state changes come back
		/// through AsyncInvokeStateChanged. It is started on the context from
		/// GetCreateSynchronizationContext, which subclasses may override.
		/// </summary>
		public virtual AsyncInvokeVoid BeginInvoke(AsyncInvokeVoid.InvokeVoidCallback objMethod, AsyncInvoke.AsyncInvokeCallback objCompletedCallback, Object objAsyncState, EAsyncInvokeMode intThreadMode)
		{
			AsyncInvokeVoid objInvoke = new AsyncInvokeVoid(this, objMethod, objCompletedCallback, intThreadMode, objAsyncState);

            return AsyncInvoke.BeginInvokeInternal(GetCreateSynchronizationContext(), objInvoke);
		}

        public AsyncInvokeResult<TResult> BeginInvoke<TResult>(AsyncInvokeResult<TResult>.InvokeResultCallback objMethod)
        {
            return this.BeginInvoke<TResult>(objMethod, null);
        }

        public AsyncInvokeResult<TResult> BeginInvoke<TResult>(AsyncInvokeResult<TResult>.InvokeResultCallback objMethod, AsyncInvoke.AsyncInvokeCallback objCompletedCallback)
        {
            return this.BeginInvoke<TResult>(objMethod, objCompletedCallback, null);
        }

        public AsyncInvokeResult<TResult> BeginInvoke<TResult>(AsyncInvokeResult<TResult>.InvokeResultCallback objMethod, AsyncInvoke.AsyncInvokeCallback objCompletedCallback, Object objAsyncState)
        {
            return this.BeginInvoke<TResult>(objMethod, objCompletedCallback, objAsyncState, EAsyncInvokeMode.Message);
        }

        public AsyncInvokeResult<TResult> BeginInvoke<TResult>(AsyncInvokeResult<TResult>.InvokeResultCallback objMethod, EAsyncInvokeMode intThreadMode)
        {
            return this.BeginInvoke<TResult>(objMethod, null, null, intThreadMode);
        }

        /// <summary>
        /// Same path as the void version, but the invoke's method returns a TResult.
        /// </summary>
        public virtual AsyncInvokeResult<TResult> BeginInvoke<TResult>(AsyncInvokeResult<TResult>.InvokeResultCallback objMethod, AsyncInvoke.AsyncInvokeCallback objCompletedCallback, Object objAsyncState, EAsyncInvokeMode intThreadMode)
        {
            AsyncInvokeResult<TResult> objInvoke = new AsyncInvokeResult<TResult>(this, objMethod, objCompletedCallback, intThreadMode, objAsyncState);

            return AsyncInvoke.BeginInvokeInternal(GetCreateSynchronizationContext(), objInvoke);
        }

		/// <summary>
		/// Raised on whichever thread reports the Completed or Aborted state, after the invoke has
		/// left the lists and before DispatchQueueCore runs.
		/// </summary>
		protected virtual void OnAsyncInvokeCompleted(AsyncInvokeCompletedEventArgs e)
		{
			if (this.AsyncInvokeCompleted != null)
				this.AsyncInvokeCompleted(this, e);
		}

		/// <summary>
		/// Called after each Completed or Aborted state change and on each DispatchQueue request,
		/// so a subclass can start queued work.
		/// </summary>
		protected abstract void DispatchQueueCore();

		#region IAsyncInvokeDispatcher Members
		/// <summary>
		/// The counter covers the whole call, including the AsyncInvokeCompleted event and
		/// DispatchQueueCore. It is lowered in finally, so an exception there does not leave
		/// IsLoading stuck at true.
		/// </summary>
		void IAsyncInvokeDispatcher.AsyncInvokeStateChanged(AsyncInvoke objInvoke, AsyncInvokeDispatcherState intState)
		{
			SafeCounter.Increment(ref m_intMethodCounter);

			try
			{
				this.AsyncInvokeStateChangedCore(objInvoke, intState);
			}
			finally
            {
                SafeCounter.Decrement(ref m_intMethodCounter);
            }
        }

        /// <summary>
        /// Moves the invoke between the lists by state. Queue adds to Queue. Method adds to Method
        /// and removes from Queue. Callback adds to Callback and removes from Method. Completed
        /// removes from Callback, and Aborted removes from all three. Those last two then raise
        /// AsyncInvokeCompleted with their state and call DispatchQueueCore outside the lock. Other
        /// states do nothing here.
        /// </summary>
        protected virtual void AsyncInvokeStateChangedCore(AsyncInvoke objInvoke, AsyncInvokeDispatcherState intState)
        {
			switch (intState)
			{
				case AsyncInvokeDispatcherState.Queue:
                    lock (this.Lock)
					    this.Queue.Add(objInvoke);

                    break;
				case AsyncInvokeDispatcherState.Method:
                    lock (this.Lock)
                    {
					    this.Method.Add(objInvoke);
					    if (this.Queue.Contains(objInvoke))
						    this.Queue.Remove(objInvoke);
                    }

                    break;
                case AsyncInvokeDispatcherState.Callback:
                    lock (this.Lock)
                    {
					    this.Callback.Add(objInvoke);
					    // Needs no Contains check: List.Remove returns false and changes nothing
					    // when the invoke is absent.
					    this.Method.Remove(objInvoke);
                    }

                    break;
				case AsyncInvokeDispatcherState.Completed:
                    lock (this.Lock)
                    {
					    if (this.Callback.Contains(objInvoke))
						    this.Callback.Remove(objInvoke);
                    }
					
					// no locking needed because everything is alredy thread-safe
					this.OnAsyncInvokeCompleted(new AsyncInvokeCompletedEventArgs(objInvoke, AsyncInvokeDispatcherState.Completed));
					this.DispatchQueueCore();

					break;
				// An invoke can be aborted at any stage, so each of the three lists is searched.
				case AsyncInvokeDispatcherState.Aborted:
                    lock (this.Lock)
                    {
					    if (this.Queue.Contains(objInvoke))
						    this.Queue.Remove(objInvoke);
					    if (this.Method.Contains(objInvoke))
						    this.Method.Remove(objInvoke);
					    if (this.Callback.Contains(objInvoke))
						    this.Callback.Remove(objInvoke);
                    }
					
					// no locking needed because everything is alredy thread-safe
					this.OnAsyncInvokeCompleted(new AsyncInvokeCompletedEventArgs(objInvoke, AsyncInvokeDispatcherState.Aborted));
					this.DispatchQueueCore();

					break;
			}
		}

		/// <summary>
		/// Counted the same way as AsyncInvokeStateChanged, so IsLoading stays true while
		/// dispatching.
		/// </summary>
		void IAsyncInvokeDispatcher.DispatchQueue()
		{
			SafeCounter.Increment(ref m_intMethodCounter);

			try
			{
				this.DispatchQueueCore();
			}
			finally
            {
                SafeCounter.Decrement(ref m_intMethodCounter);
			}
		}
		#endregion
	}
}
