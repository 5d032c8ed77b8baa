/*
 * Array helpers. They cover an element-by-element copy between arrays of any rank built on
 * ArrayIndexer, and a binary search that probes by index through a callback. There are also
 * in-place moves, clears and disposal, and resizing, merging and cloning that leave their input
 * untouched and return a new array. Debug-only checks for nulls and duplicates complete the set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Privivan.Runtime;

namespace Privivan.Collections
{
	public static class ArrayUtility
	{
		/// <summary>
		/// Called with the index to probe. Equal stops the search, results at or below Smallest1
		/// send it to higher indices, and all others send it to lower ones.
		/// </summary>
		public delegate ECompareResult BinarySearchComparison(Int32 intFirstItemIndex);

		public static void CopyToAnyRank(Array objSource, Array objDestination)
		{
			var objSourceIndexer = new ArrayIndexer(objSource);
			var objDestinationIndexer = new ArrayIndexer(objDestination);

			// Both arrays are walked in row-major order, and copying stops when either runs out,
			// so shapes may differ. A 2x3 source fills a 3x2 or a six-element 1-D destination in
			// the same linear order.
			while (objSourceIndexer.MoveNext() == true && objDestinationIndexer.MoveNext() == true)
			{
				objDestinationIndexer.Current = objSourceIndexer.Current;
			}
		}

		public static Int32 BinarySearch(Int32 intOffset, Int32 intCount, BinarySearchComparison objComparer)
		{
			Int32 intLowIndex = intOffset;
			Int32 intHighIndex = (intLowIndex + intCount) - 1;

			while (intLowIndex <= intHighIndex)
			{
				// Low plus half the gap, instead of (low + high) / 2, so the sum cannot overflow
				// Int32 for large indices.
				Int32 intMiddleIndex = intLowIndex + ((intHighIndex - intLowIndex) >> 1);

				ECompareResult eResult = objComparer(intMiddleIndex);

				if (eResult == ECompareResult.Equal)
				{
					return intMiddleIndex;
				}

				if (eResult <= ECompareResult.Smallest1)
				{
					intLowIndex = intMiddleIndex + 1;
				}
				else
				{
					intHighIndex = intMiddleIndex - 1;
				}
			}

			// Not found: returns the complement of the insertion point, which is negative for any
			// non-negative offset. With count 0 the loop never runs, so offset 0 gives -1.
			return ~intLowIndex;
		}

		public static void DisposeItems<TItem>(this TItem[] arrArray) where TItem : IDisposable
		{
			for (var intIndex = 0; intIndex < arrArray.Length; intIndex++)
			{
				// A ref to the slot, so the default written below clears the array entry itself.
				ref TItem objItem = ref arrArray[intIndex];

				if (objItem != null)
				{
					objItem.Dispose();

					objItem = default;
				}
			}
		}

		public static void Move<T>(T[] arrItems, Int32 intOldIndex, Int32 intNewIndex)
		{
			if (intNewIndex != intOldIndex)
			{
				var objTempItem = arrItems[intOldIndex];

				if (intNewIndex < intOldIndex)
				{
					// Moving left: the items from the new index up to the old one shift right by
					// one, and Array.Copy handles the overlap within one array. For [A,B,C,D] with
					// old 3 and new 1 the result is [A,D,B,C]. Moving right, old 0 and new 2 turns
					// [A,B,C,D] into [B,C,A,D].
					Array.Copy(arrItems, intNewIndex, arrItems, intNewIndex + 1, intOldIndex - intNewIndex);
				}
				else
				{
					Array.Copy(arrItems, intOldIndex + 1, arrItems, intOldIndex, intNewIndex - intOldIndex);
				}

				arrItems[intNewIndex] = objTempItem;
			}
		}

		public static Boolean IsArray(Object objItem)
		{
			return objItem.GetType().IsArray;
		}

		public static void Clear<T>(this T[] arrSource, Int32 intLength, T objDefaultValue)
		{
			// Only the first min(length, intLength) slots are set, so a zero or negative length
			// changes nothing.
			var intCopyLength = Math.Min(arrSource.Length, intLength);

			if (intCopyLength > 0)
			{
				for (var intIndex = 0; intIndex < intCopyLength; intIndex++)
				{
					arrSource[intIndex] = objDefaultValue;
				}
			}
		}

		public static T[] RemoveFirst<T>(this T[] arrSource)
		{
			var arrNewItems = new T[arrSource.Length - 1];

			Array.Copy(arrSource, 1, arrNewItems, 0, arrNewItems.Length);

			return arrNewItems;
		}

		public static T[] Merge<T>(params IList<T>[] arrLists)
		{
			var intTotalLength = 0;

			// The first pass sizes the result so it is allocated once, and null lists are skipped
			// here and in the copy pass. Lists [1,2], null and [3] give a length of 3, copied at
			// offsets 0 and 2.
			for (var intIndex = 0; intIndex < arrLists.Length; intIndex++)
			{
				IList<T> arrList = arrLists[intIndex];

				if (arrList != null)
				{
					intTotalLength += arrList.Count;
				}
			}

			if (intTotalLength > 0)
			{
				var arrMergedList = new T[intTotalLength];

				var intCopyIndex = 0;

				for (var intIndex = 0; intIndex < arrLists.Length; intIndex++)
				{
					IList<T> arrList = arrLists[intIndex];

					if (arrList != null)
					{
						arrList.CopyTo(arrMergedList, intCopyIndex);

						intCopyIndex += arrList.Count;
					}
				}

				return arrMergedList;
			}

			return new T[] { };
		}

		public static Array ReAlloc(this Array arrSource, Int32 intNewLength)
		{
			var objType = arrSource.GetType().GetElementType();

			return arrSource.ReAlloc(objType, intNewLength);
		}

		public static Array ReAlloc(this Array arrSource, Type objElementType, Int32 intNewLength)
		{
			var arrNewArray = Array.CreateInstance(objElementType, intNewLength);

			if (arrSource != null)
			{
				// Shrinking truncates, and growing leaves the extra slots at their default. A null
				// source gives an all-default array.
				var intCopyLength = Math.Min(arrSource.Length, intNewLength);

				if (intCopyLength > 0)
				{
					Array.Copy(arrSource, arrNewArray, intCopyLength);
				}
			}

			return arrNewArray;
		}

		public static T[] ReAlloc<T>(this T[] arrSource, Int32 intNewLength)
		{
			var arrNewArray = new T[intNewLength];

			if (arrSource != null)
			{
				var intCopyLength = Math.Min(arrSource.Length, intNewLength);

				if (intCopyLength > 0)
				{
					Array.Copy(arrSource, arrNewArray, intCopyLength);
				}
			}

			return arrNewArray;
		}

		public static T[] ReAlloc<T>(this T[] arrSource, Int32 intNewLength, T objDefaultValue)
		{
			var arrNewArray = new T[intNewLength];

			if (arrSource != null)
			{
				var intCopyLength = Math.Min(arrSource.Length, intNewLength);

				if (intCopyLength > 0)
				{
					Array.Copy(arrSource, arrNewArray, intCopyLength);
				}
			}

			// Slots past the old length get the given value. Length 2 grown to 5 fills indices 2
			// to 4, and a null source fills all of them.
			var intOldLength = arrSource != null ? arrSource.Length : 0;

			if (intNewLength - intOldLength > 0)
			{
				for (var intIndex = intOldLength; intIndex < intNewLength; intIndex++)
				{
					arrNewArray[intIndex] = objDefaultValue;
				}
			}

			return arrNewArray;
		}

		public static T[] Clone<T>(this T[] arrSource)
		{
			// Shallow copy. Instance syntax arr.Clone() binds to Array.Clone, so this method is
			// reached as ArrayUtility.Clone(arr).
			var intLength = arrSource.Length;

			if (intLength > 0)
			{
				var arrNewArray = new T[intLength];

				Array.Copy(arrSource, 0, arrNewArray, 0, intLength);

				return arrNewArray;
			}

			return new T[] { };
		}




		///////////////////////////////////////////
		//
		//-----------------------------------------

		[Conditional("DEBUG")]
		public static void ValidateNotNullValues<T>(this IEnumerable<T> objSource) where T : class
		{
			// Conditional on DEBUG: builds without that symbol drop the call, including evaluation
			// of its arguments.
			foreach (var objItem in objSource)
			{
				if (objItem == null)
				{
					throw new ApplicationException($"The value is null!");
				}
			}
		}

		[Conditional("DEBUG")]
		public static void ValidateUniqueValues<T>(this IList<T> objSource, Boolean bAllowNullValues)
		{
			// Lists with fewer than two items are not examined. A false from the lookup table's
			// TryAdd is taken as a repeat of an earlier value.
			if (objSource.Count > 1)
			{
				var objLookupTable = new LookupTable<T>();

				for (var intIndex = 0; intIndex < objSource.Count; intIndex++)
				{
					var objItem = objSource[intIndex];

					if (objItem != null)
					{
						if (objLookupTable.TryAdd(objItem) == false)
						{
							throw new ApplicationException($"The value '{objItem.ToString()}' already exists in the list!");
						}
					}
					else
					{
						if (bAllowNullValues == false)
						{
							throw new ApplicationException($"The value is null!");
						}
					}
				}
			}
		}
	}
}
