/*
 * One raw occurrence produced by a pattern calculator, holding its zero-or-greater index and its
 * start. AdjustTimeToStartDateUtc moves a master's time range onto this occurrence's date. It
 * works in the range's time zone so that the local time of day stays the same when daylight saving
 * time changes.
 */
using System;

using Privivan.Globalization;

using System.Xml.Serialization;

namespace Privivan.Calendar.Recurrence
{
    public class RecurrencePatternOccurenceDescriptor : CalendarCore
    {
        public RecurrencePatternOccurenceDescriptor()
        {
        }

        public RecurrencePatternOccurenceDescriptor(int intIndex, IDateTimeUtc objStartDateTimeUtc)
        {
            this.Index = intIndex;
            this.StartDateTimeUtc = objStartDateTimeUtc;
        }

        public int Index { get; set; }
        public IDateTimeUtc StartDateTimeUtc { get; set; }

        /// <summary>
        /// The result takes its date from this occurrence's local start, and its time of day from
        /// dtStartTimeUtc seen in the range's time zone. The UTC duration is kept unchanged.
        /// Example: in a zone at UTC+1, 08:00Z to 09:00Z is 09:00 local. On an occurrence date
        /// where the zone is at UTC+2, the result becomes 07:00Z to 08:00Z.
        /// </summary>
        public void AdjustTimeToStartDateUtc(RecurrenceRange objRange, ref DateTime dtStartTimeUtc, ref DateTime dtEndTimeUtc)
        {
            // A start later than the end is rejected before any conversion.
            if (dtStartTimeUtc > dtEndTimeUtc) throw new ArgumentException("Invalid start or end time!", "dtStartTimeUtc");

            TimeSpan dtSpan = dtEndTimeUtc - dtStartTimeUtc;
            DateTime dtAdjustedStartDateTimeUtc = objRange.TimeZone.ToLocalTime(dtStartTimeUtc);
            DateTime dtJobStartDateUtc = this.StartDateTimeUtc.ToUniversalTime();
            DateTime dtJobStartDateTimeLocal = objRange.TimeZone.ToLocalTime(dtJobStartDateUtc);
            // Only the year, month and day come from the occurrence. The hour through the
            // millisecond come from the given start. The kind is left Unspecified so the time-zone
            // conversion treats the value as local time.
            dtJobStartDateTimeLocal = new DateTime(dtJobStartDateTimeLocal.Year, dtJobStartDateTimeLocal.Month, dtJobStartDateTimeLocal.Day, dtAdjustedStartDateTimeUtc.Hour, dtAdjustedStartDateTimeUtc.Minute, dtAdjustedStartDateTimeUtc.Second, dtAdjustedStartDateTimeUtc.Millisecond, DateTimeKind.Unspecified);
            dtJobStartDateUtc = objRange.TimeZone.ToUniversalTime(dtJobStartDateTimeLocal);
            // Adding the original span keeps the duration in absolute time, even when the local
            // end time shifts across a daylight saving time change.
            DateTime dtJobEndDateUtc = dtJobStartDateUtc.Add(dtSpan);
            if (dtJobStartDateUtc > dtJobEndDateUtc) throw new RecurrencePatternException("The adjusted times are wrong. Start time is larger than end time!");
            dtStartTimeUtc = dtJobStartDateUtc;
            dtEndTimeUtc = dtJobEndDateUtc;
        }

        /// <summary>
        /// Returns the DST offset in effect at the start minus the one in effect at the current
        /// time, both read from local times in the range's time zone.
        /// </summary>
        private static TimeSpan GetLocalDaylightSaveTimeAdjustmentInternal(RecurrenceRange objRange, DateTime dtStartDateTimeUtc, DateTime dtCurrentDateTimeUtc)
        {
            DateTime dtStartTimeLocalTime = objRange.TimeZone.ToLocalTime(dtStartDateTimeUtc);
            TimeSpan dtDstOffset = objRange.TimeZone.GetDaylightSavingTimeOffset(dtStartTimeLocalTime);

            DateTime dtCurrentTimeLocalTime = objRange.TimeZone.ToLocalTime(dtCurrentDateTimeUtc);
            TimeSpan dtCurrentDstOffset = objRange.TimeZone.GetDaylightSavingTimeOffset(dtCurrentTimeLocalTime);

            return dtDstOffset - dtCurrentDstOffset;
        }

        protected override void ValidateCore(IValidateContext objContext)
        {
            base.ValidateCore(objContext);

            // The index must be 0 or more, which matches the rule that a negative value means "not
            // set" for exception indexes.
            if (this.Index < 0) throw new RecurrencePatternException("Invalid index!");
            objContext.Validate(this.StartDateTimeUtc);
        }
    }
}
