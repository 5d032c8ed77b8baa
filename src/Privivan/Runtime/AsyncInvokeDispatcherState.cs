namespace Privivan.Runtime
{
	/// <summary>
	/// The stages an asynchronous call reports to its <see cref="IAsyncInvokeDispatcher"/>, in
	/// the order they happen: Queue, Method, Callback, then Completed or Aborted.
	/// </summary>
	public enum AsyncInvokeDispatcherState
	{
		/// <summary>
		/// No stage; never reported.
		/// </summary>
		None,

		/// <summary>
		/// The call is queued and waits to be dispatched.
		/// </summary>
		Queue,

		/// <summary>
		/// The call is dispatched and its method runs.
		/// </summary>
		Method,

		/// <summary>
		/// The method has ended and the completed callback runs.
		/// </summary>
		Callback,

		/// <summary>
		/// The call and its callback have ended.
		/// </summary>
		Completed,

		/// <summary>
		/// The call was aborted and its callback has ended.
		/// </summary>
		Aborted,
	}
}
