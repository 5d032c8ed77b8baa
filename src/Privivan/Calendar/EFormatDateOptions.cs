#region Using Directives
using System;
using System.Globalization;
#endregion

namespace Privivan.Calendar
{
	/// <summary>
	/// Different options used when formatting a date.
	/// </summary>
	[Flags, Serializable]
	public enum EFormatDateOptions : byte
	{
		/// <summary>
		/// Do not include any portion of the date.
		/// </summary>
		None = 0,

		/// <summary>
		/// Include day number.
		/// </summary>
		Day = 0x0001,

		/// <summary>
		/// Include month.
		/// </summary>
		Month = 0x0002,

		/// <summary>
		/// Include year.
		/// </summary>
		Year = 0x0004,

		/// <summary>
		/// Force the year number to always be displayed.
		/// </summary>
		ForceYear = 0x0008,										

		/// <summary>
		/// Abbreviate month names if they exist.
		/// </summary>
		ShortMonthName = 0x0010,							

		/// <summary>
		/// Force month number, and not semantically equivalent month name 
		/// (e.g. "Sep 12, 2002" would be "9/12/2002")
		/// </summary>
		ShortMonthNumber = 0x0020,						

		/// <summary>
		/// Abbreviate year numerals to last two characters (e.g. 2002 
		/// would be "02").
		/// </summary>
		ShortYear = 0x0040,										

		/// <summary>
		/// Default format options (same as: day, month, year).
		/// </summary>
		Default = Day | Month | Year,					
	}
}
