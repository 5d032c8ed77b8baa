/*
 * Sets out how every recurrence calculator works: public methods convert and clamp their inputs,
 * then call abstract Core methods that a subclass supplies. GetOccurences checks the interval and
 * turns both ends into UTC. It also raises the start to the range start before the subclass lists
 * occurrences. The index and date lookups pass through IsValidOccurenceIndex and
 * IsValidOccurenceDateUtc, so a bad index or date gives false. Text building picks a resource
 * template key from the values that are present: the times, the recurrence end date and an
 * occurrence cap. It then fills that template with strings from the subclass.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Globalization;

using Privivan.Collections;
using Privivan.Globalization;
using Privivan.Resource;

#endregion

namespace Privivan.Calendar.Recurrence
{
	/// <summary>
	/// Public entry points validate and then delegate to the Core overrides in subclasses.
	/// </summary>
	[Serializable]
	public abstract class RecurrenceCalculator : IRecurrenceCalculator
	{
		protected RecurrenceCalculator()
			: base()
		{
		}

		#region Validate Methods

		/// <summary>
		/// Validate adds no checks of its own; every rule comes from ValidateCore overrides.
		/// </summary>
		public void Validate(IRecurrencePattern objRecurrencePattern, IValidateContext objContext)
		{
			this.ValidateCore(objRecurrencePattern, objContext);
		}

		/// <summary>
		/// The base accepts any pattern. Overrides call it first and then throw on their own rules.
		/// </summary>
		protected virtual void ValidateCore(IRecurrencePattern objRecurrencePattern, IValidateContext objContext)
		{
		}

		#endregion

		#region GetOccurence Methods

		/// <summary>
		/// Returns null, not an exception, when the index is rejected, when the Core cannot compute
		/// a date, or when the date fails the range check. Otherwise it wraps the UTC date through
		/// the range's DateTimeProvider.
		/// </summary>
		public RecurrencePatternOccurenceDescriptor GetOccurence(IRecurrencePattern objRecurrencePattern, IValidateContext objContext, RecurrenceRange objRange, int intOccurenceIndex)
		{
			DateTime dtOccurenceStartDateTimeUtc = DateTimeUtcUtility.MinValue;

			if (!this.TryGetOccurenceStartDateUtc(objRecurrencePattern, objContext, objRange, intOccurenceIndex, out dtOccurenceStartDateTimeUtc))
				return null;

			return new RecurrencePatternOccurenceDescriptor(intOccurenceIndex, objRange.DateTimeProvider.CreateDateTimeUtc(dtOccurenceStartDateTimeUtc));
		}

		protected abstract IEnumerable<RecurrencePatternOccurenceDescriptor> GetOccurencesCore(IRecurrencePattern objRecurrencePattern, IValidateContext objContext, RecurrenceRange objRange, DateTime dtIntervalStartDateUtc, DateTime dtIntervalEndDateUtc);

		public IEnumerable<RecurrencePatternOccurenceDescriptor> GetOccurences(IRecurrencePattern objRecurrencePattern, IValidateContext objContext, RecurrenceRange objRange, IDateTimeUtc objIntervalStartDateUtc, IDateTimeUtc objIntervalEndDateUtc)
		{
			DateUtility.ValidateStartAndEndDates(objIntervalStartDateUtc, objIntervalEndDateUtc);

			//The pattern doesn't "appear" before the starting date/time defined in the range

			DateTime dtRangeStartDate = objRange.StartDateTime.ToUniversalTime();
			// Occurrences never appear before the range start, so the interval start is clamped to
			// it.
			DateTime dtOccurencesIntervalStartDateUtc = DateTimeUtility.Max(objIntervalStartDateUtc.ToUniversalTime(), dtRangeStartDate);
			// Only the start is clamped here; GetOccurencesCore is left to cap the end, for
			// example at the range end. Example: an interval of 1 to 31 March with a range start
			// of 10 March gives Max(1 March, 10 March), so the search runs from 10 to 31 March.
			DateTime dtOccurencesIntervalEndDateUtc = objIntervalEndDateUtc.ToUniversalTime();

			// GetOccurences is not itself an iterator, so the interval check and the clamping run
			// when it is called. A yield-based Core computes its dates only as the caller
			// enumerates them.
			return this.GetOccurencesCore(objRecurrencePattern, objContext, objRange, dtOccurencesIntervalStartDateUtc, dtOccurencesIntervalEndDateUtc);
		}

		#region Try... Methods

		public bool TryGetOccurenceStartDateUtc(IRecurrencePattern objRecurrencePattern, IValidateContext objContext, RecurrenceRange objRange, int intOccurenceIndex, out DateTime dtOutOccurenceStartDateUtc)
		{
			// The out date is set first so that a return before the Core runs still leaves a
			// defined value.
			dtOutOccurenceStartDateUtc = DateTimeUtcUtility.MinValue;

			// Order matters. The index is checked first, then the date is computed, then the
			// computed date must itself be valid for the range, otherwise the call fails.
			if (!this.IsValidOccurenceIndex(objRecurrencePattern, objContext, objRange, intOccurenceIndex))
				return false;

			// Only indexes that passed the check reach the Core, so Core overrides can treat a
			// negative or over-cap index as a caller error.
			if (!this.TryGetOccurenceStartDateUtcCore(objRecurrencePattern, objContext, objRange, intOccurenceIndex, out dtOutOccurenceStartDateUtc))
				return false;

			// A computed date can still fall before the range start or after the end day. The call
			// then fails even though the Core produced a date, and that failure is what stops the
			// enumeration loops in subclasses.
			if (!this.IsValidOccurenceDateUtc(objRecurrencePattern, objContext, objRange, dtOutOccurenceStartDateUtc))
				return false;

			return true;
		}

		protected abstract bool TryGetOccurenceStartDateUtcCore(IRecurrencePattern objRecurrencePattern, IValidateContext objContext, RecurrenceRange objRange, int intOccurenceIndex, out DateTime dtOutOccurenceStartDateUtc);

		public bool TryGetOccurenceIndex(IRecurrencePattern objRecurrencePattern, IValidateContext objContext, RecurrenceRange objRange, DateTime dtOccurenceStartDateUtc, out int intOutOccurenceIndex)
		{
			// The index stays -1 whenever the method returns false before the Core assigns it.
			intOutOccurenceIndex = -1;

			// The date must pass IsValidOccurenceDateUtc before an index is computed. For single
			// patterns this means exact equality with the range start.
			if (!this.IsValidOccurenceDateUtc(objRecurrencePattern, objContext, objRange, dtOccurenceStartDateUtc))
				return false;

			if (!this.TryGetOccurenceIndexCore(objRecurrencePattern, objContext, objRange, dtOccurenceStartDateUtc, out intOutOccurenceIndex))
				return false;

			// The Core may map a date to an index beyond the occurrence cap. This final check
			// turns that case into false.
			if (!this.IsValidOccurenceIndex(objRecurrencePattern, objContext, objRange, intOutOccurenceIndex))
				return false;

			return true;
		}

		protected abstract bool TryGetOccurenceIndexCore(IRecurrencePattern objRecurrencePattern, IValidateContext objContext, RecurrenceRange objRange, DateTime dtOccurenceStartDateUtc, out int intOutOccurenceIndex);

		#endregion

		#region Is... Methods

		public bool IsValidOccurenceDateUtc(IRecurrencePattern objRecurrencePattern, IValidateContext objContext, RecurrenceRange objRange, DateTime dtOccurenceDateUtc)
		{
			return this.IsValidOccurenceDateUtcCore(objRecurrencePattern, objContext, objRange, dtOccurenceDateUtc);
		}

		protected abstract bool IsValidOccurenceDateUtcCore(IRecurrencePattern objRecurrencePattern, IValidateContext objContext, RecurrenceRange objRange, DateTime dtOccurenceDateUtc);

		/// <summary>
		/// Both Is... methods only pass through, so overriding a Core method changes every caller
		/// above.
		/// </summary>
		public bool IsValidOccurenceIndex(IRecurrencePattern objRecurrencePattern, IValidateContext objContext, RecurrenceRange objRange, int intOccurenceIndex)
		{
			return this.IsValidOccurenceIndexCore(objRecurrencePattern, objContext, objRange, intOccurenceIndex);
		}

		protected abstract bool IsValidOccurenceIndexCore(IRecurrencePattern objRecurrencePattern, IValidateContext objContext, RecurrenceRange objRange, int intOccurenceIndex);
		public abstract void ValidateItemStartAndEndTimesUtc(IRecurrencePattern objRecurrencePattern, IValidateContext objContext, RecurrenceRange objRange, IDateTimeUtc objItemStartTime, IDateTimeUtc objItemEndTime);
		#endregion

		#endregion

		#region RecurrencePatternText Methods

		/// <summary>
		/// Dates and numbers are formatted with the current culture, and resource text is read with
		/// the current UI culture.
		/// </summary>
		public RecurrencePatternText GetRecurrencePatternText(IRecurrencePattern objRecurrencePattern, DateTime? dtStartDateTime, DateTime? dtEndDateTime, DateTime? dtRecurrenceEndDate, ERecurrencePatternTextOptions intOptions)
		{
			return this.GetRecurrencePatternText(objRecurrencePattern, CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture, dtStartDateTime, dtEndDateTime, dtRecurrenceEndDate, intOptions);
		}

		/// <summary>
		/// Picks a resource template key. Format arguments are: {0} occurs text, {1} start date,
		/// {2} recurrence end date or occurrence count, {3} start time, {4} end time or duration.
		/// </summary>
		public RecurrencePatternText GetRecurrencePatternText(IRecurrencePattern objRecurrencePattern, CultureInfo objCulture, CultureInfo objUICulture, DateTime? dtStartDateTime, DateTime? dtEndDateTime, DateTime? dtRecurrenceEndDate, ERecurrencePatternTextOptions intOptions)
		{
			// All slots start as null. string.Format renders a null argument as empty, so any slot
			// left unset shows nothing in the template.
			string strStartTime = null;
			string strEndTime = null;

			string strStartDateTime = null;
			string strEndDateTime = null;

			string strRecurrenceTextOccurs = this.GetRecurrencePatternTextOccursCore(objRecurrencePattern, objUICulture);
			string strRecurrenceTexName = this.GetRecurrencePatternTexNameCore(objRecurrencePattern, objUICulture);
			string strResourceKey = null;

			// In the no-time branch strStartDateTime stays null, so templates ending in _notime
			// must not rely on {1}.
			if (DateTimeUtility.IsValidStartAndEndDateTime(dtStartDateTime, dtEndDateTime))
			{
				//time is "visible" only if both Start Time and End Time are specified
				if ((intOptions & ERecurrencePatternTextOptions.Time) == ERecurrencePatternTextOptions.Time)
				{
					strStartTime = TimeUtility.FormatTime(dtStartDateTime, objCulture);
					strEndTime = TimeUtility.FormatTime(dtEndDateTime, objCulture);
					strStartDateTime = DateTimeUtility.ToShortDateString(dtStartDateTime.Value, objCulture);
					// Slot {2} holds the recurrence end date here, not the item's end. It may be
					// overwritten below with the occurrence count.
					strEndDateTime = dtRecurrenceEndDate.HasValue ? DateTimeUtility.ToShortDateString(dtRecurrenceEndDate.Value, objCulture) : string.Empty;

					// Example: a start of 9:00 on day 1 and an end of 10:30 on day 2 is 25.5
					// hours. That span switches to duration text and, with a recurrence end date,
					// to the key template_enddate_duration.
					DurationInfo objDuration = DurationInfo.ToDuration(dtEndDateTime.Value - dtStartDateTime.Value, EDurationMode.Exact);

					// A null duration falls back to the template without start or end.
					if (objDuration != null)
					{
						// With no recurrence end date, an occurrence cap decides the key. If there
						// is a cap, {2} becomes the count; if not, {2} is empty.
						if (!dtRecurrenceEndDate.HasValue)
						{
							IMultipleRecurrencePattern objMultipleRecurrencePattern = objRecurrencePattern as IMultipleRecurrencePattern;
							if (objMultipleRecurrencePattern != null && objMultipleRecurrencePattern.HasMaxOccurences)
							{
								strResourceKey = "template_maxoccurences";
								strEndDateTime = objMultipleRecurrencePattern.NumberOfOccurrences.ToString(objCulture);
							}
							else
							{
								strResourceKey = "template_noenddate";
								strEndDateTime = string.Empty;
							}
						}
						else
							strResourceKey = "template_enddate";

						// Spans of 24 hours or more show a duration instead of an end time and use
						// the _duration key suffix.
						bool bUseDuration = objDuration.TimeSpan.TotalHours >= 24;
						// Example: 9:00 to 17:00 is 8 hours, so the end time stays as {4} and the
						// key ends in _endtime, such as template_noenddate_endtime.
						if (bUseDuration)
							strEndTime = objDuration.ToString(objCulture);

						strResourceKey += bUseDuration ? "_duration" : "_endtime";
					}
					else
						strResourceKey = "template_nostartorenddate";
				}
				else
				{
					// When the Time option is off, the start date, start time and end time stay
					// null. Only {0} and {2} carry text.
					if (!dtRecurrenceEndDate.HasValue)
					{
						IMultipleRecurrencePattern objMultipleRecurrencePattern = objRecurrencePattern as IMultipleRecurrencePattern;
						if (objMultipleRecurrencePattern != null && objMultipleRecurrencePattern.HasMaxOccurences)
						{
							strResourceKey = "template_maxoccurences_notime";
							strEndDateTime = objMultipleRecurrencePattern.NumberOfOccurrences.ToString(objCulture);
						}
						else
						{
							strResourceKey = "template_noenddate_notime";
							strEndDateTime = string.Empty;
						}
					}
					else
					{
						strResourceKey = "template_enddate_notime";
						strEndDateTime = DateTimeUtility.ToShortDateString(dtRecurrenceEndDate.Value, objCulture);
					}
				}
			}
			else
			{
				// When the start and end fail IsValidStartAndEndDateTime, {2} can only carry the
				// occurrence cap. Every other slot stays null apart from the occurs text.
				IMultipleRecurrencePattern objMultipleRecurrencePattern = objRecurrencePattern as IMultipleRecurrencePattern;
				if (objMultipleRecurrencePattern != null && objMultipleRecurrencePattern.HasMaxOccurences)
				{
					strResourceKey = "template_nostartorenddate_maxoccurences";
					strEndDateTime = objMultipleRecurrencePattern.NumberOfOccurrences.ToString(objCulture);
				}
				else
					strResourceKey = "template_nostartorenddate";
			}

			// The key is read from RecurrenceCalculator's own resources with the UI culture,
			// whichever subclass is running.
			string strTempalte = UIResourceManager.GetString<RecurrenceCalculator>(strResourceKey, objUICulture);

			// The argument positions are the same for every key. Each template uses only the slots
			// it needs.
			string strRecurrencePatternText = string.Format(strTempalte, strRecurrenceTextOccurs, strStartDateTime, strEndDateTime, strStartTime, strEndTime);

			// The display name comes from the subclass. It is computed before the branching and
			// does not depend on the chosen template.
			return new RecurrencePatternText(strRecurrenceTexName, strRecurrencePatternText);
		}

		protected abstract string GetRecurrencePatternTexNameCore(IRecurrencePattern objRecurrencePattern, CultureInfo objCulture);

		protected abstract string GetRecurrencePatternTextOccursCore(IRecurrencePattern objRecurrencePattern, CultureInfo objCulture);

		#endregion
	}
}
