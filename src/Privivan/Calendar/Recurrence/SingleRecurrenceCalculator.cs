/*
 * Treats a pattern as a one-time event: its only occurrence is index 0, at the range start
 * converted to UTC. Enumeration, index lookup and validation all compare against that one instant,
 * so nothing here depends on the pattern object itself. The name and "occurs" texts are plain
 * resource strings that take no values from the pattern.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Globalization;

using Privivan.Globalization;
using Privivan.Resource;

#endregion

namespace Privivan.Calendar.Recurrence
{
	[Serializable]
	public sealed class SingleRecurrenceCalculator : RecurrenceCalculator
	{
		public SingleRecurrenceCalculator()
			: base()
		{
		}

		/// <summary>
		/// Only null checks are made; unlike the multiple-occurrence calculator, neither the order
		/// of the two times nor the range end is checked.
		/// </summary>
		public override void ValidateItemStartAndEndTimesUtc(IRecurrencePattern objRecurrencePattern, IValidateContext objContext, RecurrenceRange objRange, IDateTimeUtc objItemStartTime, IDateTimeUtc objItemEndTime)
		{
			if (objItemStartTime == null)
				throw new ArgumentNullException("objItemStartTime");

			if (objItemEndTime == null)
				throw new ArgumentNullException("objItemEndTime");
		}

		#region RecurrenceCalculator Overrides

		/// <summary>
		/// Yields at most one descriptor, and only when the range start in UTC lies inside the
		/// inclusive interval. The descriptor carries the range's own StartDateTime object rather
		/// than the UTC DateTime compared here.
		/// </summary>
		protected override sealed IEnumerable<RecurrencePatternOccurenceDescriptor> GetOccurencesCore(IRecurrencePattern objRecurrencePattern, IValidateContext objContext, RecurrenceRange objRange, DateTime dtIntervalStartDateUtc, DateTime dtIntervalEndDateUtc)
		{
			DateTime dtRangeStartDateTimeUtc = objRange.StartDateTime.ToUniversalTime();

			if (dtRangeStartDateTimeUtc >= dtIntervalStartDateUtc && dtRangeStartDateTimeUtc <= dtIntervalEndDateUtc)
				yield return new RecurrencePatternOccurenceDescriptor(0, objRange.StartDateTime);
		}

		protected override bool TryGetOccurenceStartDateUtcCore(IRecurrencePattern objRecurrencePattern, IValidateContext objContext, RecurrenceRange objRange, int intOccurenceIndex, out DateTime dtOutOccurenceStartDateUtc)
		{
			DateTime dtRangeStartDateTimeUtc = objRange.StartDateTime.ToUniversalTime();
			// The out value is the range start even when the index is rejected, so callers must
			// look at the return value rather than the date.
			dtOutOccurenceStartDateUtc = dtRangeStartDateTimeUtc;

			if (intOccurenceIndex == 0)
				return true;

			return false;
		}

		protected override bool TryGetOccurenceIndexCore(IRecurrencePattern objRecurrencePattern, IValidateContext objContext, RecurrenceRange objRange, DateTime dtOccurenceStartDateUtc, out int intOutOccurenceIndex)
		{
			intOutOccurenceIndex = -1;

			DateTime dtRangeStartDateTimeUtc = objRange.StartDateTime.ToUniversalTime();
			// Any time at or before the single occurrence maps to index 0, so a search from an
			// earlier interval start still finds it. Any later time has no occurrence, and the
			// method returns false with -1.
			if (dtOccurenceStartDateUtc <= dtRangeStartDateTimeUtc)
			{
				intOutOccurenceIndex = 0;
				return true;
			}

			return false;
		}

		protected override bool IsValidOccurenceIndexCore(IRecurrencePattern objRecurrencePattern, IValidateContext objContext, RecurrenceRange objRange, int intOccurenceIndex)
		{
			return intOccurenceIndex == 0;
		}

		protected override bool IsValidOccurenceDateUtcCore(IRecurrencePattern objRecurrencePattern, IValidateContext objContext, RecurrenceRange objRange, DateTime dtOccurenceDateUtc)
		{
			DateTime dtRangeStartDateTimeUtc = objRange.StartDateTime.ToUniversalTime();
			// Exact equality, time of day included: the same calendar day at another time is
			// rejected.
			return dtRangeStartDateTimeUtc == dtOccurenceDateUtc;
		}

		protected override sealed string GetRecurrencePatternTexNameCore(IRecurrencePattern objRecurrencePattern, CultureInfo objCulture)
		{
			return UIResourceManager.GetString<SingleRecurrenceCalculator>("pattern_single_name", objCulture);
		}

		protected override sealed string GetRecurrencePatternTextOccursCore(IRecurrencePattern objRecurrencePattern, CultureInfo objCulture)
		{
			return UIResourceManager.GetString<SingleRecurrenceCalculator>("pattern_single", objCulture);
		}

		#endregion
	}
}
