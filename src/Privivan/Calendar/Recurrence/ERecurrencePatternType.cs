using System;

namespace Privivan.Calendar.Recurrence
{
	/// <summary>
	/// Represents the type of recurrence pattern.
	/// </summary>
	[Serializable]
	public enum ERecurrencePatternType : byte
	{
		/// <summary>
		/// No recurrence pattern (alias of "Single").
		/// </summary>
		None = 0,
		/// <summary>
		/// A single, non recurring occurence.
		/// </summary>
		Single = 1,
		/// <summary>
		/// A daily recurring pattern.
		/// </summary>
		Daily = 2,
		/// <summary>
		/// A weekly recurring pattern.
		/// </summary>
		Weekly = 3,
		/// <summary>
		/// A monthly recurring pattern with absolute date.
		/// </summary>
		Monthly = 4,
		/// <summary>
		/// A movable monthly recurring pattern with relative date (e.g. first monday).
		/// </summary>
		MonthlyMovableDayOfWeek = 5,
		/// <summary>
		/// A yearly recurring pattern with absolute date.
		/// </summary>
		Yearly = 6,
		/// <summary>
		/// A yearly recurring pattern based on whether or not it is Easter.
		/// </summary>
		YearlyMovableEaster = 7,
		/// <summary>
		/// A yearly recurring pattern based on the date of the yearly occurence or the next weekday.
		/// </summary>
		YearlyMovableFirstWeekday = 8,
		/// <summary>
		/// A yearly movable recurring pattern with relative date (e.g. the first monday in june).
		/// </summary>
		YearlyMovableMonthlyDayOfWeek = 9,
		/// <summary>
		/// A yearly recurring pattern based on the date of the yearly occurence, unless
		/// the occurence falls on a weekend in which case the following or previous working day
		/// will be used.
		/// </summary>
		YearlyMovableWeekdayObserved = 10,
		/// <summary>
		/// Default value (alias of "Single").
		/// </summary>
		Default = Single,
	}
}
