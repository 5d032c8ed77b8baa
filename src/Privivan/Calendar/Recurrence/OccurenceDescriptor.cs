/*
 * One computed occurrence of a master. It links back to its master and carries an end time, a
 * state, and the stored exception when one replaced it.
 */
using System;

namespace Privivan.Calendar.Recurrence
{
    public sealed class OccurenceDescriptor : RecurrencePatternOccurenceDescriptor
    {
        public OccurenceDescriptor(RecurrenceMasterDescriptor objRecurrenceMaster)
        {
            // The master is fixed at construction and cannot be changed afterwards.
            this.RecurrenceMaster = objRecurrenceMaster;
        }

        public Globalization.IDateTimeUtc EndDateTimeUtc { get; set; }

        public ECalendarOccurenceRecurrenceState OccurenceRecurrenceState { get; set; }
        public RecurrenceMasterDescriptor RecurrenceMaster { get; private set; }
        /// <summary>
        /// Null for a normal occurrence. Set when a stored exception supplied the times of this
        /// occurrence.
        /// </summary>
        public OccurenceExceptionDescriptor Exception { get; set; }
    }
}
