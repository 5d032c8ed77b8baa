/*
 * Calculator for the plain yearly pattern. It places each yearly occurrence on the pattern's month
 * and day in the year of the start it is given, keeping that start's time of day. It also builds
 * the display name and description text from localized resources.
 */
using System;
using Privivan.Resource;
using System.Globalization;

namespace Privivan.Calendar.Recurrence
{
    [Serializable]
	public sealed class YearlyRecurrenceCalculator : YearlyMovableDayOfMonthRecurrenceCalculator
	{
		public YearlyRecurrenceCalculator()
		{
		}

		/// <summary>
		/// The start is built as the first of the pattern's month and then moved forward by
		/// DayOfMonth minus 1 days. It always returns true, meaning every year yields a date.
		/// </summary>
		protected override bool GetYearlyMovableStartDateLocalCore(IYearlyMovableRecurrencePattern objRecurrencePattern, IValidateContext objContext, RecurrenceRange objRange, DateTime dtStartDateTimeLocal, bool bIsCurrentYear, out DateTime bOutMovableStartDateLocal)
		{
			IYearlyRecurrencePattern objPattern = (IYearlyRecurrencePattern)objRecurrencePattern;

			bOutMovableStartDateLocal = new DateTime(dtStartDateTimeLocal.Year, (int)objPattern.Month, 1, dtStartDateTimeLocal.Hour, dtStartDateTimeLocal.Minute, dtStartDateTimeLocal.Second, dtStartDateTimeLocal.Millisecond, DateTimeKind.Unspecified);
			int intDaysInMonth = DateTime.DaysInMonth(dtStartDateTimeLocal.Year, (int)objPattern.Month);
			int intCorrectDayOfMonth = objPattern.DayOfMonth;
			// A day beyond the month's length becomes one past the last day, which lands on the
			// first of the next month. Example: February with DayOfMonth 30 in a 28-day year gives
			// 29, so February 1 plus 28 days is March 1.
			if (intCorrectDayOfMonth > intDaysInMonth)
			{
				intCorrectDayOfMonth = intDaysInMonth + 1;
			}
			bOutMovableStartDateLocal = bOutMovableStartDateLocal.AddDays(intCorrectDayOfMonth - 1);
			return true;
		}

		protected sealed override string GetRecurrencePatternTexNameCore(IRecurrencePattern objRecurrencePattern, CultureInfo objCulture)
		{
			return UIResourceManager.GetString<YearlyRecurrenceCalculator>("pattern_yearly1_name", objCulture);
		}

		protected sealed override string GetRecurrencePatternTextOccursCore(IRecurrencePattern objRecurrencePattern, CultureInfo objCulture)
		{
			IYearlyRecurrencePattern objPattern = (IYearlyRecurrencePattern)objRecurrencePattern;
			string strMonthName = RecurrencePatternUtility.GetMonthName(objPattern.Month);
			// An Interval above 1 selects the interval text. The format arguments are the
			// interval, the month name and the day, with the numbers formatted in the given
			// culture.
			return string.Format(UIResourceManager.GetString<YearlyRecurrenceCalculator>(objPattern.Interval > 1 ? "pattern_yearly1_interval" : "pattern_yearly1_single", objCulture), objPattern.Interval.ToString(objCulture), strMonthName, objPattern.DayOfMonth.ToString(objCulture));
		}
    }
}
