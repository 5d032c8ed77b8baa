/*
 * The fixed settings a pattern calculator needs to expand a series: date-time provider, time zone,
 * series start, optional end date and first day of the week. All properties have private setters,
 * so a range cannot change after construction. XmlType with IncludeInSchema set to false keeps the
 * type out of generated XML schemas. Validate checks only the optional end date and the first day
 * of the week.
 */
using System;
using Privivan.Globalization;

using System.Xml.Serialization;

namespace Privivan.Calendar.Recurrence
{
    [Serializable, XmlType(IncludeInSchema = false)]
    public class RecurrenceRange : IValidatable
    {
        public RecurrenceRange(IDateTimeProvider objDateTimeProvider, ITimeZone objTimeZone, IDateTimeUtc objStartDateTime, IDate objEndDateTime, ECalendarDayOfWeek intFirstDayOfWeek)
        {
            this.DateTimeProvider = objDateTimeProvider;
            this.TimeZone = objTimeZone;
            this.StartDateTime = objStartDateTime;
            this.EndDateTime = objEndDateTime;
            this.FirstDayOfWeek = intFirstDayOfWeek;
        }

        public IDateTimeProvider DateTimeProvider { get; private set; }
        public ITimeZone TimeZone { get; private set; }
        public IDateTimeUtc StartDateTime { get; private set; }
        public IDate EndDateTime { get; private set; }
        public ECalendarDayOfWeek FirstDayOfWeek { get; private set; }

        public void Validate(IValidateContext objContext)
        {
            // A null end date means an open-ended series. It is only checked against the start
            // when present.
            if (this.EndDateTime != null)
            {
                objContext.Validate(this.EndDateTime);
                DateUtility.ValidateStartAndEndDates(this.StartDateTime, this.EndDateTime);
            }
            // None is rejected because week-based calculations need a real first day.
            if (this.FirstDayOfWeek == ECalendarDayOfWeek.None) throw new ArgumentOutOfRangeException("FirstDayOfWeek", "No first day of week has been specified!");
        }
    }
}
