namespace Privivan.Calendar.Recurrence
{
	/// <summary>
	/// Represents a monthly recurring pattern that may move from the normal date by a day offset.
	/// </summary>
	public interface IMonthlyMovableRecurrencePattern
		: IMovableRecurrencePattern
	{
	}
}
