using System;

namespace Privivan.Calendar.Recurrence
{
	/// <summary>
	/// The recurrence state of a given calendar item.
	/// </summary>
	[Serializable]
	[System.ComponentModel.DefaultValueAttribute( ECalendarRecurrenceState.Master )]
	public enum ECalendarRecurrenceState : byte
	{
		/// <summary>
		/// The calendar item is a recurring item.
		/// </summary>
		Master = 0,

		/// <summary>
		/// The calendar item is a recurring item that is modified.
		/// </summary>
		ExceptionModified,
		/// <summary>
		/// The calendar item is a recurring item that is deleted.
		/// </summary>
		ExceptionDeleted,
	}
}
