namespace Privivan.Calendar.Recurrence
{
	/// <summary>
	/// Represents a daily recurrence pattern.
	/// </summary>
	public interface IDailyRecurrencePattern
		: IIntervalRecurrencePattern
	{
	}
}
