using System.ComponentModel;

namespace Privivan.Runtime
{
	/// <summary>
	/// The shared invoke provider: every call it queues is dispatched at once. Invoke managers
	/// created from it forward their calls to it, so it dispatches theirs too.
	/// </summary>
	[DesignerCategory("Code")]
	public class AsyncInvokePool : AsyncTaskProvider
	{
		public AsyncInvokePool()
		{
		}

		/// <summary>
		/// Dispatches a snapshot of the queue; a call leaves the queue when it reports the Method
		/// stage, and a call dispatched twice starts only once.
		/// </summary>
		protected override void DispatchQueueCore()
		{
			AsyncInvoke[] arrQueued;

			lock (this.Lock)
				arrQueued = this.Queue.ToArray();

			for (int intIndex = 0; intIndex < arrQueued.Length; intIndex++)
				arrQueued[intIndex].Dispatch();
		}
	}
}
