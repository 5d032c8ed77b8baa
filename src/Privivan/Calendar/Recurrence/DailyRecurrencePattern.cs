/*
 * Describes a recurrence that repeats every Interval days. It adds no settings of its own beyond
 * reporting the Daily pattern type.
 */
using System;
using System.Xml.Serialization;

namespace Privivan.Calendar.Recurrence
{
    [Serializable]
    public sealed class DailyRecurrencePattern : IntervalRecurrencePattern, IDailyRecurrencePattern
    {
        public DailyRecurrencePattern()
        {
        }

        public DailyRecurrencePattern(int intInterval) : base(intInterval)
        {
        }

        public override ERecurrencePatternType RecurrencePatternType
        {
            get
            {
                return ERecurrencePatternType.Daily;
            }
        }
    }
}
