using System;
using System.Runtime.Serialization;

namespace Privivan.Runtime
{
	/// <summary>
	/// Thrown by <see cref="AsyncInvoke.EndInvoke()"/> and <see cref="AsyncInvoke.ValidateNotAborted"/>
	/// when the asynchronous call has been aborted. It is an <see cref="ApplicationException"/>:
	/// AsyncInvoke wraps every <see cref="SystemException"/> into an ApplicationException, so an
	/// abort must not be one to reach the handlers that catch it by type.
	/// </summary>
	[Serializable]
	public class AsyncInvokeAbortedException : ApplicationException
	{
		public AsyncInvokeAbortedException()
			: base("The asynchronous call has been aborted!")
		{
		}

		public AsyncInvokeAbortedException(string strMessage, Exception objInnerException)
			: base(strMessage, objInnerException)
		{
		}

		protected AsyncInvokeAbortedException(SerializationInfo objInfo, StreamingContext objContext)
			: base(objInfo, objContext)
		{
		}
	}
}
