using System;

namespace Privivan
{
	/// <summary>
	/// Compares floating point values with a small tolerance, so values that differ only by
	/// rounding count as equal, and values that are nearly zero count as zero.
	/// </summary>
	public static class FloatUtility
	{
		#region Constants

		/// <summary>
		/// Largest difference at which two single values still count as equal.
		/// </summary>
		public const float Tolerance = 0.00001F;

		#endregion

		#region IsZero()

		public static bool IsZero(this float fltValue)
		{
			return Math.Abs(fltValue) <= Tolerance;
		}


		#endregion

		#region Equals()

		/// <summary>
		/// Equal values (infinities included) are equal; otherwise the difference must lie within
		/// the tolerance. NaN equals nothing.
		/// </summary>
		public static bool Equals(float fltValue1, float fltValue2)
		{
			if (fltValue1 == fltValue2)
				return true;

			return Math.Abs(fltValue1 - fltValue2) <= Tolerance;
		}


		#endregion
	}
}
