using System;

namespace Privivan.Calendar.Recurrence
{
	/// <summary>
	/// Yearly pattern on a weekday and its week index within Month, such as the first Monday in
	/// June.
	/// </summary>
	[Serializable]
	public sealed class YearlyMovableMonthlyDayOfWeekRecurrencePattern : YearlyMovableMonthlyRecurrencePattern, IYearlyMovableMonthlyDayOfWeekRecurrencePattern
	{
		public YearlyMovableMonthlyDayOfWeekRecurrencePattern()
		{
		}

		public YearlyMovableMonthlyDayOfWeekRecurrencePattern( int intInterval, ECalendarMonth intMonth, ECalendarDayOfWeek intDayOfWeek, ECalendarWeekIndex intWeekIndex )
			: this( intInterval, 0, intMonth, intDayOfWeek, intWeekIndex )
		{
		}

		public YearlyMovableMonthlyDayOfWeekRecurrencePattern( int intInterval, int intDayOffset, ECalendarMonth intMonth, ECalendarDayOfWeek intDayOfWeek, ECalendarWeekIndex intWeekIndex )
			: base( intInterval, intDayOffset, intMonth )
		{
			// DayOfWeek accepts None (-1), and WeekIndex.Last equals Fifth (4). Both are stored
			// unchecked.
			this.DayOfWeek = intDayOfWeek;
			this.WeekIndex = intWeekIndex;
		}

		public override ERecurrencePatternType RecurrencePatternType													
		{																																
			get { return ERecurrencePatternType.YearlyMovableMonthlyDayOfWeek; }
		}																																

		/// <summary>
		/// Gets or sets the day of the week on which the appointment occurs
		/// (e.g. Wednesday).
		/// </summary>
		/// <value>The day of the week on which the appointment occurs.</value>
		public ECalendarDayOfWeek DayOfWeek { get; set; }

		/// <summary>
		/// Gets or sets the week index on which the appointment occurs
		/// (e.g. third week of September).
		/// </summary>
		/// <value>The week index on which the appointment occurs.</value>
		public ECalendarWeekIndex WeekIndex { get; set; }
	}
}
