using System;

namespace Privivan.Globalization
{
	/// <summary>
	/// A time zone.
	/// </summary>
	public interface ITimeZone : IValidatable
	{
		/// <summary>
		/// Converts a UTC time to local time.
		/// </summary>
		/// <param name="dtUtcTime">The UTC time.</param>
		/// <returns>The local time.</returns>
		DateTime ToLocalTime(DateTime dtUtcTime);

		/// <summary>
		/// Converts a local time to UTC time.
		/// </summary>
		/// <param name="dtLocalTime">The local time.</param>
		/// <returns>The UTC time.</returns>
		DateTime ToUniversalTime(DateTime dtLocalTime);

		/// <summary>
		/// Gets the daylight saving time offset at a local time.
		/// </summary>
		/// <param name="dtLocalTime">The local time.</param>
		/// <returns>The daylight saving time offset.</returns>
		TimeSpan GetDaylightSavingTimeOffset(DateTime dtLocalTime);

		/// <summary>
		/// Gets the offset to UTC at a local time.
		/// </summary>
		/// <param name="dtLocalTime">The local time.</param>
		/// <returns>The UTC offset.</returns>
		TimeSpan GetUtcOffset(DateTime dtLocalTime);
	}
}
