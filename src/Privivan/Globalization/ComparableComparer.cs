using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Privivan.Globalization
{
    /// <summary>
    /// Orders values through their own <see cref="IComparable{T}"/> comparison, in the given
    /// direction.
    /// </summary>
    /// <typeparam name="T">The type of the compared values.</typeparam>
    public class ComparableComparer<T> : IComparer<T>, IComparer
        where T : IComparable<T>
    {
        #region Constructors

        /// <summary>
        /// Create a new comparer instance.
        /// </summary>
        /// <param name="intDirection">Sort direction.</param>
        public ComparableComparer(ListSortDirection intDirection = ListSortDirection.Ascending)
        {
            Direction = intDirection;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Get the sort direction.
        /// </summary>
        public ListSortDirection Direction { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Compares two values. Null sorts before any value in ascending order.
        /// </summary>
        /// <param name="x">Value to compare.</param>
        /// <param name="y">Value to compare.</param>
        /// <returns>Less than zero when x comes first, zero when equal, greater than zero when y comes first.</returns>
        public int Compare(T x, T y)
        {
            // Descending swaps the operands instead of negating, so no result can overflow.
            if (Direction == ListSortDirection.Descending)
            {
                return Comparer<T>.Default.Compare(y, x);
            }

            return Comparer<T>.Default.Compare(x, y);
        }

        /// <summary>
        /// Compares two boxed values; both must be of type <typeparamref name="T"/> or null.
        /// </summary>
        int IComparer.Compare(object x, object y)
        {
            return Compare((T)x, (T)y);
        }

        #endregion
    }
}
