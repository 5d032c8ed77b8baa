using System;
using System.Collections.Generic;

namespace Privivan.Collections
{
	/// <summary>
	/// A <see cref="List{T}"/> kept in order as a priority queue: items go in at their sorted
	/// place and the smallest comes off the front (the open list of the path finder).
	/// </summary>
	public static class SortedListUtility
	{
		/// <summary>
		/// Removes and returns the first item; throws InvalidOperationException on an empty list.
		/// </summary>
		public static T PopFirst<T>(this List<T> objList)
		{
			if (objList == null)
				throw new ArgumentNullException(nameof(objList));

			if (objList.Count == 0)
				throw new InvalidOperationException("The list is empty!");

			T objFirst = objList[0];
			objList.RemoveAt(0);
			return objFirst;
		}

		/// <summary>
		/// Inserts objItem behind every item that does not sort after it, so items that compare
		/// equal keep the order they were added in. The list must already be sorted by objComparer.
		/// Returns the index the item went to.
		/// </summary>
		public static int AddSorted<T>(this List<T> objList, T objItem, IComparer<T> objComparer)
		{
			if (objList == null)
				throw new ArgumentNullException(nameof(objList));

			if (objComparer == null)
				objComparer = Comparer<T>.Default;

			int intLow = 0;
			int intHigh = objList.Count;

			while (intLow < intHigh)
			{
				int intMiddle = intLow + ((intHigh - intLow) >> 1);

				if (objComparer.Compare(objList[intMiddle], objItem) <= 0)
					intLow = intMiddle + 1;
				else
					intHigh = intMiddle;
			}

			objList.Insert(intLow, objItem);
			return intLow;
		}
	}
}
