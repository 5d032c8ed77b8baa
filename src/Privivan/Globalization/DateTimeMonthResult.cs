using System;
using System.Globalization;

namespace Privivan.Globalization
{
    /// <summary>
    /// Represents the <see cref="DateTimeUtility.GetMonths(System.Globalization.Calendar, DateTime, DateTime)"/> result.
    /// </summary>
    public class DateTimeMonthResult
    {
        /// <summary>
        /// Create a new instance.
        /// </summary>
        /// <param name="objCalendar">Calendar</param>
        /// <param name="intYear">Year</param>
        /// <param name="intMonth">Month</param>
        public DateTimeMonthResult(System.Globalization.Calendar objCalendar, int intYear, int intMonth)
        {
            // The calendar is kept for the caller; the year and month are Gregorian, as FirstDay,
            // LastDay and GetInterval read them.
            Calendar = objCalendar;
            Year = intYear;
            Month = intMonth;
        }

        /// <summary>
        /// Get calendar.
        /// </summary>
        public System.Globalization.Calendar Calendar { get; private set; }

        /// <summary>
        /// Get year.
        /// </summary>
        public int Year { get; private set; }

        /// <summary>
        /// Get month.
        /// </summary>
        public int Month { get; private set; }

        // FirstDay -----------------------------------------------------------
        /// <summary>
        /// Get first day of the month.
        /// </summary>
        public DateTime FirstDay
        {
            // Computed on every read rather than stored.
            get { return DateTimeUtility.GetFirstDayOfMonth(Year, Month); }
        }

        // LastDay ------------------------------------------------------------
        /// <summary>
        /// Get last day of the month.
        /// </summary>
        public DateTime LastDay
        {
            get { return DateTimeUtility.GetLastDayOfMonth(Calendar, Year, Month); }
        }

        // GetInterval --------------------------------------------------------
        /// <summary>
        /// Get <see cref="DateTimeInterval"/>.
        /// </summary>
        /// <returns>Datetime interval with <see cref="FirstDay"/> and <see cref="LastDay"/> properties.</returns>
        public DateTimeInterval GetInterval()
        {
            return DateTimeUtility.GetMonthInterval(Calendar, Year, Month);
        }
    }
}
