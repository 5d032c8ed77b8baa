/*
 * Weekday value with a display name, plus a comparer that orders such entries starting from a
 * configured first day of the week. The comparer puts null entries first and passes real entries
 * to DayOfWeekComparer.Compare.
 */
using System;
using Privivan.Collections;

using System.ComponentModel;
namespace Privivan.Calendar.Recurrence
{
	public sealed class WeekdayInfo : DateInfo<DayOfWeek>
	{
		public WeekdayInfo(DayOfWeek intDayOfWeek, string strDisplayName) : base (intDayOfWeek, strDisplayName)
		{
		}
	}

    class WeekdayInfoComparer : ComparerBase<WeekdayInfo>
    {
        public WeekdayInfoComparer(DayOfWeek intFirstDayOfWeek, ListSortDirection intDirection = ListSortDirection.Ascending)
            :base(intDirection)
        {
            this.FirstDayOfWeek = intFirstDayOfWeek;
        }

        protected DayOfWeek FirstDayOfWeek { get; private set; }

        protected override ECompareResult CompareAscending(WeekdayInfo x, WeekdayInfo y)
        {
            // Reference equality is checked first, so the same instance, or two nulls, compares as
            // Equal.
            if (x == y) return ECompareResult.Equal;
            // A null entry sorts before any real entry.
            if (x == null) return ECompareResult.Smallest1;
            if (y == null) return ECompareResult.Smallest2;

            return DayOfWeekComparer.Compare(x.Value, y.Value, this.FirstDayOfWeek);
        }
    }
}
