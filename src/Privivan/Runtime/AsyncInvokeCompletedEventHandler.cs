namespace Privivan.Runtime
{
	/// <summary>
	/// Handles the <see cref="AsyncInvokeProvider.AsyncInvokeCompleted"/> event.
	/// </summary>
	public delegate void AsyncInvokeCompletedEventHandler(object sender, AsyncInvokeCompletedEventArgs e);
}
