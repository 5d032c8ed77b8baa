using System;
using System.ComponentModel;

namespace Privivan.Globalization
{
    /// <summary>
    /// Represents the <see cref="DateTime"/> comparer.
    /// </summary>
    public sealed class DateTimeComparer : ComparableComparer<DateTime>
    {
        /// <summary>
        /// Create a new comparer instance.
        /// </summary>
        /// <param name="intDirection">Sort direction.</param>
        public DateTimeComparer(ListSortDirection intDirection = ListSortDirection.Ascending)
            :base(intDirection)
        { }

        // Default Fields -----------------------------------------------------

        /// <summary>
        /// Represents default <see cref="DateTime"/> comparer with ascending order.
        /// </summary>
        public static readonly DateTimeComparer DefaultAscending = new DateTimeComparer(ListSortDirection.Ascending);

        /// <summary>
        /// Represents default <see cref="DateTime"/> comparer with descending order.
        /// </summary>
        public static readonly DateTimeComparer DefaultDescending = new DateTimeComparer(ListSortDirection.Descending);
    }
}
