using System;

namespace Privivan.Calendar.Recurrence
{
	/// <summary>
	/// Represents the recurrence state of a calendar occurence.
	/// </summary>
	[Serializable]
	public enum ECalendarOccurenceRecurrenceState : byte
	{
		/// <summary>
		/// The calendar item is not recurring.
		/// </summary>
		NotRecurring = 0,

		/// <summary>
		/// Indicates that the calendar item is a recurring item that have not been
		/// modified or deleted.
		/// </summary>
		RecurringNormal,

		/// <summary>
		/// Indicates that the calendar item is a recurring item that is an modification
		/// to the original set of reccuring items.
		/// </summary>
		RecurringModified,

		/// <summary>
		/// Indicates that the calendar item is a deleted occurence to the original
		/// set of recurring items.
		/// </summary>
		RecurringDeleted,
	}
}
