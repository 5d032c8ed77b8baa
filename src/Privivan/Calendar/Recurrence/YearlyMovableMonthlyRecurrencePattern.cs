using System;

namespace Privivan.Calendar.Recurrence
{
	/// <summary>
	/// Base for yearly patterns fixed to one month. Month is stored unchecked, so None (0) can be
	/// set.
	/// </summary>
	[Serializable]
	public abstract class YearlyMovableMonthlyRecurrencePattern : YearlyMovableRecurrencePattern, IYearlyMovableMonthlyRecurrencePattern
	{
		public YearlyMovableMonthlyRecurrencePattern()
		{
		}

		/// <summary>
		/// Day offset defaults to zero.
		/// </summary>
		public YearlyMovableMonthlyRecurrencePattern( int intInterval, ECalendarMonth intMonth )
			: this( intInterval, 0, intMonth )
		{
		}

		public YearlyMovableMonthlyRecurrencePattern( int intInterval, int intDayOffset, ECalendarMonth intMonth )
			: base( intInterval, intDayOffset )
		{
			this.Month = intMonth;
		}

		/// <summary>
		/// Gets or sets the month of the year on which the appointment occurs 
		/// (e.g. November).
		/// </summary>
		/// <value>The month of the year on which the appointment occurs.</value>
		public ECalendarMonth Month { get; set; }
	}
}
