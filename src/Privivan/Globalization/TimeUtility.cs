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

            // Hours, minutes and seconds of which the trailing parts may be left out.
            if (intOptions.HasFlag(ETimeFormatOptions.MinimumOptionalDigits)) {
                return TryParseOptionalDigitsTimeSpan(strTime, intOptions, out objOutTimeSpan);
            }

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
        /// Parses "[-]h[:mm[:ss]]": the hours are not limited to a day, minutes run from 0 to 59
        /// and seconds from 0 to 60 (a leap second); a sign needs <see cref="ETimeFormatOptions.Negative"/>, and minutes and
        /// seconds need their option.
        /// </summary>
        private static bool TryParseOptionalDigitsTimeSpan(string strTime, ETimeFormatOptions intOptions, out TimeSpan objOutTimeSpan)
        {
            objOutTimeSpan = TimeSpan.Zero;
            if (string.IsNullOrWhiteSpace(strTime)) {
                return false;
            }

            string strValue = strTime.Trim();
            bool bNegative = strValue.StartsWith("-");
            if (bNegative) {
                if (!intOptions.HasFlag(ETimeFormatOptions.Negative)) {
                    return false;
                }
                strValue = strValue.Substring(1);
            }

            string[] arrParts = strValue.Split(':');
            if (arrParts.Length > 3 ||
                (arrParts.Length > 1 && !intOptions.HasFlag(ETimeFormatOptions.Minutes)) ||
                (arrParts.Length > 2 && !intOptions.HasFlag(ETimeFormatOptions.Seconds))) {
                return false;
            }

            int[] arrValues = new int[3];
            for (int intIndex = 0; intIndex < arrParts.Length; intIndex++) {
                string strPart = arrParts[intIndex];
                if (strPart.Length == 0 || strPart.Length > 9) {
                    return false;
                }
                foreach (char chDigit in strPart) {
                    if (chDigit < '0' || chDigit > '9') {
                        return false;
                    }
                }
                arrValues[intIndex] = int.Parse(strPart, NumberStyles.None, CultureInfo.InvariantCulture);
                // Seconds may be 60 for a leap second ("23:59:60").
                if ((intIndex == 1 && arrValues[intIndex] > 59) || (intIndex == 2 && arrValues[intIndex] > 60)) {
                    return false;
                }
            }

            TimeSpan objValue = new TimeSpan(arrValues[0], arrValues[1], arrValues[2]);
            objOutTimeSpan = bNegative ? objValue.Negate() : objValue;
            return true;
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
                    // This holds midnight of the given day; only a value already
                    // at midnight stays on that day, anything later moves to the next midnight.
                    DateTime dtStartOfDay = dtDateTime.Date;
                    if (dtDateTime != dtStartOfDay) {
                        return dtStartOfDay.AddDays(1);
                    } else {
                        return dtStartOfDay;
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
