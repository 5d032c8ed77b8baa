namespace Privivan.Calendar.Recurrence
{
	/// <summary>
	/// Represents a montlhy recurrence pattern based on a the day of the month of
	/// the first occurence.
	/// </summary>
	public interface IMonthlyRecurrencePattern
		: IIntervalRecurrencePattern
	{
		/// <summary>
		/// Gets or sets the day of the month on which the appointment occurs 
		/// (e.g. the 21st of November).
		/// </summary>
		/// <value>The day of the month on which the appointment occurs.</value>
		int DayOfMonth { get; set; }
	}
}
