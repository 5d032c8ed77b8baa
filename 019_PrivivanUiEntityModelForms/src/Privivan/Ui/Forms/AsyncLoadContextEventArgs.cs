using System;
using Privivan.Runtime;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Passed to <see cref="ILoadableControl.OnLoadData"/> on the loader thread: the load's context
	/// and the provider to start further background calls with, which the load waits for before it
	/// binds.
	/// </summary>
	public class AsyncLoadContextEventArgs : EventArgs
	{
		public AsyncLoadContextEventArgs(IAsyncLoadContext objContext, IAsyncInvokeProvider objInvokes)
		{
			Context = objContext;
			Invokes = objInvokes;
		}

		public IAsyncLoadContext Context { get; private set; }

		public IAsyncInvokeProvider Invokes { get; private set; }
	}
}
