/*
 * Checks the recurrence calculators, pattern validation and texts, master expansion with
 * exceptions, grouping of stored items into masters, and duration conversion. A fixed zone two
 * hours ahead of UTC and a plain UTC value type implement the calendar's time zone and date
 * interfaces, so results don't depend on the machine's zone. Range builds a series start from a
 * local time. Occurrences runs the pattern's calculator over a local window and maps each UTC
 * start back to local time, so Days can write expected values as local wall-clock times.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Privivan;
using Privivan.Calendar;
using Privivan.Calendar.Recurrence;
using Privivan.Globalization;
using Xunit;

namespace ImagePrint.Tests
{
    public class RecurrenceTests
    {
        #region test doubles: a fixed-offset zone and plain UTC values

        /// <summary>
        /// A zone with a constant offset and no daylight saving. Local is UTC plus the offset with
        /// an Unspecified kind, and UTC is local minus the offset with a Utc kind; at +2 hours,
        /// 09:00 local is 07:00 UTC.
        /// </summary>
        private sealed class FixedZone : ITimeZone
        {
            private readonly TimeSpan m_objOffset;
            public FixedZone(int intHours) { m_objOffset = TimeSpan.FromHours(intHours); }
            public DateTime ToLocalTime(DateTime dtUtcTime) => DateTime.SpecifyKind(dtUtcTime + m_objOffset, DateTimeKind.Unspecified);
            public DateTime ToUniversalTime(DateTime dtLocalTime) => DateTime.SpecifyKind(dtLocalTime - m_objOffset, DateTimeKind.Utc);
            public TimeSpan GetDaylightSavingTimeOffset(DateTime dtLocalTime) => TimeSpan.Zero;
            public TimeSpan GetUtcOffset(DateTime dtLocalTime) => m_objOffset;
            public void Validate(IValidateContext objContext) { }
        }

        /// <summary>
        /// Relabels the given value as UTC without converting it, and reads every component from
        /// it, narrowed to the interface's types.
        /// </summary>
        private sealed class Utc : IDateTimeUtc, IDate
        {
            public Utc(DateTime dtValue) { Value = DateTime.SpecifyKind(dtValue, DateTimeKind.Utc); }
            public DateTime Value { get; }
            public DateTime Date => Value.Date;
            public short Year => (short)Value.Year;
            public byte Month => (byte)Value.Month;
            public byte Day => (byte)Value.Day;
            public byte Hour => (byte)Value.Hour;
            public byte Minute => (byte)Value.Minute;
            public byte Second => (byte)Value.Second;
            public short Millisecond => (short)Value.Millisecond;
            public DateTime ToUniversalTime() => Value;
            public DateTime ToLocalTime(ITimeZone objTimeZone) => objTimeZone.ToLocalTime(Value);
            public void Validate(IValidateContext objContext) { }
        }

        private sealed class Provider : IDateTimeProvider
        {
            public IDateTimeUtc CreateDateTimeUtc(DateTime dtUtc) => new Utc(dtUtc);
        }

        #endregion

        /// <summary>
        /// Every test uses this +2 zone, both for ranges and for converting windows and results.
        /// </summary>
        private static readonly FixedZone Zone = new FixedZone(2);

        /// <summary>
        /// The start is converted from local to UTC through the zone, while the optional end date
        /// is wrapped as given, without conversion. Weeks start on Monday.
        /// </summary>
        private static RecurrenceRange Range(DateTime dtStartLocal, DateTime? dtEndDate = null) =>
            new RecurrenceRange(new Provider(), Zone, new Utc(Zone.ToUniversalTime(dtStartLocal)),
                dtEndDate.HasValue ? new Utc(dtEndDate.Value) : null, ECalendarDayOfWeek.Monday);

        /// <summary>The local start times of the occurrences in [from, to] (local).</summary>
        private static List<DateTime> Occurrences(IRecurrencePattern objPattern, RecurrenceRange objRange, DateTime dtFromLocal, DateTime dtToLocal) =>
            RecurrenceCalculatorUtility.GetCalculator(objPattern)
                .GetOccurences(objPattern, new ValidateContext(), objRange, new Utc(Zone.ToUniversalTime(dtFromLocal)), new Utc(Zone.ToUniversalTime(dtToLocal)))
                .Select(o => Zone.ToLocalTime(o.StartDateTimeUtc.ToUniversalTime()))
                .ToList();

        /// <summary>
        /// Parses the "yyyy-MM-dd HH:mm" texts with the invariant culture.
        /// </summary>
        private static DateTime[] Days(params string[] arrDates) =>
            arrDates.Select(s => DateTime.ParseExact(s, "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture)).ToArray();

        [Fact]
        public void DailyPatternStepsIntervalDaysAndKeepsTheLocalTime()
        {
            // The start is 09:30 local, which is 07:30 UTC; occurrences must come back at 09:30
            // local.
            var objRange = Range(new DateTime(2026, 3, 2, 9, 30, 0));

            // Every third day from the 2nd gives the 2nd, 5th and 8th inside the window. The 11th
            // lies after the window's end at midnight on the 10th.
            Assert.Equal(Days("2026-03-02 09:30", "2026-03-05 09:30", "2026-03-08 09:30"),
                Occurrences(new DailyRecurrencePattern(3), objRange, new DateTime(2026, 3, 1), new DateTime(2026, 3, 10)));
            // An interval that starts between occurrences begins with the next one.
            Assert.Equal(Days("2026-03-08 09:30", "2026-03-11 09:30"),
                Occurrences(new DailyRecurrencePattern(3), objRange, new DateTime(2026, 3, 6), new DateTime(2026, 3, 12)));
        }

        [Fact]
        public void WeeklyPatternGivesTheTickedDaysOfEveryIntervalWeek()
        {
            // 4 March 2026 is a Wednesday.
            var objRange = Range(new DateTime(2026, 3, 4, 8, 0, 0));
            var objDays = ECalendarDaysOfTheWeek.Monday | ECalendarDaysOfTheWeek.Wednesday | ECalendarDaysOfTheWeek.Friday;

            // Interval 1 over Monday, Wednesday and Friday, starting on Wednesday the 4th, gives
            // Wednesday 4, Friday 6, Monday 9 and Wednesday 11. The window ends at 23:00 on the
            // 11th, after that day's 08:00 start.
            Assert.Equal(Days("2026-03-04 08:00", "2026-03-06 08:00", "2026-03-09 08:00", "2026-03-11 08:00"),
                Occurrences(new WeeklyRecurrencePattern(1, objDays), objRange, new DateTime(2026, 3, 1), new DateTime(2026, 3, 11, 23, 0, 0)));
            // Interval 2 skips the week of Monday the 9th and resumes in the week of the 16th.
            // Friday the 20th lies after the window's end on the 19th.
            Assert.Equal(Days("2026-03-04 08:00", "2026-03-06 08:00", "2026-03-16 08:00", "2026-03-18 08:00"),
                Occurrences(new WeeklyRecurrencePattern(2, objDays), objRange, new DateTime(2026, 3, 1), new DateTime(2026, 3, 19)));
            // A view that starts later begins with the next occurrence, not one before it.
            Assert.Equal(Days("2026-03-16 08:00", "2026-03-18 08:00"),
                Occurrences(new WeeklyRecurrencePattern(1, objDays), objRange, new DateTime(2026, 3, 15, 10, 0, 0), new DateTime(2026, 3, 18, 23, 0, 0)));
        }

        [Fact]
        public void WeeklyIntervalsCountTheRangesWeeks()
        {
            // Weeks start on Monday: from Sunday 8 March, Sunday and Monday every second week are
            // 8 March, then the week of 16 March (16 and 22), then the week of 30 March.
            var objPattern = new WeeklyRecurrencePattern(2, ECalendarDaysOfTheWeek.Sunday | ECalendarDaysOfTheWeek.Monday);

            Assert.Equal(Days("2026-03-08 08:00", "2026-03-16 08:00", "2026-03-22 08:00", "2026-03-30 08:00"),
                Occurrences(objPattern, Range(new DateTime(2026, 3, 8, 8, 0, 0)), new DateTime(2026, 3, 1), new DateTime(2026, 3, 31)));
            // From the 17th, Monday the 16th is before the window, but Sunday the 22nd still
            // belongs to the active week of the 16th.
            Assert.Equal(Days("2026-03-22 08:00", "2026-03-30 08:00"),
                Occurrences(objPattern, Range(new DateTime(2026, 3, 8, 8, 0, 0)), new DateTime(2026, 3, 17), new DateTime(2026, 3, 31)));
        }

        [Fact]
        public void MonthlyPatternClampsTheDayToShortMonthsWithoutCarryingIt()
        {
            // Day 31, from a start on the 31st of January.
            var objRange = Range(new DateTime(2026, 1, 31, 10, 0, 0));

            // February has 28 days in this year, so its occurrence moves to the 28th. March is
            // back on the 31st, so the clamp isn't carried into later months.
            Assert.Equal(Days("2026-01-31 10:00", "2026-02-28 10:00", "2026-03-31 10:00", "2026-04-30 10:00"),
                Occurrences(new MonthlyRecurrencePattern(1, 31), objRange, new DateTime(2026, 1, 1), new DateTime(2026, 4, 30, 23, 0, 0)));
        }

        [Fact]
        public void MonthlyMovablePatternFindsTheNthAndTheLastWeekday()
        {
            var objRange = Range(new DateTime(2026, 3, 1, 18, 0, 0));

            // The third Wednesday of March, April and May 2026.
            Assert.Equal(Days("2026-03-18 18:00", "2026-04-15 18:00", "2026-05-20 18:00"),
                Occurrences(new MonthlyMovableDayOfWeekRecurrencePattern(1, ECalendarDayOfWeek.Wednesday, ECalendarWeekIndex.Third), objRange, new DateTime(2026, 3, 1), new DateTime(2026, 5, 31)));
            // Fifth means the last: March 2026 has five Mondays, April only four.
            Assert.Equal(Days("2026-03-30 18:00", "2026-04-27 18:00"),
                Occurrences(new MonthlyMovableDayOfWeekRecurrencePattern(1, ECalendarDayOfWeek.Monday, ECalendarWeekIndex.Fifth), objRange, new DateTime(2026, 3, 1), new DateTime(2026, 4, 30)));
        }

        [Fact]
        public void YearlyPatternsFollowTheirRuleEachYear()
        {
            // All yearly checks share a range that starts at noon on the first day of a leap year,
            // and a four-year window.
            var objRange = Range(new DateTime(2024, 1, 1, 12, 0, 0));
            DateTime dtFrom = new DateTime(2024, 1, 1), dtTo = new DateTime(2027, 12, 31);

            // 29 February falls on 1 March in years that are not leap years.
            Assert.Equal(Days("2024-02-29 12:00", "2025-03-01 12:00", "2026-03-01 12:00", "2027-03-01 12:00"),
                Occurrences(new YearlyRecurrencePattern(1, ECalendarMonth.February, 29), objRange, dtFrom, dtTo));
            // The western rule gives one occurrence per year, on that year's Easter Sunday.
            Assert.Equal(Days("2024-03-31 12:00", "2025-04-20 12:00", "2026-04-05 12:00", "2027-03-28 12:00"),
                Occurrences(new YearlyMovableEasterRecurrencePattern(1, ECalendarEasterCalculationMethod.GregorianWestern), objRange, dtFrom, dtTo));
            // Interval 2 counts years from the range start, so only the first and third years of
            // the window appear.
            Assert.Equal(Days("2024-05-05 12:00", "2026-04-12 12:00"),
                Occurrences(new YearlyMovableEasterRecurrencePattern(2, ECalendarEasterCalculationMethod.GregorianOrthodox), objRange, dtFrom, dtTo));
            // The last Monday of May (Memorial Day).
            Assert.Equal(Days("2024-05-27 12:00", "2025-05-26 12:00"),
                Occurrences(new YearlyMovableMonthlyDayOfWeekRecurrencePattern(1, ECalendarMonth.May, ECalendarDayOfWeek.Monday, ECalendarWeekIndex.Fifth), objRange, dtFrom, new DateTime(2025, 12, 31)));
            // 4 July: on a Saturday (2026) it is observed on Friday, on a Sunday (2027) on Monday.
            Assert.Equal(Days("2024-07-04 12:00", "2025-07-04 12:00", "2026-07-03 12:00", "2027-07-05 12:00"),
                Occurrences(new YearlyMovableWeekdayObservedRecurrencePattern(1, ECalendarMonth.July, 4), objRange, dtFrom, dtTo));
        }

        [Fact]
        public void AnOccurrenceCapEndsTheSeriesAndARangeEndCountsItsWholeDay()
        {
            var objStart = new DateTime(2026, 3, 2, 9, 0, 0);
            // A daily series capped at three occurrences.
            var objCapped = new DailyRecurrencePattern(1) { HasMaxOccurences = true, NumberOfOccurrences = 3 };

            // The cap ends the series after three days, though the window runs to the end of the
            // month.
            Assert.Equal(Days("2026-03-02 09:00", "2026-03-03 09:00", "2026-03-04 09:00"),
                Occurrences(objCapped, Range(objStart), new DateTime(2026, 3, 1), new DateTime(2026, 3, 31)));
            // A range end given as a date, at midnight of the 4th, still includes the 09:00
            // occurrence that day, so the end date covers its whole day.
            Assert.Equal(Days("2026-03-02 09:00", "2026-03-03 09:00", "2026-03-04 09:00"),
                Occurrences(new DailyRecurrencePattern(1), Range(objStart, new DateTime(2026, 3, 4)), new DateTime(2026, 3, 1), new DateTime(2026, 3, 31)));

            var objCalculator = RecurrenceCalculatorUtility.GetCalculator(objCapped);
            // Occurrence indexes are zero-based. With a cap of three, index 3 doesn't exist and
            // index 2, the last one, does.
            Assert.False(objCalculator.TryGetOccurenceStartDateUtc(objCapped, new ValidateContext(), Range(objStart), 3, out _));
            Assert.NotNull(objCalculator.GetOccurence(objCapped, new ValidateContext(), Range(objStart), 2));
        }

        [Fact]
        public void SinglePatternHasOnlyTheRangeStart()
        {
            var objStart = new DateTime(2026, 3, 2, 9, 0, 0);

            // The only occurrence is the range start itself, so a window that begins the next day
            // finds nothing.
            Assert.Equal(new[] { objStart }, Occurrences(new SingleRecurrencePattern(), Range(objStart), new DateTime(2026, 3, 1), new DateTime(2026, 3, 31)));
            Assert.Empty(Occurrences(new SingleRecurrencePattern(), Range(objStart), new DateTime(2026, 3, 3), new DateTime(2026, 3, 31)));
        }

        [Fact]
        public void InvalidPatternsAreRejected()
        {
            // These all throw RecurrencePatternException: an interval of 0, a weekly pattern with
            // no days, a cap turned on without a count, and an Easter rule with no method.
            Assert.Throws<RecurrencePatternException>(() => new DailyRecurrencePattern(0).Validate());
            Assert.Throws<RecurrencePatternException>(() => new WeeklyRecurrencePattern(1, ECalendarDaysOfTheWeek.None).Validate());
            Assert.Throws<RecurrencePatternException>(() => new DailyRecurrencePattern(1) { HasMaxOccurences = true }.Validate());
            // A day of month past 31 is out of range and throws ArgumentOutOfRangeException
            // instead.
            Assert.Throws<ArgumentOutOfRangeException>(() => new MonthlyRecurrencePattern(1, 32).Validate());
            Assert.Throws<RecurrencePatternException>(() => new YearlyMovableEasterRecurrencePattern(1, ECalendarEasterCalculationMethod.None).Validate());
            // Day 15 every two months passes without throwing.
            new MonthlyRecurrencePattern(2, 15).Validate();
        }

        [Fact]
        public void PatternTextsNameTheRuleTheRangeAndTheTimes()
        {
            CultureInfo objCulture = CultureInfo.InvariantCulture;
            var objWeekly = new WeeklyRecurrencePattern(2, ECalendarDaysOfTheWeek.Monday | ECalendarDaysOfTheWeek.Friday) { HasMaxOccurences = true, NumberOfOccurrences = 4 };
            var objWeeklyCalculator = RecurrenceCalculatorUtility.GetCalculator(objWeekly);

            // With the Time option the description ends with the start and end times. The
            // invariant culture formats the dates as month/day/year.
            RecurrencePatternText objText = objWeeklyCalculator.GetRecurrencePatternText(objWeekly, objCulture, objCulture,
                new DateTime(2026, 3, 2, 9, 0, 0), new DateTime(2026, 3, 2, 10, 30, 0), null, ERecurrencePatternTextOptions.Time);
            Assert.Equal("Weekly", objText.Title);
            Assert.Equal("Occurs every 2 weeks on Monday and Friday effective 03/02/2026 for 4 occurrences from 09:00 to 10:30.", objText.Description);

            // Spans of a day or more give a duration instead of the end time.
            var objMonthly = new MonthlyRecurrencePattern(1, 15);
            // A 48-hour span is at least a day, so the end appears as a duration, "for 2 days".
            // The range end date adds the "until" part.
            objText = RecurrenceCalculatorUtility.GetCalculator(objMonthly).GetRecurrencePatternText(objMonthly, objCulture, objCulture,
                new DateTime(2026, 3, 15, 9, 0, 0), new DateTime(2026, 3, 17, 9, 0, 0), new DateTime(2026, 6, 30), ERecurrencePatternTextOptions.Time);
            Assert.Equal("Occurs on day 15 of every month effective 03/15/2026 until 06/30/2026 from 09:00 for 2 days.", objText.Description);

            // Without the Time option the description names only the rule and the range.
            objText = RecurrenceCalculatorUtility.GetCalculator(objMonthly).GetRecurrencePatternText(objMonthly, objCulture, objCulture,
                new DateTime(2026, 3, 15, 9, 0, 0), new DateTime(2026, 3, 15, 10, 0, 0), new DateTime(2026, 6, 30), ERecurrencePatternTextOptions.None);
            Assert.Equal("Occurs on day 15 of every month until 06/30/2026.", objText.Description);
        }

        [Fact]
        public void MasterExpandsItsSeriesWithItsExceptions()
        {
            // 09:00 local is 07:00 UTC, and the master runs one hour each day.
            var objStartUtc = Zone.ToUniversalTime(new DateTime(2026, 3, 2, 9, 0, 0));
            var objMaster = new RecurrenceMasterDescriptor
            {
                Id = 1,
                StartDateTimeUtc = new Utc(objStartUtc),
                EndDateTimeUtc = new Utc(objStartUtc.AddHours(1)),
                RecurrencePattern = new DailyRecurrencePattern(1),
                TimeZone = Zone
            };
            // Occurrence 1, the second day, is marked deleted. Its own start and end match the
            // slot it replaces.
            objMaster.Exceptions.Add(new OccurenceExceptionDescriptor { Id = 2, OccurenceIndex = 1, RecurrenceState = ECalendarRecurrenceState.ExceptionDeleted, StartDateTimeUtc = new Utc(objStartUtc.AddDays(1)), EndDateTimeUtc = new Utc(objStartUtc.AddDays(1).AddHours(1)) });
            objMaster.Validate();

            // The window spans from a day before the start to 12 hours into the third day, so
            // occurrences 0, 1 and 2 fall inside it.
            OccurenceDescriptorCollection objOccurences = objMaster.GetOccurences(new ValidateContext(), new Provider(), new Utc(objStartUtc.AddDays(-1)), new Utc(objStartUtc.AddDays(2).AddHours(12)), ECalendarDayOfWeek.Monday);

            // The deleted occurrence still appears, marked RecurringDeleted, so the indexes keep
            // their positions.
            Assert.Equal(new[] { ECalendarOccurenceRecurrenceState.RecurringNormal, ECalendarOccurenceRecurrenceState.RecurringDeleted, ECalendarOccurenceRecurrenceState.RecurringNormal },
                objOccurences.Select(o => o.OccurenceRecurrenceState).ToArray());
            // The third occurrence ends one hour after its start, two days after the first.
            Assert.Equal(objStartUtc.AddDays(2).AddHours(1), objOccurences[2].EndDateTimeUtc.ToUniversalTime());
        }

        [Fact]
        public void ItemsAreGroupedIntoMastersAndOrphanExceptionsDropped()
        {
            var objStartUtc = new DateTime(2026, 3, 2, 7, 0, 0, DateTimeKind.Utc);
            // Builds items that differ only in id, state, master id and occurrence index. All of
            // them share the same start, one-hour length, zone and daily pattern.
            Func<object, ECalendarRecurrenceState, object, int, CalendarRecurrenceItem> Item = (objId, intState, objMasterId, intIndex) => new CalendarRecurrenceItem
            {
                Id = objId, RecurrenceState = intState, ExceptionRecurrenceMasterId = objMasterId, ExceptionOccurenceIndex = intIndex,
                StartDateTimeUtc = new Utc(objStartUtc), EndDateTimeUtc = new Utc(objStartUtc.AddHours(1)), TimeZone = Zone,
                RecurrencePattern = new DailyRecurrencePattern(1)
            };

            // The exception is listed before its master, so grouping can't rely on list order. e2
            // names a master that isn't in the list.
            RecurrenceMasterDescriptorCollection objMasters = CalendarRecurrenceItemUtility.GetRecurrenceMasters(new List<CalendarRecurrenceItem>
            {
                Item("e1", ECalendarRecurrenceState.ExceptionModified, "m1", 2),
                Item("m1", ECalendarRecurrenceState.Master, null, -1),
                Item("e2", ECalendarRecurrenceState.ExceptionDeleted, "missing", 0)
            });

            // Only m1 forms a master; e2 is dropped, and e1 becomes m1's single exception, keeping
            // index 2.
            RecurrenceMasterDescriptor objMaster = Assert.Single(objMasters);
            Assert.Equal("m1", objMaster.Id);
            Assert.Equal(2, Assert.Single(objMaster.Exceptions).OccurenceIndex);
            // A master must not carry an occurrence index.
            Assert.Throws<CalendarException>(() => Item("m2", ECalendarRecurrenceState.Master, null, 0).Validate());
        }

        [Fact]
        public void DurationsTakeTheLargestExactUnit()
        {
            // 48 hours are exactly 2 days, so days is the unit.
            Assert.Equal(ETimeUnit.Days, DurationInfo.ToDuration(TimeSpan.FromHours(48), EDurationMode.Exact).TimeUnit);
            // 25 hours aren't a whole number of days, so the value stays 25.
            Assert.Equal(25, DurationInfo.ToDuration(TimeSpan.FromHours(25), EDurationMode.Exact).Value);
            Assert.Equal("2 weeks", DurationInfo.ToDuration(TimeSpan.FromDays(14), EDurationMode.Exact).ToString(CultureInfo.InvariantCulture));
            // 90 seconds give no exact duration, and the result is null.
            Assert.Null(DurationInfo.ToDuration(TimeSpan.FromSeconds(90), EDurationMode.Exact));
            // Round mode takes 30 hours to the nearest whole day, which is 1.
            Assert.Equal("1 day", DurationInfo.ToDuration(TimeSpan.FromHours(30), EDurationMode.Round).ToString(CultureInfo.InvariantCulture));
        }
    }
}
