/*
 * Describes a recurrence that falls on DayOfMonth every Interval months. Neither value is checked
 * in this class.
 */
using System;
using System.Xml.Serialization;

namespace Privivan.Calendar.Recurrence
{
    [Serializable]
    public sealed class MonthlyRecurrencePattern : IntervalRecurrencePattern, IMonthlyRecurrencePattern
    {
        public MonthlyRecurrencePattern()
        {
        }

        /// <summary>
        /// The day of month is stored as given. Values beyond a month's length are not clamped
        /// here.
        /// </summary>
        public MonthlyRecurrencePattern(int intInterval, int intDayOfMonth) : base(intInterval)
        {
            this.DayOfMonth = intDayOfMonth;
        }

        public override ERecurrencePatternType RecurrencePatternType
        {
            get
            {
                return ERecurrencePatternType.Monthly;
            }
        }

        public int DayOfMonth { get; set; }
    }
}
