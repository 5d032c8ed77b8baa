/*
 * Walks a DataListViewColumnHeaderCollection by index, starting before the first element at -1 and
 * reading each item through the owner's indexer. MoveNext checks the owner's Count on every call,
 * so headers added during enumeration are reached. Reset returns to the starting position.
 */
using System;
using System.Collections.Generic;

namespace Privivan.Ui.Forms
{
    public class DataListViewColumnHeaderEnumerator : IEnumerator<DataListViewColumnHeader>
    {
        private DataListViewColumnHeaderCollection m_objOwner;
        private int m_intIndex = -1;

        public DataListViewColumnHeaderEnumerator(DataListViewColumnHeaderCollection objOwner)
        {
            if (objOwner == null)
                throw new ArgumentNullException("objOwner");

            m_objOwner = objOwner;
        }
        
        protected DataListViewColumnHeaderCollection Owner
        {
            get { return m_objOwner; }
        }

        
        protected int Index
        {
            get
            {
                return m_intIndex;
            }
            private set
            {
                m_intIndex = value;
            }
        }

        #region IEnumerator<DataListViewColumnHeader> Members

        public DataListViewColumnHeader Current
        {
            get
            {
                // Before the first MoveNext or after Reset, Index is -1 and Current returns null
                // rather than throwing.
                if (Index >= 0)
                {
                    return Owner[Index];
                }
                else
                {
                    return null;
                }
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            m_objOwner = null;
        }

        #endregion

        #region IEnumerator Members

        object System.Collections.IEnumerator.Current
        {
            get { return Current; }
        }

        public bool MoveNext()
        {
            int intNextIndex = Index + 1;

            // Example: with Count 3, successive calls move Index to 0, 1 and 2, and the fourth
            // returns false, leaving Index and Current on the last header.
            if (intNextIndex < Owner.Count)
            {
                Index = intNextIndex;
                return true;
            }

            return false;
        }

        public void Reset()
        {
            Index = -1;
        }

        #endregion
    }
}
