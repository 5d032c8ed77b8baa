using System;
using System.Collections.Generic;

namespace Privivan.Collections
{
    /// <summary>
    /// A <see cref="ListBase{T}"/> that keeps a lookup of its items, so Contains and a failing
    /// IndexOf do not scan the list.
    /// </summary>
    [Serializable]
    public class LookupListBase<T> : ListBase<T>
        where T : class
    {
        /// <summary>
        /// How often each non-null item is in the list. Null items are not counted; for them the
        /// base scan is used.
        /// </summary>
        private readonly Dictionary<T, int> m_objLookup = new Dictionary<T, int>();

        public LookupListBase()
        {
        }

        private void AddLookup(T objItem)
        {
            if (objItem != null)
            {
                int intCount;
                m_objLookup.TryGetValue(objItem, out intCount);
                m_objLookup[objItem] = intCount + 1;
            }
        }

        private void RemoveLookup(T objItem)
        {
            int intCount;
            if (objItem != null && m_objLookup.TryGetValue(objItem, out intCount))
            {
                if (intCount > 1)
                    m_objLookup[objItem] = intCount - 1;
                else
                    m_objLookup.Remove(objItem);
            }
        }

        protected override void InsertCore(int intIndex, T objItem)
        {
            base.InsertCore(intIndex, objItem);
            AddLookup(objItem);
        }

        protected override void RemoveCore(int intIndex, T objItem, bool bIsDisposing)
        {
            // The lookup follows the item that really leaves the slot.
            T objRemoved = this[intIndex];
            base.RemoveCore(intIndex, objItem, bIsDisposing);
            RemoveLookup(objRemoved);
        }

        protected override void SetItemCore(int intIndex, T objItem)
        {
            T objOldItem = this[intIndex];
            base.SetItemCore(intIndex, objItem);
            RemoveLookup(objOldItem);
            AddLookup(objItem);
        }

        protected override bool ContainsCore(T objFind)
        {
            if (objFind == null)
                return base.ContainsCore(objFind);

            return m_objLookup.ContainsKey(objFind);
        }

        protected override int IndexOfCore(T objItem, int intIndex, int intCount)
        {
            if (objItem != null && m_objLookup.ContainsKey(objItem) == false)
                return -1;

            return base.IndexOfCore(objItem, intIndex, intCount);
        }
    }
}
