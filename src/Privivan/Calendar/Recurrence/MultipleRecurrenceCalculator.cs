#region Using Directives
using System;
using System.Collections.Generic;

using Privivan.Globalization;

#endregion

namespace Privivan.Calendar.Recurrence
{
	/// <summary>
	/// Base for patterns with many occurrences, optionally capped by NumberOfOccurrences.
	/// </summary>
	[Serializable]
	public abstract class MultipleRecurrenceCalculator : RecurrenceCalculator
	{
		protected MultipleRecurrenceCalculator()
			: base()
		{
		}

		protected override bool IsValidOccurenceDateUtcCore(IRecurrencePattern objRecurrencePattern, IValidateContext objContext, RecurrenceRange objRange, DateTime dtOccurenceDateUtc)
		{
			IMultipleRecurrencePattern objMultipleRecurrencePattern = (IMultipleRecurrencePattern)objRecurrencePattern;

			//Range start date/time must be lower or equal than the occurence date/time
			if (objRange.StartDateTime.ToUniversalTime() > dtOccurenceDateUtc)
				return false;

			//Range end date/time must be higher or equal than the occurence date/time
			//There is a special case where the pattern returns a limit for the number of occurences. In this case we disregard the range end date/time.

			if (objRange.EndDateTime == null || objMultipleRecurrencePattern.HasMaxOccurences)
				return true;

			// The range end counts its whole day. Example: an end of 10 March accepts occurrences
			// up to 11 March 00:00.
			DateTime dtUIEndDateAdjustedToDayEnd = objRange.EndDateTime.Date.AddDays(1);
			if (dtOccurenceDateUtc > dtUIEndDateAdjustedToDayEnd)
				return false;

			return true;
		}

		protected sealed override IEnumerable<RecurrencePatternOccurenceDescriptor> GetOccurencesCore(IRecurrencePattern objRecurrencePattern, IValidateContext objContext, RecurrenceRange objRange, DateTime dtIntervalStartDateUtc, DateTime dtIntervalEndDateUtc)
		{
			//check the range end date/time
			//(the pattern must not go further than the range end date/time)

			if (objRange.EndDateTime != null)
			{
				//the pattern may have its end date before the range end date/time,
				//in which case the search shouldn't extend up to the range one, but only to pattern end date/time:

				DateTime dtEndDateTime = objRange.EndDateTime.Date.AddDays(1);
				// Never search past the inclusive end of the range's last day.
				dtIntervalEndDateUtc = DateTimeUtility.Min(dtIntervalEndDateUtc, dtEndDateTime);
			}

			// An empty or inverted interval yields nothing.
			if (dtIntervalEndDateUtc >= dtIntervalStartDateUtc)
			{
				int intOccurenceIndex = -1;
				// Starts from the index of the first occurrence at or after the interval start.
				// The loop stops at the first index that fails validation, so the occurrence cap
				// or the range end ends it.
				if (this.TryGetOccurenceIndex(objRecurrencePattern, objContext, objRange, dtIntervalStartDateUtc, out intOccurenceIndex))
				{
					DateTime dtOccurenceStartDate = DateTimeUtcUtility.MinValue;
					for (int i = intOccurenceIndex; this.TryGetOccurenceStartDateUtc(objRecurrencePattern, objContext, objRange, i, out dtOccurenceStartDate) && dtOccurenceStartDate <= dtIntervalEndDateUtc; i++)
					{
						yield return new RecurrencePatternOccurenceDescriptor(i, objRange.DateTimeProvider.CreateDateTimeUtc(dtOccurenceStartDate));
					}
				}
			}
		}

		#region ValidateOccurenceIndex Methods

		/// <summary>
		/// Valid indexes run from 0 up to, but not including, NumberOfOccurrences when a cap is
		/// set.
		/// </summary>
		protected override bool IsValidOccurenceIndexCore(IRecurrencePattern objRecurrencePattern, IValidateContext objContext, RecurrenceRange objRange, int intOccurenceIndex)
		{
			// el intOccurenceIndex debe ser mayor o igual a 0 y menor a la cantidad de ocurrencias (si esta definida)

			if (intOccurenceIndex < 0)
				return false;

			IMultipleRecurrencePattern objMultipleRecurrencePattern = (IMultipleRecurrencePattern)objRecurrencePattern;

			if (objMultipleRecurrencePattern.HasMaxOccurences && intOccurenceIndex >= objMultipleRecurrencePattern.NumberOfOccurrences)
				return false;

			return true;
		}

		protected void ValidateOccurenceIndex(IRecurrencePattern objRecurrencePattern, IValidateContext objContext, RecurrenceRange objRange, int intOccurenceIndex)
		{
			if (!this.IsValidOccurenceIndex(objRecurrencePattern, objContext, objRange, intOccurenceIndex))
				throw new ArgumentOutOfRangeException("intOccurenceIndex");
		}

		#endregion

		protected override void ValidateCore(IRecurrencePattern objRecurrencePattern, IValidateContext objContext)
		{
			base.ValidateCore(objRecurrencePattern, objContext);

			IMultipleRecurrencePattern objMultipleRecurrencePattern = (IMultipleRecurrencePattern)objRecurrencePattern;

			if (objMultipleRecurrencePattern.NumberOfOccurrences < 0)
				throw new RecurrencePatternException("Invalid number of occurences!");

			// When a cap is set, it must be positive.
			if (objMultipleRecurrencePattern.HasMaxOccurences && objMultipleRecurrencePattern.NumberOfOccurrences <= 0)
				throw new RecurrencePatternException("No number of occurences specified!");
		}

		public override void ValidateItemStartAndEndTimesUtc(IRecurrencePattern objRecurrencePattern, IValidateContext objContext, RecurrenceRange objRange, IDateTimeUtc objItemStartTime, IDateTimeUtc objItemEndTime)
		{
			// Only the item end is checked against the recurrence end. The start time is not
			// checked here.
			if (objRange.EndDateTime != null && objItemEndTime.Value > objRange.EndDateTime.Value)
				throw new ArgumentException("The item end date must be lower or equal to the recurrence end date!");
		}
	}
}
