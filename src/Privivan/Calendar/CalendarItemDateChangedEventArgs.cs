using System;

namespace Privivan.Calendar
{
	/// <summary>
	/// EventArgs for CalendarItem date changed events.
	/// </summary>
	public class CalendarItemDateChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Creates a new instance of the CalendarItemDateChangedEventArgs class.
		/// </summary>
		/// <param name="intChangedDate">Which date has changed.</param>
		public CalendarItemDateChangedEventArgs( ECalendarItemDateType intChangedDate )
		{
			// ChangedDate has a public setter, and one args instance goes to every handler, so a
			// handler can change what later handlers see.
			this.ChangedDate = intChangedDate;
		}

		/// <summary>
		/// Gets which date was changed.
		/// </summary>
		public ECalendarItemDateType ChangedDate { get; set; }
	}

	/// <summary>
	/// Event handler for CalendarItem date chaneged events.
	/// </summary>
	public delegate void CalendarItemDateChangedEventHandler( object sender, CalendarItemDateChangedEventArgs e );
}
