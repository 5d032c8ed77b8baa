namespace Privivan.Runtime
{
	/// <summary>
	/// How a wait for an asynchronous call ended.
	/// </summary>
	public enum EAsyncInvokeCompletedStatus
	{
		/// <summary>
		/// The call completed.
		/// </summary>
		Completed,

		/// <summary>
		/// The call was aborted, or the wait was ended by an abort handle.
		/// </summary>
		Aborted,
	}
}
