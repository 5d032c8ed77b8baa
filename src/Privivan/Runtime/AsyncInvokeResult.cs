/*
 * Runs a method that returns a TResult: InvokeMethod calls the InvokeResultCallback and returns
 * its value as an object, and the EndInvoke overloads cast it back to TResult.
 */
using System;

namespace Privivan.Runtime
{
	public class AsyncInvokeResult<TResult> : AsyncInvoke
    {
        public delegate TResult InvokeResultCallback();

        /// <summary>
        /// Internal, so instances are created by AsyncInvokeProvider.BeginInvoke&lt;TResult&gt;.
        /// </summary>
        internal AsyncInvokeResult(IAsyncInvokeDispatcher objProvider, Delegate objMethod, AsyncInvokeCallback objCompletedCallback, EAsyncInvokeMode intThreadMode, Object objAsyncState)
            : base(objProvider, objMethod, objCompletedCallback, intThreadMode, objAsyncState)
        {}

        /// <summary>
        /// The delegate must be an InvokeResultCallback; any other delegate type throws
        /// InvalidCastException here.
        /// </summary>
        protected override object InvokeMethod(Delegate objMethod)
        {
            InvokeResultCallback objCallback = (InvokeResultCallback) objMethod;

            return objCallback();
        }

        [System.Diagnostics.DebuggerStepThrough]
        [System.Diagnostics.DebuggerNonUserCode]
        public new TResult EndInvoke()
        {
            return ValidateResult(base.EndInvoke());
        }

        [System.Diagnostics.DebuggerStepThrough]
        [System.Diagnostics.DebuggerNonUserCode]
        public new TResult EndInvoke(EAsyncInvokeWaitMode intWait)
        {
            return ValidateResult(base.EndInvoke(intWait));
        }

        /// <summary>
        /// A null result becomes default(TResult), for example 0 for int; any other object is cast
        /// and throws InvalidCastException if it is not a TResult.
        /// </summary>
        private static TResult ValidateResult(object objResult)
        {
            if (objResult != null)
                return (TResult) objResult;
            else
                return default(TResult);
        }
    }
}
