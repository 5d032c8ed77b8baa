using System;
using Privivan.Resource;

namespace Privivan.Globalization
{
	////
	// Enumeration of time formateing options
	////
	/// <summary>
	/// Time formatting options.
	/// </summary>
	[Flags]
	[Serializable]
	public enum ETimeFormatOptions : byte
	{
		/// <summary>
		/// None.
		/// </summary>
		None = 0,

		/// <summary>
		/// Formats a negative time
		/// </summary>
		Negative = 1,

		/// <summary>
		/// includes the number of days, if any
		/// </summary>
		Days = 2,

		/// <summary>
		/// includes the number of hours
		/// </summary>
		Hours = 4,

		/// <summary>
		/// includes the number of minutes
		/// </summary>
		Minutes = 8,

		/// <summary>
		/// includes the number of seconds
		/// </summary>
		Seconds = 16,

		/// <summary>
		/// includes the number of milliseconds
		/// </summary>
		Milliseconds = 32,

		/// <summary>
		/// The text may leave out trailing parts and the hours are not limited to a day, as in
		/// the time fields of zoneinfo files: "2", "2:00", "24:00", "-0:25:21".
		/// </summary>
		MinimumOptionalDigits = 64,

		/// <summary>
		/// The value is an interval (e.g. an offset), which may be negative; includes
		/// <see cref="ETimeFormatOptions.Negative"/>.
		/// </summary>
		Intervals = 128 | Negative,

		/// <summary>
		/// Equals to <see cref="ETimeFormatOptions.Hours"/> | <see cref="ETimeFormatOptions.Minutes"/> | <see cref="ETimeFormatOptions.Seconds"/>.
		/// </summary>
		HoursMinutesSeconds = Hours | Minutes | Seconds,

		/// <summary>
		/// Default: equals to <see cref="ETimeFormatOptions.Hours"/> | <see cref="ETimeFormatOptions.Minutes"/>.
		/// </summary>
		Default = Hours | Minutes
	}

	////
	// Enumeration of end-of-day options
	////
	/// <summary>
	/// How to compute the time corresponding to the end of day.
	/// </summary>
	[Serializable]
	public enum ETimeEndOfDay : byte
	{
		/// <summary>
		/// Defaults to 23:59:59.999 of the specified date.
		/// </summary>
		Today235959 = 0,

		/// <summary>
		/// Defaults to midnight of next day.
		/// </summary>
		Tomorrow000000 = 1
	}
}
