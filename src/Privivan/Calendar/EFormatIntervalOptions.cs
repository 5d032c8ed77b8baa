#region Using Directives
using System;
using System.Globalization;
#endregion

namespace Privivan.Calendar
{
	/// <summary>
	/// Different options used when formatting an interval.
	/// </summary>
	[Flags, Serializable]
	public enum EFormatIntervalOptions : byte
	{
		/// <summary>
		/// No options.
		/// </summary>
		None = 0,
		/// <summary>
		/// Default format options (use smart formatting).
		/// </summary>
		Default = 0,
		/// <summary>
		/// Force year to be displayed.
		/// </summary>
		ForceYear = 0x0001,											
	}
}
