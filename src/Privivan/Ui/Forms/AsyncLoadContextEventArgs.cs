using System;
using Privivan.Runtime;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Passed to <see cref="ILoadableControl.OnLoadData"/> on the loader thread: the provider to
	/// start further background calls with, which the load waits for before it binds.
	/// </summary>
	public class AsyncLoadContextEventArgs : EventArgs
	{
		public AsyncLoadContextEventArgs(IAsyncInvokeProvider objInvokes)
		{
			Invokes = objInvokes;
		}

		public IAsyncInvokeProvider Invokes { get; private set; }
	}
}
