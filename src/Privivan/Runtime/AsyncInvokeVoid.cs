/*
 * Runs a method with no result: InvokeMethod runs the delegate and returns the shared Void object,
 * and EndInvoke checks that it got exactly that object back.
 */
using System;

namespace Privivan.Runtime
{
	public class AsyncInvokeVoid : AsyncInvoke, IDisposable
	{
		public delegate void InvokeVoidCallback();

		public static readonly Object Void = new Object();
        
        internal AsyncInvokeVoid(IAsyncInvokeDispatcher objProvider, Delegate objMethod, AsyncInvokeCallback objCompletedCallback, EAsyncInvokeMode intThreadMode, Object objAsyncState)
			: base(objProvider, objMethod, objCompletedCallback, intThreadMode, objAsyncState)
		{}
		
        [System.Diagnostics.DebuggerStepThrough]
        [System.Diagnostics.DebuggerNonUserCode]
        public new void EndInvoke()
		{
            // Any result other than Void, including null, throws ApplicationException.
            if (base.EndInvoke() != Void)
                throw new ApplicationException("Weird, the result is not null!");
        }

		protected override Object InvokeMethod(Delegate objMethod)
		{
			(objMethod as InvokeVoidCallback)();

			return Void;
        }

        /// <summary>
        /// Disposing calls EndInvoke, so a using block ends the invoke when it closes.
        /// </summary>
        void IDisposable.Dispose()
        {
            this.EndInvoke();
        }
	}
}
