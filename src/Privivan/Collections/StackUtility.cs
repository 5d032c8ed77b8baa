using System;
using System.Collections.Generic;

namespace Privivan.Collections
{
	public static class StackUtility
	{
		/// <summary>
		/// Pushes the items in the order they are enumerated, so the last item is on top: a chain
		/// listed from an element up to its root comes back with the root on top.
		/// </summary>
		public static Stack<T> ToStack<T>(IEnumerable<T> objItems)
		{
			if (objItems == null)
				throw new ArgumentNullException(nameof(objItems));

			return new Stack<T>(objItems);
		}
	}
}
