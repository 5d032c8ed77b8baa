using System;

namespace Privivan.Calendar.Recurrence
{
	/// <summary>
	/// Yearly pattern on a month and day of the month, moved to the first following date that falls
	/// on one of Weekdays.
	/// </summary>
	[Serializable]
	public sealed class YearlyMovableFirstWeekdayRecurrencePattern : YearlyMovableDayOfMonthRecurrencePattern, IYearlyMovableFirstWeekdayRecurrencePattern
	{
		public YearlyMovableFirstWeekdayRecurrencePattern()
		{
		}

		public YearlyMovableFirstWeekdayRecurrencePattern( int intInterval, ECalendarMonth intMonth, int intDayOfMonth, ECalendarDaysOfTheWeek intWeekdays )
			: this( intInterval, 0, intMonth, intDayOfMonth, intWeekdays )
		{
		}

		public YearlyMovableFirstWeekdayRecurrencePattern( int intInterval, int intDayOffset, ECalendarMonth intMonth, int intDayOfMonth, ECalendarDaysOfTheWeek intWeekdays )
			: base( intInterval, intDayOffset, intMonth, intDayOfMonth )
		{
			// Weekdays is a flags set and can hold several days, e.g. Monday | Wednesday | Friday
			// = 2 | 8 | 32 = 42.
			this.Weekdays = intWeekdays;
		}

		public override ERecurrencePatternType RecurrencePatternType													
		{																																
			get { return ERecurrencePatternType.YearlyMovableFirstWeekday; }
		}																																

		/// <summary>
		/// Gets or sets the weekdays for which the appointment will recur.
		/// </summary>
		/// <value>The days for which the appointment will occur (e.g. Monday, Wednesday, and Friday).</value>
		public ECalendarDaysOfTheWeek Weekdays { get; set; }
	}
}
