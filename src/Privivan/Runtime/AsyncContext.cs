using System;
using System.Threading;
using System.Windows.Forms;

namespace Privivan.Runtime
{
	/// <summary>
	/// The context code sees while it runs asynchronously: whether its work was aborted, and the
	/// synchronization context of the thread that started it, through which delegates are sent
	/// (synchronously) or posted (asynchronously) back to that thread.
	/// </summary>
	public abstract class AsyncContext
	{
		/// <summary>
		/// Raised by <see cref="Abort"/>; held as an int for <see cref="SafeSignal"/>.
		/// </summary>
		private int m_bIsAbortPending;

		protected AsyncContext()
		{
		}

		/// <summary>
		/// Gets whether the context is bound to the work it describes.
		/// </summary>
		protected abstract Boolean IsValid { get; }

		/// <summary>
		/// Gets whether <see cref="Abort"/> was called on this context.
		/// </summary>
		protected Boolean IsAbortPending
		{
			get { return SafeSignal.Get(ref m_bIsAbortPending); }
		}

		/// <summary>
		/// Gets whether the work was aborted.
		/// </summary>
		public virtual Boolean IsAborted
		{
			get { return this.IsAbortPending; }
		}

		/// <summary>
		/// Gets or sets the synchronization context of the thread that started the work; null when
		/// there is none.
		/// </summary>
		public abstract SynchronizationContext SynchronizationContext { get; set; }

		/// <summary>
		/// Marks the work as aborted; code that polls <see cref="IsAborted"/> or calls
		/// <see cref="ValidateNotAborted"/> stops.
		/// </summary>
		public void Abort()
		{
			SafeSignal.Set(ref m_bIsAbortPending, true);
		}

		/// <summary>
		/// Throws <see cref="AsyncInvokeAbortedException"/> if the work was aborted.
		/// </summary>
		public void ValidateNotAborted()
		{
			if (this.IsAborted)
				throw new AsyncInvokeAbortedException();
		}

		/// <summary>
		/// Gets the synchronization context to send or post to; without one, a plain context runs
		/// sent delegates on the current thread and posted ones on the thread pool.
		/// </summary>
		private SynchronizationContext GetTargetContext()
		{
			SynchronizationContext objContext = this.SynchronizationContext;
			if (objContext == null)
				objContext = new SynchronizationContext();
			return objContext;
		}

		/// <summary>
		/// Runs <paramref name="objMethod"/> on the starting thread and waits for it, whether the
		/// work was aborted or not.
		/// </summary>
		public void SendAlways(MethodInvoker objMethod)
		{
			this.GetTargetContext().Send(delegate { objMethod(); }, null);
		}

		/// <summary>
		/// Runs <paramref name="objMethod"/> on the starting thread and waits for it, unless the
		/// work is aborted by the time it would run.
		/// </summary>
		public void SendNotAborted(MethodInvoker objMethod)
		{
			this.GetTargetContext().Send(delegate
				{
					if (this.IsAborted == false)
						objMethod();
				}, null);
		}

		/// <summary>
		/// Queues <paramref name="objMethod"/> to the starting thread and returns at once, whether
		/// the work was aborted or not.
		/// </summary>
		public void PostAlways(MethodInvoker objMethod)
		{
			this.GetTargetContext().Post(delegate { objMethod(); }, null);
		}
	}
}
