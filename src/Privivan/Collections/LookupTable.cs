using System;
using System.Collections;
using System.Collections.Generic;

namespace Privivan.Collections
{
    /// <summary>
    /// A set of distinct items that keeps the order they were added in; membership is looked up
    /// without scanning.
    /// </summary>
    [Serializable]
    public class LookupTable<T> : IEnumerable<T>
    {
        private readonly List<T> m_objItems;
        private readonly HashSet<T> m_objLookup;

        public LookupTable()
        {
            m_objItems = new List<T>();
            m_objLookup = new HashSet<T>();
        }

        public LookupTable(int intCapacity)
        {
            m_objItems = new List<T>(intCapacity);
            m_objLookup = new HashSet<T>();
        }

        public LookupTable(IEqualityComparer<T> objComparer)
        {
            m_objItems = new List<T>();
            m_objLookup = new HashSet<T>(objComparer);
        }

        /// <summary>
        /// Gets the number of items.
        /// </summary>
        public int Count
        {
            get { return m_objItems.Count; }
        }

        /// <summary>
        /// Adds the item unless an equal one is held already; returns whether it was added.
        /// </summary>
        public bool TryAdd(T objItem)
        {
            if (m_objLookup.Add(objItem))
            {
                m_objItems.Add(objItem);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets whether an equal item is held.
        /// </summary>
        public bool Contains(T objItem)
        {
            return m_objLookup.Contains(objItem);
        }

        /// <summary>
        /// Removes the item; returns whether it was held.
        /// </summary>
        public bool Remove(T objItem)
        {
            if (m_objLookup.Remove(objItem))
            {
                IEqualityComparer<T> objComparer = m_objLookup.Comparer;
                int intIndex = m_objItems.FindIndex(objHeld => objComparer.Equals(objHeld, objItem));
                m_objItems.RemoveAt(intIndex);
                return true;
            }

            return false;
        }

        public void Clear()
        {
            m_objItems.Clear();
            m_objLookup.Clear();
        }

        /// <summary>
        /// Copies the items, in the order they were added.
        /// </summary>
        public T[] ToArray()
        {
            return m_objItems.ToArray();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return m_objItems.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
