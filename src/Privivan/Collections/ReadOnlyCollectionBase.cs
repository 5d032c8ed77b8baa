using System;
using System.Collections;
using System.Collections.Generic;

namespace Privivan.Collections
{
	/// <summary>
	/// Base of the typed collections that users can read but not change. Only the owner that
	/// builds the collection fills it, through <see cref="AddReadOnly(T)"/>; every changing member
	/// of the list interfaces throws <see cref="NotSupportedException"/>.
	/// </summary>
	[Serializable]
	public abstract class ReadOnlyCollectionBase<T> : IList<T>, IReadOnlyList<T>, IList
	{
		#region Fields

		private readonly List<T> m_objItems;

		#endregion

		#region ReadOnlyCollectionBase()

		protected ReadOnlyCollectionBase()
		{
			m_objItems = new List<T>();
		}

		protected ReadOnlyCollectionBase(int intCapacity)
		{
			m_objItems = new List<T>(intCapacity);
		}

		#endregion

		#region Properties

		public int Count => m_objItems.Count;

		public T this[int intIndex] => m_objItems[intIndex];

		#endregion

		#region Methods

		/// <summary>
		/// Appends an item. Meant for the owner that builds the collection, not for its users.
		/// </summary>
		public void AddReadOnly(T objItem)
		{
			m_objItems.Add(objItem);
		}

		/// <summary>
		/// Removes the item at the index. Meant for the owner that keeps the collection in step
		/// with its source, not for its users.
		/// </summary>
		public void RemoveAtReadOnly(int intIndex)
		{
			m_objItems.RemoveAt(intIndex);
		}

		public bool Contains(T objItem) => m_objItems.Contains(objItem);

		public int IndexOf(T objItem) => m_objItems.IndexOf(objItem);

		public void CopyTo(T[] arrTarget, int intIndex) => m_objItems.CopyTo(arrTarget, intIndex);

		public T[] ToArray() => m_objItems.ToArray();

		#endregion

		#region IList<T>, IReadOnlyList<T>

		T IList<T>.this[int intIndex]
		{
			get => m_objItems[intIndex];
			set => throw new NotSupportedException();
		}

		bool ICollection<T>.IsReadOnly => true;

		void IList<T>.Insert(int intIndex, T objItem) => throw new NotSupportedException();

		void IList<T>.RemoveAt(int intIndex) => throw new NotSupportedException();

		void ICollection<T>.Add(T objItem) => throw new NotSupportedException();

		void ICollection<T>.Clear() => throw new NotSupportedException();

		bool ICollection<T>.Remove(T objItem) => throw new NotSupportedException();

		IEnumerator<T> IEnumerable<T>.GetEnumerator() => m_objItems.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => m_objItems.GetEnumerator();

		#endregion

		#region IList

		object IList.this[int intIndex]
		{
			get => m_objItems[intIndex];
			set => throw new NotSupportedException();
		}

		bool IList.IsReadOnly => true;

		bool IList.IsFixedSize => true;

		int IList.Add(object objValue) => throw new NotSupportedException();

		void IList.Clear() => throw new NotSupportedException();

		bool IList.Contains(object objValue) => objValue is T objItem && m_objItems.Contains(objItem);

		int IList.IndexOf(object objValue) => objValue is T objItem ? m_objItems.IndexOf(objItem) : -1;

		void IList.Insert(int intIndex, object objValue) => throw new NotSupportedException();

		void IList.Remove(object objValue) => throw new NotSupportedException();

		void IList.RemoveAt(int intIndex) => throw new NotSupportedException();

		void ICollection.CopyTo(Array arrTarget, int intIndex) => ((ICollection)m_objItems).CopyTo(arrTarget, intIndex);

		bool ICollection.IsSynchronized => false;

		object ICollection.SyncRoot => ((ICollection)m_objItems).SyncRoot;

		#endregion
	}
}
