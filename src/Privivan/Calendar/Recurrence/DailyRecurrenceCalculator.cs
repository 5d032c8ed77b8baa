#region Using Directives
using System;
using System.Globalization;

using Privivan.Globalization;
using Privivan.Resource;

#endregion

namespace Privivan.Calendar.Recurrence
{
	/// <summary>
	/// Occurs every Interval days at the local time of day of the range start.
	/// </summary>
	[Serializable]
	public sealed class DailyRecurrenceCalculator : IntervalRecurrenceCalculator
	{
		public DailyRecurrenceCalculator()
			: base()
		{
		}

		#region RecurrenceCalculator Overrides

		/// <summary>
		/// Occurrence n falls n times Interval days after the range start, in local time, so the
		/// local time of day stays the same across a daylight saving change.
		/// </summary>
		protected override bool TryGetOccurenceStartDateUtcCore(IRecurrencePattern objRecurrencePattern, IValidateContext objContext, RecurrenceRange objRange, int intOccurenceIndex, out DateTime dtOutOccurenceStartDateUtc)
		{
			IDailyRecurrencePattern objDailyRecurrencePattern = (IDailyRecurrencePattern)objRecurrencePattern;

			DateTime dtStartDateLocal = objRange.StartDateTime.ToLocalTime(objRange.TimeZone);
			DateTime dtOccurenceDateLocal = DateTime.SpecifyKind(dtStartDateLocal.AddDays((double)intOccurenceIndex * objDailyRecurrencePattern.Interval), DateTimeKind.Unspecified);

			dtOutOccurenceStartDateUtc = objRange.TimeZone.ToUniversalTime(dtOccurenceDateLocal);
			return true;
		}

		/// <summary>
		/// Dates at or before the start give index 0. Otherwise the day difference, counted in
		/// whole local days, is rounded up to the next multiple of Interval, like the months of the
		/// monthly calculator. For example, with Interval 3 and 4 days, the difference becomes 6
		/// and the index is 2.
		/// </summary>
		protected override bool TryGetOccurenceIndexCore(IRecurrencePattern objRecurrencePattern, IValidateContext objContext, RecurrenceRange objRange, DateTime dtOccurenceStartDateUtc, out int intOutOccurenceIndex)
		{
			IDailyRecurrencePattern objDailyRecurrencePattern = (IDailyRecurrencePattern)objRecurrencePattern;

			DateTime dtStartDateLocal = objRange.StartDateTime.ToLocalTime(objRange.TimeZone);
			DateTime dtOccurenceStartDateLocal = objRange.TimeZone.ToLocalTime(dtOccurenceStartDateUtc);

			if (dtOccurenceStartDateLocal <= dtStartDateLocal)
			{
				intOutOccurenceIndex = 0;
				return true;
			}

			int intDayDiff = (int)(dtOccurenceStartDateLocal.Date - dtStartDateLocal.Date).TotalDays;

			if ((intDayDiff % objDailyRecurrencePattern.Interval) != 0)
				intDayDiff += objDailyRecurrencePattern.Interval - (intDayDiff % objDailyRecurrencePattern.Interval);

			intOutOccurenceIndex = intDayDiff / objDailyRecurrencePattern.Interval;
			return true;
		}

		protected override sealed string GetRecurrencePatternTexNameCore(IRecurrencePattern objRecurrencePattern, CultureInfo objCulture)
		{
			return UIResourceManager.GetString<DailyRecurrenceCalculator>("pattern_daily_name", objCulture);
		}

		/// <summary>
		/// Format argument {0} is the interval. The interval text is used only when Interval is
		/// greater than 1.
		/// </summary>
		protected override sealed string GetRecurrencePatternTextOccursCore(IRecurrencePattern objRecurrencePattern, CultureInfo objCulture)
		{
			IDailyRecurrencePattern objDailyRecurrencePattern = (IDailyRecurrencePattern)objRecurrencePattern;

			return string.Format(UIResourceManager.GetString<DailyRecurrenceCalculator>(objDailyRecurrencePattern.Interval > 1 ? "pattern_daily_interval" : "pattern_daily_single", objCulture), objDailyRecurrencePattern.Interval.ToString(objCulture));
		}

		#endregion
	}
}
