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

		/// <summary>
		/// Largest difference at which two double values still count as equal.
		/// </summary>
		public const double DoubleTolerance = 0.000000001D;

		#endregion

		#region IsZero()

		public static bool IsZero(this float fltValue)
		{
			return Math.Abs(fltValue) <= Tolerance;
		}

		public static bool IsZero(this double dblValue)
		{
			return Math.Abs(dblValue) <= DoubleTolerance;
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

		public static bool Equals(double dblValue1, double dblValue2)
		{
			if (dblValue1 == dblValue2)
				return true;

			return Math.Abs(dblValue1 - dblValue2) <= DoubleTolerance;
		}

		#endregion
	}
}
