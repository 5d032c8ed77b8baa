using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Privivan.Collections
{
    /// <summary>
    /// Base of the typed comparers: a derived class compares in ascending order only, and the
    /// sort direction given at construction turns the result round for descending order.
    /// </summary>
    public abstract class ComparerBase<T> : IComparer<T>, IComparer
    {
        #region Constructor

        protected ComparerBase(ListSortDirection intDirection)
        {
            Direction = intDirection;
        }

        #endregion Constructor
        #region Properties

        public ListSortDirection Direction
        {
            get;
            private set;
        }

        #endregion Properties
        #region Methods

        /// <summary>
        /// Compares two objects in ascending order.
        /// </summary>
        protected abstract ECompareResult CompareAscending(T x, T y);

        /// <summary>
        /// Compares two objects in the comparer's direction.
        /// </summary>
        public ECompareResult CompareResult(T x, T y)
        {
            return CompareUtility.AdjustDirection(CompareAscending(x, y), Direction);
        }

        public int Compare(T x, T y)
        {
            return (int)CompareResult(x, y);
        }

        int IComparer.Compare(object x, object y)
        {
            return Compare((T)x, (T)y);
        }

        #endregion Methods
    }
}
