/*
 * Base class for the monthly and yearly movable patterns, which add a DayOffset to the interval.
 * The attributes register both subclasses so that XML and data contract serializers can handle
 * them through this base type.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Privivan.Calendar.Recurrence
{
    [Serializable, XmlInclude(typeof(MonthlyMovableRecurrencePattern)), XmlInclude(typeof(YearlyMovableRecurrencePattern)), DataContract, KnownType(typeof(MonthlyMovableRecurrencePattern)), KnownType(typeof(YearlyMovableRecurrencePattern))]
    public abstract class MovableRecurrencePattern : IntervalRecurrencePattern, IMovableRecurrencePattern
    {
        protected MovableRecurrencePattern()
        {
        }

        protected MovableRecurrencePattern(int intInterval, int intDayOffset) : base (intInterval)
        {
            this.DayOffset = intDayOffset;
        }

        /// <summary>
        /// DayOffset is the only member that this class marks as a data member.
        /// </summary>
        [DataMember]
        public int DayOffset { get; set; }
    }
}
