namespace Privivan.Calendar.Recurrence
{
	/// <summary>
	/// Represents a recurrence pattern that is movable by a specified
	/// day offset.
	/// </summary>
	public interface IMovableRecurrencePattern 
		: IIntervalRecurrencePattern
	{
		/// <summary>
		/// Gets or sets the day offset.
		/// </summary>
		/// <value>The day offset.</value>
		int DayOffset{ get; set; }
	}
}
