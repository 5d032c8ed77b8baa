#region Using Directives
using System;

#endregion

namespace Privivan.Calendar.Recurrence
{
	/// <summary>
	/// Base for patterns that repeat every Interval units of their own kind (days, weeks, months,
	/// years). The calculators divide by the interval, so it must be at least 1.
	/// </summary>
	[Serializable]
	public abstract class IntervalRecurrenceCalculator : MultipleRecurrenceCalculator
	{
		protected IntervalRecurrenceCalculator()
			: base()
		{
		}

		protected override void ValidateCore(IRecurrencePattern objRecurrencePattern, IValidateContext objContext)
		{
			base.ValidateCore(objRecurrencePattern, objContext);

			IIntervalRecurrencePattern objIntervalRecurrencePattern = (IIntervalRecurrencePattern)objRecurrencePattern;

			if (objIntervalRecurrencePattern.Interval <= 0)
				throw new RecurrencePatternException("Invalid interval!");
		}
	}
}
