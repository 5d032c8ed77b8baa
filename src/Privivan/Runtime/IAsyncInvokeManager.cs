namespace Privivan.Runtime
{
	/// <summary>
	/// An invoke provider that collects the calls it started once they are completed or aborted,
	/// so they can be waited for and ended together.
	/// </summary>
	public interface IAsyncInvokeManager : IAsyncInvokeProvider
	{
		/// <summary>
		/// Waits until every call started through the manager is completed or aborted.
		/// </summary>
		void WaitAllCompletedOrAborted(EAsyncInvokeWaitMode intWait);

		/// <summary>
		/// Ends every collected call; throws the first exception of a failed call.
		/// </summary>
		void EndInvoke();
	}
}
