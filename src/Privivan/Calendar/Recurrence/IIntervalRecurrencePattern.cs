namespace Privivan.Calendar.Recurrence
{
	/// <summary>
	/// Represents a recurrence pattern that occurs at an interval.
	/// </summary>
	public interface IIntervalRecurrencePattern : IMultipleRecurrencePattern
	{
		/// <summary>
		/// Gets or sets the interval on which the recurrence patern occurs.
		/// </summary>
		int Interval{ get; set; }
	}
}
