/*
 * Schedules "day N of every k-th month" patterns, validates them and builds their display text.
 * AdjustStartDateLocal is the shared rule. It moves a local date to the pattern's day in the
 * date's own month, or in the next month if the date is already past that day, and clamps the day
 * to the month's length. Occurrence k comes from moving the adjusted start by k times Interval
 * months and adjusting again. The reverse mapping counts months between adjusted dates and rounds
 * up to the interval.
 */
namespace Privivan.Calendar.Recurrence;
using Privivan.Globalization;
using System;
using System.Globalization;

[Serializable]
public sealed class MonthlyRecurrenceCalculator : IntervalRecurrenceCalculator
{
    public MonthlyRecurrenceCalculator() { }

    protected override bool TryGetOccurenceStartDateUtcCore(
        IRecurrencePattern objRecurrencePattern, IValidateContext objContext,
        RecurrenceRange objRange, int intOccurenceIndex, out DateTime dtOutOccurenceStartDateUtc)
    {
        IMonthlyRecurrencePattern objMonthlyRecurrencePattern = (IMonthlyRecurrencePattern)objRecurrencePattern;
        DateTime dtStartDateLocal = objRange.StartDateTime.ToLocalTime(objRange.TimeZone);

        AdjustStartDateLocal(objMonthlyRecurrencePattern, ref dtStartDateLocal);

        // Setting the day to 1 keeps the day no greater than DayOfMonth, so the second adjustment
        // stays in the target month and only sets or clamps the day. The time of day is kept.
        DateTime dtClearedStartDateLocal = new DateTime(
            dtStartDateLocal.Year, dtStartDateLocal.Month, 1,
            dtStartDateLocal.Hour, dtStartDateLocal.Minute,
            dtStartDateLocal.Second, dtStartDateLocal.Millisecond, DateTimeKind.Unspecified);

        // Example: a start adjusted to 31 January, with Interval 1 and index 1, gives 1 February.
        // The adjustment then turns that into 28 or 29 February.
        dtClearedStartDateLocal =
            dtClearedStartDateLocal.AddMonths(intOccurenceIndex * objMonthlyRecurrencePattern.Interval);

        AdjustStartDateLocal(objMonthlyRecurrencePattern, ref dtClearedStartDateLocal);
        dtOutOccurenceStartDateUtc = objRange.TimeZone.ToUniversalTime(dtClearedStartDateLocal);
        return true;
    }

    private void AdjustStartDateLocal(
        IMonthlyRecurrencePattern objRecurrencePattern, ref DateTime dtStartDateLocal)
    {
        int intMonth = dtStartDateLocal.Month;
        int intYear = dtStartDateLocal.Year;

        // Example: 20 January with DayOfMonth 15 moves to 15 February, while 10 January stays in
        // January.
        if (dtStartDateLocal.Day > objRecurrencePattern.DayOfMonth)
        {
            intMonth++;
            // December rolls over to January of the next year.
            if (intMonth > CalendarUtility.MonthsInYear)
            {
                intYear++;
                intMonth = 1;
            }
        }

        int intDaysInMonth = DateTime.DaysInMonth(intYear, intMonth);
        // Days past the month's end clamp to its last day. For example, DayOfMonth 31 gives 30
        // April, or 28 February in a common year.
        int intDayOfMonth = objRecurrencePattern.DayOfMonth > intDaysInMonth ? intDaysInMonth : objRecurrencePattern.DayOfMonth;
        dtStartDateLocal = new DateTime(
            intYear, intMonth, intDayOfMonth,
            dtStartDateLocal.Hour, dtStartDateLocal.Minute,
            dtStartDateLocal.Second, dtStartDateLocal.Millisecond, DateTimeKind.Unspecified);
    }

    protected override bool TryGetOccurenceIndexCore(
        IRecurrencePattern objRecurrencePattern, IValidateContext objContext,
        RecurrenceRange objRange, DateTime dtOccurenceStartDateUtc, out int intOutOccurenceIndex)
    {
        IMonthlyRecurrencePattern objMonthlyRecurrencePattern = (IMonthlyRecurrencePattern)objRecurrencePattern;

        DateTime dtStartDateLocal = objRange.StartDateTime.ToLocalTime(objRange.TimeZone);
        DateTime dtOccurenceStartDateLocal = objRange.TimeZone.ToLocalTime(dtOccurenceStartDateUtc);

        AdjustStartDateLocal(objMonthlyRecurrencePattern, ref dtStartDateLocal);
        // The full date and time are compared, so an earlier or equal time maps to index 0.
        if (dtOccurenceStartDateLocal <= dtStartDateLocal)
        {
            intOutOccurenceIndex = 0;
            return true;
        }

        // Moving the target to its next occurrence day makes a time between occurrences count
        // toward the following one.
        AdjustStartDateLocal(objMonthlyRecurrencePattern, ref dtOccurenceStartDateLocal);
        int intMonthDiff = (dtOccurenceStartDateLocal.Year * CalendarUtility.MonthsInYear + dtOccurenceStartDateLocal.Month) -
            (dtStartDateLocal.Year * CalendarUtility.MonthsInYear + dtStartDateLocal.Month);

        // Example: start 15 January, Interval 2, target 20 March. The target moves to 15 April,
        // the difference of 3 rounds up to 4, and the index is 2, which is 15 May.
        if ((intMonthDiff % objMonthlyRecurrencePattern.Interval) != 0)
        {
            int intMonthLeft = objMonthlyRecurrencePattern.Interval - (intMonthDiff % objMonthlyRecurrencePattern.Interval);
            intMonthDiff += intMonthLeft;
        }

        intOutOccurenceIndex = intMonthDiff / objMonthlyRecurrencePattern.Interval;
        return true;
    }

    protected override void ValidateCore(IRecurrencePattern objRecurrencePattern, IValidateContext objContext)
    {
        base.ValidateCore(objRecurrencePattern, objContext);
        DateUtility.ValidateDay(((IMonthlyRecurrencePattern)objRecurrencePattern).DayOfMonth);
    }

    protected sealed override string GetRecurrencePatternTexNameCore(
        IRecurrencePattern objRecurrencePattern, CultureInfo objCulture)
    {
        return Privivan.Resource.UIResourceManager.GetString<MonthlyRecurrenceCalculator>("pattern_monthly1_name", objCulture);
    }

    protected sealed override string GetRecurrencePatternTextOccursCore(
        IRecurrencePattern objRecurrencePattern, CultureInfo objCulture)
    {
        IMonthlyRecurrencePattern objMonthlyRecurrencePattern = (IMonthlyRecurrencePattern)objRecurrencePattern;
        // Format arguments are {0} the day of month and {1} the interval, both formatted with
        // objCulture. The interval text is used only when Interval is greater than 1.
        return string.Format(
            Privivan.Resource.UIResourceManager.GetString<MonthlyRecurrenceCalculator>(objMonthlyRecurrencePattern.Interval > 1 ? "pattern_monthly1_interval" : "pattern_monthly1_single", objCulture),
            objMonthlyRecurrencePattern.DayOfMonth.ToString(objCulture),
            objMonthlyRecurrencePattern.Interval.ToString(objCulture));
    }
}
