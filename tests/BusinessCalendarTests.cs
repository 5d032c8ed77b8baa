/*
 * Checks business-calendar arithmetic on dates whose first day is a Monday: network days over an
 * inclusive range, the last day of a week, adding business days in both directions, working hours,
 * the side-by-side layout of overlapping timeline items, and validation of recurrence descriptors.
 * Weekend marks Saturday and Sunday as the days off for the tests that take a day mask. Item is a
 * minimal calendar item that lies within one day and differs from others only by hour.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Privivan;
using Privivan.Calendar;
using Privivan.Calendar.Recurrence;
using Privivan.Globalization;
using Xunit;

namespace ImagePrint.Tests
{
    public class BusinessCalendarTests
    {
        private const ECalendarDaysOfTheWeek Weekend = ECalendarDaysOfTheWeek.Saturday | ECalendarDaysOfTheWeek.Sunday;

        /// <summary>
        /// Start and end share one day, so two items compare by their hours alone.
        /// </summary>
        private sealed class Item : ICalendarItem
        {
            public Item(long lngId, int intStartHour, int intEndHour)
            {
                UniqueId = lngId;
                StartDateTime = new DateTime(2026, 3, 2, intStartHour, 0, 0);
                EndDateTime = new DateTime(2026, 3, 2, intEndHour, 0, 0);
            }
            public long UniqueId { get; }
            public DateTime StartDateTime { get; set; }
            public DateTime EndDateTime { get; set; }
            public bool TimeIntersectsWith(ITimeItem objOther)
            {
                // The cast assumes that only Item instances are compared, as they are in this
                // test.
                var objItem = (Item)objOther;
                // The overlap is half-open: an item ending at 10 does not intersect one starting
                // at 10. This lets objShort (9 to 10) and objLater (10 to 11) share a column.
                return StartDateTime < objItem.EndDateTime && objItem.StartDateTime < EndDateTime;
            }
        }

        /// <summary>
        /// The first range runs ten days inclusive, Monday to the Wednesday of the next week; its
        /// single Saturday and Sunday leave eight.
        /// </summary>
        [Fact]
        public void NetworkDaysCountTheWorkingDaysOfTheInclusiveRange()
        {
            // Monday 2 March to Wednesday 11 March 2026.
            Assert.Equal(8, BusinessCalendarUtility.GetNetworkDays(new DateTime(2026, 3, 2), new DateTime(2026, 3, 11), Weekend));
            // A range of only a Saturday and a Sunday has no working day.
            Assert.Equal(0, BusinessCalendarUtility.GetNetworkDays(new DateTime(2026, 3, 7), new DateTime(2026, 3, 8), Weekend));
            // CountDays counts the days set in the mask: three here.
            Assert.Equal(3, CalendarUtility.CountDays(ECalendarDaysOfTheWeek.Monday | ECalendarDaysOfTheWeek.Wednesday | ECalendarDaysOfTheWeek.Friday));
        }

        [Fact]
        public void LastDateOfWeekIsTheWeeksLastDay()
        {
            // Wednesday 4 March 2026 with a Monday start: the week ends on Sunday 8 March.
            Assert.Equal(new DateTime(2026, 3, 8), CalendarUtility.GetLastDateOfWeek(new DateTime(2026, 3, 4), DayOfWeek.Monday));
        }

        [Fact]
        public void BusinessDaysSkipTheWeekendBothWays()
        {
            var dtFriday = new DateTime(2026, 3, 6);

            // One business day from a Friday skips Saturday and Sunday and lands on Monday, three
            // days on; five land on the next Friday, seven days on.
            Assert.Equal(new DateTime(2026, 3, 9), dtFriday.AddBusinessDays(Weekend, 1));
            Assert.Equal(new DateTime(2026, 3, 13), dtFriday.AddBusinessDays(Weekend, 5));
            // A negative count walks back over the weekend: one business day before that Monday is
            // the Friday before it.
            Assert.Equal(dtFriday, new DateTime(2026, 3, 9).AddBusinessDays(Weekend, -1));
        }

        [Fact]
        public void WorkingHoursMustHoldTheWholeSpanOnAWorkday()
        {
            // Working hours run from eight to seventeen, on Monday and Tuesday only.
            var objHours = new BusinessWorkingHours { StartTime = new Time(8, 0), EndTime = new Time(17, 0), Workdays = ECalendarDaysOfTheWeek.Monday | ECalendarDaysOfTheWeek.Tuesday };

            // The span may end exactly at EndTime, so nine to seventeen still counts.
            Assert.True(objHours.IsWorkingHours(new DateTime(2026, 3, 2, 9, 0, 0), new DateTime(2026, 3, 2, 17, 0, 0)));
            // Starting at seven, before StartTime, fails although the span ends inside the hours.
            Assert.False(objHours.IsWorkingHours(new DateTime(2026, 3, 2, 7, 0, 0), new DateTime(2026, 3, 2, 9, 0, 0)));
            // Wednesday is no workday.
            Assert.False(objHours.IsWorkingHours(new DateTime(2026, 3, 4, 9, 0, 0), new DateTime(2026, 3, 4, 10, 0, 0)));
        }

        [Fact]
        public void TimelinePutsOverlappingItemsSideBySide()
        {
            var objLong = new Item(1, 9, 12);
            var objShort = new Item(2, 9, 10);
            var objLater = new Item(3, 10, 11);
            var objAlone = new Item(4, 13, 14);

            // The list is out of start order, with the long item last, so the arrangement cannot
            // rely on input order; the long item still gets column 0.
            ArrangedTimelineInfo objInfo = TimelineUtility.Layout.Arrange(new List<Item> { objShort, objLater, objAlone, objLong });
            Func<Item, ArrangedTimeItem> Of = objItem => objInfo.Items.Single(o => o.Item == objItem);

            // Two columns, because at most two items overlap at once: objLong with objShort, then
            // objLong with objLater.
            Assert.Equal(2, objInfo.TotalColumns);
            // Same start: the longer item takes the first column.
            Assert.Equal(0, Of(objLong).FromColumn);
            Assert.Equal(1, Of(objShort).FromColumn);
            // objLater reuses column 1 once objShort ends there at ten, by the half-open overlap.
            Assert.Equal(1, Of(objLater).FromColumn);
            // objAlone overlaps nothing, so its own group spans one column even though the
            // timeline has two.
            Assert.Equal(1, Of(objAlone).TotalColumns);
        }

        [Fact]
        public void DescriptorsRejectInvalidStates()
        {
            // Week-based patterns need a first day of the week.
            Assert.Throws<ArgumentOutOfRangeException>(() => new RecurrenceRange(null, null, null, null, ECalendarDayOfWeek.None).Validate(new ValidateContext()));
            // A negative occurrence index is rejected with the pattern exception, not with an
            // argument exception.
            Assert.Throws<RecurrencePatternException>(() => new RecurrencePatternOccurenceDescriptor { Index = -1 }.Validate());
        }
    }
}
