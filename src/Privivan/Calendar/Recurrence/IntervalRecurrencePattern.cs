/*
 * Base class for patterns that repeat every Interval units. Interval is only stored here and is
 * not range-checked.
 */
using System;
using System.Xml.Serialization;

namespace Privivan.Calendar.Recurrence
{
    [Serializable]
    public abstract class IntervalRecurrencePattern : MultipleRecurrencePattern
    {
        protected IntervalRecurrencePattern()
        {
        }

        protected IntervalRecurrencePattern(int intInterval)
        {
            this.Interval = intInterval;
        }

        public int Interval { get; set; }
    }
}
