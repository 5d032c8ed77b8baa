/*
 * Gives the untyped child collection a typed IList<T> interface. Each member forwards to the base
 * collection, and items are cast back to T when read, so the base collection decides how adds,
 * inserts and removals behave.
 */
#region

using System;
using System.Collections.Generic;
using Privivan.Collections;

#endregion

namespace Privivan.Ui
{
	/// <summary>
	/// Provides a List implementation for <see cref="IUIElement"/>s.
	/// </summary>
	/// <typeparam name="T">The list item type.</typeparam>
	[Serializable]
	public class UIElementChildCollection<T> : UIElementChildCollection, IList<T> where T : IUIElement
	{
		public UIElementChildCollection(IUIElement objOwner) : base(objOwner) { }

		public new T this[int intIndex]
		{
			// The cast throws InvalidCastException for a stored item that is not a T.
			get { return (T)base[intIndex]; }
			set { base[intIndex] = value; }
		}

		public int IndexOf(T objItem) { return base.IndexOf(objItem); }

		public void Insert(int intIndex, T objItem) { base.Insert(intIndex, objItem); }

		public void Add(T objItem) { base.Add(objItem); }

		public bool Contains(T objItem)
		{
			return base.Contains(objItem);
		}

		public void CopyTo(T[] arrArray, int intArrayIndex)
		{
			CopyToCore(arrArray, intArrayIndex);
		}

		public bool Remove(T objItem)
		{
			// Returns whether an item was removed, as IList<T>.Remove requires.
			return ListUtility.TryRemove<T>(this, objItem);
		}

		public new IEnumerator<T> GetEnumerator()
		{
			// Declared with new so that foreach over the typed collection yields T instead of
			// using the base enumerator.
			return new Enumerator<T>(this);
		}
	}
}
