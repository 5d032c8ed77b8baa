namespace Privivan.Calendar
{
	/// <summary>
	/// Represents an item that has a definite time period.
	/// </summary>
	public interface ITimeItem
	{
		/// <summary>
		/// A unique Long intenger representing the calendar item.
		/// </summary>
		long UniqueId { get; }

		/// <summary>
		/// Checks if a time period overlaps with another time period.
		/// </summary>
		/// <param name="objOther">Time to compare to.</param>
		/// <returns>True if the time items intersect, false otherwise.</returns>
		bool TimeIntersectsWith( ITimeItem objOther );

	}
}
