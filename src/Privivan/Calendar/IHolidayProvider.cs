using System;

namespace Privivan.Calendar
{
	/// <summary>
	/// Provides information about holidays in a given time interval.
	/// </summary>
	public interface IHolidayProvider 
		: ICalendar
	{
		/// <summary>
		/// Finds all holidays between two dates, optionally ignoring weekdays.
		/// </summary>
		/// <param name="dtStartDate">Start of the holiday interval.</param>
		/// <param name="dtEndDate">End of the holiday interval.</param>
		int GetHolidays( DateTime dtStartDate, DateTime dtEndDate, ECalendarDaysOfTheWeek intIgnoreDays, IHolidayProvider objExcludeHolidays );

		/// <summary>
		/// Checks if the given date is a holiday.
		/// </summary>
		/// <param name="dtDate">The date to check.</param>
		/// <returns>True if the date is a holiday; false otherwise.</returns>
		bool Contains( DateTime dtDate );	
	}
}
