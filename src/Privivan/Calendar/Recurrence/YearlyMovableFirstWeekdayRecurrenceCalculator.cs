/*
 * Picks, for each year, a day on one of a set of weekdays. That day is occurrence 0 of a weekly
 * pattern whose range starts at a given day of a given month. The override builds that
 * month-and-day date in the year of the input and hands it to a one-week weekly pattern over the
 * chosen weekdays. The inherited yearly logic calls the override once per year. Validation adds a
 * non-empty weekday set to the day and month checks of the base classes.
 */
namespace Privivan.Calendar.Recurrence;
using Privivan.Globalization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

[Serializable]
public sealed class YearlyMovableFirstWeekdayRecurrenceCalculator : YearlyMovableDayOfMonthRecurrenceCalculator
{
    public YearlyMovableFirstWeekdayRecurrenceCalculator() { }

    protected override bool GetYearlyMovableStartDateLocalCore(
        IYearlyMovableRecurrencePattern objRecurrencePattern,
        IValidateContext objContext, RecurrenceRange objRange,
        DateTime dtStartDateTimeLocal, bool bIsCurrentYear, out DateTime bOutMovableStartDateLocal)
    {
        IYearlyMovableFirstWeekdayRecurrencePattern objYearlyMovableFirstWeekdayRecurrencePattern =
            (IYearlyMovableFirstWeekdayRecurrencePattern)objRecurrencePattern;

        DateTime dtDayOfMonthClearedLocal = DateTimeUtcUtility.MinValue;
        // If DayOfMonth is past the month's end in that year, the start becomes the first of the
        // next month; for example, DayOfMonth 30 with February gives 1 March. The month enum is
        // cast to its month number, and the input's time of day is kept.
        if (objYearlyMovableFirstWeekdayRecurrencePattern.DayOfMonth > DateTime.DaysInMonth(dtStartDateTimeLocal.Year, (byte)objYearlyMovableFirstWeekdayRecurrencePattern.Month))
        {
            dtDayOfMonthClearedLocal = new DateTime(dtStartDateTimeLocal.Year, (byte)objYearlyMovableFirstWeekdayRecurrencePattern.Month, 1, dtStartDateTimeLocal.Hour, dtStartDateTimeLocal.Minute, dtStartDateTimeLocal.Second, dtStartDateTimeLocal.Millisecond, DateTimeKind.Unspecified).AddMonths(1);
        }
        else
        {
            dtDayOfMonthClearedLocal = new DateTime(dtStartDateTimeLocal.Year, (byte)objYearlyMovableFirstWeekdayRecurrencePattern.Month, objYearlyMovableFirstWeekdayRecurrencePattern.DayOfMonth, dtStartDateTimeLocal.Hour, dtStartDateTimeLocal.Minute, dtStartDateTimeLocal.Second, dtStartDateTimeLocal.Millisecond, DateTimeKind.Unspecified);
        }

        // The date is converted with the range's time zone because the weekly lookup works on a
        // UTC range start.
        DateTime dtDayOfMonthClearedUtc = objRange.TimeZone.ToUniversalTime(dtDayOfMonthClearedLocal);

        WeeklyRecurrencePattern objWeeklyRecurrencePattern = new WeeklyRecurrencePattern(1, objYearlyMovableFirstWeekdayRecurrencePattern.Weekdays);
        // The helper range has a null end argument and reuses the caller's provider, time zone and
        // first day of week.
        RecurrenceRange objNewRange = new RecurrenceRange(objRange.DateTimeProvider, objRange.TimeZone, objRange.DateTimeProvider.CreateDateTimeUtc(dtDayOfMonthClearedUtc), null, objRange.FirstDayOfWeek);

        DateTime dtMovableStartDateUtc = DateTimeUtcUtility.MinValue;
        // A failed lookup throws, so the method returns true whenever it returns at all.
        if (!RecurrenceCalculatorUtility.GetCalculator(objWeeklyRecurrencePattern).TryGetOccurenceStartDateUtc(objWeeklyRecurrencePattern, objContext, objNewRange, 0, out dtMovableStartDateUtc))
        {
            throw new RecurrencePatternException("Unable to get the weekday!");
        }

        bOutMovableStartDateLocal = objRange.TimeZone.ToLocalTime(dtMovableStartDateUtc);
        return true;
    }

    protected override void ValidateCore(IRecurrencePattern objRecurrencePattern, IValidateContext objContext)
    {
        base.ValidateCore(objRecurrencePattern, objContext);
        if (((IYearlyMovableFirstWeekdayRecurrencePattern)objRecurrencePattern).Weekdays == ECalendarDaysOfTheWeek.None)
        {
            throw new RecurrencePatternException("At least one day must be specified!");
        }
    }
    protected sealed override string GetRecurrencePatternTexNameCore(
        IRecurrencePattern objRecurrencePattern, CultureInfo objCulture)
    {
        return Privivan.Resource.UIResourceManager.GetString<YearlyMovableFirstWeekdayRecurrenceCalculator>("pattern_yearlyfirstweekday_name", objCulture);
    }

    /// <summary>
    /// Format arguments are {0} the interval, {1} the month name, {2} the day of month and {3} the
    /// weekday names, listed from the culture's first day of the week.
    /// </summary>
    protected sealed override string GetRecurrencePatternTextOccursCore(
        IRecurrencePattern objRecurrencePattern, CultureInfo objCulture)
    {
        IYearlyMovableFirstWeekdayRecurrencePattern objYearlyMovableFirstWeekdayRecurrencePattern = (IYearlyMovableFirstWeekdayRecurrencePattern)objRecurrencePattern;
        string strMonthName = RecurrencePatternUtility.GetMonthName(objYearlyMovableFirstWeekdayRecurrencePattern.Month);

        // The weekday flags become a list sorted from objCulture's first day of the week. Each
        // name still comes from the default calendar culture cache.
        List<DayOfWeek> lstDaysOfWeek = RecurrencePatternUtility.GetDaysOfWeek(objYearlyMovableFirstWeekdayRecurrencePattern.Weekdays);
        lstDaysOfWeek.Sort(new DayOfWeekComparer(CalendarUtility.GetFirstDayOfWeek(objCulture), ListSortDirection.Ascending));
        string[] arrWeekdayNames = lstDaysOfWeek.ConvertAll(RecurrencePatternUtility.GetWeekdayName).ToArray();

        // The weekday names are joined with the culture's list separator plus a space, for example
        // "Monday, Friday" where the separator is a comma.
        return string.Format(
            Privivan.Resource.UIResourceManager.GetString<YearlyMovableFirstWeekdayRecurrenceCalculator>(objYearlyMovableFirstWeekdayRecurrencePattern.Interval > 1 ? "pattern_yearlyfirstweekday_interval" : "pattern_yearlyfirstweekday_single", objCulture),
            objYearlyMovableFirstWeekdayRecurrencePattern.Interval.ToString(objCulture),
            strMonthName,
            objYearlyMovableFirstWeekdayRecurrencePattern.DayOfMonth.ToString(objCulture),
            string.Join(objCulture.TextInfo.ListSeparator + " ", arrWeekdayNames));
    }
}
