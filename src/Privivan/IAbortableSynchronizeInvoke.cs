using System;
using System.ComponentModel;
using System.Threading;

namespace Privivan
{
	/// <summary>
	/// An <see cref="ISynchronizeInvoke"/> whose queued calls can be cancelled: a call whose token
	/// is cancelled before it runs is dropped.
	/// </summary>
	public interface IAbortableSynchronizeInvoke : ISynchronizeInvoke
	{
		/// <summary>
		/// Queues <paramref name="objMethod"/> to the thread of the object, unless
		/// <paramref name="objCancellation"/> is cancelled before it runs.
		/// </summary>
		IAsyncResult BeginInvoke(Delegate objMethod, object[] arrArgs, CancellationToken objCancellation);
	}
}
