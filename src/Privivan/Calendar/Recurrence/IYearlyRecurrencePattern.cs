namespace Privivan.Calendar.Recurrence
{
	/// <summary>
	/// Represents a yearly recurrence pattern on a fixed month and day of month
	/// (e.g. every 21st of November).
	/// </summary>
	public interface IYearlyRecurrencePattern
		: IYearlyMovableDayOfMonthRecurrencePattern
	{
	}
}
