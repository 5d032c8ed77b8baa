namespace Privivan.Globalization
{
	/// <summary>
	/// An interval of time considering just the time-part depending on the <see cref="ETimeEndOfDay"/>.
	/// </summary>
	public interface ITimeInterval
	{
		/// <summary>
		/// The start time.
		/// </summary>
		Time StartTime { get; set; }

		/// <summary>
		/// The finish time.
		/// </summary>
		Time FinishTime { get; set; }
	}
}
