using System;

namespace Privivan.Runtime
{
	/// <summary>
	/// The <see cref="AsyncInvokeContext.Current"/> of the thread that runs the method and callback
	/// of an <see cref="AsyncInvoke"/>. An abort reaches the running method through it at once,
	/// before the invoke itself is marked aborted.
	/// </summary>
	internal sealed class AsyncInvokeCallbackContext : AsyncInvokeContext
	{
		public AsyncInvokeCallbackContext(AsyncInvoke objAsyncInvoke)
			: base(objAsyncInvoke)
		{
		}

		public override Boolean IsAborted
		{
			get { return this.IsAbortPending || base.IsAborted; }
		}
	}
}
