using System;

namespace Privivan
{
	/// <summary>
	/// Angle conversions, rounding and small numeric helpers.
	/// </summary>
	public static class MathUtility
	{
		#region Swap()

		public static void Swap<T>(ref T objValue1, ref T objValue2)
		{
			T objTemp = objValue1;
			objValue1 = objValue2;
			objValue2 = objTemp;
		}

		#endregion

		#region Angles

		public static double ConvertDegreesToRadians(this double dblDegrees)
		{
			return dblDegrees * Math.PI / 180D;
		}

		public static double ConvertRadiansToDegrees(this double dblRadians)
		{
			return dblRadians * 180D / Math.PI;
		}

		/// <summary>
		/// Brings an angle into 0 (inclusive) .. 360 (exclusive), e.g. -90 gives 270 and 725 gives 5.
		/// </summary>
		public static float GetPositiveAngleInDegrees(float fltAngleInDegrees)
		{
			float fltAngle = fltAngleInDegrees % 360F;

			if (fltAngle < 0)
				fltAngle += 360F;

			// -0.00001 % 360 + 360 can round up to 360 itself.
			if (fltAngle >= 360F)
				fltAngle -= 360F;

			return fltAngle;
		}

		#endregion

		#region Log2()

		/// <summary>
		/// The whole-number base 2 logarithm, rounded down: 1 gives 0, 1000 gives 9, 1024 gives 10.
		/// Zero and negative values give -1.
		/// </summary>
		public static int Log2(int intValue)
		{
			int intResult = -1;

			while (intValue > 0)
			{
				intValue >>= 1;
				intResult++;
			}

			return intResult;
		}

		#endregion

		#region Ceiling()

		/// <summary>
		/// Rounds up at the given number of decimals as the single value reads, so 1.23F stays
		/// 1.23 with 2 decimals though its binary value lies just above 1.23.
		/// </summary>
		public static float Ceiling(float fltValue, int intDecimals)
		{
			// Decimal keeps the 7 significant digits a single carries, which a double would not.
			if (float.IsNaN(fltValue) || float.IsInfinity(fltValue) || Math.Abs(fltValue) > 1E15F)
				return fltValue;

			decimal decFactor = 1M;
			for (int intI = 0; intI < intDecimals; intI++)
				decFactor *= 10M;

			return (float)(Math.Ceiling((decimal)fltValue * decFactor) / decFactor);
		}

		#endregion
	}
}
