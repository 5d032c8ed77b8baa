using System;
using System.Collections.Generic;

namespace Privivan.Collections
{
	public static class DictionaryUtility
	{
		/// <summary>
		/// Adds the entry unless the key is already there (the first value for a key is kept);
		/// true when it was added.
		/// </summary>
		public static bool AddIfNotExists<TKey, TValue>(this IDictionary<TKey, TValue> objDictionary, TKey objKey, TValue objValue)
		{
			if (objDictionary.ContainsKey(objKey))
				return false;

			objDictionary.Add(objKey, objValue);
			return true;
		}

		/// <summary>
		/// Empties the dictionary and disposes every value that can be disposed (each value once,
		/// even when it is stored under several keys).
		/// </summary>
		public static void ClearAndDisposeValues<TKey, TValue>(this IDictionary<TKey, TValue> objDictionary)
		{
			TValue[] arrValues = ToArray(objDictionary.Values);
			objDictionary.Clear();

			var objDisposed = new HashSet<IDisposable>();

			for (int intI = 0; intI < arrValues.Length; intI++)
			{
				if (arrValues[intI] is IDisposable objDisposable && objDisposed.Add(objDisposable))
					objDisposable.Dispose();
			}
		}

		/// <summary>
		/// The items of the collection (the keys or values of a dictionary, for instance) as a new
		/// array.
		/// </summary>
		public static T[] ToArray<T>(ICollection<T> objItems)
		{
			T[] arrItems = new T[objItems.Count];
			objItems.CopyTo(arrItems, 0);
			return arrItems;
		}
	}
}
