using System;
using System.Runtime.Serialization;

namespace Privivan.Runtime
{
    /// <summary>
    /// The exception thrown into an asynchronously invoked method, or out of its EndInvoke, when
    /// the invocation was aborted before it completed.
    /// </summary>
    [Serializable]
    public class AsyncInvokeAbortedException : OperationCanceledException
    {
        public AsyncInvokeAbortedException() : base("The asynchronous invocation was aborted.")
        {
        }

        public AsyncInvokeAbortedException(string strMessage) : base(strMessage)
        {
        }

        public AsyncInvokeAbortedException(string strMessage, Exception objInnerException) : base(strMessage, objInnerException)
        {
        }

        protected AsyncInvokeAbortedException(SerializationInfo objInfo, StreamingContext objContext) : base(objInfo, objContext)
        {
        }
    }
}
