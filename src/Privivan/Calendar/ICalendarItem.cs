using System;

namespace Privivan.Calendar
{

	/// <summary>
	/// Represents a calendar item that has start and end dates, forming a time interval.
	/// </summary>
	public interface ICalendarItem 
		: ITimeItem
	{
		/// <summary>
		/// Gets or sets the start of the time interval.
		/// </summary>
		/// <value>The start of the time interval.</value>
		System.DateTime StartDateTime{ get; set; }

		/// <summary>
		/// Gets or sets the end of the time interval.
		/// </summary>
		/// <value>The end of the time interval.</value>
		System.DateTime EndDateTime{ get; set; }
	}
}
