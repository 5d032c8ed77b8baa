using System;

namespace Privivan.Calendar
{
	/// <summary>
	/// Times of calendar items.
	/// </summary>
	public static class CalendarItemUtility
	{
		/// <summary>
		/// The grid calendar items start on: the half hours of the day, as the day view shows them.
		/// </summary>
		public static readonly TimeSpan ValidTimeStep = TimeSpan.FromMinutes(30);

		/// <summary>
		/// The first half hour at or after the given time, seconds dropped: 10:07 gives 10:30, 10:30
		/// stays 10:30.
		/// </summary>
		public static DateTime GetValidTime(DateTime dtValue)
		{
			long lngStep = ValidTimeStep.Ticks;
			long lngRemainder = dtValue.Ticks % lngStep;
			if (lngRemainder == 0)
			{
				return dtValue;
			}
			return new DateTime(dtValue.Ticks - lngRemainder + lngStep, dtValue.Kind);
		}
	}
}
