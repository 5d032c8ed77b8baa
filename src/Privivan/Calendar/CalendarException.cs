using System;

namespace Privivan.Calendar
{
	/// <summary>
	/// Represents an error in the state of a calendar item, e.g. an invalid id or recurrence state.
	/// </summary>
	[Serializable]
	public class CalendarException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CalendarException"/> class.
		/// </summary>
		/// <param name="strMessage">The error message.</param>
		public CalendarException( string strMessage )
			: base( strMessage )
		{
		}
	}
}
