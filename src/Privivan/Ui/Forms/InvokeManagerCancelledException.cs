#region Using Directives

using System;
using System.Runtime.Serialization;

#endregion

namespace Privivan.Ui.Forms
{
	/// <summary>
	///  Represents the exception that is thrown if the invoking thread
	///  within the <see cref="SynchronousInvokeManager"/> is aborted/cancelled.
	/// </summary>
	public class InvokeManagerCancelledException : Privivan.Runtime.AsyncInvokeAbortedException
	{
		#region Construction

		public InvokeManagerCancelledException() : base()
		{
		}

		/// <summary>
		/// Keeps the failure behind the cancellation as the inner exception so callers can still
		/// inspect it.
		/// </summary>
		public InvokeManagerCancelledException(string strMessage, Exception objInnerException)
			: base(strMessage, objInnerException)
		{
		}

		/// <summary>
		/// Used when an instance is deserialized; restoring the stored state is left to the base
		/// constructor.
		/// </summary>
		protected InvokeManagerCancelledException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		#endregion

	} // class InvokeManagerCancelledException

} // namespace Privivan.Ui.Forms
