namespace Privivan.Runtime
{
	/// <summary>
	/// An invoke provider that starts tasks: a method that may start further calls, with one
	/// completed callback run after all of them have ended.
	/// </summary>
	public interface IAsyncTaskProvider : IAsyncInvokeProvider
	{
		AsyncTask BeginTask(AsyncTaskProvider.AsyncTaskCallback objMethod, AsyncInvoke.AsyncInvokeCallback objCompletedCallback);
	}
}
