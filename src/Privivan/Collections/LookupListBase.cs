/*
 * Keeps, next to the list's own storage, a dictionary from item to occurrence count plus a
 * separate counter for null items, which a dictionary cannot take as keys. The dictionary is built
 * lazily by CountFromItem on the first ContainsCore call; until then Register and Unregister do
 * nothing. Every override calls the base first and only then adjusts the counts, so they follow
 * what the list really holds. Neither field is serialized, so a deserialized list rebuilds its
 * lookup on first use.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Privivan.Collections
{
    /// <summary>
    /// A list that keeps a lookup of the items it holds, so <see cref="ListBase{T}.Contains"/>
    /// answers without scanning the list. Items are matched as the list matches them, by
    /// <see cref="EqualityComparer{T}.Default"/>; an item held twice is counted twice.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{GetType().Name}, Count = {Count}")]
    public abstract class LookupListBase<T> : ListBase<T>
    {
        #region Fields

        /// <summary>
        /// How many times each item is held; built on first use from the items.
        /// </summary>
        [NonSerialized]
        private Dictionary<T, int> m_objCountFromItem;
        [NonSerialized]
        private int m_intNullCount;

        #endregion

        #region Constructors

        protected LookupListBase()
        {
        }

        #endregion

        #region Lookup

        private Dictionary<T, int> CountFromItem
        {
            get
            {
                if (m_objCountFromItem == null)
                {
                    // The field is set before the loop, because Register does nothing while it is
                    // null.
                    m_objCountFromItem = new Dictionary<T, int>();
                    m_intNullCount = 0;
                    // For the items a, b, a, null this builds {a: 2, b: 1} and a null count of 1.
                    for (int intIndex = 0; intIndex < this.Count; intIndex++)
                    {
                        Register(this[intIndex]);
                    }
                }
                return m_objCountFromItem;
            }
        }

        private void Register(T objItem)
        {
            if (m_objCountFromItem != null)
            {
                if (objItem == null)
                {
                    m_intNullCount++;
                }
                else
                {
                    int intCount;
                    // TryGetValue leaves intCount at 0 for a new item, so its first occurrence
                    // stores 1.
                    m_objCountFromItem.TryGetValue(objItem, out intCount);
                    m_objCountFromItem[objItem] = intCount + 1;
                }
            }
        }

        private void Unregister(T objItem)
        {
            if (m_objCountFromItem != null)
            {
                if (objItem == null)
                {
                    m_intNullCount--;
                }
                else
                {
                    int intCount;
                    if (m_objCountFromItem.TryGetValue(objItem, out intCount))
                    {
                        // A count of 2 drops to 1, while a count of 1 removes the key, so
                        // ContainsKey turns false once the last copy is gone.
                        if (intCount > 1)
                        {
                            m_objCountFromItem[objItem] = intCount - 1;
                        }
                        else
                        {
                            m_objCountFromItem.Remove(objItem);
                        }
                    }
                }
            }
        }

        #endregion

        #region Overrides

        protected override bool ContainsCore(T objFind)
        {
            // The property is read before the null test, so the first lookup of null also triggers
            // the build that sets m_intNullCount.
            Dictionary<T, int> objCountFromItem = this.CountFromItem;

            if (objFind == null)
            {
                return m_intNullCount > 0;
            }
            return objCountFromItem.ContainsKey(objFind);
        }

        protected override void InsertCore(int intIndex, T objItem)
        {
            // If the base insert throws, the counts are not touched.
            base.InsertCore(intIndex, objItem);
            Register(objItem);
        }

        protected override void RemoveCore(int intIndex, T objItem, bool bIsDisposing)
        {
            base.RemoveCore(intIndex, objItem, bIsDisposing);
            Unregister(objItem);
        }

        protected override void SetItemCore(int intIndex, T objItem)
        {
            // The old item must be read before the base overwrites the slot.
            T objOldItem = this[intIndex];
            base.SetItemCore(intIndex, objItem);
            Unregister(objOldItem);
            Register(objItem);
        }

        protected override void Dispose(bool bIsDisposing)
        {
            if (IsDisposed == false)
            {
                if (bIsDisposing)
                {
                    m_objCountFromItem = null;
                    m_intNullCount = 0;
                }
            }
            base.Dispose(bIsDisposing);
        }

        #endregion
    }
}
