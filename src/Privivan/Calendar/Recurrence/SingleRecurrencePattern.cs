/*
 * The pattern for a non-repeating item. It has no settings and reports the Single type.
 */
using System;
using System.Xml.Serialization;

namespace Privivan.Calendar.Recurrence
{
    [Serializable]
    public sealed class SingleRecurrencePattern : RecurrencePattern, ISingleRecurrencePattern
    {
        public SingleRecurrencePattern()
        {
        }

        public override ERecurrencePatternType RecurrencePatternType
        {
            get
            {
                return ERecurrencePatternType.Single;
            }
        }
    }
}
