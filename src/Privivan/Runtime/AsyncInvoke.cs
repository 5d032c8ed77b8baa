using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;
using System.Runtime.ExceptionServices;
using System.Security;

namespace Privivan.Runtime {

	/// <summary>
	/// AsyncInvoke is the base class for all asynchronous invocations. Inherited classes
	/// therefore implement special versions of this base class with custom methods and
	/// callbacks.
	///
	/// Threading-safety: Both Abort and EndInvoke can be called on concurrently running threads.
	/// Although calling EndInvoke from a different thread than the executing thread is not
	/// very common, this might be useful to make the class usable for non-blocking asynchronous
	/// operations.
	/// </summary>
	public abstract class AsyncInvoke : IAsyncResult {

		#region Asynchronous bookkeeping

		private static readonly object s_objInstancesLock = new object();
		private static Dictionary<AsyncInvoke, AsyncInvoke> s_objInstances = null;

		/// <summary>
		/// Keeping references to the AsyncInvoke instances, might prevent the objects from being
		/// garbage collected. For example, a stream might hold a reference to the AsyncInvoke instance
		/// of a read, while the old reference is already disposed.
		///
		/// So this dictionary holds alive instances until they finished executing, and as a result
		/// prevent the objects from being garbage collected.
		/// </summary>
		private static Dictionary<AsyncInvoke, AsyncInvoke> Instances {
			get {
				if (s_objInstances == null)
					s_objInstances = new Dictionary<AsyncInvoke, AsyncInvoke>();
				return s_objInstances;
			}
		}

		/// <summary>
		/// References to rethrown exceptions, that potentially carry out CPU register data and 
		/// memory references with. It is intented to prevent such exceptions from being collected 
		/// by the garbage collector, until this reference is "re-thrown".
		///
		/// Thread callback exceptions are usually not handled by an exception handler, so any
		/// thrown exception is thrown in the same thread by NGTT, which is not bad, but causing
		/// subsequent threads to behave like they are in an exception handler.
		/// </summary>
		[ThreadStatic]
		private static ExceptionDispatchInfo s_objThreadMethodException = null;

		/// <summary>
		/// References to rethrown exceptions, that potentially carry out CPU register data and 
		/// memory references with. It is intented to prevent such exceptions from being collected 
		/// by the garbage collector, until this reference is "re-thrown".
		///
		/// Thread callback exceptions are usually not handled by an exception handler, so any
		/// thrown exception is thrown in the same thread by NGTT, which is not bad, but causing
		/// subsequent threads to behave like they are in an exception handler.
		/// </summary>
		[ThreadStatic]
		private static ExceptionDispatchInfo s_objThreadCallbackException = null;

		/// <summary>
		/// Gets the exception caught to prevent garbage collection of the exception caused in the
		/// thread method.
		/// </summary>
		public static ExceptionDispatchInfo ThreadMethodException { get { return s_objThreadMethodException; } private set { s_objThreadMethodException = value; } }

		/// <summary>
		/// Gets the exception caught to prevent garbage collection of the exception caused in the
		/// thread callback.
		/// </summary>
		public static ExceptionDispatchInfo ThreadCallbackException { get { return s_objThreadCallbackException; } private set { s_objThreadCallbackException = value; } }

		/// <summary>
		/// Returns true if this is AsyncInvoke is invoked in a thread exception.
		/// </summary>
		public static bool InThreadException { get { return ThreadMethodException != null || ThreadCallbackException != null || ExceptionUtility.InException; } }

		#endregion

		/// <summary>
		/// Callback for being invoked when an asynchronous method has completed.
		/// </summary>
		public delegate void AsyncInvokeCallback();

		/// <summary>
		/// Constructs the asynchronous invocation. Provide the synchronization context,
		/// the method delegate and callback delegate.
		/// </summary>
		/// <param name="objDispatcher"></param>
		/// <param name="objMethod"></param>
		/// <param name="objCompletedCallback"></param>
		/// <param name="intThreadMode"></param>
		/// <param name="objAsyncState"></param>
		protected AsyncInvoke(IAsyncInvokeDispatcher objDispatcher, Delegate objMethod, AsyncInvokeCallback objCompletedCallback, EAsyncInvokeMode intThreadMode, object objAsyncState) {
			m_objDispatcher = objDispatcher;
			m_objMethod = objMethod;
			m_objCompletedCallback = objCompletedCallback;
			m_intThreadMode = intThreadMode;
			m_objAsyncState = objAsyncState;
		}

		[HandleProcessCorruptedStateExceptions]
		[SecurityCritical]
		~AsyncInvoke() {
			// The finalizer ends any call not yet ended so the synchronization context operation
			// is completed, then closes the handles.
			try {
				if (!this.EndInvokeCalled) {
					try {
						this.EndInvoke();
					} catch (AsyncInvokeAbortedException) {
						// Aborted calls are not interesting
					} catch (Exception) {
						// Exceptions of calls that were never ended have no receiver here
					}
				}
			} finally {
				if (m_objAsyncWaitHandle != null) {
					m_objAsyncWaitHandle.Close();
					m_objAsyncWaitHandle = null;
				}

				if (m_objAbortedWaitHandle != null) {
					m_objAbortedWaitHandle.Close();
					m_objAbortedWaitHandle = null;
				}

				if (m_objCallbackWaitHandle != null) {
					m_objCallbackWaitHandle.Close();
					m_objCallbackWaitHandle = null;
				}
			}
		}

		/// <summary>
		/// Implement this method to specify the "invoke" method to call.
		/// </summary>
		/// <param name="objMethod"></param>
		/// <returns></returns>
		protected abstract object InvokeMethod(Delegate objMethod);

		#region Begin, Dispatch & Thread callback

		/// <summary>
		/// HAVE TO be called by BeginInvoke of subclasses to complete the invocation.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="objSynchronizationContext"></param>
		/// <param name="objAsyncInvoke"></param>
		/// <returns></returns>
		internal static T BeginInvokeInternal<T>(SynchronizationContext objSynchronizationContext, T objAsyncInvoke)
			where T : AsyncInvoke {

			// The instance is registered before dispatch so it stays reachable until
			// ThreadCallback removes it, even if the caller drops every reference.
			lock (s_objInstancesLock) {
				Instances.Add(objAsyncInvoke, objAsyncInvoke);
			}

			// The calling thread, its cultures and the synchronization context are captured here,
			// before dispatch, so the worker can apply them and the completion can be reported
			// back to the same context.
			objAsyncInvoke.m_objCallingContext = new AsyncInvokeCallingContext(Thread.CurrentThread, CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture, objSynchronizationContext);

			// Non-synchronous calls are only queued; the dispatcher decides when to call Dispatch.
			// Synchronous calls run the method and callback on this thread before
			// BeginInvokeInternal returns.
			if (objAsyncInvoke.ThreadMode != EAsyncInvokeMode.Synchronously) {
				objAsyncInvoke.Dispatcher.AsyncInvokeStateChanged(objAsyncInvoke, AsyncInvokeDispatcherState.Queue);
				objAsyncInvoke.Dispatcher.DispatchQueue();
			} else
				objAsyncInvoke.Dispatch();

			return objAsyncInvoke;
		}

		/// <summary>
		///  The invocation of this method is obligatory to start the method call!
		/// Note that this method must only be called by the AsyncInvokeDispatcher(s).
		/// </summary>
		public void Dispatch() {
			// Only the first caller gets past this check, so a dispatcher calling Dispatch twice
			// never starts the method twice.
			if (!SafeSignal.TrySet(ref m_bIsDispatched, true))
				return;

			Dispatcher.AsyncInvokeStateChanged(this, AsyncInvokeDispatcherState.Method);

			var objCallingSynchronizationContext = this.Calling.SynchronizationContext;
			// OperationStarted is balanced by exactly one OperationCompleted in
			// OnSynchronizationContextCompleted, which runs either from EndInvoke or
			// SuppressEndInvoke, or at the end of the thread callback when EndInvoke was already
			// called.
			if (objCallingSynchronizationContext != null)
				objCallingSynchronizationContext.OperationStarted();

			// This check comes after the dispatcher state change and OperationStarted, so an
			// invalid state throws with those already applied.
			if (this.State != EAsyncInvokeState.None && !this.IsAborted)
				throw new ApplicationException("Invalid AsyncInvoke state!");

			switch (this.ThreadMode) {
				case EAsyncInvokeMode.SafeThreadPool:
					ThreadPool.QueueUserWorkItem(this.ThreadCallback, this);
					break;

				case EAsyncInvokeMode.UnsafeThreadPool:
					ThreadPool.UnsafeQueueUserWorkItem(this.ThreadCallback, this);
					break;

				case EAsyncInvokeMode.NewThreadSTA:
				case EAsyncInvokeMode.NewThreadMTA:
					// The thread is a background thread so it does not keep the process alive at
					// shutdown; the apartment must be set before Start.
					Thread objThread =
						new Thread(
							delegate () {
								ThreadCallback(this);
							}
						);
					var objApartment = this.ThreadMode == EAsyncInvokeMode.NewThreadSTA ? ApartmentState.STA : ApartmentState.MTA;

					objThread.IsBackground = true;
					objThread.SetApartmentState(objApartment);
					objThread.Start();
					break;

				case EAsyncInvokeMode.Synchronously:
					this.ThreadCallback(this);
					break;

				default:
					throw new ApplicationException("Unknown thread mode!");
			}
		}

		/// <summary>
		/// Gets existing or creates a new SynchronizationContext. And installs a SynchronizationContext 
		/// when it is not installed already.
		/// </summary>
		/// <returns></returns>
		public static SynchronizationContext GetCreateSynchronizationContext() {
			var objSynchronizationContext = SynchronizationContext.Current;
			if (objSynchronizationContext == null) {
				objSynchronizationContext = new WindowsFormsSynchronizationContext();
				SynchronizationContext.SetSynchronizationContext(objSynchronizationContext);
			}
			return objSynchronizationContext;
		}

		/// <summary>
		/// The thread callback is the entry point for the thread methods.
		/// </summary>
		/// <param name="objState"></param>
		[HandleProcessCorruptedStateExceptions]
		[SecurityCritical]
		private void ThreadCallback(object objState) {
			// Method and callback are read before taking the lock and before any state change, so
			// the delegates used are those set at construction.
			var objMethod = this.Method;
			var objCallback = this.CompletedCallback;

			// The executing thread and context are set under the lock so Abort and EndInvoke see a
			// consistent pair; Abort reaches the running method through m_objAsyncContext.
			lock (Lock) {
				this.CallingNoLock.Apply(Thread.CurrentThread);

				m_objExecutingThread = Thread.CurrentThread;
				m_objAsyncContext = new AsyncInvokeCallbackContext(this);
				AsyncInvokeContext.Current = m_objAsyncContext;
			}
			try {


				// If Abort ran before this point, the method is skipped entirely and the instance
				// completes in the Aborted state.
				if (!this.IsAborted) {
					var objResult = this.InvokeMethod(objMethod);

					OnInvokeCompleted(EAsyncInvokeState.MethodCompleted, objResult, null);
				} else
					OnInvokeCompleted(EAsyncInvokeState.Aborted, null, null);

			} catch (Exception exc) {
				// SystemExceptions are treated as ApplicationExceptions
				if (exc is SystemException)
					exc = new ApplicationException(exc.ToString());

				// Captured per thread, so InThreadException reports true on this worker thread
				// afterwards.
				s_objThreadMethodException = ExceptionDispatchInfo.Capture(exc);


				OnInvokeCompleted(EAsyncInvokeState.Failed, null, exc);

			} finally {

				// The dispatcher is told about the callback phase even when the method failed or
				// was aborted, so the callback always runs.
				Dispatcher.AsyncInvokeStateChanged(this, AsyncInvokeDispatcherState.Callback);
				try {
					// Callback is executed in a finally block, because no other exception should
					// occur otherwise ApplicationDomain termination, even with 
					// HandleProcessCorruptedStateException
					try {
						if (objCallback != null)
							objCallback();
					} finally {
						// If EndInvoke has not been called yet, OperationCompleted is left to
						// EndInvoke or SuppressEndInvoke, which then run it themselves because
						// they are not on the executing thread.
						if (this.EndInvokeCalled) {
							// When EndInvoke is called explicitly, the caller needs to handle this event explicitly
							// To prevent this, the completed event IS ONLY SIGNALLED, when EndInvoke was explicitly called!
							OnSynchronizationContextCompleted();
						}
					}

				} catch (Exception exc) {
					if (exc is SystemException)
						exc = new ApplicationException(exc.ToString());

					// Only the first callback exception on a thread is kept; later ones do not
					// overwrite it.
					if (s_objThreadCallbackException == null)
						s_objThreadCallbackException = ExceptionDispatchInfo.Capture(exc);

					throw ExceptionUtility.PreserveStackTrace(exc);
				} finally {

					lock (Lock) {
						// Exactly one of Aborted or Completed is reported to the dispatcher, and
						// the aborted handle is set only for aborts.
						if (this.IsAborted) {
							Dispatcher.AsyncInvokeStateChanged(this, AsyncInvokeDispatcherState.Aborted);
							this.AbortedEventNoLock.Set();
						} else
							Dispatcher.AsyncInvokeStateChanged(this, AsyncInvokeDispatcherState.Completed);

						// Failed and Aborted states are kept; only a successful method advances to
						// MethodAndCallbackCompleted, which IsCompleted relies on.
						if (m_intState == EAsyncInvokeState.MethodCompleted)
							m_intState = EAsyncInvokeState.MethodAndCallbackCompleted;

						// The callback handle is set in every outcome, so MethodAndCallback waits
						// never hang on a failed or aborted call.
						this.CallbackEventNoLock.Set();
						AsyncInvokeContext.Current = null;
						m_objExecutingThread = null;

						if (m_objAsyncContext != null) {
							m_objAsyncContext = null;
						}
					}

					// Ensure not to reference the AsyncInvoke instance anymore
					lock (s_objInstancesLock) {
						// Removal happens last, after all handles are set, so the instance cannot
						// be collected while waiters still depend on its state.
						Instances.Remove(this);
					}
				}
			}
		}

		/// <summary>
		/// This method might be called asynchronously, so the varying members need to be synchronized
		/// using the Lock.
		/// </summary>
		/// <param name="intState"></param>
		/// <param name="objResult"></param>
		/// <param name="objException"></param>
		private void OnInvokeCompleted(EAsyncInvokeState intState, object objResult, Exception objException) {
			// ValueType values are copied, so no need to sychronize the get accessor.
			lock (Lock) {
				// The first state wins: an Abort that already set Aborted is not overwritten by
				// MethodCompleted or Failed.
				if (m_intState == EAsyncInvokeState.None)
					m_intState = intState;

				m_objResult = objResult;
				m_objException = objException;

				// The async handle is set for every outcome, including abort and failure.
				AsyncEventNoLock.Set();
			}
		}

		#endregion

		#region Public members

		#region Threading members

		protected object Lock { get { return m_objLock; } }

		#region IsCompleted, State

		/// <summary>
		/// Gets whether the asynchronous method AND callback have been completed or aborted.
		/// This method is just a small helper.
		/// </summary>
		protected bool IsCompletedNoLock {
			get {
				var objState = this.StateNoLock;
				// Aborted is not counted as completed here, so DoEvents keeps looping for an
				// aborted call until state changes.
				return (objState == EAsyncInvokeState.MethodAndCallbackCompleted || objState == EAsyncInvokeState.Failed);
			}
		}

		/// <summary>
		/// Gets whether the asynchronous method AND callback have been completed or aborted.
		/// </summary>
		public bool IsCompleted {
			get {
				lock (Lock) {
					return IsCompletedNoLock;
				}
			}
		}

		/// <summary>
		/// Gets whether the asynchronous method AND callback have been completed or aborted.
		/// This method is just a small helper.
		/// </summary>
		private bool IsAbortedOrFailedNoLock {
			get {
				var objState = this.StateNoLock;
				return (objState == EAsyncInvokeState.Aborted || objState == EAsyncInvokeState.Failed);
			}
		}

		/// <summary>
		/// Gets whether the asynchronous method AND callback have been completed or aborted.
		/// </summary>
		private bool IsAbortedOrFailed {
			get {
				lock (Lock) {
					return IsAbortedOrFailedNoLock;
				}
			}
		}
		#endregion

		/// <summary>
		/// Gets the asynchronous method delegate.
		/// </summary>
		protected Delegate Method { get { return m_objMethod; } }

		/// <summary>
		/// Gets the completed callback delegate.
		/// </summary>
		protected AsyncInvokeCallback CompletedCallback { get { return m_objCompletedCallback; } }

		/// <summary>
		/// Gets or returns the current async invoke state (synchronized).
		/// </summary>
		private EAsyncInvokeState State {
			get {
				lock (Lock)
					return StateNoLock;
			}
		}

		/// <summary>
		/// Gets or returns the current async invoke state.
		/// </summary>
		private EAsyncInvokeState StateNoLock { get { return m_intState; } }

		/// <summary>
		/// The thread mode used to dispatch the method delegate.
		/// </summary>
		public EAsyncInvokeMode ThreadMode { get { return m_intThreadMode; } }

		/// <summary>
		/// Gets whether the asynchronous call has been aborted.
		/// </summary>
		public bool IsAborted { get { return this.State == EAsyncInvokeState.Aborted; } }

		/// <summary>
		/// Throws an exception if the asynchronous call has been aborted.
		/// To be called by worker methods to validate proceeding with method executions.
		/// </summary>
		public void ValidateNotAborted() {
			if (this.IsAborted)
				throw new AsyncInvokeAbortedException();
		}

		/// <summary>
		/// Gets whether EndInvoke has been called on this instance.
		/// </summary>
		public bool EndInvokeCalled {
			get {
				lock (Lock)
					return this.EndInvokeCalledNoLock;
			}
		}

		/// <summary>
		/// Gets whether EndInvoke has been called on this instance.
		/// </summary>
		protected bool EndInvokeCalledNoLock { get { return m_bIsEndInvokeCalled; } }

		/// <summary>
		/// Sets whether EndInvoke has been called on this instance.
		/// </summary>
		private void SetEndInvokeCalledNoLock() {
			if (m_bIsEndInvokeCalled)
				throw new InvalidOperationException("EndInvoke is already called!");

			m_bIsEndInvokeCalled = true;
		}

		/// <summary>
		/// Gets the calling thread context (synchronized).
		/// </summary>
		public AsyncInvokeCallingContext Calling {
			get {
				lock (Lock)
					return this.CallingNoLock;
			}
		}

		/// <summary>
		/// Gets the calling context.
		/// </summary>
		private AsyncInvokeCallingContext CallingNoLock { get { return m_objCallingContext; } }

		/// <summary>
		/// Gets the dispatcher instance.
		/// </summary>
		private IAsyncInvokeDispatcher Dispatcher { get { return m_objDispatcher; } }

		/// <summary>
		/// Gets the asynchronous state.
		/// </summary>
		public object AsyncState {
			get {
				lock (Lock)
					return m_objAsyncState;
			}
		}

		/// <summary>
		/// Gets the thread currently executing the method delegate.
		/// Locked.
		/// </summary>
		public Thread ExecutingThread { get { lock (Lock) return m_objExecutingThread; } }

		/// <summary>
		/// Gets whether we are currently on the executing thread.
		/// Locked.
		/// </summary>
		public bool IsExecutingThread { get { return Thread.CurrentThread == this.ExecutingThread; } }

		/// <summary>
		/// Gets a value indicating whether the asynchronous operation completed synchronously.
		/// </summary>
		bool IAsyncResult.CompletedSynchronously { get { return this.ThreadMode == EAsyncInvokeMode.Synchronously; } }

		#endregion

		/// <summary>
		/// Aborts execution fo the asynchronous call.
		/// Note that this method himself is NOT THREADSAFE, but intrinsically threadsafe. So DONT call it from
		/// different threads concurrently.
		/// </summary>
		public void Abort() {
			// Aborting within the lock, so the thread callback is not able to 
			// executed in the meanwhile, but waits for a full lock.
			lock (Lock) {
				// Only a call that has not finished can be aborted; a completed or failed call
				// keeps its state.
				if (m_intState == EAsyncInvokeState.None) {
					try {
						// Setting AbortPending first, triggers the method delegate to throw AsyncInvokeAbortedException
						if (m_objAsyncContext != null) {
							m_objAsyncContext.Abort();
						}
					} finally {
						// The state is set in a finally block so the call counts as aborted even
						// if the context abort throws.
						m_intState = EAsyncInvokeState.Aborted;
					}
				}
			}
		}

		/// <summary>
		/// AbortedEvent synchronized getter.
		/// </summary>
		protected ManualResetEvent AbortedEvent { get { lock (Lock) return this.AbortedEventNoLock; } }

		/// <summary>
		/// AbortedEvent synchronized getter.
		/// </summary>
		protected ManualResetEvent AbortedEventNoLock {
			get {
				if (m_objAbortedWaitHandle == null)
					m_objAbortedWaitHandle = new ManualResetEvent(false);
				return m_objAbortedWaitHandle;
			}
		}

		/// <summary>
		/// Returns the wait handle for the Aborted event.
		/// </summary>
		public WaitHandle AbortedWaitHandle { get { return this.AbortedEvent; } }

		#region Asynchronous Event

		/// <summary>
		/// AsyncEvent synchronized getter.
		/// </summary>
		protected ManualResetEvent AsyncEvent { get { lock (Lock) return AsyncEventNoLock; } }

		/// <summary>
		/// AsyncEvent synchronized getter.
		/// </summary>
		protected ManualResetEvent AsyncEventNoLock {
			get {
				if (m_objAsyncWaitHandle == null)
					m_objAsyncWaitHandle = new ManualResetEvent(false);
				return m_objAsyncWaitHandle;
			}
		}

		/// <summary>
		/// Returns the wait handle for the Async event.
		/// </summary>
		public WaitHandle AsyncWaitHandle { get { return this.AsyncEvent; } }

		#endregion

		#region Callback Event

		/// <summary>
		/// CallbackEvent synchronized getter.
		/// </summary>
		protected ManualResetEvent CallbackEvent { get { lock (Lock) return this.CallbackEventNoLock; } }

		/// <summary>
		/// CallbackEvent synchronized getter.
		/// </summary>
		protected ManualResetEvent CallbackEventNoLock {
			get {
				if (m_objCallbackWaitHandle == null)
					m_objCallbackWaitHandle = new ManualResetEvent(false);
				return m_objCallbackWaitHandle;
			}
		}

		/// <summary>
		/// Returns the wait handle for the Callback event.
		/// </summary>
		public WaitHandle CallbackWaitHandle { get { return this.CallbackEvent; } }

		#endregion

		/// <summary>
		/// Gets the resulting delegate method.
		/// This method blocks until the delegate method AND callback delegate has been completed processing.
		/// 
		/// EndInvoke throws exceptions thrown in the CompletedCallback delegate. So exceptions triggered in the callback
		/// are rethrown here to simplify the handling of exceptions.
		/// </summary>
		/// <returns></returns>
		public object EndInvoke() {
			// Inside an asynchronous context only the method is awaited, since waiting for a
			// callback from within async code could block on itself.
			if (AsyncInvokeContext.IsAsync)
				return EndInvoke(EAsyncInvokeWaitMode.Method);
			else
				return EndInvoke(EAsyncInvokeWaitMode.MethodAndCallback);
		}

		/// <summary>
		///
		/// EndInvoke throws exceptions thrown in the CompletedCallback delegate. So exceptions triggered in the callback
		/// are rethrown here to simplify the handling of exceptions.
		/// </summary>
		/// <param name="intWait"></param>
		/// <returns></returns>
		[HandleProcessCorruptedStateExceptions]
		[SecurityCritical]
		public object EndInvoke(EAsyncInvokeWaitMode intWait) {
			try {
				bool bExecutingThread;
				// On the executing thread, EndInvoke is allowed only once the awaited events are
				// already set, since waiting there would deadlock.
				lock (Lock) {
					bExecutingThread = this.IsExecutingThread;
					if (bExecutingThread) {
						if (!AsyncEventNoLock.WaitOne(0))
							throw new InvalidOperationException("Not possible to call EndInvoke on the executing thread!");
						if (intWait == EAsyncInvokeWaitMode.MethodAndCallback && !CallbackEventNoLock.WaitOne(0))
							throw new InvalidOperationException("Not possible to call EndInvoke on the executing thread when waiting for the callback to finish!");
					}

					// This throws on a second EndInvoke call, so each instance yields its result
					// at most once.
					this.SetEndInvokeCalledNoLock();

					// On the executing thread, OperationCompleted is left to the end of
					// ThreadCallback, which sees EndInvokeCalled and runs it there.
					if (!bExecutingThread)
						this.OnSynchronizationContextCompleted();

					if (m_intState == EAsyncInvokeState.Aborted)
						throw new AsyncInvokeAbortedException();
				}

				// Aborted and failed calls skip the wait, as their result is already fixed.
				// Timeout is -1, so these waits are unbounded.
				if (!this.IsAbortedOrFailed) {
					// Coming here when, the state is not yet completed/aborted. Means unknown exceptions in 
					// the dispatcher might cause the asynchronous event not to be released. To prevent deadlocks,
					// the wait times out.
					if (!AsyncEvent.WaitOne(Timeout))
						throw new TimeoutException("Waiting for the AsyncEvent timed out!");

					if (intWait == EAsyncInvokeWaitMode.MethodAndCallback && !CallbackEvent.WaitOne(Timeout))
						throw new ApplicationException("Waiting for the callback event timed out!");
				}

				lock (Lock) {
					if (m_intState == EAsyncInvokeState.Failed) {
						if (m_objException == null)
							throw new ApplicationException("Weird, the exception reference is not set!");
						// The exception is the one thrown by the method, or its
						// ApplicationException wrapper for SystemExceptions.
						throw ExceptionUtility.PreserveStackTrace(m_objException);
					}

					if (m_objException != null)
						throw new ApplicationException("Weird, the state is not set to failed, but the exception is set!");

					return m_objResult;
				}
			} catch (Exception exc) {
				// SystemExceptions are treated as ApplicationExceptions
				if (exc is SystemException)
					exc = new ApplicationException(exc.ToString());

				// Only the first exception on this thread is captured, like in ThreadCallback.
				if (s_objThreadCallbackException == null)
					s_objThreadCallbackException = ExceptionDispatchInfo.Capture(exc);

				throw ExceptionUtility.PreserveStackTrace(exc);
			}
		}

		/// <summary>
		/// Suppresses the processing of the completed event issued at the end of a thread callback.
		/// </summary>
		public void SuppressEndInvoke() {
			lock (Lock) {
				// This marks EndInvoke as called without waiting, so a later EndInvoke throws
				// InvalidOperationException.
				this.SetEndInvokeCalledNoLock();

				if (!IsExecutingThread)
					OnSynchronizationContextCompleted();
			}
		}

		/// <summary>
		/// 
		/// Guaranteed to be called once only.
		/// </summary>
		private void OnSynchronizationContextCompleted() {
			// The flag makes OperationCompleted run at most once, even though both EndInvoke and
			// ThreadCallback can reach here.
			if (!m_bSynchronizationContextCompleted) {
				m_bSynchronizationContextCompleted = true;
				if (m_objCallingContext != null) {
					var objCallingSynchronizationContext = m_objCallingContext.SynchronizationContext;
					if (objCallingSynchronizationContext != null)
						objCallingSynchronizationContext.OperationCompleted();
				}
			}
		}

		/// <summary>
		///		Calls Application.DoEvents() until the current operation is finished.
		/// </summary>
		/// <returns></returns>
		public void DoEvents() {
			// This pumps Windows Forms messages on the calling thread; an aborted call never
			// becomes IsCompleted, so this loop would not end for it.
			while (!this.IsCompleted)
				Application.DoEvents();
		}

		/// <summary>
		/// 	Waits until the asynchronous call has been finished, that means the	delegate has been completed.
		/// </summary>
		/// <returns></returns>
		public void Wait() {
			if (!this.AsyncWaitHandle.WaitOne(Timeout))
				throw new TimeoutException("The wait timed out!");
		}

		/// <summary>
		/// 	Waits until the asynchronous call has been finished, that means the	delegate has been completed <b>OR</b>
		/// 	the asynchronous call has been aborted.
		/// </summary>
		/// <returns></returns>
		public EAsyncInvokeCompletedStatus WaitCompletedOrAborted(EAsyncInvokeWaitMode intWait) {
			// An empty array adds no extra abort handles, leaving only the completion and aborted
			// handles.
			return WaitCompletedOrAbortedInternal<WaitHandle>(intWait, new WaitHandle[0]);
		}

		/// <summary>
		/// Waits until the asynchronous call has been finished, that means the
		/// delegate has been completed <b>OR</b> the asynchronous call has been
		/// aborted.
		/// </summary>
		/// <returns></returns>
		public EAsyncInvokeCompletedStatus WaitCompletedOrAborted(EAsyncInvokeWaitMode intWait, WaitHandle objAbortEvent) {
			if (this.IsAborted)
				return EAsyncInvokeCompletedStatus.Aborted;

			if (this.IsCompleted)
				return EAsyncInvokeCompletedStatus.Completed;

			return WaitCompletedOrAbortedInternal<WaitHandle>(intWait, new WaitHandle[] { objAbortEvent });
		}

		/// <summary>
		/// Waits until the asynchronous call has been finished, that means the
		/// delegate has been completed <b>OR</b> the asynchronous call has been
		/// aborted.
		/// </summary>
		/// <returns>Returns if the aSync completed or was aborted.</returns>
		private EAsyncInvokeCompletedStatus WaitCompletedOrAbortedInternal<T>(EAsyncInvokeWaitMode intWait, IEnumerable<T> objAbortEvents)
			where T : WaitHandle {
			List<WaitHandle> objWaitHandles = new List<WaitHandle>(3);

			int intCompletionIndex = 0;
			if (intWait == EAsyncInvokeWaitMode.Method) {
				// The completion handle is always at index 0, so a WaitAny result of 0 means
				// Completed and any other index means an abort.
				objWaitHandles.Add(this.AsyncWaitHandle); intCompletionIndex++;
			} else {
				objWaitHandles.Add(this.CallbackWaitHandle); intCompletionIndex++;
			}

			objWaitHandles.Add(this.AbortedWaitHandle);

			foreach (var objAbortEvent in objAbortEvents) {
				objWaitHandles.Add(objAbortEvent);
			}

			int intResult = WaitHandle.WaitAny(objWaitHandles.ToArray(), Timeout);

			if (intResult == WaitHandle.WaitTimeout)
				throw new TimeoutException("Waiting for the AsyncInvoke handles timed out!");

			if (intResult == 0)
				return EAsyncInvokeCompletedStatus.Completed;

			return EAsyncInvokeCompletedStatus.Aborted;
		}

		/// <summary>
		/// The index returned by WaitAny&lt;T&gt; is discarded here.
		/// </summary>
		public static void WaitAny(params AsyncInvoke[] arrItems) {

			WaitAny<AsyncInvoke>(arrItems);
		}

		/// <summary>
		/// Each item adds two handles, so the returned index i maps to item i / 2; an even index
		/// means completed and an odd one aborted. Example: index 5 means the third item was
		/// aborted.
		/// </summary>
		public static int WaitAny<T>(IEnumerable<T> objItems)
			where T : AsyncInvoke {

			List<WaitHandle> lstWaitHandles = new List<WaitHandle>();

			foreach (var objItem in objItems) {
				lstWaitHandles.Add(objItem.AsyncWaitHandle);
				lstWaitHandles.Add(objItem.AbortedWaitHandle);
			}

			// WaitAny would reject an empty array, so an empty item list is reported here.
			if (lstWaitHandles.Count == 0)
				throw new ArgumentException("No valid wait handles!", "objWaitHandles");

			return WaitHandle.WaitAny(lstWaitHandles.ToArray(), Timeout);
		}

		/// <summary>
		/// Wait for all completion signals, throws the first exception raised during any EndInvoke
		/// call.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="objItems"></param>
		[HandleProcessCorruptedStateExceptions]
		[SecurityCritical]
		public static TResult[] EndInvoke<T, TResult>(IEnumerable<T> objItems, bool bDisposeResult)
			where T : AsyncInvoke {

			ExceptionCollection objExceptions = new ExceptionCollection();
			List<TResult> objResults = new List<TResult>();

			foreach (var objItem in objItems) {
				// Items whose EndInvoke was already called are skipped and add no entry to the
				// result array.
				if (!objItem.EndInvokeCalled) {
					TResult objResult = default(TResult);
					try {
						objResult = (TResult)objItem.EndInvoke();
					} catch (Exception exc) {
						objExceptions.Add(exc);
					}

					// With bDisposeResult the results are disposed and the returned array is
					// empty.
					if (bDisposeResult) {
						if (objResult is IDisposable)
							((IDisposable)objResult).Dispose();
					} else
						objResults.Add(objResult);
				}
			}

			// All items are ended before the first collected exception is thrown, so no item is
			// left without EndInvoke.
			if (objExceptions.Count > 0) {
				// Rethrow the exception while preserving the stack trace
				throw ExceptionUtility.PreserveStackTrace(objExceptions[0]);
			}

			return objResults.ToArray();
		}

		#endregion


		[NonSerialized]
		private readonly object m_objLock = new object();

		private Delegate m_objMethod;
		private AsyncInvokeCallback m_objCompletedCallback;

		private IAsyncInvokeDispatcher m_objDispatcher;

		private EAsyncInvokeState m_intState;

		private object m_objAsyncState;

		private bool m_bIsEndInvokeCalled;

		private Exception m_objException;

		private EAsyncInvokeMode m_intThreadMode;

		/// <summary>
		/// Releases if the *asynchronous* method is executed (non-interuptable).
		/// </summary>
		private ManualResetEvent m_objAsyncWaitHandle;

		/// <summary>
		/// Indicates only if the asynchronous method has been aborted (before or while executed).
		/// </summary>
		private ManualResetEvent m_objAbortedWaitHandle;

		/// <summary>
		/// Indicates whether the callback has also been completed.
		/// </summary>
		private ManualResetEvent m_objCallbackWaitHandle;

		private object m_objResult;

		private bool m_bSynchronizationContextCompleted;

		private Thread m_objExecutingThread;

		/// <summary>
		/// Contains the WindowsWithSynchronizationContext SynchronizationContext
		/// that invoked this BeginInvoke, as well as the starting culture
		/// of the calling thread.
		/// </summary>
		private AsyncInvokeCallingContext m_objCallingContext;

		private AsyncInvokeContext m_objAsyncContext;

		/// <summary>
		/// This value prevents the event handlers below from running more than once.
		/// </summary>
		private int m_bIsDispatched;

		/// <summary>
		/// -1 is the infinite timeout for WaitOne and WaitAny.
		/// </summary>
		public const int DefaultTimeout = -1;

		/// <summary>
		/// -1, means infinity!
		/// </summary>
		public static int Timeout { get { return DefaultTimeout; } }


		private enum EAsyncInvokeState : byte {

			None,
			/// <summary>
			/// The delegate method has been completed.
			/// </summary>
			MethodCompleted,

			/// <summary>
			/// The delegate method and the callback have been completed.
			/// </summary>
			MethodAndCallbackCompleted,

			/// <summary>
			/// The delegate has been aborted.
			/// </summary>
			Aborted,

			/// <summary>
			/// An unknown exception in the thread callback has been thrown, and
			/// the event was triggered forcefully.
			/// </summary>
			Failed
		}

	}

}
