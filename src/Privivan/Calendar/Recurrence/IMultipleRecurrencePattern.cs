namespace Privivan.Calendar.Recurrence
{
	/// <summary>
	/// Represents a recurrence pattern that can have multiple
	/// occurences.
	/// </summary>
	public interface IMultipleRecurrencePattern : IRecurrencePattern
	{
		/// <summary>
		/// Gets or sets the total number of occurences.
		/// </summary>
		/// <value>The total number of occurences.</value>
		int NumberOfOccurrences { get; set; }	

		/// <summary>
		/// Gets or sets a value indicating whether this instance has a max occurences.
		/// </summary>
		/// <value><c>true</c> if this instance has max occurences; otherwise, <c>false</c>.</value>
		bool HasMaxOccurences { get; set; }
	}
}
