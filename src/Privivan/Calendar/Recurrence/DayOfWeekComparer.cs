/*
 * Orders DayOfWeek values by their offset from a configured first day of the week, instead of by
 * their numeric enum order. The offsets come from CalendarUtility.DayOfWeekOffset, and the day
 * with the smaller offset sorts first. The base class applies the sort direction. The static
 * Compare is shared with WeekdayInfoComparer.
 */
using System;
using Privivan.Collections;

using System.ComponentModel;
namespace Privivan.Calendar.Recurrence
{
    public class DayOfWeekComparer : ComparerBase<DayOfWeek>
    {
        public DayOfWeekComparer(DayOfWeek intFirstDayOfWeek, ListSortDirection intDirection = ListSortDirection.Ascending)
            : base(intDirection)
        {
            this.FirstDayOfWeek = intFirstDayOfWeek;
        }

        protected DayOfWeek FirstDayOfWeek { get; private set; }

        protected override ECompareResult CompareAscending(DayOfWeek x, DayOfWeek y)
        {
            return Compare(x, y, this.FirstDayOfWeek);
        }

        /// <summary>
        /// Equal offsets give Equal, otherwise the day with the smaller offset from
        /// intFirstDayOfWeek is Smallest1 or Smallest2.
        /// </summary>
        public static ECompareResult Compare(DayOfWeek x, DayOfWeek y, DayOfWeek intFirstDayOfWeek)
        {
            int intOffsetX = CalendarUtility.DayOfWeekOffset(x, intFirstDayOfWeek);
            int intOffsetY = CalendarUtility.DayOfWeekOffset(y, intFirstDayOfWeek);
            if (intOffsetX == intOffsetY) return ECompareResult.Equal;
            if (intOffsetX < intOffsetY) return ECompareResult.Smallest1;
            return ECompareResult.Smallest2;
        }
    }
}
