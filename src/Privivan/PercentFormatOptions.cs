using System;

namespace Privivan
{
	/// <summary>
	/// How <see cref="PercentUtility"/> writes a fraction as a percentage.
	/// </summary>
	[Flags]
	public enum PercentFormatOptions : byte
	{
		/// <summary>
		/// As few decimals as the value needs, at most those of the culture: 0.25 is "25 %",
		/// 0.125 "12.5 %" (en-US writes "25%").
		/// </summary>
		None = 0,

		/// <summary>
		/// Always the number of decimals of the culture (NumberFormatInfo.PercentDecimalDigits):
		/// 0.25 is "25.00 %" in en-US.
		/// </summary>
		FixedDecimals = 1 << 0,
	}
}
