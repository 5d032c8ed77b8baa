using System;

namespace Privivan.Runtime
{
	/// <summary>
	/// Passed to <see cref="AsyncAbortableObject.OnAbortCore"/> when the object is aborted.
	/// </summary>
	public class AsyncAbortableObjectAbortEventArgs : EventArgs
	{
		public AsyncAbortableObjectAbortEventArgs()
		{
		}
	}
}
