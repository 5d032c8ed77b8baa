/*
 * Base for yearly patterns whose date within a given year is computed by a subclass through
 * GetYearlyMovableStartDateLocalCore and then shifted by DayOffset days. Occurrence 0 is the first
 * such date on or after the range start's local day; when this year's date has passed, next year's
 * is used. Later occurrences step Interval years from the base day, before DayOffset, and ask the
 * subclass again for that year. The index lookup reverses this by counting years between base days
 * and rounding up to a multiple of Interval. All work is done in the range's local time, and only
 * results are converted to UTC.
 */
#region Using Directives
using System;
using System.Globalization;

using Privivan.Globalization;

#endregion

namespace Privivan.Calendar.Recurrence
{
	[Serializable]
	public abstract class YearlyMovableRecurrenceCalculator : MovableRecurrenceCalculator
	{
		protected YearlyMovableRecurrenceCalculator()
			: base()
		{
		}

		/// <summary>
		/// Must compute the date for the year of dtStartDateLocal, or return false when that year
		/// has none. The flag is passed through unchanged: AdjustStartDateLocal passes its caller's
		/// value, and later occurrence dates pass true.
		/// </summary>
		protected abstract bool GetYearlyMovableStartDateLocalCore(IYearlyMovableRecurrencePattern objRecurrencePattern, IValidateContext objContext, RecurrenceRange objRange, DateTime dtStartDateLocal, bool bIsCurrentYear, out DateTime bOutMovableStartDateLocal);

		protected override bool TryGetOccurenceStartDateUtcCore(IRecurrencePattern objRecurrencePattern, IValidateContext objContext, RecurrenceRange objRange, int intOccurenceIndex, out DateTime dtOutOccurenceStartDateUtc)
		{
			// Gives the out value a defined content on the early false returns.
			dtOutOccurenceStartDateUtc = DateTime.MinValue;

			IYearlyMovableRecurrencePattern objYearlyMovableRecurrencePattern = (IYearlyMovableRecurrencePattern)objRecurrencePattern;

			DateTime dtOccurenceStartDateLocal = objRange.StartDateTime.ToLocalTime(objRange.TimeZone);
			// Index 0 is the adjusted first occurrence itself, computed with the flag set to
			// false.
			if (!this.AdjustStartDateLocal(objYearlyMovableRecurrencePattern, objContext, objRange, false, ref dtOccurenceStartDateLocal))
				return false;

			if (intOccurenceIndex == 0)
			{
				dtOutOccurenceStartDateUtc = objRange.TimeZone.ToUniversalTime(dtOccurenceStartDateLocal);
				return true;
			}

			// Example: with Interval 2, index 3 moves six years past the base day of occurrence 0,
			// before DayOffset, and the date is then recomputed for that year.
			dtOccurenceStartDateLocal = dtOccurenceStartDateLocal.AddDays(-objYearlyMovableRecurrencePattern.DayOffset).AddYears(intOccurenceIndex * objYearlyMovableRecurrencePattern.Interval);

			DateTime dtYearlyMovableStartDateLocal = DateTime.MinValue;

			if (!this.GetYearlyMovableStartDateLocalCore(objYearlyMovableRecurrencePattern, objContext, objRange, dtOccurenceStartDateLocal, true, out dtYearlyMovableStartDateLocal))
				return false;

			// The subclass works without the offset, so DayOffset is added back after the year's
			// date is found.
			dtYearlyMovableStartDateLocal = dtYearlyMovableStartDateLocal.AddDays(objYearlyMovableRecurrencePattern.DayOffset);

			dtOutOccurenceStartDateUtc = objRange.TimeZone.ToUniversalTime(dtYearlyMovableStartDateLocal);

			return true;
		}

		/// <summary>
		/// Moves a local date to the first occurrence date, offset included, on or after its
		/// calendar day; it returns false when the subclass finds no date. Example: offset 0,
		/// pattern date 1 March, start 10 March 2020: 1 March 2020 is earlier, so the date is moved
		/// to 2021 and becomes 1 March 2021.
		/// </summary>
		private bool AdjustStartDateLocal(IYearlyMovableRecurrencePattern objRecurrencePattern, IValidateContext objContext, RecurrenceRange objRange, bool bIsCurrentYear, ref DateTime dtStartDateLocal)
		{
			DateTime dtYearlyMovableStartDateLocal = DateTime.MinValue;
			if (!this.GetYearlyMovableStartDateLocalCore(objRecurrencePattern, objContext, objRange, dtStartDateLocal, bIsCurrentYear, out dtYearlyMovableStartDateLocal))
				return false;

			DateTime dtYearlyMovableMaxPossibleStartDateLocal = dtYearlyMovableStartDateLocal.AddDays(objRecurrencePattern.DayOffset);
			if (dtYearlyMovableMaxPossibleStartDateLocal.Date < dtStartDateLocal.Date)
			{
				//go to the next year

				dtStartDateLocal = dtStartDateLocal.AddYears(1);

				// The next year's result is taken as it is, without being checked again against
				// the start.
				if (!this.GetYearlyMovableStartDateLocalCore(objRecurrencePattern, objContext, objRange, dtStartDateLocal, bIsCurrentYear, out dtStartDateLocal))
					return false;

				dtStartDateLocal = dtStartDateLocal.AddDays(objRecurrencePattern.DayOffset);
			}
			else
				dtStartDateLocal = dtYearlyMovableMaxPossibleStartDateLocal;

			return true;
		}

		protected override bool TryGetOccurenceIndexCore(IRecurrencePattern objRecurrencePattern, IValidateContext objContext, RecurrenceRange objRange, DateTime dtOccurenceStartDateUtc, out int intOutOccurenceIndex)
		{
			intOutOccurenceIndex = -1;

			IYearlyMovableRecurrencePattern objYearlyMovableRecurrencePattern = (IYearlyMovableRecurrencePattern)objRecurrencePattern;

			DateTime dtOccurenceStartDateLocal = objRange.TimeZone.ToLocalTime(dtOccurenceStartDateUtc);
			DateTime dtPatternStartDateLocal = objRange.StartDateTime.ToLocalTime(objRange.TimeZone);

			if (!this.AdjustStartDateLocal(objYearlyMovableRecurrencePattern, objContext, objRange, false, ref dtPatternStartDateLocal))
				return false;

			// Any time at or before the first occurrence maps to index 0.
			if (dtOccurenceStartDateLocal <= dtPatternStartDateLocal)
			{
				intOutOccurenceIndex = 0;
				return true;
			}

			// Moves the given date to its own next occurrence, so a date between two occurrences
			// maps to the later one.
			if (!this.AdjustStartDateLocal(objYearlyMovableRecurrencePattern, objContext, objRange, true, ref dtOccurenceStartDateLocal))
				return false;

			// Years are counted between the base days, before DayOffset, as the occurrences are.
			int intYears = dtOccurenceStartDateLocal.AddDays(-objYearlyMovableRecurrencePattern.DayOffset).Year - dtPatternStartDateLocal.AddDays(-objYearlyMovableRecurrencePattern.DayOffset).Year;

			// Rounds up to the next multiple of Interval. Example: Interval 3 and 4 years: 4 % 3 =
			// 1, so 2 is added, giving 6 years and index 2.
			if (intYears % objYearlyMovableRecurrencePattern.Interval != 0)
			{
				int intIntervalDifference = objYearlyMovableRecurrencePattern.Interval - (intYears % objYearlyMovableRecurrencePattern.Interval);
				intYears += intIntervalDifference;
			}

			intOutOccurenceIndex = intYears / objYearlyMovableRecurrencePattern.Interval;

			return true;
		}
	}
}
