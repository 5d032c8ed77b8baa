using System;
using System.Threading;

namespace Privivan.Runtime
{
	/// <summary>
	/// The context of an <see cref="AsyncTask"/>, current while the task method and the task's
	/// completed callback run. It reports back to the synchronization context of the thread that
	/// began the task.
	/// </summary>
	public class AsyncTaskContext : AsyncContext
	{
		/// <summary>
		/// One slot per thread, like <see cref="AsyncInvokeContext.Current"/>.
		/// </summary>
		[ThreadStatic]
		private static AsyncTaskContext s_objCurrent;

		private readonly Object m_objAsyncState;
		private SynchronizationContext m_objSynchronizationContext;
		private AsyncInvokeContext m_objInvokeContext;

		public AsyncTaskContext(Object objAsyncState)
		{
			m_objAsyncState = objAsyncState;
		}

		/// <summary>
		/// Gets the state given to BeginTask.
		/// </summary>
		public Object AsyncState
		{
			get { return m_objAsyncState; }
		}

		/// <summary>
		/// Gets or sets the context of the invoke that runs the task's completion; null outside it.
		/// </summary>
		internal AsyncInvokeContext InvokeContext
		{
			get { return m_objInvokeContext; }
			set { m_objInvokeContext = value; }
		}

		/// <summary>
		/// Sets the synchronization context taken on the thread that began the task.
		/// </summary>
		internal SynchronizationContext SynchronizationContextInternal
		{
			set { m_objSynchronizationContext = value; }
		}

		protected override Boolean IsValid
		{
			get { return (m_objInvokeContext != null); }
		}

		/// <summary>
		/// True if the task context was aborted, or the invoke that completes the task was.
		/// </summary>
		public override Boolean IsAborted
		{
			get { return this.IsAbortPending || (this.IsValid && m_objInvokeContext.IsAborted); }
		}

		public override SynchronizationContext SynchronizationContext
		{
			get { return m_objSynchronizationContext; }
			set { m_objSynchronizationContext = value; }
		}

		/// <summary>
		/// Gets the context of the task running on this thread; null outside a task.
		/// </summary>
		public static AsyncTaskContext Current
		{
			get { return s_objCurrent; }
			internal set { s_objCurrent = value; }
		}
	}
}
