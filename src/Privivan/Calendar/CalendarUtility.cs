/*
 * Gathers static calendar helpers. It builds culture-based month and day names, cut to three or
 * two letters on request, and writes compact date and interval text into a StringBuilder. It also
 * resolves the first day of the week against CultureManagerUtility.DefaultCulture or a given
 * culture. It converts between DayOfWeek, ECalendarDayOfWeek and the ECalendarDaysOfTheWeek bit
 * mask, and does week-of-year, quarter and year arithmetic. In the mask, day n (Sunday = 0 through
 * Saturday = 6) maps to bit 1 << n, which the business-day code relies on. All date text is
 * written by AppendFormatDate, which the Format and Append overloads reach.
 */
using Privivan.Globalization;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Privivan.Text;

namespace Privivan.Calendar
{
    public static class CalendarUtility
    {
        /// <summary>
        /// DaysInWeek is the modulus for all weekday wrapping. DaysInMonth (28) and WeeksInMonth
        /// (4) are fixed figures, not real month lengths, which the quarter methods read from the
        /// culture's calendar instead. ShortNameLength and MinimumNameLength are the cut lengths
        /// TruncateName uses.
        /// </summary>
        public const int January = 1,
            February = 2,
            March = 3,
            April = 4,
            May = 5,
            June = 6,
            July = 7,
            August = 8,
            September = 9,
            October = 10,
            November = 11,
            December = 12,
            DaysInWeek = 7,
            WeeksInMonth = 4,
            WeeksInYear = 52,
            DaysInMonth = 28,
            MonthsInYear = 12,
            ShortNameLength = 3,
            MinimumNameLength = 2,
            QuartersInYear = 4,
            MonthsInQuarter = 3;

        /// <summary>
        /// Weekend (Saturday and Sunday) is the usual intWeekend argument for the business-day
        /// methods, Weekday is its complement within the week, and Anyday has all seven day bits
        /// set.
        /// </summary>
        public const ECalendarDaysOfTheWeek
            Weekday = ECalendarDaysOfTheWeek.Monday |
                      ECalendarDaysOfTheWeek.Tuesday |
                      ECalendarDaysOfTheWeek.Wednesday |
                      ECalendarDaysOfTheWeek.Thursday |
                      ECalendarDaysOfTheWeek.Friday,
            Weekend = ECalendarDaysOfTheWeek.Sunday |
                      ECalendarDaysOfTheWeek.Saturday,
            Anyday = ECalendarDaysOfTheWeek.Sunday |
                     ECalendarDaysOfTheWeek.Monday |
                     ECalendarDaysOfTheWeek.Tuesday |
                     ECalendarDaysOfTheWeek.Wednesday |
                     ECalendarDaysOfTheWeek.Thursday |
                     ECalendarDaysOfTheWeek.Friday |
                     ECalendarDaysOfTheWeek.Saturday;

        #region Month

        /// <summary>
        /// Long returns what MonthNames yields, without change; other lengths build a new array
        /// with each name passed through TruncateName. MonthNames has thirteen entries, the last of
        /// which is empty for twelve-month calendars, and TruncateName passes empty names through
        /// as they are.
        /// </summary>
        public static string[] GetMonthNames(ECalendarNameLength intLength, CultureInfo objCulture)
        {
            var monthNames = objCulture.DateTimeFormat.MonthNames;
            if (intLength == ECalendarNameLength.Long)
            {
                return monthNames;
            }
            var truncatedMonthNames = new string[monthNames.Length];
            for (var i = 0; i < monthNames.Length; i++)
            {
                var monthName = monthNames[i];
                truncatedMonthNames[i] = TruncateName(monthName, intLength);
            }
            return truncatedMonthNames;
        }

        public static string[] GetMonthNames(ECalendarNameLength intLength)
        {
            return GetMonthNames(intLength, DefaultCalendarCulture);
        }

        /// <summary>
        /// Counts month boundaries crossed, ignoring day and time. From November of one year to
        /// February of the next gives (2 - 11) + 12 * 1 = 3, and the last day of one month to the
        /// first of the next gives 1. The result is negative when dtToDateTime lies in an earlier
        /// month.
        /// </summary>
        public static int MonthDifference(this DateTime dtFromDateTime,
            DateTime dtToDateTime)
        {
            var months = dtToDateTime.Month - dtFromDateTime.Month;
            var years = dtToDateTime.Year - dtFromDateTime.Year;
            return months + MonthsInYear * years;
        }

        public static DateTime GetFirstDayOfMonth(int intYear, int intMonth)
        {
            return new DateTime(intYear, intMonth, 1);
        }

        public static string FormatInterval(CultureInfo objCulture, DateTime dtStartDateTime,
            DateTime dtFinishDateTime, int intCurrentYear,
            EFormatIntervalOptions intOptions = EFormatIntervalOptions.None)
        {
            return FormatInterval(objCulture.DateTimeFormat, dtStartDateTime, dtFinishDateTime,
                intCurrentYear, intOptions);
        }

        /// <summary>
        /// Builds a fresh StringBuilder and delegates; the Append variants let callers add to text
        /// they are already building.
        /// </summary>
        public static string FormatInterval(DateTimeFormatInfo objFormat, DateTime dtStartDateTime,
            DateTime dtFinishDateTime, int intCurrentYear,
            EFormatIntervalOptions intOptions = EFormatIntervalOptions.None)
        {
            var stringBuilder = new StringBuilder();
            AppendFormatInterval(stringBuilder, objFormat, dtStartDateTime, dtFinishDateTime, intCurrentYear,
                intOptions);
            return stringBuilder.ToString();
        }

        public static void AppendFormatInterval(StringBuilder objValue, CultureInfo objCulture,
            DateTime dtStartDateTime, DateTime dtFinishDateTime, int intCurrentYear,
            EFormatIntervalOptions intOptions = EFormatIntervalOptions.None)
        {
            AppendFormatInterval(objValue, objCulture.DateTimeFormat, dtStartDateTime, dtFinishDateTime, intCurrentYear,
                intOptions);
        }

        public static void AppendFormatInterval(StringBuilder objValue, DateTimeFormatInfo objFormat,
            DateTime dtStartDateTime, DateTime dtFinishDateTime, int intCurrentYear,
            EFormatIntervalOptions intIntervalOptions = EFormatIntervalOptions.None)
        {
            // Time of day is ignored, so only differing calendar dates produce a range. The start
            // is written as briefly as the finish allows: only its day number within one month,
            // the Default options within one year, and forced day, month and year across years.
            if (dtStartDateTime.Date != dtFinishDateTime.Date)
            {
                var sameYear = dtStartDateTime.Year == dtFinishDateTime.Year;
                if (sameYear && dtStartDateTime.Month == dtFinishDateTime.Month)
                {
                    AppendFormatDate(objValue, objFormat, dtStartDateTime, intCurrentYear, EFormatDateOptions.Day);
                }
                else
                {
                    if (sameYear == false)
                    {
                        AppendFormatDate(objValue, objFormat, dtStartDateTime, intCurrentYear,
                            EFormatDateOptions.Day |
                            EFormatDateOptions.Month |
                            EFormatDateOptions.Year |
                            EFormatDateOptions.ForceYear);
                    }
                    else
                    {
                        AppendFormatDate(objValue, objFormat, dtStartDateTime, intCurrentYear, EFormatDateOptions.Default);
                    }
                }
                // The finish carries the year information for the range, so ForceYear is added
                // when the years differ or the caller asks for it. Otherwise AppendFormatDate
                // still writes the year, if Year is in the options, whenever it differs from
                // intCurrentYear.
                objValue.Append(" - ");
                var finishOptions = EFormatDateOptions.Default;
                if (sameYear == false ||
                    (intIntervalOptions & EFormatIntervalOptions.ForceYear) == EFormatIntervalOptions.ForceYear)
                {
                    finishOptions |= EFormatDateOptions.ForceYear;
                }
                AppendFormatDate(objValue, objFormat, dtFinishDateTime, intCurrentYear,
                    finishOptions);
            }
            else
            {
                // A single date takes one AppendFormatDate call, and ForceYear is passed through
                // from the interval options.
                var finishOptions = EFormatDateOptions.Default;
                if ((intIntervalOptions & EFormatIntervalOptions.ForceYear) == EFormatIntervalOptions.ForceYear)
                {
                    finishOptions |= EFormatDateOptions.ForceYear;
                }
                AppendFormatDate(objValue, objFormat, dtStartDateTime, intCurrentYear, finishOptions);
            }
        }

        public static string FormatDate(CultureInfo objCulture, DateTime dtDate, int intCurrentYear,
            EFormatDateOptions intOptions = EFormatDateOptions.Default)
        {
            return FormatDate(objCulture.DateTimeFormat, dtDate, intCurrentYear, intOptions);
        }

        public static string FormatDate(DateTimeFormatInfo objFormat, DateTime dtDate, int intCurrentYear,
            EFormatDateOptions intOptions = EFormatDateOptions.Default)
        {
            var stringBuilder = new StringBuilder();
            AppendFormatDate(stringBuilder, objFormat, dtDate, intCurrentYear, intOptions);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Writes day, month and year in that order, each only when its flag is set; each test
        /// needs every bit of its flag. Separators depend on what was already written. With Day and
        /// ShortMonthNumber, day 5 of month 3 gives "5.3". With a month name, the day is followed
        /// by a dot and AppendSpace before the name.
        /// </summary>
        public static void AppendFormatDate(StringBuilder objValue, DateTimeFormatInfo objFormat, DateTime dtDate,
            int intCurrentYear,
            EFormatDateOptions intOptions = EFormatDateOptions.Default)
        {
            if ((intOptions & EFormatDateOptions.Day) == EFormatDateOptions.Day)
            {
                objValue.Append(dtDate.Day);
            }
            if ((intOptions & EFormatDateOptions.Month) == EFormatDateOptions.Month)
            {
                var month = dtDate.Month;
                if ((intOptions & EFormatDateOptions.ShortMonthNumber) == EFormatDateOptions.ShortMonthNumber)
                {
                    if ((intOptions & EFormatDateOptions.Day) == EFormatDateOptions.Day)
                    {
                        objValue.Append('.');
                    }
                    objValue.Append(month);
                }
                else
                {
                    if ((intOptions & EFormatDateOptions.Day) == EFormatDateOptions.Day)
                    {
                        objValue.Append('.');
                        objValue.AppendSpace();
                    }
                    var monthName = objFormat.GetMonthName(month);
                    // ShortMonthName cuts the localized month name through TruncateName with the
                    // Short length, ShortNameLength (3).
                    if ((intOptions & EFormatDateOptions.ShortMonthName) == EFormatDateOptions.ShortMonthName)
                    {
                        monthName = TruncateName(monthName, ECalendarNameLength.Short);
                    }
                    objValue.Append(monthName);
                }
            }
            // The year is written only when forced or when it differs from intCurrentYear, so
            // passing the current year hides it for dates in that year. It is preceded by a dot
            // after a month number, by AppendSpace otherwise, and by nothing when neither day nor
            // month was requested.
            if ((intOptions & EFormatDateOptions.Year) == EFormatDateOptions.Year)
            {
                var year = dtDate.Year;
                if ((intOptions & EFormatDateOptions.ForceYear) == EFormatDateOptions.ForceYear ||
                    year != intCurrentYear)
                {
                    if ((intOptions & (EFormatDateOptions.Day |
                                       EFormatDateOptions.Month)) != EFormatDateOptions.None)
                    {
                        if ((intOptions & EFormatDateOptions.ShortMonthNumber) == EFormatDateOptions.ShortMonthNumber)
                        {
                            objValue.Append('.');
                        }
                        else
                        {
                            objValue.AppendSpace();
                        }
                    }
                    // ShortYear keeps the last two digits via GetShortYear, appended as a plain
                    // integer without padding: 2005 gives 5.
                    if ((intOptions & EFormatDateOptions.ShortYear) == EFormatDateOptions.ShortYear)
                    {
                        year = GetShortYear(year);
                    }
                    objValue.Append(year);
                }
            }
        }
        #endregion

        #region Culture
        /// <summary>
        /// Read on every access, so all the default-culture helpers below follow whatever
        /// CultureManagerUtility.DefaultCulture returns at call time.
        /// </summary>
        public static CultureInfo DefaultCalendarCulture
        {
            get { return CultureManagerUtility.DefaultCulture; }
        }

        public static DayOfWeek FirstDayOfWeek
        {
            get { return GetFirstDayOfWeek(DefaultCalendarCulture); }
        }

        public static DayOfWeek GetFirstDayOfWeek(CultureInfo objCulture)
        {
            return objCulture.DateTimeFormat.FirstDayOfWeek;
        }

        public static DayOfWeek SystemFirstDayOfWeek
        {
            // Day.Default resolves to the default culture's own first day, so this gives the same
            // value as FirstDayOfWeek.
            get { return GetFirstDayOfWeek(Day.Default); }
        }

        public static DayOfWeek GetFirstDayOfWeek(Day intFirstDayOfWeek)
        {
            return GetFirstDayOfWeek(DefaultCalendarCulture, intFirstDayOfWeek);
        }

        public static DayOfWeek GetFirstDayOfWeek(CultureInfo objCulture, Day intFirstDayOfWeek)
        {
            // Day.Default defers to the culture, the seven named days map straight across, and any
            // other Day value throws ArgumentOutOfRangeException.
            if (intFirstDayOfWeek == Day.Default)
            {
                return GetFirstDayOfWeek(objCulture);
            }
            switch (intFirstDayOfWeek)
            {
                case Day.Sunday:
                    return DayOfWeek.Sunday;
                case Day.Monday:
                    return DayOfWeek.Monday;
                case Day.Tuesday:
                    return DayOfWeek.Tuesday;
                case Day.Wednesday:
                    return DayOfWeek.Wednesday;
                case Day.Thursday:
                    return DayOfWeek.Thursday;
                case Day.Friday:
                    return DayOfWeek.Friday;
                case Day.Saturday:
                    return DayOfWeek.Saturday;
                default:
                    throw new ArgumentOutOfRangeException("intFirstDayOfWeek");
            }
        }

        public static int DayOfWeekOffset(DayOfWeek intDayOfWeek, DayOfWeek intFirstDayOfWeek)
        {
            // Gives the position of a day within a week that starts on intFirstDayOfWeek, always 0
            // to 6; adding DaysInWeek before the remainder keeps it non-negative. Wednesday (3)
            // with Monday (1) first gives 2, and Sunday (0) with Monday first gives (0 - 1 + 7) %
            // 7 = 6.
            return ((int)intDayOfWeek - (int)intFirstDayOfWeek + DaysInWeek) % DaysInWeek;
        }

        public static DateTime GetFirstDateOfWeek(DateTime dtCurrentDate, DayOfWeek intFirstDayOfWeek)
        {
            // Steps back by that offset, so a date already on the first day comes back unchanged;
            // the time of day is kept, and WeekEquals strips it with .Date.
            var offset = DayOfWeekOffset(dtCurrentDate.DayOfWeek, intFirstDayOfWeek);
            return dtCurrentDate.AddDays(-offset);
        }

        public static DateTime GetLastDateOfWeek(DateTime dtCurrentDate, DayOfWeek intFirstDayOfWeek)
        {
            var offset = DayOfWeekOffset(dtCurrentDate.DayOfWeek, intFirstDayOfWeek);
            // The last day of this week: for Wednesday with a Monday start it gives -2 + 7 - 1 = 4
            // days later, the Sunday. The time of day is kept.
            return dtCurrentDate.AddDays(-offset + DaysInWeek - 1);
        }

        /// <summary>
        /// Fixed Saturday-Sunday test, independent of culture and of any weekend mask passed to the
        /// business-day methods.
        /// </summary>
        public static bool IsWeekendDay(DayOfWeek intDayOfWeek)
        {
            if (intDayOfWeek == DayOfWeek.Sunday ||
                intDayOfWeek == DayOfWeek.Saturday)
            {
                return true;
            }
            return false;
        }

        public static bool IsWeekday(DayOfWeek intDayOfWeek)
        {
            // Relies on DayOfWeek numbering Monday (1) to Friday (5) consecutively, with Sunday at
            // 0 and Saturday at 6 outside the range.
            if (intDayOfWeek >= DayOfWeek.Monday &&
                intDayOfWeek <= DayOfWeek.Friday)
            {
                return true;
            }
            return false;
        }

        public static bool IsWeekday(DateTime dtDate)
        {
            return IsWeekday(dtDate.DayOfWeek);
        }

        /// <summary>
        /// Long, null and empty names come back as given, as does any length value other than Short
        /// or Minimum. Short passes ShortNameLength (3) and Minimum passes MinimumNameLength (2) to
        /// StringUtility.Truncate.
        /// </summary>
        public static string TruncateName(string strName, ECalendarNameLength intLength)
        {
            if (intLength != ECalendarNameLength.Long && string.IsNullOrEmpty(strName) == false)
            {
                switch (intLength)
                {
                    case ECalendarNameLength.Short:
                        return StringUtility.Truncate(strName, ShortNameLength);
                    case ECalendarNameLength.Minimum:
                        return StringUtility.Truncate(strName, MinimumNameLength);
                }
            }
            return strName;
        }

        public static string GetDayName(DateTime dtDate, ECalendarNameLength intLength,
            CultureInfo objCulture)
        {
            // "dddd" is the full day-name custom format pattern, rendered in objCulture.
            var dayName = dtDate.ToString("dddd", objCulture);
            return TruncateName(dayName, intLength);
        }

        /// <summary>
        /// Walks seven consecutive days from the start of the current week, so index 0 is
        /// intFirstDayOfWeek and the rest follow in order; with Monday first the list runs Monday
        /// to Sunday. DateTime.Now only supplies a concrete week, since every week yields the same
        /// names.
        /// </summary>
        public static string[] GetDayNames(ECalendarNameLength intLength, CultureInfo objCulture,
            DayOfWeek intFirstDayOfWeek)
        {
            var date = GetFirstDateOfWeek(DateTime.Now, intFirstDayOfWeek);
            var result = new string[DaysInWeek];
            for (var i = 0; i < DaysInWeek; i++)
            {
                var dayName = GetDayName(date, intLength, objCulture);
                result[i] = dayName;
                date = date.AddDays(1);
            }
            return result;
        }

        public static string[] GetDayNames(ECalendarNameLength intLength, CultureInfo objCulture)
        {
            // Orders the names by the culture's own first day of the week.
            var firstDayOfWeek = GetFirstDayOfWeek(objCulture);
            return GetDayNames(intLength, objCulture, firstDayOfWeek);
        }

        public static string[] GetDayNames(ECalendarNameLength intLength, DayOfWeek intFirstDayOfWeek)
        {
            return GetDayNames(intLength, DefaultCalendarCulture, intFirstDayOfWeek);
        }

        public static string[] GetDayNames(ECalendarNameLength intLength)
        {
            return GetDayNames(intLength, DefaultCalendarCulture);
        }
        #endregion

        #region Format
        public static string GetDefaultDateFormat(CultureInfo objCulture)
        {
            // The culture's short date pattern string, suitable as a DateTime.ToString format.
            return objCulture.DateTimeFormat.ShortDatePattern;
        }

        public static string DefaultDateFormat
        {
            get { return GetDefaultDateFormat(DefaultCalendarCulture); }
        }

        public static bool GetIsRightToLeft(CultureInfo objCulture)
        {
            return objCulture.TextInfo.IsRightToLeft;
        }

        public static bool IsRightToLeft
        {
            get { return GetIsRightToLeft(DefaultCalendarCulture); }
        }
        #endregion

        #region Week

        public static int GetWeeks(IDate objStartDate, IDate objEndDate)
        {
            // Only the date part of each IDate value is used; both arguments must be non-null.
            var startDate = objStartDate.Value.Date;
            var endDate = objEndDate.Value.Date;
            return GetWeeks(startDate, endDate);
        }

        /// <summary>
        /// Counts whole weeks between the dates with time dropped, truncated toward zero: 13 days
        /// gives 1, and -8 days gives -1.
        /// </summary>
        public static int GetWeeks(DateTime dtStartDate, DateTime dtEndDate)
        {
            dtStartDate = dtStartDate.Date;
            dtEndDate = dtEndDate.Date;
            var totalDays = (dtEndDate - dtStartDate).Days;
            return totalDays / DaysInWeek;
        }

        public static ECalendarDaysOfTheWeek DayOfWeekToDaysOfTheWeek(DayOfWeek intDayOfWeek)
        {
            // Day n becomes bit 1 << n, so Sunday (0) is 1 and Saturday (6) is 64. The same shift
            // in the next overload assumes ECalendarDayOfWeek uses that 0 to 6 numbering too. The
            // loops here and in BusinessCalendarUtility make the same assumption when they cast
            // integers to that enum.
            return (ECalendarDaysOfTheWeek)(ushort)((ushort)1 << (int)intDayOfWeek);
        }

        public static ECalendarDaysOfTheWeek DayOfWeekToDaysOfTheWeek(this ECalendarDayOfWeek intDayOfWeek)
        {
            return (ECalendarDaysOfTheWeek)(ushort)((ushort)1 << (short)intDayOfWeek);
        }

        public static bool IsDayOfTheWeekSet(ECalendarDaysOfTheWeek intDays, ECalendarDayOfWeek intDayOfWeek)
        {
            var daysOfTheWeek = DayOfWeekToDaysOfTheWeek(intDayOfWeek);
            // True only when the day's single bit is present in the mask.
            return (intDays & daysOfTheWeek) == daysOfTheWeek;
        }

        /// <summary>
        /// Lists the set days in Sunday-to-Saturday order; an empty mask gives an empty array, and
        /// bits above the seventh day are not reported.
        /// </summary>
        public static ECalendarDayOfWeek[] GetDayOfWeek(ECalendarDaysOfTheWeek intDays)
        {
            if (((ushort)intDays) == 0)
            {
                return new ECalendarDayOfWeek[0];
            }
            var result = new List<ECalendarDayOfWeek>(7);
            for (var i = 0; i < DaysInWeek; i++)
            {
                if (IsDayOfTheWeekSet(intDays, (ECalendarDayOfWeek)i))
                {
                    result.Add((ECalendarDayOfWeek)i);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Explicit mapping to the single-day mask value; anything outside the seven DayOfWeek
        /// values yields None rather than throwing.
        /// </summary>
        public static ECalendarDaysOfTheWeek ToDaysOfTheWeek(DayOfWeek intDayOfWeek)
        {
            switch (intDayOfWeek)
            {
                case DayOfWeek.Sunday:
                    return ECalendarDaysOfTheWeek.Sunday;
                case DayOfWeek.Monday:
                    return ECalendarDaysOfTheWeek.Monday;
                case DayOfWeek.Tuesday:
                    return ECalendarDaysOfTheWeek.Tuesday;
                case DayOfWeek.Wednesday:
                    return ECalendarDaysOfTheWeek.Wednesday;
                case DayOfWeek.Thursday:
                    return ECalendarDaysOfTheWeek.Thursday;
                case DayOfWeek.Friday:
                    return ECalendarDaysOfTheWeek.Friday;
                case DayOfWeek.Saturday:
                    return ECalendarDaysOfTheWeek.Saturday;
                default:
                    return ECalendarDaysOfTheWeek.None;
            }
        }

        /// <summary>
        /// Reverse mapping that throws ArgumentOutOfRangeException for None or any unnamed value,
        /// whereas FromDayOfWeek answers None instead.
        /// </summary>
        public static DayOfWeek ToDayOfWeek(ECalendarDayOfWeek intDayOfWeek)
        {
            switch (intDayOfWeek)
            {
                case ECalendarDayOfWeek.Sunday:
                    return DayOfWeek.Sunday;
                case ECalendarDayOfWeek.Monday:
                    return DayOfWeek.Monday;
                case ECalendarDayOfWeek.Tuesday:
                    return DayOfWeek.Tuesday;
                case ECalendarDayOfWeek.Wednesday:
                    return DayOfWeek.Wednesday;
                case ECalendarDayOfWeek.Thursday:
                    return DayOfWeek.Thursday;
                case ECalendarDayOfWeek.Friday:
                    return DayOfWeek.Friday;
                case ECalendarDayOfWeek.Saturday:
                    return DayOfWeek.Saturday;

                default:
                    throw new ArgumentOutOfRangeException("intDayOfWeek",
                        "Invalid day of week!");
            }
        }

        /// <summary>
        /// Used for every weekday test in the business-day code; an out-of-range DayOfWeek gives
        /// None instead of an exception.
        /// </summary>
        public static ECalendarDayOfWeek FromDayOfWeek(DayOfWeek intDayOfWeek)
        {
            switch (intDayOfWeek)
            {
                case DayOfWeek.Sunday:
                    return ECalendarDayOfWeek.Sunday;
                case DayOfWeek.Monday:
                    return ECalendarDayOfWeek.Monday;
                case DayOfWeek.Tuesday:
                    return ECalendarDayOfWeek.Tuesday;
                case DayOfWeek.Wednesday:
                    return ECalendarDayOfWeek.Wednesday;
                case DayOfWeek.Thursday:
                    return ECalendarDayOfWeek.Thursday;
                case DayOfWeek.Friday:
                    return ECalendarDayOfWeek.Friday;
                case DayOfWeek.Saturday:
                    return ECalendarDayOfWeek.Saturday;

                default:
                    return ECalendarDayOfWeek.None;
            }
        }

        /// <summary>
        /// Number of days in the mask, 0 for an empty one; BusinessCalendarUtility takes DaysInWeek
        /// minus this as the working days per week.
        /// </summary>
        public static int CountDays(ECalendarDaysOfTheWeek intDays)
        {
            if (((ushort)intDays) == 0)
            {
                return 0;
            }
            return BitUtility.CountBitsSet((uint)intDays);
        }

        /// <summary>
        /// Shifts through ECalendarDayOfWeek and casts back, which relies on both enums numbering
        /// Sunday = 0 to Saturday = 6.
        /// </summary>
        public static DayOfWeek AddDays(DayOfWeek intDayOfWeek, int intDays)
        {
            var preDayOfWeek = FromDayOfWeek(intDayOfWeek);
            var result = AddDays(preDayOfWeek,intDays);
            return (DayOfWeek)result;
        }

        /// <summary>
        /// Wraps around the week in either direction. Forward, Friday (5) + 3 gives 8 % 7 = 1,
        /// which is Monday. Backward, the offset is first reduced with %, which keeps its sign in
        /// C# and so lies between -6 and 0, then shifted by 7. Tuesday (2) - 10 gives -10 % 7 = -3
        /// and (2 - 3 + 7) % 7 = 6, which is Saturday.
        /// </summary>
        public static ECalendarDayOfWeek AddDays(ECalendarDayOfWeek intDayOfWeek, int intDays)
        {
            ECalendarDayOfWeek result;
            if (intDays > 0)
            {
                result = (ECalendarDayOfWeek)(((short)intDayOfWeek + intDays) % DaysInWeek);
            }
            else if (intDays < 0)
            {
                result = (ECalendarDayOfWeek)(((short)intDayOfWeek + (intDays % DaysInWeek) + DaysInWeek) %
                                              DaysInWeek);
            }
            else
            {
                result = intDayOfWeek;
            }
            return result;
        }
        #endregion

        #region Iso8601

        /// <summary>
        /// These overloads fill in the culture's own week rule and first day, so the result follows
        /// ISO 8601 numbering only when those are FirstFourDayWeek and Monday.
        /// </summary>
        public static int GetWeekOfYearIso8601(CultureInfo objCulture, DateTime dtDateTime)
        {
            var objFormat = objCulture.DateTimeFormat;
            return GetWeekOfYearIso8601(objCulture, dtDateTime, objFormat.CalendarWeekRule, objFormat.FirstDayOfWeek);
        }

        public static int GetWeekOfYearIso8601(CultureInfo objCulture, DateTime dtDateTime,
            DayOfWeek intFirstDayOfWeek)
        {
            var objFormat = objCulture.DateTimeFormat;
            return GetWeekOfYearIso8601(objCulture, dtDateTime, objFormat.CalendarWeekRule, intFirstDayOfWeek);
        }

        public static int GetWeekOfYearIso8601(CultureInfo objCulture, DateTime dtDateTime,
            CalendarWeekRule intWeekRule, DayOfWeek intFirstDayOfWeek)
        {
            var objCalendar = objCulture.Calendar;
            return GetWeekOfYearIso8601(objCalendar, dtDateTime, intWeekRule, intFirstDayOfWeek);
        }

        public static int GetWeekOfYearIso8601(this System.Globalization.Calendar objCalendar, DateTime dtDateTime,
            CalendarWeekRule intWeekRule, DayOfWeek intFirstDayOfWeek)
        {
            var dayOfWeek = objCalendar.GetDayOfWeek(dtDateTime);
            // Moving Monday to Wednesday forward three days places the date on Thursday to
            // Saturday of the same Monday-start week, so it is numbered together with its week's
            // Thursday. A late-December Monday whose Thursday already falls in January then gets
            // 1, where GetWeekOfYear alone can give 53. Thursday to Sunday are left as they are.
            if (dayOfWeek >= DayOfWeek.Monday && dayOfWeek <= DayOfWeek.Wednesday)
            {
                dtDateTime = dtDateTime.AddDays(3);
            }
            return objCalendar.GetWeekOfYear(dtDateTime, intWeekRule, intFirstDayOfWeek);
        }
        #endregion

        #region Equals
        public static bool YearEquals(DateTime dtValue1, DateTime dtValue2)
        {
            return dtValue1.Year == dtValue2.Year;
        }

        public static bool MonthEquals(DateTime dtValue1, DateTime dtValue2)
        {
            return YearEquals(dtValue1, dtValue2) && dtValue1.Month == dtValue2.Month;
        }

        public static bool WeekEquals(CultureInfo objCulture, DateTime dtValue1, DateTime dtValue2)
        {
            // Both dates move to the start of their week under the culture's first day and are
            // compared without time. Saturday and the following Sunday therefore count as one week
            // only when Monday, not Sunday, starts the week.
            var firstDayOfWeek = GetFirstDayOfWeek(objCulture);
            var firstValue1 = GetFirstDateOfWeek(dtValue1, firstDayOfWeek).Date;
            var firstValue2 = GetFirstDateOfWeek(dtValue2, firstDayOfWeek).Date;
            return firstValue1 == firstValue2;
        }
        #endregion

        #region Quarter

        public static int GetQuarter(int intMonth)
        {
            // Months 1 to 3 give 1, months 4 to 6 give 2, and so on: month 8 gives (8 - 1) / 3 + 1
            // = 3.
            return (intMonth - 1) / MonthsInQuarter + 1;
        }

        public static int GetQuarter(DateTime dtDateTime)
        {
            return GetQuarter(dtDateTime.Month);
        }

        /// <summary>
        /// Adds the culture calendar's lengths of the quarter's three months; intQuarter must be 1
        /// to 4 so the months stay within 1 to 12. In the Gregorian calendar, quarter 1 of a leap
        /// year gives 31 + 29 + 31 = 91.
        /// </summary>
        public static int GetDaysInQuarter(CultureInfo objCulture, int intYear, int intQuarter)
        {
            var calendar = objCulture.Calendar;
            var month1 = GetFirstMonthInQuarter(intQuarter);
            var month2 = month1 + MonthsInQuarter;
            var days = 0;
            for (var i = month1; i < month2; i++)
            {
                days += calendar.GetDaysInMonth(intYear, i);
            }
            return days;
        }

        public static int GetFirstMonthInQuarter(int intQuarter)
        {
            // Quarter 3 gives (3 - 1) * 3 + 1 = 7.
            return (intQuarter - 1) * MonthsInQuarter + 1;
        }

        /// <summary>
        /// One-based day within the quarter: the full months of the quarter before this one, plus
        /// the day of the month. For day 15 of month 5 in the Gregorian calendar, quarter 2 starts
        /// at month 4, giving 30 + 15 = 45. Year and month come from the DateTime itself, while
        /// month lengths come from objCulture.Calendar.
        /// </summary>
        public static int GetDayOfQuarter(CultureInfo objCulture, DateTime dtDateTime)
        {
            var calendar = objCulture.Calendar;
            var year = dtDateTime.Year;
            var month2 = dtDateTime.Month;
            var month1 = GetFirstMonthInQuarter(GetQuarter(dtDateTime));
            var days = 0;
            for (var i = month1; i < month2; i++)
            {
                days += calendar.GetDaysInMonth(year, i);
            }
            days += dtDateTime.Day;
            return days;
        }
        #endregion

        #region Year

        public static int GetDaysInYear(CultureInfo objCulture, int intYear)
        {
            return objCulture.Calendar.GetDaysInYear(intYear);
        }

        public static int GetDayOfYear(CultureInfo objCulture, DateTime dtDateTime)
        {
            return objCulture.Calendar.GetDayOfYear(dtDateTime);
        }

        public static DateTime GetFirstDayOfYear(int intYear)
        {
            // Both year helpers build Gregorian DateTime values at midnight, so GetLastDayOfYear
            // returns the start of the last day, not its end.
            return new DateTime(intYear, January, 1);
        }

        public static DateTime GetLastDayOfYear(int intYear)
        {
            return new DateTime(intYear, December, 31);
        }

        public static int GetShortYear(int intLongYear)
        {
            // Keeps the last two digits by remainder and returns them as an int, so no leading
            // zero survives: 1999 gives 99 and 2005 gives 5.
            intLongYear = intLongYear % 100;
            return intLongYear;
        }
        #endregion
    }
}
