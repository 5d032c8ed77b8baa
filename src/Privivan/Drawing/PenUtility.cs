using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Privivan.Drawing
{
	public static class PenUtility
	{
		#region GetWidth()

		/// <summary>
		/// The width of the pen; no pen has no width.
		/// </summary>
		public static float GetWidth(Pen objPen)
		{
			return objPen != null ? objPen.Width : 0F;
		}

		#endregion

		#region SetPenDashStyle()

		/// <summary>
		/// Sets the dash style so that one unit of the dash pattern is fltPatternScaling long in
		/// the units the pen draws in, whatever the pen's width. GDI+ measures dashes in pen
		/// widths, so the standard pattern is scaled by fltPatternScaling / Width: a pen as wide as
		/// the scaling gets the standard pattern. A custom style scales the pen's own pattern.
		/// </summary>
		public static void SetPenDashStyle(Pen objPen, DashStyle intDashStyle, float fltPatternScaling)
		{
			float[] arrPattern;

			switch (intDashStyle)
			{
				case DashStyle.Dash:
					arrPattern = new float[] { 3, 1 };
					break;
				case DashStyle.Dot:
					arrPattern = new float[] { 1, 1 };
					break;
				case DashStyle.DashDot:
					arrPattern = new float[] { 3, 1, 1, 1 };
					break;
				case DashStyle.DashDotDot:
					arrPattern = new float[] { 3, 1, 1, 1, 1, 1 };
					break;
				case DashStyle.Custom:
					arrPattern = objPen.DashStyle == DashStyle.Custom ? objPen.DashPattern : null;
					break;
				default:
					arrPattern = null;
					break;
			}

			float fltFactor = objPen.Width > 0 ? fltPatternScaling / objPen.Width : 0F;

			if (arrPattern == null || fltFactor <= 0 || float.IsInfinity(fltFactor) || float.IsNaN(fltFactor))
			{
				objPen.DashStyle = intDashStyle == DashStyle.Custom ? DashStyle.Solid : intDashStyle;
				return;
			}

			float[] arrScaled = new float[arrPattern.Length];
			for (int intI = 0; intI < arrPattern.Length; intI++)
				arrScaled[intI] = arrPattern[intI] * fltFactor;

			// Setting a pattern makes the style Custom.
			objPen.DashPattern = arrScaled;
		}

		#endregion
	}
}
