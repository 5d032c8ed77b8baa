namespace Privivan.Calendar.Recurrence
{
	/// <summary>
	/// Represents a yearly recurring pattern based on whether or not it is Easter. 
	/// </summary>
	public interface IYearlyMovableEasterRecurrencePattern
		: IYearlyMovableRecurrencePattern
	{
		/// <summary>
		/// Gets or sets the method used to calculate the easter date / days.
		/// </summary>
		/// <value>The method to calculate the easter date / days.</value>
		ECalendarEasterCalculationMethod EasterMethod { get; set; }
	}
}
