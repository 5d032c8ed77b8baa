namespace Privivan.Calendar.Recurrence
{
	/// <summary>
	/// Represents a yearly recurring pattern that have the possibility of moving from
	/// the normal date.
	/// </summary>
	public interface IYearlyMovableRecurrencePattern
		: IMovableRecurrencePattern
	{
	}
}
