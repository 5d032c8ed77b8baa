#region Using Directives
using System;
using System.Globalization;

using Privivan.Resource;

#endregion

namespace Privivan.Calendar
{
	/// <summary>
	/// Converts between time spans and durations given as a value and a time unit, and writes
	/// durations as text. The unit names are this class's string resources (named in the
	/// attributes of <see cref="ETimeUnit"/>).
	/// </summary>
	public static class DurationUtility
	{
		#region constants

		// Months and years have no fixed length: a duration counts them as 30 and 365 days.
		private const int DAYS_PER_WEEK = 7;
		private const int DAYS_PER_MONTH = 30;
		private const int DAYS_PER_YEAR = 365;

		#endregion

		/// <summary>
		/// Gets the length of one unit.
		/// </summary>
		public static TimeSpan GetTimeUnitSpan(ETimeUnit intTimeUnit)
		{
			switch (intTimeUnit)
			{
				case ETimeUnit.Minutes:
					return TimeSpan.FromMinutes(1);
				case ETimeUnit.Hours:
					return TimeSpan.FromHours(1);
				case ETimeUnit.Days:
					return TimeSpan.FromDays(1);
				case ETimeUnit.Weeks:
					return TimeSpan.FromDays(DAYS_PER_WEEK);
				case ETimeUnit.Months:
					return TimeSpan.FromDays(DAYS_PER_MONTH);
				case ETimeUnit.Years:
					return TimeSpan.FromDays(DAYS_PER_YEAR);
				default:
					throw new ArgumentOutOfRangeException("intTimeUnit");
			}
		}

		/// <summary>
		/// Gets the time span of dblValue units.
		/// </summary>
		public static TimeSpan ToTimeSpan(double dblValue, ETimeUnit intTimeUnit)
		{
			return TimeSpan.FromTicks((long)Math.Round(dblValue * GetTimeUnitSpan(intTimeUnit).Ticks));
		}

		/// <summary>
		/// Gets the name of the unit: the plural form unless the value is exactly 1.
		/// </summary>
		public static string GetTimeUnitName(ETimeUnit intTimeUnit, double dblValue, CultureInfo objCulture)
		{
			EStringResourceOptions intOptions = dblValue == 1 ? EStringResourceOptions.Default : EStringResourceOptions.Plural;

			return EnumValueResourceManagerUtility.GetString(intTimeUnit, objCulture, intOptions);
		}

		/// <summary>
		/// Writes the duration as value and unit name, e.g. "2 days" or "1.5 hours".
		/// </summary>
		public static string Format(double dblValue, ETimeUnit intTimeUnit, CultureInfo objCulture)
		{
			return string.Format(objCulture, "{0} {1}", dblValue.ToString("0.##", objCulture), GetTimeUnitName(intTimeUnit, dblValue, objCulture));
		}
	}
}
