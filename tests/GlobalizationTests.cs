/*
 * Tests time-zone helpers. A keyword lookup table matches whole keywords or unique prefixes
 * ignoring case, with a null-keyword entry as the default. A transition rule finds its day and
 * time within a given year, and date comparers sort in either direction. A converter maps blank
 * text to the empty value of nullable and plain DateTime.
 */
using System;
using System.ComponentModel;
using Privivan.ComponentModel;
using Privivan.Globalization;
using Xunit;

namespace ImagePrint.Tests
{
    public class GlobalizationTests
    {
        /// <summary>
        /// The table is not in month order, and its last entry has no keyword and acts as the
        /// fallback for Get.
        /// </summary>
        private static readonly TzLookup<ETzMonth>[] s_arrMonths =
        {
            new TzLookup<ETzMonth>("March", ETzMonth.March),
            new TzLookup<ETzMonth>("May", ETzMonth.May),
            new TzLookup<ETzMonth>("April", ETzMonth.April),
            new TzLookup<ETzMonth>(null, ETzMonth.None)
        };

        [Fact]
        public void TzLookupMatchesKeywordsAndTheirAbbreviationsIgnoringCase()
        {
            // "Apr" is a prefix of April only, and "MAY" matches May exactly once case is ignored.
            Assert.Equal(ETzMonth.April, TzLookup<ETzMonth>.Find("Apr", s_arrMonths));
            Assert.Equal(ETzMonth.May, TzLookup<ETzMonth>.Find("MAY", s_arrMonths));
            // "Ma" fits March and May: ambiguous, so no match; the table end gives None.
            Assert.Null(TzLookup<ETzMonth>.Find("Ma", s_arrMonths));
            Assert.Null(TzLookup<ETzMonth>.Find(null, s_arrMonths));
            // "-5:00" fits no keyword, so Get returns the value of the null-keyword entry where
            // Find returns null.
            Assert.Equal(ETzMonth.None, TzLookup<ETzMonth>.Get("-5:00", s_arrMonths));
        }

        /// <summary>
        /// Builds a rule from its parts through property setters.
        /// </summary>
        private static TzRule CreateRule(ETzMonth intMonth, ETzDayType intDayType, ETzDayOfWeek intDayOfWeek, int intDayOfMonth, TimeSpan objTimeOfDay)
        {
            var objRule = new TzRule();
            objRule.Month = intMonth;
            objRule.DayType = intDayType;
            objRule.DayOfWeek = intDayOfWeek;
            objRule.DayOfMonth = intDayOfMonth;
            objRule.TimeOfDay = objTimeOfDay;
            return objRule;
        }

        [Fact]
        public void TzRuleFindsTheTransitionDayOfAYear()
        {
            // "lastSun" of March (searched back from the 31st) and "Sun>=8" of March.
            var objLastSunday = CreateRule(ETzMonth.March, ETzDayType.DayOfWeekLessOrEqual, ETzDayOfWeek.Sunday, 31, TimeSpan.FromHours(1));
            var objSecondSunday = CreateRule(ETzMonth.March, ETzDayType.DayOfWeekGreaterOrEqual, ETzDayOfWeek.Sunday, 8, TimeSpan.FromHours(2));

            // The last Sunday on or before the 31st is the 31st itself in that year, plus one
            // hour. The first Sunday on or after the 8th is the 10th, plus two hours.
            Assert.Equal(new DateTime(2024, 3, 31, 1, 0, 0), objLastSunday.GetUntilDateTime(2024, DateTimeKind.Local));
            Assert.Equal(new DateTime(2024, 3, 10, 2, 0, 0), objSecondSunday.GetUntilDateTime(2024, DateTimeKind.Local));
        }

        [Fact]
        public void TzRuleClampsTheDayRollsOverMidnightAndMapsOpenYears()
        {
            // Day 29 of February with a time of 24 hours tests clamping and rollover together.
            var objRule = CreateRule(ETzMonth.February, ETzDayType.DayOfMonth, ETzDayOfWeek.Sunday, 29, TimeSpan.FromHours(24));

            // In a year without a 29th of February the day clamps to the 28th, and 24 hours carry
            // it to midnight of March 1st.
            Assert.Equal(new DateTime(2023, 3, 1), objRule.GetUntilDateTime(2023, DateTimeKind.Utc));
            // Year int.MaxValue and int.MinValue stand for open ends and map to DateTime.MaxValue
            // and DateTime.MinValue.
            Assert.Equal(DateTime.MaxValue, objRule.GetUntilDateTime(int.MaxValue, DateTimeKind.Utc));
            Assert.Equal(DateTime.MinValue, objRule.GetUntilDateTime(int.MinValue, DateTimeKind.Utc));
            // An Unspecified kind is refused, so callers must choose Local or Utc.
            Assert.Throws<ArgumentException>(() => objRule.GetUntilDateTime(2023, DateTimeKind.Unspecified));
        }

        [Fact]
        public void DateTimeComparerSortsInItsDirection()
        {
            var arrDates = new[] { new DateTime(2024, 5, 1), new DateTime(2023, 1, 1), new DateTime(2025, 2, 1) };

            // The descending comparer puts the latest date first.
            Array.Sort(arrDates, DateTimeComparer.DefaultDescending);

            Assert.Equal(new[] { new DateTime(2025, 2, 1), new DateTime(2024, 5, 1), new DateTime(2023, 1, 1) }, arrDates);
            // After the sort, arrDates[2] is the earliest date, so the ascending comparer ranks it
            // before arrDates[0].
            Assert.True(DateTimeComparer.DefaultAscending.Compare(arrDates[2], arrDates[0]) < 0);
        }

        [Fact]
        public void NullableDateTimeConverterTreatsBlankTextAsTheEmptyValue()
        {
            // One converter targets DateTime?, the other plain DateTime, to show each empty value.
            var objNullable = new NullableDateTimeConverter(typeof(DateTime?));
            var objPlain = new NullableDateTimeConverter(typeof(DateTime));

            Assert.Null(objNullable.ConvertFrom(null, System.Globalization.CultureInfo.InvariantCulture, "  "));
            // A plain DateTime cannot be null, so blank text becomes DateTime.MinValue.
            Assert.Equal(DateTime.MinValue, objPlain.ConvertFrom(null, System.Globalization.CultureInfo.InvariantCulture, ""));
            // Converting null to text gives an empty string.
            Assert.Equal(string.Empty, objNullable.ConvertTo(null, System.Globalization.CultureInfo.InvariantCulture, null, typeof(string)));
            Assert.Equal(new DateTime(2024, 3, 5), objNullable.ConvertFrom(null, System.Globalization.CultureInfo.InvariantCulture, "2024-03-05"));
        }
    }
}
