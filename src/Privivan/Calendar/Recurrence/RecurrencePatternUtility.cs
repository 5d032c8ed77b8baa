/*
 * Static helpers shared by the recurrence calculators. They provide validation entry points that
 * dispatch to the calculator matched to a pattern, and convert weekday flags to DayOfWeek lists.
 * They also compute a day's week index within its month and give localized names for weekdays,
 * week indices and months. Each name lookup builds a dictionary on first use from the matching
 * array method and keeps it in a static field. The names therefore reflect the default calendar
 * culture and resources as they were at that first call.
 */
namespace Privivan.Calendar.Recurrence;

using Privivan.Globalization;
using System;
using System.Collections.Generic;
using System.Resources;

public static class RecurrencePatternUtility
{
    /// <summary>
    /// Each call uses a new ValidateContext.
    /// </summary>
    public static void Validate(this IRecurrencePattern objRecurrencePattern) =>
        Validate(objRecurrencePattern, new ValidateContext());

    public static void Validate(
        this IRecurrencePattern objRecurrencePattern,
        IValidateContext objContext)
    {
        // The checks are done by the pattern's own calculator, which RecurrenceCalculatorUtility
        // looks up.
        RecurrenceCalculatorUtility.GetCalculator(objRecurrencePattern).Validate(objRecurrencePattern, objContext);
    }

    /// <summary>
    /// Example: days 1 to 7 give 0, days 8 to 14 give 1, and days 29 to 31 give 4.
    /// </summary>
    public static ECalendarWeekIndex GetWeekIndex(DateTime dtDate) =>
        (ECalendarWeekIndex)(byte)((dtDate.Day - 1) / CalendarUtility.DaysInWeek);

    /// <summary>
    /// Returns the set flags in Sunday-to-Saturday order. None, or a value with no matching flag,
    /// gives an empty list.
    /// </summary>
    public static List<DayOfWeek> GetDaysOfWeek(ECalendarDaysOfTheWeek intDays)
    {
        List<DayOfWeek> objDaysOfWeek = new List<DayOfWeek>(7);

        if (intDays != ECalendarDaysOfTheWeek.None)
        {
            if ((intDays & ECalendarDaysOfTheWeek.Sunday) == ECalendarDaysOfTheWeek.Sunday)
            {
                objDaysOfWeek.Add(DayOfWeek.Sunday);
            }
            if ((intDays & ECalendarDaysOfTheWeek.Monday) == ECalendarDaysOfTheWeek.Monday)
            {
                objDaysOfWeek.Add(DayOfWeek.Monday);
            }
            if ((intDays & ECalendarDaysOfTheWeek.Tuesday) == ECalendarDaysOfTheWeek.Tuesday)
            {
                objDaysOfWeek.Add(DayOfWeek.Tuesday);
            }
            if ((intDays & ECalendarDaysOfTheWeek.Wednesday) == ECalendarDaysOfTheWeek.Wednesday)
            {
                objDaysOfWeek.Add(DayOfWeek.Wednesday);
            }
            if ((intDays & ECalendarDaysOfTheWeek.Thursday) == ECalendarDaysOfTheWeek.Thursday)
            {
                objDaysOfWeek.Add(DayOfWeek.Thursday);
            }
            if ((intDays & ECalendarDaysOfTheWeek.Friday) == ECalendarDaysOfTheWeek.Friday)
            {
                objDaysOfWeek.Add(DayOfWeek.Friday);
            }
            if ((intDays & ECalendarDaysOfTheWeek.Saturday) == ECalendarDaysOfTheWeek.Saturday)
            {
                objDaysOfWeek.Add(DayOfWeek.Saturday);
            }
        }

        return objDaysOfWeek;
    }

    /// <summary>
    /// Moves today to the requested weekday within the same Sunday-based week, which can mean going
    /// backwards; for example, today Wednesday with Monday requested gives a delta of -2. Seven
    /// consecutive days follow, each named with the full "dddd" format of the default calendar
    /// culture. Only their weekdays matter, not which week they fall in.
    /// </summary>
    public static WeekdayInfo[] GetWeekdays(DayOfWeek intFirstDayOfWeek)
    {
        DateTime dtNow = DateTime.Today;
        System.Globalization.CultureInfo objCalendarCulture = CalendarUtility.DefaultCalendarCulture;
        int intDelta = ((int)intFirstDayOfWeek) - ((int)dtNow.DayOfWeek);
        DateTime dtWeekday = dtNow.AddDays(intDelta);

        WeekdayInfo[] objWeekdayNames = new WeekdayInfo[7];
        for (int i = 0; i < objWeekdayNames.Length; i++)
        {
            string strDisplayName = dtWeekday.ToString("dddd", objCalendarCulture);
            objWeekdayNames[i] = new WeekdayInfo(dtWeekday.DayOfWeek, strDisplayName);
            dtWeekday = dtWeekday.AddDays(1);
        }

        return objWeekdayNames;
    }

    private static Dictionary<DayOfWeek, string>? s_objWeekdayNames;

    public static string GetWeekdayName(DayOfWeek intDayOfWeek)
    {
        // The cache is filled once, from a Sunday-first list. A value not in it makes the
        // dictionary indexer throw KeyNotFoundException.
        if (s_objWeekdayNames == null)
        {
            s_objWeekdayNames = new Dictionary<DayOfWeek, string>();

            foreach (WeekdayInfo objWeekdayInfo in GetWeekdays(DayOfWeek.Sunday))
            {
                s_objWeekdayNames.Add(objWeekdayInfo.Value, objWeekdayInfo.DisplayName);
            }
        }

        return s_objWeekdayNames[intDayOfWeek];
    }

    /// <summary>
    /// Returns five entries in order. The fifth, ECalendarWeekIndex.Fifth, takes its text from the
    /// resource key weekindex_last.
    /// </summary>
    public static WeekIndexInfo[] GetWeekIndices()
    {
        System.Globalization.CultureInfo objCulture = CalendarUtility.DefaultCalendarCulture;
        ResourceManager objResourceManager = Privivan.Resource.UIResourceManager.Current[typeof(RecurrencePatternUtility)];

        return new WeekIndexInfo[]
        {
            new WeekIndexInfo(ECalendarWeekIndex.First, objResourceManager.GetString("weekindex_first", objCulture)),
            new WeekIndexInfo(ECalendarWeekIndex.Second, objResourceManager.GetString("weekindex_second", objCulture)),
            new WeekIndexInfo(ECalendarWeekIndex.Third, objResourceManager.GetString("weekindex_third", objCulture)),
            new WeekIndexInfo(ECalendarWeekIndex.Fourth, objResourceManager.GetString("weekindex_fourth", objCulture)),
            new WeekIndexInfo(ECalendarWeekIndex.Fifth, objResourceManager.GetString("weekindex_last", objCulture))
        };
    }

    private static Dictionary<ECalendarWeekIndex, string>? s_objWeekIndexNames;

    /// <summary>
    /// The cache is built once from GetWeekIndices, so a value outside those five entries throws
    /// KeyNotFoundException.
    /// </summary>
    public static string GetWeekIndexName(ECalendarWeekIndex intWeekIndex)
    {
        if (s_objWeekIndexNames == null)
        {
            s_objWeekIndexNames = new Dictionary<ECalendarWeekIndex, string>();

            foreach (WeekIndexInfo objWeekIndexInfo in GetWeekIndices())
            {
                s_objWeekIndexNames.Add(objWeekIndexInfo.Value, objWeekIndexInfo.DisplayName);
            }
        }

        return s_objWeekIndexNames[intWeekIndex];
    }

    /// <summary>
    /// The fixed year only supplies one date per month. The enum value is the month number from 1
    /// to 12, and the name uses the "MMMM" format.
    /// </summary>
    public static MonthInfo[] GetMonths()
    {
        System.Globalization.CultureInfo objCulture = CalendarUtility.DefaultCalendarCulture;
        MonthInfo[] objMonthInfos = new MonthInfo[CalendarUtility.MonthsInYear];

        DateTime dt = new DateTime(1979, 1, 1);
        for (int i = 0; i < CalendarUtility.MonthsInYear; i++)
        {
            objMonthInfos[i] = new MonthInfo((ECalendarMonth)(byte)(i + 1), dt.ToString("MMMM", objCulture));
            dt = dt.AddMonths(1);
        }

        return objMonthInfos;
    }

    private static Dictionary<ECalendarMonth, string>? s_objMonthNames;

    /// <summary>
    /// Cached the same way as the weekday names, on first use.
    /// </summary>
    public static string GetMonthName(ECalendarMonth intMonth)
    {
        if (s_objMonthNames == null)
        {
            s_objMonthNames = new Dictionary<ECalendarMonth, string>();

            foreach (MonthInfo objMonthInfo in GetMonths())
            {
                s_objMonthNames.Add(objMonthInfo.Value, objMonthInfo.DisplayName);
            }
        }

        return s_objMonthNames[intMonth];
    }

    /// <summary>
    /// True when either the type code says Single or the object implements
    /// ISingleRecurrencePattern.
    /// </summary>
    public static bool IsSingleRecurrencePattern(this IRecurrencePattern objRecurrencePattern) =>
        objRecurrencePattern.RecurrencePatternType == ERecurrencePatternType.Single ||
        objRecurrencePattern is ISingleRecurrencePattern;
}
