namespace Privivan.Calendar.Recurrence
{
	/// <summary>
	/// Represents a weekly recurrence pattern.
	/// </summary>
	public interface IWeeklyRecurrencePattern : IIntervalRecurrencePattern
	{
		/// <summary>
		/// Gets or sets the weekdays for which the appointment will recur.
		/// </summary>
		/// <value>The days for which the appointment will occur (e.g. Monday, Wednesday, and Friday).</value>
		ECalendarDaysOfTheWeek DaysOfTheWeek { get; set; }
	}
}
