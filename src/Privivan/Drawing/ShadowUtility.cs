using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Privivan.Drawing
{
	public static class ShadowUtility
	{
		/// <summary>
		/// A brush for the shadow of the path: the shadow colour in the middle of the path, fading
		/// to transparent at its edge. The caller disposes it.
		/// </summary>
		public static PathGradientBrush CreateShadowBrush(GraphicsPath objPath, Color intShadowColor)
		{
			if (objPath == null)
				throw new ArgumentNullException(nameof(objPath));

			var objBrush = new PathGradientBrush(objPath);
			objBrush.CenterColor = intShadowColor;
			objBrush.SurroundColors = new Color[] { Color.FromArgb(0, intShadowColor) };
			return objBrush;
		}
	}
}
