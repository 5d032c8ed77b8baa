using System;

namespace Privivan.Calendar.Recurrence
{
	/// <summary>
	/// Represents a monthly recurring pattern based on a day of the week offset.
	/// </summary>
	public interface IMonthlyMovableDayOfWeekRecurrencePattern
		: IMonthlyMovableRecurrencePattern
	{
		/// <summary>
		/// Gets or sets the day of the week on which the appointment occurs 
		/// (e.g. Wednesday).
		/// </summary>
		/// <value>The day of the week on which the appointment occurs.</value>
		ECalendarDayOfWeek DayOfWeek { get; set; }

		/// <summary>
		/// Gets or sets the week index on which the appointment occurs 
		/// (e.g. the third week of the month).
		/// </summary>
		/// <value>The week index on which the appointment occurs.</value>
		ECalendarWeekIndex WeekIndex { get; set; }
	}
}
