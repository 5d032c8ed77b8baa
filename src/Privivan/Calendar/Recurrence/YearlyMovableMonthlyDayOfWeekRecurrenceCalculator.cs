/*
 * Schedules "the n-th given weekday of a fixed month each year" patterns by reusing the monthly
 * helper for that month, and validates and describes them. The override moves the input to the
 * first of the pattern's month in the input's year, keeping the time of day. It then lets
 * MonthlyMovableDayOfWeekRecurrenceCalculator.GetMonthlyMovableDayOfWeekStartDateLocal pick the
 * weekday, including its step back when a high index runs past the month. The inherited yearly
 * logic calls the override once per year.
 */
namespace Privivan.Calendar.Recurrence;
using System;
using System.Globalization;

[Serializable]
public sealed class YearlyMovableMonthlyDayOfWeekRecurrenceCalculator : YearlyMovableMonthlyRecurrenceCalculator
{
    public YearlyMovableMonthlyDayOfWeekRecurrenceCalculator() { }

    protected override bool GetYearlyMovableStartDateLocalCore(
        IYearlyMovableRecurrencePattern objRecurrencePattern,
        IValidateContext objContext, RecurrenceRange objRange,
        DateTime dtStartDateLocal, bool bIsCurrentYear, out DateTime bOutMovableStartDateLocal)
    {
        IYearlyMovableMonthlyDayOfWeekRecurrencePattern objYearlyMovableMonthlyDayOfWeekRecurrencePattern =
            (IYearlyMovableMonthlyDayOfWeekRecurrencePattern)objRecurrencePattern;

        // Day 1 keeps the date valid for any month, and the helper clears the day to 1 again
        // anyway.
        DateTime dtStartDateLocalAdjusted = new DateTime(
            dtStartDateLocal.Year, (byte)objYearlyMovableMonthlyDayOfWeekRecurrencePattern.Month, 1,
                dtStartDateLocal.Hour, dtStartDateLocal.Minute,
                dtStartDateLocal.Second, dtStartDateLocal.Millisecond, DateTimeKind.Unspecified);

        return MonthlyMovableDayOfWeekRecurrenceCalculator.GetMonthlyMovableDayOfWeekStartDateLocal(
            objContext, objRange, dtStartDateLocalAdjusted,
            objYearlyMovableMonthlyDayOfWeekRecurrencePattern.WeekIndex,
            objYearlyMovableMonthlyDayOfWeekRecurrencePattern.DayOfWeek,
            out bOutMovableStartDateLocal);
    }

    protected override void ValidateCore(IRecurrencePattern objRecurrencePattern, IValidateContext objContext)
    {
        base.ValidateCore(objRecurrencePattern, objContext);
        IYearlyMovableMonthlyDayOfWeekRecurrencePattern objYearlyMovableMonthlyDayOfWeekRecurrencePattern = (IYearlyMovableMonthlyDayOfWeekRecurrencePattern)objRecurrencePattern;
        // These are the same checks as in the monthly calculator: a weekday other than None and a
        // week index byte no greater than 5.
        if (objYearlyMovableMonthlyDayOfWeekRecurrencePattern.DayOfWeek == ECalendarDayOfWeek.None)
        {
            throw new RecurrencePatternException("Invalid day of week!");
        }

        if ((byte)objYearlyMovableMonthlyDayOfWeekRecurrencePattern.WeekIndex < 0 ||
            (byte)objYearlyMovableMonthlyDayOfWeekRecurrencePattern.WeekIndex > 5)
        {
            throw new RecurrencePatternException("Invalid instance index!");
        }
    }

    protected sealed override string GetRecurrencePatternTexNameCore(
        IRecurrencePattern objRecurrencePattern, CultureInfo objCulture)
    {
        return Privivan.Resource.UIResourceManager.GetString<YearlyMovableMonthlyDayOfWeekRecurrenceCalculator>("pattern_yearly2_name", objCulture);
    }

    protected sealed override string GetRecurrencePatternTextOccursCore(
        IRecurrencePattern objRecurrencePattern, CultureInfo objCulture)
    {
        IYearlyMovableMonthlyDayOfWeekRecurrencePattern objYearlyMovableMonthlyDayOfWeekRecurrencePattern = (IYearlyMovableMonthlyDayOfWeekRecurrencePattern)objRecurrencePattern;
        string strWeekIndexName = RecurrencePatternUtility.GetWeekIndexName(objYearlyMovableMonthlyDayOfWeekRecurrencePattern.WeekIndex);
        string strDayOfWeekName = RecurrencePatternUtility.GetWeekdayName(CalendarUtility.ToDayOfWeek(objYearlyMovableMonthlyDayOfWeekRecurrencePattern.DayOfWeek));
        string strMonthName = RecurrencePatternUtility.GetMonthName(objYearlyMovableMonthlyDayOfWeekRecurrencePattern.Month);

        // Format arguments are {0} the interval, {1} the week index name, {2} the weekday name and
        // {3} the month name. The last three come from the default calendar culture caches.
        return string.Format(
            Privivan.Resource.UIResourceManager.GetString<YearlyMovableMonthlyDayOfWeekRecurrenceCalculator>(objYearlyMovableMonthlyDayOfWeekRecurrencePattern.Interval > 1 ? "pattern_yearly2_interval" : "pattern_yearly2_single", objCulture),
            objYearlyMovableMonthlyDayOfWeekRecurrencePattern.Interval.ToString(objCulture),
            strWeekIndexName, strDayOfWeekName, strMonthName);
    }
}
