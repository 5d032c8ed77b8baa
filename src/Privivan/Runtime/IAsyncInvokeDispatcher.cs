namespace Privivan.Runtime
{
	/// <summary>
	/// Receives the stage changes of the asynchronous calls it started and decides when queued
	/// calls are dispatched.
	/// </summary>
	public interface IAsyncInvokeDispatcher
	{
		/// <summary>
		/// Called by <paramref name="objInvoke"/> each time it enters a new stage.
		/// </summary>
		void AsyncInvokeStateChanged(AsyncInvoke objInvoke, AsyncInvokeDispatcherState intState);

		/// <summary>
		/// Dispatches the queued calls that may run now.
		/// </summary>
		void DispatchQueue();
	}
}
