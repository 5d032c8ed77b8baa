using System.Drawing.Imaging;

namespace Privivan.Drawing
{
	/// <summary>
	/// Colour matrices for drawing images see-through, in grey or greyed out (disabled). Alpha runs
	/// from 0 (invisible) to 1 (opaque).
	/// </summary>
	public static class ColorMatrixUtility
	{
		// The luminance weights of red, green and blue (ITU-R BT.601).
		private const float RedWeight = 0.299F;
		private const float GreenWeight = 0.587F;
		private const float BlueWeight = 0.114F;

		/// <summary>
		/// Keeps the colours and scales the alpha channel.
		/// </summary>
		public static ColorMatrix CreateTransparentColorMatrix(float fltAlpha)
		{
			return new ColorMatrix(new float[][]
			{
				new float[] { 1, 0, 0, 0, 0 },
				new float[] { 0, 1, 0, 0, 0 },
				new float[] { 0, 0, 1, 0, 0 },
				new float[] { 0, 0, 0, fltAlpha, 0 },
				new float[] { 0, 0, 0, 0, 1 }
			});
		}

		/// <summary>
		/// Turns each colour into its luminance grey and scales the alpha channel.
		/// </summary>
		public static ColorMatrix CreateGrayScaleColorMatrix(float fltAlpha)
		{
			return CreateGrayMatrixInternal(1F, 0F, fltAlpha);
		}

		/// <summary>
		/// A pale grey, as disabled pictures are drawn: the luminance grey at half contrast,
		/// lifted towards white, so black becomes 50% grey and white stays white.
		/// </summary>
		public static ColorMatrix CreateDisabledColorMatrix(float fltAlpha)
		{
			return CreateGrayMatrixInternal(0.5F, 0.5F, fltAlpha);
		}

		/// <summary>
		/// grey = luminance * contrast + lift, for each of red, green and blue.
		/// </summary>
		private static ColorMatrix CreateGrayMatrixInternal(float fltContrast, float fltLift, float fltAlpha)
		{
			float fltRed = RedWeight * fltContrast;
			float fltGreen = GreenWeight * fltContrast;
			float fltBlue = BlueWeight * fltContrast;

			// GDI+ multiplies a row vector with the matrix: row i holds what input channel i adds
			// to each output channel.
			return new ColorMatrix(new float[][]
			{
				new float[] { fltRed, fltRed, fltRed, 0, 0 },
				new float[] { fltGreen, fltGreen, fltGreen, 0, 0 },
				new float[] { fltBlue, fltBlue, fltBlue, 0, 0 },
				new float[] { 0, 0, 0, fltAlpha, 0 },
				new float[] { fltLift, fltLift, fltLift, 0, 1 }
			});
		}
	}
}
