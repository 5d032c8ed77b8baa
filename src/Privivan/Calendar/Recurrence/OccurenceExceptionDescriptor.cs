/*
 * A stored exception attached to a master. It records the index of the occurrence it replaces, its
 * own times, and whether it modifies or deletes that occurrence.
 */
using Privivan.Globalization;

namespace Privivan.Calendar.Recurrence
{
    public class OccurenceExceptionDescriptor : CalendarCore
    {
        public OccurenceExceptionDescriptor()
        {
        }

        public object Id { get; set; }

        public IDateTimeUtc StartDateTimeUtc { get; set; }
        public IDateTimeUtc EndDateTimeUtc { get; set; }

        /// <summary>
        /// Matched against the occurrence index produced by the pattern calculator. This is how
        /// AppendOccurences finds the exception for an occurrence.
        /// </summary>
        public int OccurenceIndex { get; set; }

        public ECalendarRecurrenceState RecurrenceState { get; set; }

        public bool IsCanceled { get; set; }

        protected override void ValidateCore(IValidateContext objContext)
        {
            base.ValidateCore(objContext);

            // The start and end times are validated, but the Id is not checked here.
            objContext.Validate(this.StartDateTimeUtc);
            objContext.Validate(this.EndDateTimeUtc);
            // An exception can never have state Master, because Master marks a master.
            if (this.RecurrenceState == ECalendarRecurrenceState.Master) throw new CalendarException("Invalid recurrence state!");
        }
    }
}
