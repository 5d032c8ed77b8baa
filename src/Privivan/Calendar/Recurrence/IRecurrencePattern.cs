namespace Privivan.Calendar.Recurrence
{
	/// <summary>
	/// Denotes the type of a recurrence pattern.
	/// </summary>
	public interface IRecurrencePattern
	{
		/// <summary>
		/// Gets the type of recurrence pattern.
		/// </summary>
		/// <value>The type of recurrence pattern.</value>
		ERecurrencePatternType RecurrencePatternType{ get; }					
	}
}
