/*
 * Week index value with a display name for DateInfo lookup.
 */
namespace Privivan.Calendar.Recurrence
{
	public class WeekIndexInfo : DateInfo<ECalendarWeekIndex>
	{
		public WeekIndexInfo(ECalendarWeekIndex intWeekIndex, string strDisplayName) : base (intWeekIndex, strDisplayName)
		{
		}
	}
}
