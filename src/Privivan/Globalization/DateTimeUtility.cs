using System;
using System.Collections.Generic;
using System.Globalization;

namespace Privivan.Globalization
{
    /// <summary>
    /// Utility for <see cref="DateTime"/> structure.
    /// </summary>
    public static class DateTimeUtility
    {
        /// <summary>
        /// ConvertTo DateTime to short date string using <see cref="DateTimeFormatInfo"/>.
        /// </summary>
        /// <param name="dtValue">Convert value.</param>
        /// <param name="objCulture">Behaviour culture.</param>
        /// <returns>Converted string.</returns>
        public static string ToShortDateString(this DateTime dtValue, CultureInfo objCulture)
        {
            // The pattern, names and separators all come from the given culture.
            return dtValue.ToString(objCulture.DateTimeFormat.ShortDatePattern, objCulture);
        }

        /// <summary>
        /// ConvertTo DateTime to short time string using <see cref="DateTimeFormatInfo"/>.
        /// </summary>
        /// <param name="dtValue">Convert value.</param>
        /// <param name="objCulture">Behaviour culture.</param>
        /// <returns>Converted string.</returns>
        public static string ToShortTimeString(this DateTime dtValue, CultureInfo objCulture)
        {
            // The same applies here: the pattern and the symbols both come from objCulture.
            return dtValue.ToString(objCulture.DateTimeFormat.ShortTimePattern, objCulture);
        }

        /// <summary>
        /// ConvertTo DateTime to long date string using <see cref="DateTimeFormatInfo"/>.
        /// </summary>
        /// <param name="dtValue">Convert value.</param>
        /// <param name="objCulture">Behaviour culture.</param>
        /// <returns>Converted string.</returns>
        public static string ToLongDateString(this DateTime dtValue, CultureInfo objCulture)
        {
            return dtValue.ToString(objCulture.DateTimeFormat.LongDatePattern, objCulture);
        }

        /// <summary>
        /// ConvertTo DateTime to long time string using <see cref="DateTimeFormatInfo"/>.
        /// </summary>
        /// <param name="dtValue">Convert value.</param>
        /// <param name="objCulture">Behaviour culture.</param>
        /// <returns>Converted string.</returns>
        public static string ToLongTimeString(this DateTime dtValue, CultureInfo objCulture)
        {
            return dtValue.ToString(objCulture.DateTimeFormat.LongTimePattern, objCulture);
        }

        // GetMonths ----------------------------------------------------------
        /// <summary>
        /// Get months.
        /// </summary>
        /// <param name="objCalendar">Calendar.</param>
        /// <param name="dtStartDateTime">Start date.</param>
        /// <param name="dtFinishDateTime">Finish date.</param>
        /// <returns>Months</returns>
        public static IEnumerable<DateTimeMonthResult> GetMonths(System.Globalization.Calendar objCalendar, DateTime dtStartDateTime, DateTime dtFinishDateTime)
        {
            // An empty sequence results when start is not before finish, even when both fall
            // within one month.
            if(dtStartDateTime < dtFinishDateTime)
            {
                // Iteration begins at midnight on the 1st, so a start on the 20th still yields its
                // whole month.
                DateTime dtCurrent = GetFirstDayOfMonth(dtStartDateTime.Year, dtStartDateTime.Month);
                // The finish is moved to the end of its day, so a month that begins on the finish
                // date is still listed.
                dtFinishDateTime = TimeUtility.RoundUpEndOfDay(dtFinishDateTime, ETimeEndOfDay.Today235959);
                // Example: 15 Jan to 3 Mar yields Jan, Feb and Mar, because 1 Mar is before the
                // rounded finish on 3 Mar.
                while (dtCurrent < dtFinishDateTime)
                {
                    // Being an iterator, nothing runs until the result is enumerated, and the
                    // calendar is only stored, not used for stepping.
                    yield return new DateTimeMonthResult(objCalendar, dtCurrent.Year, dtCurrent.Month);
                    dtCurrent = dtCurrent.AddMonths(1);
                }
            }
        }

        // GetFirstDayOfMonth -------------------------------------------------
        /// <summary>
        /// Get first day of month.
        /// </summary>
        /// <param name="intYear">Year.</param>
        /// <param name="intMonth">Month.</param>
        /// <returns>First day of month.</returns>
        public static DateTime GetFirstDayOfMonth(int intYear, int intMonth)
        {
            // Always uses the Gregorian calendar of DateTime, whatever calendar other callers use.
            return new DateTime(intYear, intMonth, 1, 0, 0, 0);
        }

        // GetLastDayOfMonth --------------------------------------------------
        /// <summary>
        /// Get last day of month.
        /// </summary>
        /// <param name="objCalendar">Calendar.</param>
        /// <param name="intYear">Year.</param>
        /// <param name="intMonth">Month.</param>
        /// <returns>Last day of month.</returns>
        public static DateTime GetLastDayOfMonth(System.Globalization.Calendar objCalendar, int intYear, int intMonth)
        {
            // The year and month are Gregorian, as DateTime's and GetFirstDayOfMonth's are, so the
            // day count is the Gregorian month's, whatever calendar is given.
            int intDaysInMonth = DateTime.DaysInMonth(intYear, intMonth);
            // The last moment is 23:59:59 with no milliseconds, so values in the final second's
            // fraction fall outside the interval.
            return new DateTime(intYear, intMonth, intDaysInMonth, 23, 59, 59);
        }

        // GetMonthInterval ---------------------------------------------------
        /// <summary>
        /// Get month interval.
        /// </summary>
        /// <param name="objCalendar">Calendar.</param>
        /// <param name="intYear">Year.</param>
        /// <param name="intMonth">Month.</param>
        /// <returns>Month interval result.</returns>
        public static DateTimeInterval GetMonthInterval(System.Globalization.Calendar objCalendar, int intYear, int intMonth)
        {
            DateTime dtFirstDay = GetFirstDayOfMonth(intYear, intMonth);
            DateTime dtLastDay = GetLastDayOfMonth(objCalendar, intYear, intMonth);
            return new DateTimeInterval(dtFirstDay, dtLastDay);
        }

        // Max ----------------------------------------------------------------
        /// <summary>
        /// Max(DateTime1, DateTime2)
        /// </summary>
        /// <param name="dtDate1">DateTime 1.</param>
        /// <param name="dtDate2">DateTime 2.</param>
        /// <returns>Max datetime.</returns>
        public static DateTime Max(DateTime dtDate1, DateTime dtDate2)
        {
            // On equal values the first argument is returned.
            return dtDate1 >= dtDate2 ? dtDate1 : dtDate2;
        }

        // Min ----------------------------------------------------------------
        /// <summary>
        /// Min(DateTime1, DateTime2)
        /// </summary>
        /// <param name="dtDate1">DateTime 1.</param>
        /// <param name="dtDate2">DateTime 2.</param>
        /// <returns>Min datetime.</returns>
        public static DateTime Min(DateTime dtDate1, DateTime dtDate2)
        {
            // On equal values the first argument is returned.
            return dtDate1 <= dtDate2 ? dtDate1 : dtDate2;
        }

        #region Intersects

        // IntersectsWith -----------------------------------------------------
        /// <summary>
        /// Verify is intersected with other DateTime range.
        /// </summary>
        /// <param name="dtStartDateTime1">This DateTime1.</param>
        /// <param name="dtEndDateTime1">This DateTime2.</param>
        /// <param name="dtStartDateTime2">Compare DateTime1.</param>
        /// <param name="dtEndDateTime2">Compare DateTime2.</param>
        /// <returns>Is intersected</returns>
        public static bool IntersectsWith(DateTime dtStartDateTime1, DateTime dtEndDateTime1, DateTime dtStartDateTime2, DateTime dtEndDateTime2)
        {
			// The overlap runs from the later start to the earlier end.
			DateTime dtISectDateTime1 = dtStartDateTime1 > dtStartDateTime2 ? dtStartDateTime1 : dtStartDateTime2;
			DateTime dtISectDateTime2 = dtEndDateTime1 < dtEndDateTime2 ? dtEndDateTime1 : dtEndDateTime2;
			// Strict less-than: ranges that only touch, where one ends exactly when the other
			// starts, do not count as intersecting, nor do zero-length ranges.
			return dtISectDateTime1 < dtISectDateTime2;
        }

        // IntersectsWith -----------------------------------------------------
        /// <summary>
        /// Verify is intersected with other DateTime range.
        /// </summary>
        /// <param name="dtStartDateTime">Start DateTime.</param>
        /// <param name="dtEndDateTime">End DateTime.</param>
        /// <param name="dtCompareDateTime">Compare datetime..</param>
        /// <returns>Is intersected</returns>
        public static bool IntersectsWith(DateTime dtStartDateTime, DateTime dtEndDateTime, DateTime dtCompareDateTime)
        {
            // Both ends are inclusive, unlike the range overload above, so a point equal to the
            // end counts as inside.
            return (
                dtCompareDateTime >= dtStartDateTime
                && dtCompareDateTime <= dtEndDateTime);
        }


        #endregion

        #region Validation

        // Validations --------------------------------------------------------
        /// <summary>
        /// Validate start and end datetime.
        /// </summary>
        /// <param name="dtStartDateTime">Start datetime.</param>
        /// <param name="dtEndDateTime">End datetime.</param>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="dtStartDateTime"/> is not valid.</exception>
        public static void ValidateStartAndEndDateTime(DateTime dtStartDateTime, DateTime dtEndDateTime)
        {
            // Equal start and end pass, despite the message wording.
            if (IsValidStartAndEndDateTime(dtStartDateTime, dtEndDateTime) == false)
            {
                throw new ArgumentOutOfRangeException(
                    nameof(dtStartDateTime),
                    "The end time must be after the start time!");
            }
        }

        /// <summary>
        /// Validate start and end datetime.
        /// </summary>
        /// <param name="dtStartDateTime">Start datetime.</param>
        /// <param name="dtEndDateTime">End datetime.</param>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="dtStartDateTime"/> is not valid.</exception>
        public static void ValidateStartAndEndDateTime(DateTime? dtStartDateTime, DateTime? dtEndDateTime)
        {
            // Fails, with the same exception, when either value is null.
            if (IsValidStartAndEndDateTime(dtStartDateTime, dtEndDateTime) == false)
            {
                throw new ArgumentOutOfRangeException(
                    nameof(dtStartDateTime),
                    "The end time must be after the start time!");
            }
        }

        #endregion

        // IsValidStartAndEndDateTime -----------------------------------------
        /// <summary>
        /// Get is valid start and end date.
        /// </summary>
        /// <param name="dtStartDateTime">Start time.</param>
        /// <param name="dtEndDateTime">End time.</param>
        /// <returns>True when end time is not before start time.</returns>
        public static bool IsValidStartAndEndDateTime(DateTime dtStartDateTime, DateTime dtEndDateTime)
        {
            // An empty range, with start equal to end, is valid.
            return dtStartDateTime <= dtEndDateTime;
        }

        /// <summary>
        /// Get is valid start and end date.
        /// </summary>
        /// <param name="dtStartDateTime">Start time.</param>
        /// <param name="dtEndDateTime">End time.</param>
        /// <returns>True when both have values and end time is not before start time.</returns>
        public static bool IsValidStartAndEndDateTime(DateTime? dtStartDateTime, DateTime? dtEndDateTime)
        {
            // A missing value makes the pair invalid rather than unbounded.
            return dtStartDateTime.HasValue
                && dtEndDateTime.HasValue
                && IsValidStartAndEndDateTime(dtStartDateTime.Value, dtEndDateTime.Value);
        }

        // GetTime ------------------------------------------------------------
        /// <summary>
        /// Get a <see cref="Time"/> structure of the specified <see cref="DateTime"/>.
        /// </summary>
        /// <param name="value">DateTime value.</param>
        /// <returns>New time structure.</returns>
        public static Time GetTime(this DateTime value)
        {
            return Time.FromDateTime(value);
        }

        // AddTime ------------------------------------------------------------
        /// <summary>
        /// Add a <see cref="Time"/> which casted to <see cref="TimeSpan"/> objects to the <see cref="DateTime"/>.
        /// </summary>
        /// <param name="value">DateTime value.</param>
        /// <param name="tmTime">Time which casted to the time span.</param>
        /// <returns>Sum of specified values.</returns>
        public static DateTime AddTime(this DateTime value, Time tmTime)
        {
            // Adds the time of day as a duration; this throws if the sum leaves the DateTime
            // range.
            return value.AddTicks(tmTime.Ticks);
        }
    }
}
