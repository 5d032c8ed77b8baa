using System;

namespace Privivan.Drawing
{
	/// <summary>
	/// Steps a zoom (or page scale) factor, where 1 is true size.
	/// </summary>
	public static class ZoomUtility
	{
		/// <summary>
		/// Adds the increment (e.g. 0.1 for ten percent; negative to zoom out) to the zoom and keeps
		/// the result within the minimum and maximum: 1.0 + 0.1 gives 1.1, 0.05 - 0.1 with a
		/// minimum of 0.01 gives 0.01.
		/// </summary>
		public static float ZoomIncrementF(float fltZoom, float fltIncrement, float fltMinimum, float fltMaximum)
		{
			// Rounded to whole percent, so repeated steps do not drift by float error.
			float fltResult = (float)Math.Round(fltZoom + fltIncrement, 2);

			return Math.Max(fltMinimum, Math.Min(fltMaximum, fltResult));
		}
	}
}
