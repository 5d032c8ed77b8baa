using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Privivan
{
	/// <summary>
	/// Helpers for rethrowing exceptions and for telling whether the current thread is handling
	/// one.
	/// </summary>
	public static class ExceptionUtility
	{
		/// <summary>
		/// Gets whether the current thread is inside exception handling (an exception is being
		/// thrown or handled). Where the runtime cannot tell, false is returned.
		/// </summary>
		public static bool InException
		{
			get
			{
				try
				{
					return Marshal.GetExceptionPointers() != IntPtr.Zero || Marshal.GetExceptionCode() != 0;
				}
				catch (NotImplementedException)
				{
					return false;
				}
				catch (PlatformNotSupportedException)
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Keeps the stack trace the exception has now, so that <c>throw ExceptionUtility.PreserveStackTrace(exc);</c>
		/// rethrows it with its original stack trace followed by the new one.
		/// </summary>
		/// <returns>The same exception.</returns>
		public static Exception PreserveStackTrace(this Exception objException)
		{
			if (objException == null)
				throw new ArgumentNullException("objException");

			// Throwing through the dispatch info stores the current stack trace in the exception,
			// where a later throw of the same instance keeps it.
			try
			{
				ExceptionDispatchInfo.Capture(objException).Throw();
			}
			catch (Exception)
			{
			}

			return objException;
		}
	}
}
