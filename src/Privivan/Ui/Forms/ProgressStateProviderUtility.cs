using System;
using Privivan.Runtime;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Helper methods for the <c>IProgressStateProvider</c> interface.
	/// </summary>
	public static class ProgressStateProviderUtility
	{
		/// <summary>
		/// Invokes the display progress with the intent of performing a task in a different thread.
		/// </summary>
		/// <param name="objInvokes">
		/// The accounting class determining whether cross-thread calls are necessary.
		/// </param>
		/// <param name="objMethod">
		/// The method executing the task.
		/// </param>
		/// <param name="objCompletedCallback">
		/// Callback raised within <paramref name="objInvokes"/>.EndInvoke to cleanup the progress state.
		/// </param>
		public static AsyncInvokeVoid BeginProgressAsync(this IProgressStateProvider objProgressStateProvider, IAsyncInvokeProvider objInvokes, ProgressStateAsyncCallback objMethod, AsyncInvoke.AsyncInvokeCallback objCompletedCallback = null)
		{
			// Progress begins on the calling thread; the worker only gets a wrapper bound to its
			// async context.
			var objProgressState = objProgressStateProvider.BeginProgress();
			ProgressStateAsync objProgressStateAsync = null;
			return objInvokes.BeginInvoke(delegate()
			{
				var objAsyncContext = AsyncInvokeContext.Current;

				objProgressStateAsync = new ProgressStateAsync(objProgressState, objAsyncContext);

				objMethod(objProgressStateAsync);
			}, delegate()
			{
				var objAsyncContext = AsyncInvokeContext.Current;
				try
				{
					// EndInvoke may already have been called by someone else; it is only called
					// here if not.
					if (!objAsyncContext.EndInvokeCalled)
					{
						objAsyncContext.EndInvoke();
					}
				}
				catch (AsyncInvokeAbortedException)
				{
					// Obviously, EndInvoke() was called while this thread was running. Ignore this exception.
				}
				catch (Exception objException)
				{
					throw ExceptionUtility.PreserveStackTrace(objException);
				}
				finally
				{
					// End EndInvoke() querying progressState!
					if (objProgressStateAsync != null)
					{
						objProgressStateAsync.Dispose();
						objProgressStateAsync = null;
					}
					// The progress state is disposed through the async context, on the thread that
					// began it.
					objAsyncContext.SendAlways(delegate()
					{
						if (objProgressState != null)
						{
							objProgressState.Dispose();
							objProgressState = null;
						}
					});

					if (objCompletedCallback != null)
					{
						objCompletedCallback();
					}
				}
			});
		}
	}
}
