/*
 * Debug-only guards that throw ObjectDisposedException when an IDisposableObject reports being
 * disposed or disposing, unless AsyncInvoke.InThreadException is set; Conditional("DEBUG") removes
 * every call to them from non-DEBUG builds.
 */
using System;
using System.Diagnostics;
using Privivan.Runtime;

namespace Privivan
{
	public static class DisposableObjectUtility
	{
		[Conditional("DEBUG")]
		public static void ValidateNotDisposed(IDisposableObject objDisposableObject)
		{
			if (objDisposableObject.IsDisposed && !AsyncInvoke.InThreadException)
			{
				throw new ObjectDisposedException(objDisposableObject.GetType().Name, "The object is disposed!");
			}
		}

		[Conditional("DEBUG")]
		public static void ValidateNotDisposing(IDisposableObject objDisposableObject)
		{
			if (objDisposableObject.IsDisposing && !AsyncInvoke.InThreadException)
			{
				throw new ObjectDisposedException(objDisposableObject.GetType().Name, "The object is ABOUT to be disposed!");
			}
		}

	}
}
