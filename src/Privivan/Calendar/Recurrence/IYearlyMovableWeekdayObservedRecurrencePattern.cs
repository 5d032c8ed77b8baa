namespace Privivan.Calendar.Recurrence
{
	/// <summary>
	/// Represents a yearly recurring pattern based on the date of the yearly occurence, unless
	/// the occurence falls on a weekend in which case the following or previous working day
	/// will be used.
	/// </summary>
	public interface IYearlyMovableWeekdayObservedRecurrencePattern
		: IYearlyMovableDayOfMonthRecurrencePattern
	{
		/// <summary>
		/// Gets or sets a value indicating whether the next or previous occurence that occurs
		/// on a weekday should be used, regardless of whether the occurence of this event falls
		/// on a weekend.
		/// </summary>
		/// <value><c>True</c> if weekdays should be ignored; false otherwise.</value>
		bool IgnoreWeekdays { get; set; }
	}
}
