using System;

namespace Privivan
{
	public static class RandomUtility
	{
		/// <summary>
		/// A random single from fltMinimum (inclusive) to fltMaximum (exclusive).
		/// </summary>
		public static float NextF(this Random objRandom, float fltMinimum, float fltMaximum)
		{
			return (float)(fltMinimum + (fltMaximum - (double)fltMinimum) * objRandom.NextDouble());
		}
	}
}
