namespace Privivan.Calendar.Recurrence
{
	/// <summary>
	/// Represents a yearly recurring pattern based on the first occurence the 
	/// following weekdays and the specified day of the month.
	/// </summary>
	public interface IYearlyMovableFirstWeekdayRecurrencePattern
		: IYearlyMovableDayOfMonthRecurrencePattern
	{
		/// <summary>
		/// Gets or sets the weekdays for which the appointment will recur.
		/// </summary>
		/// <value>The days for which the appointment will occur (e.g. Monday, Wednesday, and Friday).</value>
		ECalendarDaysOfTheWeek Weekdays { get; set; }
	}
}
