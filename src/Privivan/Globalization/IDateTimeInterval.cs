using System;

namespace Privivan.Globalization
{
	/// <summary>
	/// An interval of time.
	/// </summary>
	public interface IDateTimeInterval
	{
		/// <summary>
		/// Get or set the interval start time.
		/// </summary>
		DateTime Start { get; set; }

		/// <summary>
		/// Get or set the interval finish time.
		/// </summary>
		DateTime Finish { get; set; }
	}
}
