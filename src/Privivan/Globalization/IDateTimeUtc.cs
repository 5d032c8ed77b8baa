using System;

namespace Privivan.Globalization
{
	/// <summary>
	/// UTC date & time.
	/// </summary>
	public interface IDateTimeUtc : IDateBase
	{
		/// <summary>
		/// The hour.
		/// </summary>
		byte Hour { get; }

		/// <summary>
		/// The minute.
		/// </summary>
		byte Minute { get; }

		/// <summary>
		/// The second.
		/// </summary>
		byte Second { get; }

		/// <summary>
		/// The millisecond.
		/// </summary>
		short Millisecond { get; }

		/// <summary>
		/// Converts to UTC time.
		/// </summary>
		/// <returns>The UTC time corresponding to the current value.</returns>
		DateTime ToUniversalTime();

		/// <summary>
		/// Converts to Local time.
		/// </summary>
		/// <returns>The Local time corresponding to the current value.</returns>
		DateTime ToLocalTime(ITimeZone objTimeZone);
	}

	/// <summary>
	/// Creates UTC date & time values.
	/// </summary>
	public interface IDateTimeProvider
	{
		/// <summary>
		/// Creates a UTC date & time.
		/// </summary>
		/// <param name="dtUtc">The UTC time.</param>
		/// <returns>The UTC date & time.</returns>
		IDateTimeUtc CreateDateTimeUtc(DateTime dtUtc);
	}
}
