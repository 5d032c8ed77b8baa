using System;
using System.Globalization;

using Privivan.Reflection;
using Privivan.Text;

namespace Privivan.Globalization
{
    /// <summary>
    /// Global time methods.
    /// </summary>
    public static class TimeUtility
    {
        /// <summary>
        /// Twenty-four hour format with no seconds, so seconds and milliseconds are dropped when
        /// formatting.
        /// </summary>
        const string TIME_FORMAT = "HH:mm";
        public const int HoursPrDay = 24;

        /// <summary>
        /// Format a DateTime as a time.
        /// </summary>
        /// <param name="dtTime">If null, formatting is NOT performed.</param>
        /// <returns></returns>
        public static string FormatTime(DateTime? dtTime, CultureInfo objCulture)
        {
            if (dtTime != null) {
                return dtTime.Value.ToString(TIME_FORMAT, objCulture);
            } else {
                return null;
            }
        }

        /// <summary>
        /// Format a TimeSpan as a time.
        /// </summary>
        /// <param name="dtTimeSpan">If null, formatting is NOT performed.</param>
        /// <returns></returns>
        public static string FormatTime(TimeSpan? dtTimeSpan, CultureInfo objCulture)
        {
            if (dtTimeSpan != null) {
                // Adding to today's date turns the span into a time of day; a span of a day or
                // more wraps, so 25 hours formats as 01:00.
                return FormatTime(DateTime.Today.Add(dtTimeSpan.Value), objCulture);
            } else {
                return null;
            }
        }

        /// <summary>
        /// Format a Time as a time.
        /// </summary>
        /// <param name="dtTime">If null, formatting is NOT performed.</param>
        /// <returns></returns>
        public static string FormatTime(Time? dtTime, CultureInfo objCulture)
        {
            if (dtTime != null) {
                return FormatTime(dtTime.Value.TimeSpan, objCulture);
            } else {
                return null;
            }
        }

        /// <summary>
        /// Parse a string and returns a TimeSpan if successful.
        /// </summary>
        /// <param name="strTime"></param>
        /// <returns>TimeSpan if parsing is possible.</returns>
        public static TimeSpan? ParseTimeSpan(string strTime, CultureInfo objCulture)
        {
            return ParseTimeSpan(strTime, objCulture, ETimeFormatOptions.Default);
        }

        /// <summary>
        /// Parse a string and returns a TimeSpan if successful.
        /// </summary>
        /// <param name="strTime"></param>
        /// <param name="objCulture"></param>
        /// <param name="intOptions"></param>
        /// <returns>TimeSpan if parsing is possible.</returns>
        public static TimeSpan? ParseTimeSpan(string strTime, CultureInfo objCulture, ETimeFormatOptions intOptions)
        {
            TimeSpan objTimeSpan;
            if (TryParseTimeSpan(strTime, objCulture, intOptions, out objTimeSpan)) {
                return objTimeSpan;
            }

            return null;
        }

        /// <summary>
        /// Parse a string and returns a TimeSpan if successful.
        /// </summary>
        /// <param name="strTime"></param>
        /// <returns>TimeSpan if parsing is possible.</returns>
        public static bool TryParseTimeSpan(string strTime, CultureInfo objCulture, out TimeSpan objOutTimeSpan)
        {
            return TryParseTimeSpan(strTime, objCulture, ETimeFormatOptions.Default, out objOutTimeSpan);
        }

        /// <summary>
        /// Parse a string and returns a TimeSpan if successful.
        /// </summary>
        /// <param name="strTime"></param>
        /// <param name="objCulture"></param>
        /// <param name="intOptions"></param>
        /// <returns>TimeSpan if parsing is possible.</returns>
        public static bool TryParseTimeSpan(string strTime, CultureInfo objCulture, ETimeFormatOptions intOptions, out TimeSpan objOutTimeSpan)
        {
            objOutTimeSpan = TimeSpan.Zero;

            int intHours = 0;
            // A bare integer is read as whole hours, so "8" gives 08:00; NumberStyles.Any also
            // accepts signs, grouping and currency symbols for the culture.
            if (int.TryParse(
                strTime,
                NumberStyles.Any,
                objCulture,
                out intHours)) {

                if (!intOptions.HasFlag(ETimeFormatOptions.Negative) && intHours < 0) {
                    return false;
                }

                // The limit is inclusive, so "24" is accepted without the Days flag and gives a
                // full day's span.
                if (!intOptions.HasFlag(ETimeFormatOptions.Days) && intHours > Globalization.TimeUtility.HoursPrDay) {
                    return false;
                }

                objOutTimeSpan = TimeSpan.FromHours(intHours);
                return true;
            }

            // TimeSpan
            if (!NullableUtility.IsNullString(strTime)) {
                strTime = StringUtility.Trim(strTime);
                if (TimeSpan.TryParse(strTime, objCulture, out objOutTimeSpan)) {
                    if (!intOptions.HasFlag(ETimeFormatOptions.Negative) && objOutTimeSpan.Ticks < 0) {
                        return false;
                    }

                    // Only a positive Days part is rejected, so a negative span with days passes
                    // this check once Negative is allowed.
                    if (!intOptions.HasFlag(ETimeFormatOptions.Days) && objOutTimeSpan.Days > 0) {
                        return false;
                    }

                    if (!intOptions.HasFlag(ETimeFormatOptions.Seconds) && objOutTimeSpan.Seconds > 0) {
                        return false;
                    }

                    if (!intOptions.HasFlag(ETimeFormatOptions.Milliseconds) && objOutTimeSpan.Milliseconds > 0) {
                        return false;
                    }

                    return true;
                }
            }

            // Null, empty and unparsable input all end here with a zero span and false.
            return false;
        }

        /// <summary>
        /// Round up a time.
        /// </summary>
        /// <param name="dtTime"></param>
        /// <param name="intMinutes">Number of minutes.</param>
        /// <returns></returns>
        public static DateTime RoundUp(DateTime dtTime, int intMinutes)
        {
            // Round up
            int intMinutesToAdd = intMinutes - (dtTime.Minute % intMinutes);
            // The step always adds at least one minute, so a time already on the step moves to the
            // next one: 10:30 with 30 gives 11:00, and 10:14 with 15 gives 10:15.
            dtTime = dtTime.AddMinutes(intMinutesToAdd);
            // Round down
            dtTime = new DateTime(dtTime.Year, dtTime.Month, dtTime.Day, dtTime.Hour, dtTime.Minute, 0, 0, dtTime.Kind);
            return dtTime;
        }

        /// <summary>
        /// Gets the next half hour.
        /// </summary>
        /// <param name="dtTime"></param>
        /// <returns></returns>
        public static DateTime GetNextHalfHour(DateTime dtTime)
        {
            return RoundUp(dtTime, 30);
        }

        /// <summary>
        /// Round down start of day.
        /// </summary>
        /// <param name="dtDateTime"></param>
        /// <returns></returns>
        public static DateTime RoundDownStartOfDay(DateTime dtDateTime)
        {
            return dtDateTime.Date;
        }

        /// <summary>
        /// Round up end of day.
        /// </summary>
        /// <param name="dtDateTime"></param>
        /// <returns></returns>
        public static DateTime RoundUpEndOfDay(DateTime dtDateTime, ETimeEndOfDay intEndOfDay)
        {
            switch (intEndOfDay) {
                case ETimeEndOfDay.Today235959:
                    // Keeps the same day and Kind with the time set to 23:59:59; fractions of that
                    // last second are not covered.
                    return new DateTime(dtDateTime.Year, dtDateTime.Month, dtDateTime.Day, 23, 59, 59, dtDateTime.Kind);
                case ETimeEndOfDay.Tomorrow000000:
                    // Despite the name this holds midnight of the given day; only a value already
                    // at midnight stays on that day, anything later moves to the next midnight.
                    DateTime dtStartOfTomorrow = dtDateTime.Date;
                    if (dtDateTime != dtStartOfTomorrow) {
                        return dtStartOfTomorrow.AddDays(1);
                    } else {
                        return dtStartOfTomorrow;
                    }
                default:
                    throw new ArgumentException("Invalid option!", "intEndOfDay");
            }
        }

        /// <summary>
        /// Get's the max value.
        /// </summary>
        /// <param name="tmValue1"></param>
        /// <param name="tmValue2"></param>
        public static Time Max(Time tmValue1, Time tmValue2)
        {
            return (tmValue1 >= tmValue2) ? tmValue1 : tmValue2;
        }

        /// <summary>
        /// Get's the min value.
        /// </summary>
        /// <param name="tmValue1"></param>
        /// <param name="tmValue2"></param>
        public static Time Min(Time tmValue1, Time tmValue2)
        {
            return (tmValue1 <= tmValue2) ? tmValue1 : tmValue2;
        }

        /// <summary>
        /// Returns true if time 1 intersects with time 2.
        /// </summary>
        /// <param name="tmStartTime1"></param>
        /// <param name="tmEndTime1"></param>
        /// <param name="tmStartTime2"></param>
        /// <param name="tmEndTime2"></param>
        /// <returns></returns>
        public static bool IntersectsWith(Time tmStartTime1, Time tmEndTime1, Time tmStartTime2, Time tmEndTime2)
        {
            // Two ranges overlap when the later start comes before the earlier end; ranges that
            // only touch, where one ends as the other starts, do not count.
            Time tmMaxStartTime = tmStartTime1 > tmStartTime2 ? tmStartTime1 : tmStartTime2;
            Time tmMinEndTime = tmEndTime1 < tmEndTime2 ? tmEndTime1 : tmEndTime2;
            return tmMaxStartTime < tmMinEndTime;
        }

        /// <summary>
        /// Gets whether a time is contained in a start and end time.
        /// </summary>
        /// <param name="tmStartTime"></param>
        /// <param name="tmEndTime"></param>
        /// <param name="tmCompareTime"></param>
        public static bool IntersectsWith(Time tmStartTime, Time tmEndTime, Time tmCompareTime)
        {
            // Both ends are inclusive here, unlike the range overload above.
            return (tmCompareTime >= tmStartTime) && (tmCompareTime <= tmEndTime);
        }

        /// <summary>
        /// Validate a start and end time.
        /// </summary>
        /// <param name="tmStartTime"></param>
        /// <param name="tmEndTime"></param>
        [System.Diagnostics.Conditional("DEBUG")]
        public static void ValidateStartAndEndTime(Time tmStartTime, Time tmEndTime)
        {
            if (!IsValidStartAndEndTime(tmStartTime, tmEndTime)) {
                throw new ArgumentOutOfRangeException("tmStartTime", "The end time must be after the start time!");
            }
        }

        public static bool IsValidStartAndEndTime(Time tmStartTime, Time tmEndTime)
        {
            // Equal start and end count as valid, so an empty range passes.
            return tmEndTime >= tmStartTime;
        }
    }
}
