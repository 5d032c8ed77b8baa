/*
 * Gives a yearly pattern a fixed month and day of month, taking the time of day from the date it
 * is given. When the day does not exist in that month, the first day of the next month is used.
 * With the flag set, a date on a Saturday moves back to Friday and one on a Sunday moves on to
 * Monday. With IgnoreWeekdays also set, a year whose date is a weekday yields no date. DayOffset
 * and the year stepping are applied by the yearly movable base class.
 */
#region Using Directives
using System;
using System.Globalization;

using Privivan.Collections;
using Privivan.Globalization;
using Privivan.Resource;

#endregion

namespace Privivan.Calendar.Recurrence
{
	[Serializable]
	public sealed class YearlyMovableWeekdayObservedRecurrenceCalculator : YearlyMovableDayOfMonthRecurrenceCalculator
	{
		public YearlyMovableWeekdayObservedRecurrenceCalculator()
			: base()
		{
		}

		protected override bool GetYearlyMovableStartDateLocalCore(IYearlyMovableRecurrencePattern objRecurrencePattern, IValidateContext objContext, RecurrenceRange objRange, DateTime dtStartDateTimeLocal, bool bIsCurrentYear, out DateTime bOutMovableStartDateLocal)
		{
			IYearlyMovableWeekdayObservedRecurrencePattern objYearlyMovableWeekdayObservedRecurrencePattern = (IYearlyMovableWeekdayObservedRecurrencePattern)objRecurrencePattern;

			// Example: DayOfMonth 30 in February 2021, which has 28 days: 1 February plus one
			// month gives 1 March 2021.
			if (objYearlyMovableWeekdayObservedRecurrencePattern.DayOfMonth > DateTime.DaysInMonth(dtStartDateTimeLocal.Year, (byte)objYearlyMovableWeekdayObservedRecurrencePattern.Month))
				bOutMovableStartDateLocal = new DateTime(dtStartDateTimeLocal.Year, (byte)objYearlyMovableWeekdayObservedRecurrencePattern.Month, 1, dtStartDateTimeLocal.Hour, dtStartDateTimeLocal.Minute, dtStartDateTimeLocal.Second, dtStartDateTimeLocal.Millisecond).AddMonths(1);
			else
				bOutMovableStartDateLocal = new DateTime(dtStartDateTimeLocal.Year, (byte)objYearlyMovableWeekdayObservedRecurrencePattern.Month, objYearlyMovableWeekdayObservedRecurrencePattern.DayOfMonth, dtStartDateTimeLocal.Hour, dtStartDateTimeLocal.Minute, dtStartDateTimeLocal.Second, dtStartDateTimeLocal.Millisecond);

			// Without the flag, the month-and-day date is returned without any weekend shift.
			if (bIsCurrentYear)
			{
				//shift the date if it lands on a Saturday or Sunday:
				DayOfWeek enmDayOfWeek = bOutMovableStartDateLocal.DayOfWeek;
				switch (enmDayOfWeek)
				{
					case DayOfWeek.Sunday:
						bOutMovableStartDateLocal = bOutMovableStartDateLocal.AddDays(1);
						break;
					case DayOfWeek.Saturday:
						bOutMovableStartDateLocal = bOutMovableStartDateLocal.AddDays(-1);
						break;
					default:
						// The out value is already set when false is returned here, but false
						// tells callers that this year has no occurrence.
						if (objYearlyMovableWeekdayObservedRecurrencePattern.IgnoreWeekdays)
							return false;
						break;
				}
			}

			return true;
		}

		/// <summary>
		/// The name is a fixed resource string and takes no values from the pattern.
		/// </summary>
		protected sealed override string GetRecurrencePatternTexNameCore(IRecurrencePattern objRecurrencePattern, CultureInfo objCulture)
		{
			return UIResourceManager.GetString<YearlyMovableWeekdayObservedRecurrenceCalculator>("pattern_yearlyweekdayobserved_name", objCulture);
		}

		/// <summary>
		/// Format arguments are {0} the interval, {1} the month name and {2} the day of month.
		/// The interval text is used only when Interval is greater than 1.
		/// </summary>
		protected sealed override string GetRecurrencePatternTextOccursCore(IRecurrencePattern objRecurrencePattern, CultureInfo objCulture)
		{
			IYearlyMovableWeekdayObservedRecurrencePattern objYearlyMovableWeekdayObservedRecurrencePattern = (IYearlyMovableWeekdayObservedRecurrencePattern)objRecurrencePattern;
			// The month name comes from RecurrencePatternUtility without the culture argument that
			// is used for the other values.
			string strMonthName = RecurrencePatternUtility.GetMonthName(objYearlyMovableWeekdayObservedRecurrencePattern.Month);
			return string.Format(UIResourceManager.GetString<YearlyMovableWeekdayObservedRecurrenceCalculator>(objYearlyMovableWeekdayObservedRecurrencePattern.Interval > 1 ? "pattern_yearlyweekdayobserved_interval" : "pattern_yearlyweekdayobserved_single", objCulture), objYearlyMovableWeekdayObservedRecurrencePattern.Interval.ToString(objCulture), strMonthName, objYearlyMovableWeekdayObservedRecurrencePattern.DayOfMonth.ToString(objCulture));
		}
	}
}
