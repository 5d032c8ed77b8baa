namespace Privivan.Calendar.Recurrence
{
	/// <summary>
	/// Represents a yearly recurrence pattern with absolute date (e.g. The 21st of November).
	/// </summary>
	public interface IYearlyMovableDayOfMonthRecurrencePattern
		: IYearlyMovableMonthlyRecurrencePattern
	{
		/// <summary>
		/// Gets or sets the day of the month on which the appointment occurs 
		/// (e.g. the 21st of November).
		/// </summary>
		/// <value>The day of the month on which the appointment occurs.</value>
		int DayOfMonth { get; set; }
	}
}
