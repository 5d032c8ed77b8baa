/*
 * Describes a recurrence on a set of weekdays every Interval weeks. A single weekday is turned
 * into that set by DayOfWeekToDaysOfTheWeek before it is stored.
 */
using System;
using System.Xml.Serialization;

namespace Privivan.Calendar.Recurrence
{
    [Serializable]
    public sealed class WeeklyRecurrencePattern : IntervalRecurrencePattern, IWeeklyRecurrencePattern
    {
        public WeeklyRecurrencePattern()
        {
        }

        /// <summary>
        /// Chains to the set-based constructor, so every instance stores its days only in
        /// DaysOfTheWeek.
        /// </summary>
        public WeeklyRecurrencePattern(int intInterval, ECalendarDayOfWeek intDayOfWeek)
            : this(intInterval, intDayOfWeek.DayOfWeekToDaysOfTheWeek())
        {
        }

        public WeeklyRecurrencePattern(int intInterval, ECalendarDaysOfTheWeek intDaysOfTheWeek)
            : base(intInterval)
        {
            this.DaysOfTheWeek = intDaysOfTheWeek;
        }

        public override ERecurrencePatternType RecurrencePatternType
        {
            get
            {
                return ERecurrencePatternType.Weekly;
            }
        }

        public ECalendarDaysOfTheWeek DaysOfTheWeek { get; set; }
    }
}
