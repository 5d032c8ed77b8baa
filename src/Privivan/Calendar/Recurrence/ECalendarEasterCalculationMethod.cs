using System;

namespace Privivan.Calendar.Recurrence
{
	/// <summary>
	/// Options used when calculating the date of easter.
	/// </summary>
	[Serializable]															
	public enum ECalendarEasterCalculationMethod : byte
	{
		/// <summary>
		/// No calculation method.
		/// </summary>
		None = 0,	

		/// <summary>
		/// Use a Julian calendar to calculate the date.
		/// </summary>
		JulianOriginal,	

		/// <summary>
		/// Use a Gregorian calendar to calculate the date adjusted for observance of the Orthodox
		/// churchs calender reforms.
		/// </summary>
		GregorianOrthodox,

		/// <summary>
		/// Use a Gregorian calendar to calculate the date.
		/// </summary>
		GregorianWestern, 
		
		/// <summary>
		/// Default value (alias of GregorianWestern).
		/// </summary>
		Default = GregorianWestern
	}																			
}
