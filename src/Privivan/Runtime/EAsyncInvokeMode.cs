namespace Privivan.Runtime
{
	/// <summary>
	/// Where <see cref="AsyncInvoke.Dispatch"/> runs the method of an asynchronous call.
	/// </summary>
	public enum EAsyncInvokeMode
	{
		/// <summary>
		/// On a thread pool thread, with the caller's security context.
		/// </summary>
		SafeThreadPool,

		/// <summary>
		/// On a thread pool thread, without passing on the caller's security context.
		/// </summary>
		UnsafeThreadPool,

		/// <summary>
		/// On a new background thread in a single-threaded apartment.
		/// </summary>
		NewThreadSTA,

		/// <summary>
		/// On a new background thread in a multi-threaded apartment.
		/// </summary>
		NewThreadMTA,

		/// <summary>
		/// On the calling thread, before BeginInvoke returns.
		/// </summary>
		Synchronously,

		/// <summary>
		/// The mode the providers use when none is given: the method runs on the safe thread pool,
		/// and its callback reports back to the calling synchronization context (message loop).
		/// </summary>
		Message = SafeThreadPool,
	}
}
