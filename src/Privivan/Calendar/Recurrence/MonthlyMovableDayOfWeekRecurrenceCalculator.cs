/*
 * Finds the day for patterns of the form "the n-th given weekday of the month", and validates and
 * describes such patterns. The static helper does the actual work, and the yearly day-of-week
 * calculator calls it too. The helper clears the date to the first of its month and asks a
 * one-week weekly pattern for the occurrence given by the week index. If that occurrence lands in
 * the next month, it steps back one week. The inherited monthly logic calls the override once for
 * each month it needs.
 */
namespace Privivan.Calendar.Recurrence;
using Privivan.Globalization;
using System;
using System.Globalization;

[Serializable]
public sealed class MonthlyMovableDayOfWeekRecurrenceCalculator : MonthlyMovableRecurrenceCalculator
{
    public MonthlyMovableDayOfWeekRecurrenceCalculator() { }

    protected override bool GetMonthlyMovableStartDateLocalCore(
        IMonthlyMovableRecurrencePattern objRecurrencePattern, IValidateContext objContext,
        RecurrenceRange objRange, DateTime dtStartDateLocal, out DateTime bOutMovableStartDateLocal)
    {
        IMonthlyMovableDayOfWeekRecurrencePattern objMonthlyMovableDayOfWeekRecurrencePattern = (IMonthlyMovableDayOfWeekRecurrencePattern)objRecurrencePattern;
        return GetMonthlyMovableDayOfWeekStartDateLocal(
            objContext, objRange, dtStartDateLocal,
            objMonthlyMovableDayOfWeekRecurrencePattern.WeekIndex,
            objMonthlyMovableDayOfWeekRecurrencePattern.DayOfWeek,
            out bOutMovableStartDateLocal);
    }

    public static bool GetMonthlyMovableDayOfWeekStartDateLocal(
        IValidateContext objContext, RecurrenceRange objRange,
        DateTime dtStartDateLocal, ECalendarWeekIndex intWeekIndex,
        ECalendarDayOfWeek intDayOfWeek, out DateTime bOutMovableStartDateLocal)
    {
        // The day is forced to 1 and the time of day is kept, so the result carries the start's
        // clock time. Kind is Unspecified because the range's time zone, not the machine,
        // interprets the value.
        DateTime dtClearedStartDateLocal = new DateTime(
            dtStartDateLocal.Year, dtStartDateLocal.Month, 1,
            dtStartDateLocal.Hour, dtStartDateLocal.Minute,
            dtStartDateLocal.Second, dtStartDateLocal.Millisecond, DateTimeKind.Unspecified);
        DateTime dtClearedStartDateUtc = objRange.TimeZone.ToUniversalTime(dtClearedStartDateLocal);

        // The helper range starts at that first-of-month instant, has null as its end argument,
        // and reuses the caller's provider, time zone and first day of week.
        RecurrenceRange objNewRange = new RecurrenceRange(
            objRange.DateTimeProvider, objRange.TimeZone,
            objRange.DateTimeProvider.CreateDateTimeUtc(dtClearedStartDateUtc), null, objRange.FirstDayOfWeek);

        WeeklyRecurrencePattern objWeeklyRecurrencePattern = new WeeklyRecurrencePattern(1, intDayOfWeek);

        DateTime dtWeekdayUtc = DateTimeUtcUtility.MinValue;
        // The week index byte becomes the occurrence index of the weekly pattern. Index 0 asks for
        // its first occurrence counted from the first of the month, index 1 for the next one, and
        // so on.
        if (!RecurrenceCalculatorUtility.GetCalculator(objWeeklyRecurrencePattern).TryGetOccurenceStartDateUtc(
                objWeeklyRecurrencePattern, objContext, objNewRange, (byte)intWeekIndex, out dtWeekdayUtc))
        {
            throw new RecurrencePatternException("Unable to get the weekday!");
        }

        // Months are compared in local time. Only an index byte above 3 may run past the month,
        // which happens when the weekday occurs just four times. Example: in a 30-day month whose
        // first Friday is the 3rd, index 4 reaches the 1st of the next month and is moved back to
        // the 24th.
        if (objRange.TimeZone.ToLocalTime(dtWeekdayUtc).Month != dtStartDateLocal.Month)
        {
            // This suppose not to happen.
            if ((byte)intWeekIndex <= 3)
            {
                throw new RecurrencePatternException("This could never happen!");
            }

            dtWeekdayUtc = dtWeekdayUtc.AddDays(-CalendarUtility.DaysInWeek);
        }

        // The method returns true whenever it returns at all, because every failure above is
        // thrown instead.
        bOutMovableStartDateLocal = objRange.TimeZone.ToLocalTime(dtWeekdayUtc);
        return true;
    }

    protected override void ValidateCore(IRecurrencePattern objRecurrencePattern, IValidateContext objContext)
    {
        base.ValidateCore(objRecurrencePattern, objContext);
        IMonthlyMovableDayOfWeekRecurrencePattern objMonthlyMovableDayOfWeekRecurrencePattern = (IMonthlyMovableDayOfWeekRecurrencePattern)objRecurrencePattern;
        if (objMonthlyMovableDayOfWeekRecurrencePattern.DayOfWeek == ECalendarDayOfWeek.None)
        {
            throw new RecurrencePatternException("Invalid day of week!");
        }

        // Only week index bytes up to 5 pass this check.
        if ((byte)objMonthlyMovableDayOfWeekRecurrencePattern.WeekIndex < 0 ||
            (byte)objMonthlyMovableDayOfWeekRecurrencePattern.WeekIndex > 5)
        {
            throw new RecurrencePatternException("Invalid instance index!");
        }
    }

    protected sealed override string GetRecurrencePatternTexNameCore(
        IRecurrencePattern objRecurrencePattern, CultureInfo objCulture)
    {
        return Privivan.Resource.UIResourceManager.GetString<MonthlyMovableDayOfWeekRecurrenceCalculator>("pattern_monthly2_name", objCulture);
    }

    protected sealed override string GetRecurrencePatternTextOccursCore(
        IRecurrencePattern objRecurrencePattern, CultureInfo objCulture)
    {
        IMonthlyMovableDayOfWeekRecurrencePattern objMonthlyMovableDayOfWeekRecurrencePattern = (IMonthlyMovableDayOfWeekRecurrencePattern)objRecurrencePattern;
        string strWeekIndexName = RecurrencePatternUtility.GetWeekIndexName(objMonthlyMovableDayOfWeekRecurrencePattern.WeekIndex);
        // The names come from the default calendar culture caches. objCulture only picks the
        // format text and formats the interval number.
        string strDayOfWeekName = RecurrencePatternUtility.GetWeekdayName(CalendarUtility.ToDayOfWeek(objMonthlyMovableDayOfWeekRecurrencePattern.DayOfWeek));

        // Format arguments are {0} the week index name, {1} the weekday name and {2} the interval.
        // The interval text is chosen only when Interval is greater than 1.
        return string.Format(
            Privivan.Resource.UIResourceManager.GetString<MonthlyMovableDayOfWeekRecurrenceCalculator>(objMonthlyMovableDayOfWeekRecurrencePattern.Interval > 1 ? "pattern_monthly2_interval" : "pattern_monthly2_single", objCulture),
            strWeekIndexName, strDayOfWeekName,
            objMonthlyMovableDayOfWeekRecurrencePattern.Interval.ToString(objCulture));
    }
}
