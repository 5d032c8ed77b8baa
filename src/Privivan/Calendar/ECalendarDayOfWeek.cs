using System;

namespace Privivan.Calendar
{
	/// <summary>
	/// Day of the week
	/// </summary>
	[Serializable]
	public enum ECalendarDayOfWeek : short
	{
		/// <summary>No day.</summary>
		None = -1,
		/// <summary>Sunday</summary>
		Sunday = 0,
		/// <summary>Monday</summary>
		Monday = 1,
		/// <summary>Tuesday.</summary>
		Tuesday = 2,
		/// <summary>Wednesday.</summary>
		Wednesday = 3,
		/// <summary>Thursday.</summary>
		Thursday = 4,
		/// <summary>Friday.</summary>
		Friday = 5,
		/// <summary>Saturday.</summary>
		Saturday = 6,
	}

	/// <summary>
	/// Days of the week.
	/// </summary>
	[Serializable]
	[Flags]
	public enum ECalendarDaysOfTheWeek : ushort
	{
		/// <summary>No day.</summary>
		None = 0,
		/// <summary>Sunday.</summary>
		Sunday = 1,
		/// <summary>Monday.</summary>
		Monday = 2,
		/// <summary>Tuesday.</summary>
		Tuesday = 4,
		/// <summary>Wednesday.</summary>
		Wednesday = 8,
		/// <summary>Thursday.</summary>
		Thursday = 16,
		/// <summary>Friday.</summary>
		Friday = 32,
		/// <summary>Saturday.</summary>
		Saturday = 64,
	}
}
