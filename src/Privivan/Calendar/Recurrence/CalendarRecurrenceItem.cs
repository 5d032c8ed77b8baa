/*
 * Holds one stored calendar item, which is either the master of a recurring series or an exception
 * that replaces or removes one occurrence of a master. ValidateCore checks that the fields set
 * match that role. A master must carry a recurrence pattern that its calculator accepts, and must
 * not carry a master reference or an occurrence index. An exception must carry both of those.
 * CalendarRecurrenceItemUtility reads these items to group exceptions under their masters.
 */
using System;

using Privivan.Globalization;

using System.Xml.Serialization;

namespace Privivan.Calendar.Recurrence
{
    /// <summary>
    /// A stored calendar item. It is either a series master (RecurrenceState Master) or an exception
    /// to one occurrence of a master.
    /// </summary>
    public class CalendarRecurrenceItem : CalendarCore
    {
        public CalendarRecurrenceItem()
        {
            // -1 means "no occurrence index". Master validation rejects any value of 0 or more, so
            // a newly built master passes without resetting this field.
            ExceptionOccurenceIndex = -1;
        }

        public object Id { get; set; }
        public ECalendarRecurrenceState RecurrenceState { get; set; }

        public IDateTimeUtc StartDateTimeUtc { get; set; }
        public IDateTimeUtc EndDateTimeUtc { get; set; }

        public IDate RecurrenceEndDate { get; set; }
        public ITimeZone TimeZone { get; set; }

        public IRecurrencePattern RecurrencePattern { get; set; }

        public object ExceptionRecurrenceMasterId { get; set; }
        /// <summary>
        /// A value of 0 or more counts as set. Exceptions must have one, and masters must not.
        /// </summary>
        public int ExceptionOccurenceIndex { get; set; }

        public bool IsCanceled { get; set; }

        protected override void ValidateCore(IValidateContext objContext)
        {
            base.ValidateCore(objContext);

            // The id is checked before anything else, so an item without an id fails even when its
            // dates would also be invalid.
            if (Id == null) throw new CalendarException("Invalid id!");

            objContext.Validate(StartDateTimeUtc);
            objContext.Validate(EndDateTimeUtc);
            objContext.Validate(TimeZone);


            // The switch lists no other recurrence state, so an item with any other state passes
            // with only the shared checks above.
            switch (RecurrenceState)
            {
                case ECalendarRecurrenceState.Master:
                    // The recurrence end date is optional. When it is null the series has no end
                    // date, so it is only validated when present.
                    if (RecurrenceEndDate != null)
                        objContext.Validate(RecurrenceEndDate);
                    // The calculator is chosen from the pattern and validates it, so each pattern
                    // type gets its own rules.
                    RecurrenceCalculatorUtility.GetCalculator(RecurrencePattern).Validate(RecurrencePattern, objContext);
                    if (ExceptionRecurrenceMasterId != null)
                        throw new CalendarException("The exception recurrence master id should not be set!");
                    if (ExceptionOccurenceIndex >= 0)
                        throw new CalendarException("The exception occurence index should not be set!");
                    break;
                case ECalendarRecurrenceState.ExceptionModified:
                case ECalendarRecurrenceState.ExceptionDeleted:
                    // An exception needs both the master id and the occurrence index, because they
                    // locate the occurrence it replaces.
                    if (ExceptionRecurrenceMasterId == null)
                        throw new CalendarException("The exception recurrence master id is not set!");
                    if (ExceptionOccurenceIndex < 0)
                        throw new CalendarException("The exception occurence index is not set!");
                    break;
            }
        }
    }

}
