/*
 * Verifies colour corrections built as 5x5 matrices by pushing single colours through them and
 * comparing each component to three decimals. A test builds one correction, or multiplies several
 * into a chain. It then converts the result to a GDI+ ColorMatrix and reads back r, g, b, a
 * through a local row-vector multiply.
 */
using System.Drawing.Imaging;
using Privivan.Drawing;
using Xunit;

namespace ImagePrint.Tests
{
	/// <summary>
	/// The picture corrections of image shapes are chained colour matrices (PictureFormat).
	/// </summary>
	public class ColorMatrixTests
	{
		/// <summary>
		/// Applies the GDI+ matrix to a colour given as r, g, b, a (0..1): the row [r g b a 1]
		/// times the matrix.
		/// </summary>
		private static float[] Transform(ColorMatrix5x5 objMatrix, float fltRed, float fltGreen, float fltBlue, float fltAlpha)
		{
			ColorMatrix objColorMatrix = objMatrix.ToColorMatrix();
			float[] arrInput = { fltRed, fltGreen, fltBlue, fltAlpha, 1f };
			float[] arrOutput = new float[4];
			// Only the four colour outputs are computed. The constant 1 in the fifth input slot
			// adds row 4 of the matrix to every output, which is how an offset such as brightness
			// 0.2 turns 0.2 into 0.4.
			for (int j = 0; j < 4; j++)
				for (int k = 0; k < 5; k++)
					arrOutput[j] += arrInput[k] * objColorMatrix[k, j];
			return arrOutput;
		}

		private static void AssertColor(float[] arrExpected, float[] arrActual)
		{
			for (int i = 0; i < arrExpected.Length; i++)
				Assert.Equal(arrExpected[i], arrActual[i], 3);
		}

		[Fact]
		public void BrightnessAddsToEveryColourComponentButNotToAlpha()
		{
			AssertColor(new[] { 0.4f, 0.6f, 0.8f, 1f }, Transform(ColorMatrix5x5.CreateBrightness(0.2f), 0.2f, 0.4f, 0.6f, 1f));
		}

		[Fact]
		public void ContrastSpreadsAroundMiddleGreyAndMinusHundredFlattensIt()
		{
			// Contrast 100 doubles each component's distance from 0.5, so 0.7 becomes 0.9, 0.3
			// becomes 0.1 and 0.5 stays. Contrast -100 maps every component to 0.5.
			AssertColor(new[] { 0.5f, 0.5f, 0.5f, 1f }, Transform(ColorMatrix5x5.CreateContrastPercent(100f), 0.5f, 0.5f, 0.5f, 1f));
			AssertColor(new[] { 0.9f, 0.1f, 0.5f, 1f }, Transform(ColorMatrix5x5.CreateContrastPercent(100f), 0.7f, 0.3f, 0.5f, 1f));
			AssertColor(new[] { 0.5f, 0.5f, 0.5f, 1f }, Transform(ColorMatrix5x5.CreateContrastPercent(-100f), 0.9f, 0.1f, 0.3f, 1f));
		}

		[Fact]
		public void ChainedCorrectionsApplyLeftFirst()
		{
			// Brightness then full negative: (0.2 + 0.1) inverted is 0.7, not 1 - 0.2 + 0.1.
			ColorMatrix5x5 objChain = ColorMatrix5x5.CreateBrightness(0.1f) * ColorMatrix5x5.CreateInvert(1f);
			AssertColor(new[] { 0.7f, 0.7f, 0.7f, 1f }, Transform(objChain, 0.2f, 0.2f, 0.2f, 1f));
		}

		[Fact]
		public void NeutralCorrectionsLeaveTheIdentity()
		{
			Assert.True(ColorMatrix5x5.Identity.IsIdentity);
			// Hue 0, saturation 1 and temperature 0 are each neutral, so their product is still
			// the identity, while sepia at 0.5 changes colours.
			Assert.True((ColorMatrix5x5.CreateHue(0f) * ColorMatrix5x5.CreateSaturation(1f) * ColorMatrix5x5.CreateTemperature(0f)).IsIdentity);
			Assert.False(ColorMatrix5x5.CreateSepia(0.5f).IsIdentity);
		}

		[Fact]
		public void GreyKeepsItsLuminanceUnderHueAndSaturation()
		{
			AssertColor(new[] { 0.4f, 0.4f, 0.4f, 1f }, Transform(ColorMatrix5x5.CreateHue(90f), 0.4f, 0.4f, 0.4f, 1f));
			AssertColor(new[] { 0.4f, 0.4f, 0.4f, 1f }, Transform(ColorMatrix5x5.CreateSaturation(0f), 0.4f, 0.4f, 0.4f, 1f));
		}

		[Fact]
		public void TransparencyScalesOnlyAlpha()
		{
			// Transparency 0.75 leaves alpha at 1 - 0.75 = 0.25, and r, g, b pass through
			// unchanged.
			AssertColor(new[] { 0.3f, 0.6f, 0.9f, 0.25f }, Transform(ColorMatrix5x5.CreateTransparency(0.75f), 0.3f, 0.6f, 0.9f, 1f));
		}

		[Fact]
		public void GreyScaleUsesTheBt601Weights()
		{
			// For (1, 0.5, 0) the weights give 0.299 + 0.2935 = 0.5925, the value expected on all
			// three channels.
			float fltLuma = 0.299f * 1f + 0.587f * 0.5f + 0.114f * 0f;
			AssertColor(new[] { fltLuma, fltLuma, fltLuma, 1f }, Transform(ColorMatrix5x5.CreateGrayScaleBt601(1f), 1f, 0.5f, 0f, 1f));
		}
	}
}
