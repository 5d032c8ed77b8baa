/*
 * Plain yearly pattern on a fixed month and day, using the day-of-month settings of its base class
 * and reporting the Yearly type.
 */
using System;
using Privivan.Globalization;
using System.Xml.Serialization;

namespace Privivan.Calendar.Recurrence
{
    [Serializable]
    public sealed class YearlyRecurrencePattern : YearlyMovableDayOfMonthRecurrencePattern, IYearlyRecurrencePattern
    {
        public YearlyRecurrencePattern()
        {
        }

        /// <summary>
        /// Passes interval, month and day to the base class without setting a day offset here.
        /// </summary>
        public YearlyRecurrencePattern(int intInterval, ECalendarMonth intMonth, int intDayOfMonth) : base (intInterval, intMonth, intDayOfMonth)
        {
        }

        public override ERecurrencePatternType RecurrencePatternType
        {
            get
            {
                return ERecurrencePatternType.Yearly;
            }
        }
    }
}
