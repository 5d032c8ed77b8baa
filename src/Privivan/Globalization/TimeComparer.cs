/*
 * Sorts Time values through ComparableComparer in the given direction; DefaultAscending and
 * DefaultDescending are shared, ready-made instances for the two directions.
 */
using System.ComponentModel;

namespace Privivan.Globalization
{
    public class TimeComparer : ComparableComparer<Time>
    {
        public TimeComparer(ListSortDirection intDirection = ListSortDirection.Ascending)
            : base(intDirection)
        { }

        public static readonly TimeComparer DefaultAscending = new TimeComparer(ListSortDirection.Ascending);
        public static readonly TimeComparer DefaultDescending = new TimeComparer(ListSortDirection.Descending);
    }
}
