using System;

namespace Privivan.Calendar.Recurrence
{
	/// <summary>
	/// Represents a yearly movable recurrence pattern with relative date (e.g. the first monday in june).
	/// </summary>
	public interface IYearlyMovableMonthlyDayOfWeekRecurrencePattern
		: IYearlyMovableMonthlyRecurrencePattern
	{
		/// <summary>
		/// Gets or sets the day of the week on which the appointment occurs
		/// (e.g. Wednesday).
		/// </summary>
		/// <value>The day of the week on which the appointment occurs.</value>
		ECalendarDayOfWeek DayOfWeek { get; set; }

		/// <summary>
		/// Gets or sets the week index on which the appointment occurs
		/// (e.g. third week of September).
		/// </summary>
		/// <value>The week index on which the appointment occurs.</value>
		ECalendarWeekIndex WeekIndex { get; set; }
	}
}
