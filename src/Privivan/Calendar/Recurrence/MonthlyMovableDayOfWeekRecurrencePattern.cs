using System;

namespace Privivan.Calendar.Recurrence
{
	/// <summary>
	/// Monthly pattern fixed by a weekday and its week index within the month, such as the third
	/// Wednesday. The interval and day offset are kept by the base class.
	/// </summary>
	[Serializable]
	public sealed class MonthlyMovableDayOfWeekRecurrencePattern : MonthlyMovableRecurrencePattern, IMonthlyMovableDayOfWeekRecurrencePattern
	{
		public MonthlyMovableDayOfWeekRecurrencePattern()
		{
		}

		/// <summary>
		/// Same as the full constructor with a day offset of zero.
		/// </summary>
		public MonthlyMovableDayOfWeekRecurrencePattern( int intInterval, ECalendarDayOfWeek intDayOfWeek, ECalendarWeekIndex intWeekIndex )
			: this( intInterval, 0, intDayOfWeek, intWeekIndex )
		{
		}

		public MonthlyMovableDayOfWeekRecurrencePattern( int intInterval, int intDayOffset, ECalendarDayOfWeek intDayOfWeek, ECalendarWeekIndex intWeekIndex )
			: base( intInterval, intDayOffset )
		{
			this.DayOfWeek = intDayOfWeek;
			// WeekIndex.Last has the same value as Fifth (4), so the two cannot be told apart once
			// stored.
			this.WeekIndex = intWeekIndex;
		}

		public override ERecurrencePatternType RecurrencePatternType													
		{																																
			get { return ERecurrencePatternType.MonthlyMovableDayOfWeek; }
		}																																

		/// <summary>
		/// Gets or sets the day of the week on which the appointment occurs 
		/// (e.g. Wednesday).
		/// </summary>
		/// <value>The day of the week on which the appointment occurs.</value>
		public ECalendarDayOfWeek DayOfWeek { get; set; }

		/// <summary>
		/// Gets or sets the week index on which the appointment occurs 
		/// (e.g. the third week of the month).
		/// </summary>
		/// <value>The week index on which the appointment occurs.</value>
		public ECalendarWeekIndex WeekIndex { get; set; }
	}
}
