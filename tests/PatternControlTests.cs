/*
 * Tests the calendar's recurrence pattern controls. Each control gets StartDateTime from one fixed
 * start, is initialised through a small factory and a RecurrenceInfo, and is read back through
 * CreateRecurrenceInfo and GetEndByDate. The editor test checks only that Initialize accepts a
 * stored end date when no minimum end date is passed.
 */
using System;
using Privivan.Calendar;
using Privivan.Calendar.Recurrence;
using Privivan.Ui.Forms;
using Xunit;

namespace ImagePrint.Tests
{
    /// <summary>
    /// Joins the WindowsFormsCollection test collection, so xUnit never runs it in parallel with
    /// the other tests of that collection.
    /// </summary>
    [Collection(WindowsFormsCollection.Name)]
    public class PatternControlTests
    {
        /// <summary>
        /// Hands the controls a new, default pattern for Daily, Weekly and Monthly. Any other type
        /// throws NotSupportedException naming that type, so a control that asks for another type
        /// fails its test.
        /// </summary>
        private sealed class Factory : IRecurrencePatternFactory
        {
            public IRecurrencePattern CreateRecurrencePattern(ERecurrencePatternType intType)
            {
                switch (intType)
                {
                    case ERecurrencePatternType.Daily: return new DailyRecurrencePattern();
                    case ERecurrencePatternType.Weekly: return new WeeklyRecurrencePattern();
                    case ERecurrencePatternType.Monthly: return new MonthlyRecurrencePattern();
                    default: throw new NotSupportedException(intType.ToString());
                }
            }
        }

        /// <summary>
        /// The date part feeds the end-date checks, the weekday feeds the weekly default, and day 4
        /// feeds the monthly default.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2026, 3, 4, 9, 0, 0);

        [Fact]
        public void DailyPatternTakesTheShownIntervalAndTheRange()
        {
            using (var ctlDaily = new DailyPatternControl { StartDateTime = Start })
            {
                // The stored pattern repeats every third day and has no end, so the interval of 3
                // asserted below must come from this pattern.
                ctlDaily.Initialize(new Factory(), new RecurrenceInfo(new DailyRecurrencePattern(3), Start, null));

                // With true and 5, the built pattern is capped at five occurrences; the stored
                // range had none.
                RecurrenceInfo objInfo = ctlDaily.CreateRecurrenceInfo(Start, null, true, 5);

                var objPattern = Assert.IsAssignableFrom<IIntervalRecurrencePattern>(objInfo.Pattern);
                Assert.Equal(3, objPattern.Interval);
                Assert.True(objPattern.HasMaxOccurences);
                Assert.Equal(5, objPattern.NumberOfOccurrences);
                // Nine steps of three days after the start.
                Assert.Equal(Start.Date.AddDays(27), ctlDaily.GetEndByDate(Start.Date, 9));
            }
        }

        [Fact]
        public void WeeklyPatternWithoutATickedDayTakesTheStartsWeekday()
        {
            using (var ctlWeekly = new WeeklyPatternControl { StartDateTime = Start })
            {
                // No weekday is ticked, so the control has to choose the day itself.
                ctlWeekly.Initialize(new Factory(), new RecurrenceInfo(new WeeklyRecurrencePattern(1, ECalendarDaysOfTheWeek.None), Start, null));

                // With false and 0, no maximum is set, as the assertion below checks.
                var objPattern = (IWeeklyRecurrencePattern)ctlWeekly.CreateRecurrenceInfo(Start, null, false, 0).Pattern;

                // 4 March 2026 is a Wednesday.
                Assert.Equal(ECalendarDaysOfTheWeek.Wednesday, objPattern.DaysOfTheWeek);
                Assert.False(objPattern.HasMaxOccurences);
            }
        }

        [Fact]
        public void EditorWithoutEndByTakesAStoredEndDateWithoutAMinimum()
        {
            using (var ctlEditor = new RecurrencePatternEditorControl())
            {
                // The stored end date lies twenty days after the start, but the end-by range is
                // not among the shown options.
                var objInfo = new RecurrenceInfo(new DailyRecurrencePattern(2), Start, Start.Date.AddDays(20));

                // "End by" hidden, so the caller passes no minimum end date.
                ctlEditor.Initialize(new Factory(), objInfo, null, System.Windows.Forms.Day.Default, ERecurrenceRangeType.NoEndDate,
                    ERecurrencePatternEditorShowOptions.PatternAll | ERecurrencePatternEditorShowOptions.RangeNoEndDate | ERecurrencePatternEditorShowOptions.RangeOccurences);
            }
        }

        [Fact]
        public void MonthlyPatternStartsOnTheDayOfTheStart()
        {
            using (var ctlMonthly = new MonthlyPatternControl { StartDateTime = Start })
            {
                // No stored recurrence is given, so the control builds its defaults from
                // StartDateTime alone.
                ctlMonthly.Initialize(new Factory(), null);

                var objPattern = (IMonthlyRecurrencePattern)ctlMonthly.CreateRecurrenceInfo(Start, null, false, 0).Pattern;

                // Day 4 is the start's day of the month, and the interval defaults to every month.
                Assert.Equal(4, objPattern.DayOfMonth);
                Assert.Equal(1, objPattern.Interval);
                // Nine monthly steps of one month each end nine months after the start's date.
                Assert.Equal(Start.Date.AddMonths(9), ctlMonthly.GetEndByDate(Start.Date, 9));
            }
        }
    }
}
