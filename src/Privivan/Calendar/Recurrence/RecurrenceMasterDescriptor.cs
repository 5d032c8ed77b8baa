/*
 * A recurring series, meaning its times, time zone, pattern and optional end date, together with
 * the exceptions attached to it. It can expand itself into concrete occurrences within a time
 * interval. The pattern's calculator yields raw occurrences. Each occurrence either takes the
 * master's time of day and duration, or takes the times of the exception stored for its index.
 * ValidateCore checks the series fields and that the recurrence end date is not before the start
 * date.
 */
using System;
using System.Collections.Generic;
namespace Privivan.Calendar.Recurrence
{
    public class RecurrenceMasterDescriptor : CalendarCore
    {
        public RecurrenceMasterDescriptor()
        {
        }

        public object Id { get; set; }

        public Globalization.IDateTimeUtc StartDateTimeUtc { get; set; }
        public Globalization.IDateTimeUtc EndDateTimeUtc { get; set; }

        public Globalization.IDate RecurrenceEndDate { get; set; }
        public IRecurrencePattern RecurrencePattern { get; set; }

        public Globalization.ITimeZone TimeZone { get; set; }

        /// <summary>
        /// Created lazily by the Exceptions getter, so callers never see a null collection.
        /// </summary>
        private OccurenceExceptionDescriptorCollection m_objExceptions;
        public OccurenceExceptionDescriptorCollection Exceptions
        {
            get
            {
                if (m_objExceptions == null) m_objExceptions = new OccurenceExceptionDescriptorCollection();
                return m_objExceptions;
            }
        }

        /// <summary>
        /// Wraps AppendOccurences with a fresh list, for callers that need occurrences for a single
        /// master.
        /// </summary>
        public OccurenceDescriptorCollection GetOccurences(IValidateContext objContext, Privivan.Globalization.IDateTimeProvider objDateTimeProvider, Privivan.Globalization.IDateTimeUtc objIntervalStartDateUtc, Privivan.Globalization.IDateTimeUtc objIntervalEndDateUtc, ECalendarDayOfWeek intFirstDayOfWeek)
        {
            OccurenceDescriptorCollection objResult = new OccurenceDescriptorCollection();
            this.AppendOccurences(objContext, objDateTimeProvider, objIntervalStartDateUtc, objIntervalEndDateUtc, intFirstDayOfWeek, objResult);
            return objResult;
        }

        /// <summary>
        /// Appends to objResult without clearing it, so occurrences from several masters can be
        /// collected into one list. Occurrences are added in the order the calculator yields them.
        /// </summary>
        public void AppendOccurences(IValidateContext objContext, Privivan.Globalization.IDateTimeProvider objDateTimeProvider, Privivan.Globalization.IDateTimeUtc objIntervalStartDateUtc, Privivan.Globalization.IDateTimeUtc objIntervalEndDateUtc, ECalendarDayOfWeek intFirstDayOfWeek, OccurenceDescriptorCollection objResult)
        {
            // The index is built once per call, so each occurrence finds its exception with a
            // single dictionary lookup.
            IDictionary<int, OccurenceExceptionDescriptor> objExceptions = this.Exceptions.CreateIndex();

            // The range passes the master's time zone, series start, optional end date and first
            // day of week to the calculator.
            RecurrenceRange objRange = new RecurrenceRange(objDateTimeProvider, TimeZone, StartDateTimeUtc, RecurrenceEndDate, intFirstDayOfWeek);
            // The calculator chosen for this pattern decides which occurrences fall inside the
            // requested interval. An exception whose index it does not yield produces no
            // occurrence.
            foreach (RecurrencePatternOccurenceDescriptor objPattern in RecurrenceCalculatorUtility.GetCalculator(this.RecurrencePattern).GetOccurences(this.RecurrencePattern, objContext, objRange, objIntervalStartDateUtc, objIntervalEndDateUtc))
            {
                OccurenceExceptionDescriptor objException = null;
                if (!objExceptions.TryGetValue(objPattern.Index, out objException))
                {
                    // A single-occurrence pattern is reported as NotRecurring, so callers can tell
                    // one-time items apart from series members.
                    ECalendarOccurenceRecurrenceState intOccurenceRecurrence = this.RecurrencePattern.IsSingleRecurrencePattern() ? ECalendarOccurenceRecurrenceState.NotRecurring : ECalendarOccurenceRecurrenceState.RecurringNormal;
                    DateTime dtStartDateTimeUtc = this.StartDateTimeUtc.ToUniversalTime();
                    DateTime dtEndDateTimeUtc = this.EndDateTimeUtc.ToUniversalTime();
                    // The master's start and end are moved onto this occurrence's date. The local
                    // time of day in the master's time zone and the duration are kept. Example: a
                    // master from 09:00 to 10:30 local gives 09:00 to 10:30 local on each
                    // occurrence day.
                    objPattern.AdjustTimeToStartDateUtc(objRange, ref dtStartDateTimeUtc, ref dtEndDateTimeUtc);

                    OccurenceDescriptor objOccurence = new OccurenceDescriptor(this)
                    {
                        StartDateTimeUtc = objDateTimeProvider.CreateDateTimeUtc(dtStartDateTimeUtc),
                        EndDateTimeUtc = objDateTimeProvider.CreateDateTimeUtc(dtEndDateTimeUtc),
                        Index = objPattern.Index,
                        OccurenceRecurrenceState = intOccurenceRecurrence,
                        Exception = null
                    };

                    // This occurrence has no exception, so its Exception property stays null.
                    objResult.Add(objOccurence);
                }
                else
                {
                    ECalendarRecurrenceState intExceptionState = objException.RecurrenceState;
                    // Only Modified and Deleted are valid for a stored exception. Any other state
                    // stops the whole expansion with an exception.
                    switch (intExceptionState)
                    {
                        case ECalendarRecurrenceState.ExceptionModified:
                        case ECalendarRecurrenceState.ExceptionDeleted:
                            break;
                        default:
                            throw new CalendarException("Invalid recurrence state of exception!");
                    }
                    // Deleted occurrences are still appended, marked RecurringDeleted. Callers
                    // that display occurrences must filter them out themselves.
                    ECalendarOccurenceRecurrenceState intOccurenceRecurrenceState = intExceptionState == ECalendarRecurrenceState.ExceptionModified ? ECalendarOccurenceRecurrenceState.RecurringModified : ECalendarOccurenceRecurrenceState.RecurringDeleted;

                    // The exception's own times replace the pattern times completely. They are not
                    // moved onto the occurrence's date.
                    DateTime dtStartDateTimeUtc = objException.StartDateTimeUtc.ToUniversalTime();
                    DateTime dtEndDateTimeUtc = objException.EndDateTimeUtc.ToUniversalTime();

                    OccurenceDescriptor objOccurence = new OccurenceDescriptor(this)
                    {
                        StartDateTimeUtc = objDateTimeProvider.CreateDateTimeUtc(dtStartDateTimeUtc),
                        EndDateTimeUtc = objDateTimeProvider.CreateDateTimeUtc(dtEndDateTimeUtc),
                        Index = objPattern.Index,
                        OccurenceRecurrenceState = intOccurenceRecurrenceState,
                        Exception = objException
                    };
                    objResult.Add(objOccurence);
                }
            }
        }

        protected override void ValidateCore(IValidateContext objContext)
        {
            base.ValidateCore(objContext);

            objContext.Validate(this.StartDateTimeUtc);
            objContext.Validate(this.EndDateTimeUtc);
            objContext.Validate(this.TimeZone);
            // The pattern is validated before the end-date comparison, which also reads the
            // pattern.
            this.RecurrencePattern.Validate(objContext);
            objContext.Validate(this.Exceptions);
            // The end date check is skipped for single patterns, so a one-time item may carry any
            // end date.
            if (this.RecurrenceEndDate != null && !this.RecurrencePattern.IsSingleRecurrencePattern())
            {
                objContext.Validate(this.RecurrenceEndDate);
                DateTime dtStartDateTimeUtc = this.StartDateTimeUtc.ToUniversalTime();
                DateTime dtRecurrenceEndDate = this.RecurrenceEndDate.Date;
                // The check compares the UTC calendar date of the start with the end date, so a
                // start on day 10 with an end date of day 9 throws.
                if (dtStartDateTimeUtc.Date > dtRecurrenceEndDate.Date) throw new CalendarException("Invalid recurrence dates!");
            }
        }
    }
}
