namespace Privivan.Calendar
{
	/// <summary>
	/// Encapsulates calendar related information.
	/// </summary>
	public interface ICalendar
	{
		/// <summary>
		/// Returns the total days in a month and year.
		/// </summary>
		/// <param name="intYear">The year number.</param>
		/// <param name="intMonth">The month number.</param>
		int GetDaysInMonth( int intYear, int intMonth );
	}
}
