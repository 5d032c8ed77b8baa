using System;

namespace Privivan.Calendar
{
	/// <summary>
	/// Names a date of a calendar item (<see cref="ICalendarItem"/>), e.g. the one that changed.
	/// </summary>
	[Serializable]
	public enum ECalendarItemDateType : byte
	{
		/// <summary>
		/// No date.
		/// </summary>
		None = 0,

		/// <summary>
		/// The start of the item (<see cref="ICalendarItem.StartDateTime"/>).
		/// </summary>
		StartDateTime = 1,

		/// <summary>
		/// The end of the item (<see cref="ICalendarItem.EndDateTime"/>).
		/// </summary>
		EndDateTime = 2
	}
}
