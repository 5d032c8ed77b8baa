/*
 * Base of MonthlyMovableDayOfWeekRecurrencePattern, adding no members; constructors pass interval
 * and day offset to MovableRecurrencePattern.
 */
using System;

namespace Privivan.Calendar.Recurrence
{
	[Serializable]
	public abstract class MonthlyMovableRecurrencePattern : MovableRecurrencePattern, IMonthlyMovableRecurrencePattern
	{
		protected MonthlyMovableRecurrencePattern()
		{
		}

		protected MonthlyMovableRecurrencePattern( int intInterval, int intDayOffset )
			: base( intInterval, intDayOffset )
		{
		}
	}
}
