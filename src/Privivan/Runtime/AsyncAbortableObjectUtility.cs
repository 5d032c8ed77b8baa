namespace Privivan.Runtime
{
	public static class AsyncAbortableObjectUtility
	{
		/// <summary>
		/// Aborts <paramref name="objObject"/> if it is set and supports abort; returns whether it
		/// was aborted.
		/// </summary>
		public static bool Abort(AsyncAbortableObject objObject)
		{
			if (objObject != null && objObject.SupportsAbort)
			{
				objObject.Abort();
				return true;
			}

			return false;
		}
	}
}
