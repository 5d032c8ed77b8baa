using System;
using System.Runtime.Serialization;

namespace Privivan.Runtime
{
	/// <summary>
	/// Thrown by <see cref="AsyncInvoke.EndInvoke()"/> and <see cref="AsyncInvoke.ValidateNotAborted"/>
	/// when the asynchronous call has been aborted.
	/// </summary>
	[Serializable]
	public class AsyncInvokeAbortedException : ApplicationException
	{
		public AsyncInvokeAbortedException()
			: base("The asynchronous call has been aborted!")
		{
		}

		protected AsyncInvokeAbortedException(SerializationInfo objInfo, StreamingContext objContext)
			: base(objInfo, objContext)
		{
		}
	}
}
