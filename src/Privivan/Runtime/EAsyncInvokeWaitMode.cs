namespace Privivan.Runtime
{
	/// <summary>
	/// What a wait on an asynchronous call waits for.
	/// </summary>
	public enum EAsyncInvokeWaitMode
	{
		/// <summary>
		/// Until the method has run (or the call was aborted or failed).
		/// </summary>
		Method,

		/// <summary>
		/// Until the method and its completed callback have run.
		/// </summary>
		MethodAndCallback,
	}
}
