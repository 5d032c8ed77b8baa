using System.ComponentModel;

namespace Privivan.Collections
{
    /// <summary>
    /// A comparer that takes the compare callback from the construction.
    /// </summary>
    public class DelegateComparer<T> : ComparerBase<T>
    {
        /// <summary>
        /// The callback defines ascending order. The sort direction is handed to the base
        /// constructor.
        /// </summary>
        public delegate ECompareResult CompareCallback( T x, T y );

        public DelegateComparer( CompareCallback objCallback, ListSortDirection intDirection = ListSortDirection.Ascending )
            : base( intDirection )
        {
            Callback = objCallback;
        }

        protected CompareCallback Callback { get; private set; }

        /// <summary>
        /// Compares two objects using the compare callback.
        /// </summary>
        /// <param name="x">The first object to compare.</param>
        /// <param name="y">The second object to compare.</param>
        /// <returns>The compare result of x and y as returned by the callback.</returns>
        protected override ECompareResult CompareAscending( T x, T y )
        {
            // If the callback is null, this throws at the first comparison.
            return Callback( x, y );
        }
    }
}
