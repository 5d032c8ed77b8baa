/*
 * Counts working days between two dates and moves a date forward or back by a number of working
 * days; the caller passes the non-working days as an ECalendarDaysOfTheWeek bit mask. The counting
 * overloads funnel into the DateTime version, which works in whole weeks plus a day-by-day
 * remainder. The holiday overloads then subtract whatever count an IHolidayProvider returns for
 * the same range. All weekday tests go through CalendarUtility, which numbers days Sunday = 0 to
 * Saturday = 6 and maps day n to mask bit n. The private Slow variants step one day at a time.
 */
using Privivan.Globalization;
using System;

namespace Privivan.Calendar
{
    public static class BusinessCalendarUtility
    {
        #region GetNetworkDays

        /// <summary>
        /// Only the date part of each IDate value is used, and both arguments must be non-null
        /// because Value is read on them.
        /// </summary>
        public static int GetNetworkDays(IDate objStartDate, IDate objEndDate, ECalendarDaysOfTheWeek intWeekend)
        {
            var startDate = objStartDate.Value.Date;
            var endDate = objEndDate.Value.Date;
            return GetNetworkDays(startDate, endDate, intWeekend);
        }

        /// <summary>
        /// Both ends are counted, and time of day is dropped first. With a Saturday-Sunday weekend,
        /// Monday to the following Monday gives days = 7, k = 1, x = 0 and n = 5. The single
        /// remainder pass then adds the second Monday, for a result of 6.
        /// </summary>
        public static int GetNetworkDays(DateTime dtStartDate, DateTime dtEndDate, ECalendarDaysOfTheWeek intWeekend)
        {
            dtStartDate = dtStartDate.Date;
            dtEndDate = dtEndDate.Date;
            var startDayOfWeek = CalendarUtility.FromDayOfWeek(dtStartDate.DayOfWeek);
            var endDayOfWeek = CalendarUtility.FromDayOfWeek(dtEndDate.DayOfWeek);

            var days = (dtEndDate - dtStartDate).Days;

            var intWeekendDays = CalendarUtility.CountDays(intWeekend);
            var weekDays = CalendarUtility.DaysInWeek - intWeekendDays;

            // Each of the k full weeks contributes weekDays working days wherever it starts, so
            // only the x leftover days need checking one by one.
            var k = days / CalendarUtility.DaysInWeek;
            var x = days % CalendarUtility.DaysInWeek;

            var n = k * weekDays;
            // Because days - x is a multiple of 7, d is the start date's weekday, so the remainder
            // is walked from the start day. The loop runs while x >= 0, so it checks x + 1 days,
            // which makes the end date inclusive. The cast treats 0 to 6 as Sunday to Saturday.
            var d = ((int)dtStartDate.DayOfWeek + days - x) % CalendarUtility.DaysInWeek;
            while (x >= 0)
            {
                if (CalendarUtility.IsDayOfTheWeekSet(intWeekend, (ECalendarDayOfWeek)d) == false)
                {
                    n++;
                }
                x--;
                d = (d + 1) % CalendarUtility.DaysInWeek;
            }
            // When the end precedes the start, days, k and x are zero or negative and the loop is
            // skipped for negative x. For example, -10 days with a five-day week gives k = -1 and
            // x = -3, and the method returns -5.
            return n;
        }

        /// <summary>
        /// Reference count that tests each date from start to end inclusive; it returns 0 when the
        /// start is after the end.
        /// </summary>
        private static int GetNetworkDaysSlow(DateTime dtStartDate, DateTime dtEndDate, ECalendarDaysOfTheWeek intWeekend)
        {
            dtStartDate = dtStartDate.Date;
            dtEndDate = dtEndDate.Date;

            var result = 0;

            while (dtStartDate <= dtEndDate)
            {
                var dayOfWeek = CalendarUtility.FromDayOfWeek(dtStartDate.DayOfWeek);
                if (CalendarUtility.IsDayOfTheWeekSet(intWeekend, dayOfWeek) == false)
                {
                    result++;
                }
                dtStartDate = dtStartDate.AddDays(1);
            }
            return result;
        }

        public static int GetNetworkDays(IDate objStartDate, IDate objEndDate, ECalendarDaysOfTheWeek intWeekend,
            IHolidayProvider objHolidays, IHolidayProvider objExcludeHolidays)
        {
            var startDate = objStartDate.Value.Date;
            var endDate = objEndDate.Value.Date;
            return GetNetworkDays(startDate, endDate, intWeekend, objHolidays, objExcludeHolidays);
        }

        /// <summary>
        /// Weekend days are removed first. Then, when a provider is given, its GetHolidays count
        /// for the range is subtracted. The dates reach the provider as passed, time of day
        /// included, while the weekend count uses dates only. With objHolidays null,
        /// objExcludeHolidays plays no part.
        /// </summary>
        public static int GetNetworkDays(DateTime dtStartDate, DateTime dtEndDate, ECalendarDaysOfTheWeek intWeekend,
            IHolidayProvider objHolidays, IHolidayProvider objExcludeHolidays)
        {
            var networkDays = GetNetworkDays(dtStartDate, dtEndDate, intWeekend);

            if (objHolidays != null)
            {
                var holidays = objHolidays.GetHolidays(dtStartDate, dtEndDate, intWeekend, objExcludeHolidays);
                networkDays -= holidays;
            }
            return networkDays;
        }

        public static int GetNetworkDaysInMonth(int intYear, int intMonth, ECalendarDaysOfTheWeek intWeekend,
            IHolidayProvider objHolidays, IHolidayProvider objExcludeHolidays)
        {
            // objHolidays must be non-null here because the month length comes from its
            // GetDaysInMonth; the range then runs from day 1 to that last day, both included.
            var countDaysInMonth = objHolidays.GetDaysInMonth(intYear, intMonth);
            var dtStartDate = new DateTime(intYear, intMonth, 1);
            var dtEndDate = new DateTime(intYear, intMonth, countDaysInMonth);
            return GetNetworkDays(dtStartDate, dtEndDate, intWeekend, objHolidays, objExcludeHolidays);
        }
        #endregion

        #region AddBusinessDays

        /// <summary>
        /// Moves dtDate by intBusinessDays working days: forward for positive values, back for
        /// negative ones. The start day itself is never counted, and the time of day is kept. The
        /// weekend mask must leave at least one working day, because weekDays is used as a divisor
        /// below and 0 throws DivideByZeroException.
        /// </summary>
        public static DateTime AddBusinessDays(this DateTime dtDate, ECalendarDaysOfTheWeek intWeekend,
            int intBusinessDays)
        {
            if (intBusinessDays != 0)
            {
                var sign = Math.Sign(intBusinessDays);
                intBusinessDays = Math.Abs(intBusinessDays);
                var intWeekendDays = CalendarUtility.CountDays(intWeekend);
                var weekDays = CalendarUtility.DaysInWeek - intWeekendDays;

                var n = intBusinessDays / weekDays;
                var x = intBusinessDays % weekDays;
                // A remainder of 0 becomes one fewer full week plus a full week of single steps,
                // so the result lands on a working day even from a weekend start. Saturday + 5
                // with a Saturday-Sunday weekend gives n = 0 and x = 5, and ends on Friday, six
                // days on, instead of jumping seven days to the next Saturday.
                if (x == 0)
                {
                    n--;
                    x = weekDays;
                }
                // s is the running day offset; skipping n whole weeks covers n * weekDays working
                // days, and the first candidate is one step past that offset.
                var s = n * CalendarUtility.DaysInWeek * sign;
                var currentDayOfWeek = CalendarUtility.AddDays(dtDate.DayOfWeek, sign + s);
                // Each pass counts the candidate if it is a working day and advances s, so when x
                // reaches 0, s points at the last counted day. Friday + 1 skips Saturday and
                // Sunday, counts Monday, and ends with s = 3.
                while (x > 0)
                {
                    var currentDay = CalendarUtility.FromDayOfWeek(currentDayOfWeek);
                    if (CalendarUtility.IsDayOfTheWeekSet(intWeekend, currentDay) == false)
                    {
                        x--;
                    }
                    s += sign;
                    currentDayOfWeek = CalendarUtility.AddDays(currentDayOfWeek, sign);
                }
                return dtDate.AddDays(s);
            }
            return dtDate;
        }

        /// <summary>
        /// Step-by-step reference that checks the weekday of the next date before moving to it, so
        /// the start day is never counted. Adding 7 before the remainder keeps a backward step from
        /// Sunday at 6. A count of 0 leaves the date unchanged.
        /// </summary>
        private static DateTime AddBusinessDaysSlow(this DateTime dtDate, ECalendarDaysOfTheWeek intWeekend,
            int intBusinessDays)
        {
            var intSign = Math.Sign(intBusinessDays);
            intBusinessDays = Math.Abs(intBusinessDays);
            while (intBusinessDays > 0)
            {
                var nextDayOfWeek = (((int)dtDate.DayOfWeek + intSign) + CalendarUtility.DaysInWeek) %
                                        CalendarUtility.DaysInWeek;
                if (CalendarUtility.IsDayOfTheWeekSet(intWeekend, (ECalendarDayOfWeek)nextDayOfWeek) == false)
                {
                    intBusinessDays--;
                }
                dtDate = dtDate.AddDays(intSign);
            }
            return dtDate;
        }
        #endregion
    }
}
