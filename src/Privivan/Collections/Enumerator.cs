using System;
using System.Collections;
using System.Collections.Generic;

namespace Privivan.Collections
{
    /// <summary>
    /// Enumerates an <see cref="IList{T}"/> by index and fails once the list was changed during
    /// the enumeration. The change is detected through <see cref="GetVersion"/>.
    /// </summary>
    [Serializable]
    public class Enumerator<T> : IEnumerator<T>
    {
        private readonly IList<T> m_objList;
        private readonly int m_intVersion;
        /// <summary>
        /// Index of the next item; 0 before the first MoveNext, Count + 1 after the end.
        /// </summary>
        private int m_intIndex;
        private T m_objCurrent;

        public Enumerator(IList<T> objList)
        {
            if (objList == null)
                throw new ArgumentNullException("objList");

            m_objList = objList;
            m_intVersion = GetVersion(objList);
            m_intIndex = 0;
            m_objCurrent = default(T);
        }

        /// <summary>
        /// Gets the version of <paramref name="objList"/>, which changes when the list changes. A
        /// plain list has no version, so its count is used: adding or removing items is noticed.
        /// Lists that count their changes override this (see <see cref="ListBase{T}.Enumerator"/>).
        /// </summary>
        protected virtual int GetVersion(IList<T> objList)
        {
            return objList.Count;
        }

        private void ValidateVersion()
        {
            if (GetVersion(m_objList) != m_intVersion)
                throw new InvalidOperationException("The list was modified; the enumeration can not continue!");
        }

        public bool MoveNext()
        {
            ValidateVersion();

            if (m_intIndex < m_objList.Count)
            {
                m_objCurrent = m_objList[m_intIndex];
                m_intIndex++;
                return true;
            }

            m_intIndex = m_objList.Count + 1;
            m_objCurrent = default(T);
            return false;
        }

        public T Current
        {
            get { return m_objCurrent; }
        }

        object IEnumerator.Current
        {
            get
            {
                if (m_intIndex == 0 || m_intIndex == m_objList.Count + 1)
                    throw new InvalidOperationException("The enumeration has not started or has ended!");

                return m_objCurrent;
            }
        }

        public void Reset()
        {
            ValidateVersion();

            m_intIndex = 0;
            m_objCurrent = default(T);
        }

        /// <summary>
        /// Drops the reference to the current item.
        /// </summary>
        public void Dispose()
        {
            m_objCurrent = default(T);
        }
    }
}
