/*
 * Base of the Easter and monthly yearly patterns, adding no members; constructors pass interval
 * and day offset on.
 */
using System;

namespace Privivan.Calendar.Recurrence
{
	[Serializable]
	public abstract class YearlyMovableRecurrencePattern : MovableRecurrencePattern, IYearlyMovableRecurrencePattern
	{
		protected YearlyMovableRecurrencePattern()
		{
		}

		protected YearlyMovableRecurrencePattern( int intInterval, int intDayOffset )
			: base( intInterval, intDayOffset )
		{
		}
	}
}
