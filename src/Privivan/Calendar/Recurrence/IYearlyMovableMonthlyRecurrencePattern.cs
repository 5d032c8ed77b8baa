namespace Privivan.Calendar.Recurrence
{
	/// <summary>
	/// Represents a yearly recurrence pattern based on the date of the yearly occurence. 
	/// </summary>
	public interface IYearlyMovableMonthlyRecurrencePattern
		: IYearlyMovableRecurrencePattern
	{
		/// <summary>
		/// Gets or sets the month of the year on which the appointment occurs 
		/// (e.g. November).
		/// </summary>
		/// <value>The month of the year on which the appointment occurs.</value>
		ECalendarMonth Month { get; set; }
	}
}
