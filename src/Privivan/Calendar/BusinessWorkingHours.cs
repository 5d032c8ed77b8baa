using System;
using Privivan.Globalization;

namespace Privivan.Calendar
{
    /// <summary>
    /// Office hours: a time zone, a daily start and end time, and the working weekdays.
    /// </summary>
    public class BusinessWorkingHours
    {

        public BusinessWorkingHours()
        {

        }

        public TimeZoneInfo TimeZone { get; set; }

        public Time StartTime { get; set; }

        public Time EndTime { get; set; }

        public ECalendarDaysOfTheWeek Workdays { get; set; }

        /// <summary>
        /// Checks, if the given time is throughoutly within the defined business hours (time and weekday)
        /// </summary>
        /// <param name="dtStartDateTime">start time including date</param>
        /// <param name="dtEndDateTime">end time including date</param>
        public Boolean IsWorkingHours(DateTime dtStartDateTime, DateTime dtEndDateTime)
        {
            // A span that crosses midnight is never counted as working hours, even when both ends
            // fall inside office hours.
            if (dtStartDateTime.Date != dtEndDateTime.Date)
            {
                return false;
            }
            var day = CalendarUtility.FromDayOfWeek(dtStartDateTime.DayOfWeek);
            if (CalendarUtility.IsDayOfTheWeekSet(Workdays, day) == false)
            {
                return false;
            }
            // Only the start time is compared with StartTime and only the end time with EndTime;
            // both bounds are inclusive. TimeZone is not applied here.
            if ((Time)dtStartDateTime < StartTime)
            {
                return false;
            }
            if ((Time)dtEndDateTime > EndTime)
            {
                return false;
            }
            return true;
        }
    }
}
