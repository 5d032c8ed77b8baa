namespace Privivan.Calendar.Recurrence
{
	/// <summary>
	/// Represents a recurrence pattern with exactly one occurrence.
	/// </summary>
	public interface ISingleRecurrencePattern
		: IRecurrencePattern
	{
	}
}
