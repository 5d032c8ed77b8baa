using System;
using System.Globalization;

namespace Privivan
{
	/// <summary>
	/// Writes and reads a fraction as a percentage in the pattern of a culture: 1 is "100 %"
	/// (en-US "100%"), 0.25 is "25 %". A zoom factor or a progress is such a fraction.
	/// </summary>
	public static class PercentUtility
	{
		#region ToString

		public static string ToString(float fltValue)
		{
			return ToString(fltValue, CultureInfo.CurrentCulture, PercentFormatOptions.None);
		}

		public static string ToString(float fltValue, PercentFormatOptions intOptions)
		{
			return ToString(fltValue, CultureInfo.CurrentCulture, intOptions);
		}

		/// <summary>
		/// Writes fltValue times 100 with the percent pattern and symbol of objCulture (the current
		/// culture when null).
		/// </summary>
		public static string ToString(float fltValue, CultureInfo objCulture, PercentFormatOptions intOptions)
		{
			NumberFormatInfo objFormat = (objCulture ?? CultureInfo.CurrentCulture).NumberFormat;

			if ((intOptions & PercentFormatOptions.FixedDecimals) != PercentFormatOptions.FixedDecimals)
			{
				// The fewest decimals (up to those of the culture) that show the value unrounded:
				// 0.25 needs none, 0.125 needs one.
				int intMaximumDigits = objFormat.PercentDecimalDigits;
				double dblPercent = (double)(decimal)fltValue * 100d;
				int intDigits = 0;

				while (intDigits < intMaximumDigits && Math.Round(dblPercent, intDigits) != Math.Round(dblPercent, intMaximumDigits))
				{
					intDigits++;
				}

				objFormat = (NumberFormatInfo)objFormat.Clone();
				objFormat.PercentDecimalDigits = intDigits;
			}

			return ((double)(decimal)fltValue).ToString("P", objFormat);
		}

		#endregion ToString
		#region TryParse

		public static bool TryParse(string strValue, out float fltOutValue)
		{
			return TryParse(strValue, CultureInfo.CurrentCulture.NumberFormat, out fltOutValue);
		}

		/// <summary>
		/// Reads a percentage, with or without the percent symbol ("150 %", "150%" and "150" are
		/// all 1.5), and gives the fraction. False, with 0, for text that holds no number.
		/// </summary>
		public static bool TryParse(string strValue, NumberFormatInfo objFormat, out float fltOutValue)
		{
			fltOutValue = 0f;

			if (string.IsNullOrWhiteSpace(strValue))
				return false;

			if (objFormat == null)
				objFormat = CultureInfo.CurrentCulture.NumberFormat;

			string strNumber = strValue.Replace(objFormat.PercentSymbol, string.Empty).Replace("%", string.Empty).Trim();

			if (float.TryParse(strNumber, NumberStyles.Float | NumberStyles.AllowThousands, objFormat, out float fltPercent)
				&& !float.IsNaN(fltPercent) && !float.IsInfinity(fltPercent))
			{
				fltOutValue = fltPercent / 100f;
				return true;
			}

			return false;
		}

		#endregion TryParse
	}
}
