/*
 * A yearly movable day-of-month pattern that reports the YearlyMovableWeekdayObserved type and
 * adds an IgnoreWeekdays flag. The shorter constructor uses a DayOffset of 0, and the longer one
 * passes an explicit offset to the base class.
 */
using System;
using System.Xml.Serialization;

namespace Privivan.Calendar.Recurrence
{
    [Serializable]
    public sealed class YearlyMovableWeekdayObservedRecurrencePattern : YearlyMovableDayOfMonthRecurrencePattern, IYearlyMovableWeekdayObservedRecurrencePattern
    {
        public YearlyMovableWeekdayObservedRecurrencePattern()
        {
        }

        /// <summary>
        /// Without an explicit offset, the occurrence is not moved by any days.
        /// </summary>
        public YearlyMovableWeekdayObservedRecurrencePattern(int intInterval, ECalendarMonth intMonth, int intDayOfMonth)
            : this(intInterval, 0, intMonth, intDayOfMonth)
        {
        }

        public YearlyMovableWeekdayObservedRecurrencePattern(int intInterval, int intDayOffset, ECalendarMonth intMonth, int intDayOfMonth)
            : base(intInterval, intDayOffset, intMonth, intDayOfMonth)
        {
        }

        public override ERecurrencePatternType RecurrencePatternType
        {
            get
            {
                return ERecurrencePatternType.YearlyMovableWeekdayObserved;
            }
        }

        /// <summary>
        /// This flag is only stored here and is not read in this class.
        /// </summary>
        public bool IgnoreWeekdays { get; set; }
    }
}
