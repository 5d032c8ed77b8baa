using System;
using Privivan.Resource;

namespace Privivan.Globalization
{
	/// <summary>
	/// Defines the kind of time of a dtm (for configuration input).
	/// </summary>
	public enum ETzTimeKind
	{
		/// <summary>
		/// None.
		/// </summary>
		None = 0,

		/// <summary>
		/// Local time.
		/// </summary>
		LocalWallTime = 1,

		/// <summary>
		/// Local standard time (no DST).
		/// </summary>
		LocalStandardTime = 2,

		/// <summary>
		/// UTC time.
		/// </summary>
		UniversalTime = 3
	};

	/// <summary>
	/// Defines month of year.
	/// </summary>
	public enum ETzMonth
	{
		/// <summary>
		/// None.
		/// </summary>
		None = 0,

		/// <summary>
		/// January.
		/// </summary>
		January = 1,

		/// <summary>
		/// February.
		/// </summary>
		February = 2,

		/// <summary>
		/// March.
		/// </summary>
		March = 3,

		/// <summary>
		/// April.
		/// </summary>
		April = 4,

		/// <summary>
		/// May.
		/// </summary>
		May = 5,

		/// <summary>
		/// June.
		/// </summary>
		June = 6,

		/// <summary>
		/// July.
		/// </summary>
		July = 7,

		/// <summary>
		/// August.
		/// </summary>
		August = 8,

		/// <summary>
		/// September.
		/// </summary>
		September = 9,

		/// <summary>
		/// October.
		/// </summary>
		October = 10,

		/// <summary>
		/// November.
		/// </summary>
		November = 11,

		/// <summary>
		/// December.
		/// </summary>
		December = 12
	};

	/// <summary>
	/// Defines day of week.
	/// </summary>
	public enum ETzDayOfWeek
	{
		/// <summary>
		/// None.
		/// </summary>
		None = 0,

		/// <summary>
		/// Sunday.
		/// </summary>
		Sunday = (int)DayOfWeek.Sunday + 1,

		/// <summary>
		/// Monday.
		/// </summary>
		Monday = (int)DayOfWeek.Monday + 1,

		/// <summary>
		/// Tuesday.
		/// </summary>
		Tuesday = (int)DayOfWeek.Tuesday + 1,

		/// <summary>
		/// Wednesday.
		/// </summary>
		Wednesday = (int)DayOfWeek.Wednesday + 1,

		/// <summary>
		/// Thursday.
		/// </summary>
		Thursday = (int)DayOfWeek.Thursday + 1,

		/// <summary>
		/// Friday.
		/// </summary>
		Friday = (int)DayOfWeek.Friday + 1,

		/// <summary>
		/// Saturday.
		/// </summary>
		Saturday = (int)DayOfWeek.Saturday + 1,
	};

	/// <summary>
	/// Defines type of day rules.
	/// </summary>
	public enum ETzDayType
	{
		/// <summary>
		/// Day of month.
		/// </summary>
		DayOfMonth = 0,

		/// <summary>
		/// Day of week greater or equal than to day (for variable day rules).
		/// </summary>
		DayOfWeekGreaterOrEqual = 1,

		/// <summary>
		/// Day of week less or equal than to day (for variable day rules).
		/// </summary>
		DayOfWeekLessOrEqual = 2
	};
}
