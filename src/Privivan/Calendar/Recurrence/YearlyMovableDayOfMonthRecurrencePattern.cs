using System;

namespace Privivan.Calendar.Recurrence
{
	/// <summary>
	/// Base for yearly patterns tied to a day of the month. Being abstract, its public constructors
	/// are reachable only from derived classes.
	/// </summary>
	[Serializable]
	public abstract class YearlyMovableDayOfMonthRecurrencePattern : YearlyMovableMonthlyRecurrencePattern, IYearlyMovableDayOfMonthRecurrencePattern
	{
		public YearlyMovableDayOfMonthRecurrencePattern()
		{
		}

		public YearlyMovableDayOfMonthRecurrencePattern( int intInterval, ECalendarMonth intMonth, int intDayOfMonth )
			: this( intInterval, 0, intMonth, intDayOfMonth )
		{
		}

		public YearlyMovableDayOfMonthRecurrencePattern( int intInterval, int intDayOffset, ECalendarMonth intMonth, int intDayOfMonth )
			: base( intInterval, intDayOffset, intMonth )
		{
			// Not checked against the month's length, so a value such as 31 with February is
			// stored as given.
			this.DayOfMonth = intDayOfMonth;
		}

		/// <summary>
		/// Gets or sets the day of the month on which the appointment occurs 
		/// (e.g. the 21st of November).
		/// </summary>
		/// <value>The day of the month on which the appointment occurs.</value>
		public int DayOfMonth { get; set; }
	}
}
