#region Using Directives
using System;
using System.Globalization;

#endregion

namespace Privivan.Calendar
{
	/// <summary>
	/// A duration: a time span together with the value and unit it is shown in (e.g. 2 days).
	/// </summary>
	[Serializable]
	public sealed class DurationInfo
	{
		/// <summary>
		/// The units a time span is expressed in, largest first. Months and years have no fixed
		/// length, so a time span is never expressed in them.
		/// </summary>
		private static readonly ETimeUnit[] s_arrSpanUnits = new ETimeUnit[] { ETimeUnit.Weeks, ETimeUnit.Days, ETimeUnit.Hours, ETimeUnit.Minutes };

		public DurationInfo(double dblValue, ETimeUnit intTimeUnit)
		{
			this.Value = dblValue;
			this.TimeUnit = intTimeUnit;
			this.TimeSpan = DurationUtility.ToTimeSpan(dblValue, intTimeUnit);
		}

		/// <summary>
		/// Gets the value, counted in <see cref="TimeUnit"/>.
		/// </summary>
		public double Value { get; private set; }

		/// <summary>
		/// Gets the unit of <see cref="Value"/>.
		/// </summary>
		public ETimeUnit TimeUnit { get; private set; }

		/// <summary>
		/// Gets the length of the duration.
		/// </summary>
		public TimeSpan TimeSpan { get; private set; }

		/// <summary>
		/// Expresses a time span as a duration. Exact takes the largest unit that divides the span
		/// (e.g. 48 hours give 2 days, 25 hours give 25 hours); Round takes the largest unit the
		/// span reaches and rounds to the nearest whole number of it; None keeps minutes. Returns
		/// null for a negative span, and in Exact mode for a span that is no whole number of
		/// minutes.
		/// </summary>
		public static DurationInfo ToDuration(TimeSpan objTimeSpan, EDurationMode intMode)
		{
			if (objTimeSpan < TimeSpan.Zero)
				return null;

			switch (intMode)
			{
				case EDurationMode.None:
					return new DurationInfo(objTimeSpan.TotalMinutes, ETimeUnit.Minutes);

				case EDurationMode.Exact:
					foreach (ETimeUnit intTimeUnit in s_arrSpanUnits)
					{
						long lngUnitTicks = DurationUtility.GetTimeUnitSpan(intTimeUnit).Ticks;
						if (objTimeSpan.Ticks % lngUnitTicks == 0 && (objTimeSpan.Ticks != 0 || intTimeUnit == ETimeUnit.Minutes))
							return new DurationInfo(objTimeSpan.Ticks / lngUnitTicks, intTimeUnit);
					}
					return null;

				case EDurationMode.Round:
					foreach (ETimeUnit intTimeUnit in s_arrSpanUnits)
					{
						long lngUnitTicks = DurationUtility.GetTimeUnitSpan(intTimeUnit).Ticks;
						if (objTimeSpan.Ticks >= lngUnitTicks || intTimeUnit == ETimeUnit.Minutes)
							return new DurationInfo(Math.Round((double)objTimeSpan.Ticks / lngUnitTicks, MidpointRounding.AwayFromZero), intTimeUnit);
					}
					return null;

				default:
					throw new ArgumentOutOfRangeException("intMode");
			}
		}

		/// <summary>
		/// Writes the duration as value and unit name in the given culture, e.g. "2 days".
		/// </summary>
		public string ToString(CultureInfo objCulture)
		{
			return DurationUtility.Format(this.Value, this.TimeUnit, objCulture);
		}

		public override string ToString()
		{
			return this.ToString(CultureInfo.CurrentUICulture);
		}
	}
}
