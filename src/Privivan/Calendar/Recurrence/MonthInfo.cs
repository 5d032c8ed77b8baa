/*
 * Month value with a display name for lookup through DateInfo.
 */
namespace Privivan.Calendar.Recurrence
{
	public sealed class MonthInfo : DateInfo<ECalendarMonth>
    {
		public MonthInfo(ECalendarMonth intMonth, string strDisplayName) : base (intMonth, strDisplayName)
		{
		}
	}
}
