using System;

namespace Privivan.Calendar.Recurrence
{
	/// <summary>
	/// Yearly pattern anchored on Easter. The base day offset moves the occurrence away from the
	/// Easter date.
	/// </summary>
	[Serializable]
	public sealed class YearlyMovableEasterRecurrencePattern : YearlyMovableRecurrencePattern, IYearlyMovableEasterRecurrencePattern
	{
		public YearlyMovableEasterRecurrencePattern()
		{
		}

		/// <summary>
		/// Defaults the day offset to zero. Here the offset is the last argument, while the other
		/// patterns take it second.
		/// </summary>
		public YearlyMovableEasterRecurrencePattern( int intInterval, ECalendarEasterCalculationMethod intEasterMethod )
			: this( intInterval, intEasterMethod, 0 )
		{
		}

		public YearlyMovableEasterRecurrencePattern( int intInterval, ECalendarEasterCalculationMethod intEasterMethod, int intDayOffset )
			: base( intInterval, intDayOffset )
		{
			// The year limits below are constants only; nothing here checks them against the
			// method.
			this.EasterMethod = intEasterMethod;
		}

		public override ERecurrencePatternType RecurrencePatternType													
		{																																
			get { return ERecurrencePatternType.YearlyMovableEaster; }
		}																																

		/// <summary>
		/// Gets or sets the method used to calculate the easter date / days.
		/// </summary>
		/// <value>The method to calculate the easter date / days.</value>
		public ECalendarEasterCalculationMethod EasterMethod { get; set; }

		/// <summary>
		/// Year after which Julian easter dates are calculated. No Julian Easter dates before
		/// 326 A.D.
		/// </summary>
		public const int MINIMUM_JULIAN_EASTER_YEAR	= 326;

		/// <summary>
		/// Year after which Gregorian easter dates are calculated. No Gregorian Easter dates before
		/// 1583 A.D.
		/// </summary>
		public const int MINIMUM_GREGORIAN_EASTER_YEAR	= 1583;

		/// <summary>
		/// Year after which Gregorian easter dates are no longer calculated (Buggy algorithm).
		/// No Gregorian Easter dates after 4099 A.D.
		/// Use EasterMethod = ECalendarEasterCalculationMethod.GregorianWestern for any dates after 4099.
		/// </summary>
		public const int MAXIMUM_GREGORIAN_EASTER_YEAR	= 4099;
	}
}
