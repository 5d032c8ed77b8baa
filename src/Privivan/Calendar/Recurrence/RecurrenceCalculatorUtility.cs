#region Using Directives
using System;
using System.Collections.Generic;

#endregion

namespace Privivan.Calendar.Recurrence
{
	/// <summary>
	/// Finds the calculator for a recurrence pattern by its <see cref="ERecurrencePatternType"/>.
	/// The calculators keep no state, so one instance of each serves every pattern.
	/// </summary>
	public static class RecurrenceCalculatorUtility
	{
		private static readonly Dictionary<ERecurrencePatternType, RecurrenceCalculator> s_objCalculators = new Dictionary<ERecurrencePatternType, RecurrenceCalculator>()
		{
			// None is an alias of Single.
			{ ERecurrencePatternType.None, new SingleRecurrenceCalculator() },
			{ ERecurrencePatternType.Single, new SingleRecurrenceCalculator() },
			{ ERecurrencePatternType.Daily, new DailyRecurrenceCalculator() },
			{ ERecurrencePatternType.Weekly, new WeeklyRecurrenceCalculator() },
			{ ERecurrencePatternType.Monthly, new MonthlyRecurrenceCalculator() },
			{ ERecurrencePatternType.MonthlyMovableDayOfWeek, new MonthlyMovableDayOfWeekRecurrenceCalculator() },
			{ ERecurrencePatternType.Yearly, new YearlyRecurrenceCalculator() },
			{ ERecurrencePatternType.YearlyMovableEaster, new YearlyMovableEasterRecurrenceCalculator() },
			{ ERecurrencePatternType.YearlyMovableFirstWeekday, new YearlyMovableFirstWeekdayRecurrenceCalculator() },
			{ ERecurrencePatternType.YearlyMovableMonthlyDayOfWeek, new YearlyMovableMonthlyDayOfWeekRecurrenceCalculator() },
			{ ERecurrencePatternType.YearlyMovableWeekdayObserved, new YearlyMovableWeekdayObservedRecurrenceCalculator() },
		};

		/// <summary>
		/// Gets the calculator for the type of the pattern.
		/// </summary>
		public static RecurrenceCalculator GetCalculator(IRecurrencePattern objRecurrencePattern)
		{
			if (objRecurrencePattern == null)
				throw new ArgumentNullException("objRecurrencePattern");

			RecurrenceCalculator objCalculator;
			if (!s_objCalculators.TryGetValue(objRecurrencePattern.RecurrencePatternType, out objCalculator))
				throw new RecurrencePatternException(string.Format("No calculator for the recurrence pattern type '{0}'!", objRecurrencePattern.RecurrencePatternType));

			return objCalculator;
		}
	}
}
