using System;
using System.Drawing.Imaging;

namespace Privivan.Drawing
{
	/// <summary>
	/// A 5x5 colour matrix in the GDI+ convention: a colour is the row [r g b a 1] (components
	/// 0..1) and is multiplied from the left, so A * B applies A first and then B. The factories
	/// build the picture corrections (brightness, contrast, hue, saturation, temperature,
	/// negative, sepia, grayscale, transparency).
	/// </summary>
	[Serializable]
	public struct ColorMatrix5x5
	{
		private const int Order = 5;

		/// <summary>
		/// Luminance weights (sRGB/BT.709) that hue and saturation keep.
		/// </summary>
		private const float LumR = 0.213f, LumG = 0.715f, LumB = 0.072f;

		/// <summary>
		/// Row-major elements; null stands for the identity, so default(ColorMatrix5x5) is the identity.
		/// </summary>
		private float[] m_arrElements;

		private ColorMatrix5x5(float[] arrElements)
		{
			m_arrElements = arrElements;
		}

		/// <summary>
		/// Gets the identity (no colour change).
		/// </summary>
		public static ColorMatrix5x5 Identity
		{
			get { return new ColorMatrix5x5(null); }
		}

		/// <summary>
		/// Gets the element in a row and column.
		/// </summary>
		public float this[int intRow, int intColumn]
		{
			get
			{
				if (intRow < 0 || intRow >= Order)
					throw new ArgumentOutOfRangeException(nameof(intRow));
				if (intColumn < 0 || intColumn >= Order)
					throw new ArgumentOutOfRangeException(nameof(intColumn));
				if (m_arrElements == null)
					return intRow == intColumn ? 1f : 0f;
				return m_arrElements[intRow * Order + intColumn];
			}
		}

		/// <summary>
		/// Gets a value indicating whether the matrix changes no colour.
		/// </summary>
		public bool IsIdentity
		{
			get
			{
				if (m_arrElements == null)
					return true;
				for (int i = 0; i < Order; i++)
					for (int j = 0; j < Order; j++)
						if (m_arrElements[i * Order + j] != (i == j ? 1f : 0f))
							return false;
				return true;
			}
		}

		private static float[] CreateIdentityElements()
		{
			float[] arrElements = new float[Order * Order];
			for (int i = 0; i < Order; i++)
				arrElements[i * Order + i] = 1f;
			return arrElements;
		}

		/// <summary>
		/// Builds a matrix from a 3x3 colour part (rows are the input r, g, b; columns the output),
		/// a translation added to r, g and b, and an alpha scale.
		/// </summary>
		private static ColorMatrix5x5 Create(float[,] arrColor, float fltTranslation, float fltAlpha)
		{
			float[] arrElements = CreateIdentityElements();
			for (int i = 0; i < 3; i++)
			{
				for (int j = 0; j < 3; j++)
					arrElements[i * Order + j] = arrColor[i, j];
				arrElements[4 * Order + i] = fltTranslation;
			}
			arrElements[3 * Order + 3] = fltAlpha;
			return new ColorMatrix5x5(arrElements);
		}

		/// <summary>
		/// The colour part of a matrix given with the output components as rows (as colour
		/// filters are usually written), turned into this convention.
		/// </summary>
		private static float[,] Transpose(float[,] arrColor)
		{
			float[,] arrResult = new float[3, 3];
			for (int i = 0; i < 3; i++)
				for (int j = 0; j < 3; j++)
					arrResult[i, j] = arrColor[j, i];
			return arrResult;
		}

		/// <summary>
		/// Blends the identity into a colour part: 0 keeps colours, 1 is the full effect.
		/// </summary>
		private static float[,] Blend(float[,] arrColor, float fltAmount)
		{
			float[,] arrResult = new float[3, 3];
			for (int i = 0; i < 3; i++)
				for (int j = 0; j < 3; j++)
					arrResult[i, j] = (i == j ? 1f - fltAmount : 0f) + arrColor[i, j] * fltAmount;
			return arrResult;
		}

		/// <summary>
		/// Adds fltBrightness (-1..1) to red, green and blue.
		/// </summary>
		public static ColorMatrix5x5 CreateBrightness(float fltBrightness)
		{
			return Create(new float[,] { { 1f, 0f, 0f }, { 0f, 1f, 0f }, { 0f, 0f, 1f } }, fltBrightness, 1f);
		}

		/// <summary>
		/// Changes the contrast by fltPercent (-100 gives flat grey, 0 no change, 100 doubles it)
		/// about the middle grey.
		/// </summary>
		public static ColorMatrix5x5 CreateContrastPercent(float fltPercent)
		{
			float fltFactor = 1f + fltPercent / 100f;
			float fltTranslation = 0.5f * (1f - fltFactor);
			return Create(new float[,] { { fltFactor, 0f, 0f }, { 0f, fltFactor, 0f }, { 0f, 0f, fltFactor } }, fltTranslation, 1f);
		}

		/// <summary>
		/// Turns the hue by fltDegrees, keeping the luminance.
		/// </summary>
		public static ColorMatrix5x5 CreateHue(float fltDegrees)
		{
			double dblRadians = fltDegrees * Math.PI / 180.0;
			float c = (float)Math.Cos(dblRadians), s = (float)Math.Sin(dblRadians);
			float[,] arrOutputRows =
			{
				{ LumR + c * (1f - LumR) - s * LumR, LumG - c * LumG - s * LumG, LumB - c * LumB + s * (1f - LumB) },
				{ LumR - c * LumR + s * 0.143f, LumG + c * (1f - LumG) + s * 0.140f, LumB - c * LumB - s * 0.283f },
				{ LumR - c * LumR - s * (1f - LumR), LumG - c * LumG + s * LumG, LumB + c * (1f - LumB) + s * LumB }
			};
			return Create(Transpose(arrOutputRows), 0f, 1f);
		}

		/// <summary>
		/// Scales the saturation by fltSaturation (0 is grey, 1 no change), keeping the luminance.
		/// </summary>
		public static ColorMatrix5x5 CreateSaturation(float fltSaturation)
		{
			float s = fltSaturation;
			float[,] arrOutputRows =
			{
				{ LumR + (1f - LumR) * s, LumG - LumG * s, LumB - LumB * s },
				{ LumR - LumR * s, LumG + (1f - LumG) * s, LumB - LumB * s },
				{ LumR - LumR * s, LumG - LumG * s, LumB + (1f - LumB) * s }
			};
			return Create(Transpose(arrOutputRows), 0f, 1f);
		}

		/// <summary>
		/// Warms (positive, more red, less blue) or cools (negative) the colours; fltTemperature
		/// runs from -1 to 1 and changes red and blue by up to a fifth.
		/// </summary>
		public static ColorMatrix5x5 CreateTemperature(float fltTemperature)
		{
			float fltChange = 0.2f * fltTemperature;
			return Create(new float[,] { { 1f + fltChange, 0f, 0f }, { 0f, 1f, 0f }, { 0f, 0f, 1f - fltChange } }, 0f, 1f);
		}

		/// <summary>
		/// Inverts the colours by fltAmount (0 none, 1 the full negative).
		/// </summary>
		public static ColorMatrix5x5 CreateInvert(float fltAmount)
		{
			float fltFactor = 1f - 2f * fltAmount;
			return Create(new float[,] { { fltFactor, 0f, 0f }, { 0f, fltFactor, 0f }, { 0f, 0f, fltFactor } }, fltAmount, 1f);
		}

		/// <summary>
		/// Tones the colours sepia by fltAmount (0 none, 1 full sepia).
		/// </summary>
		public static ColorMatrix5x5 CreateSepia(float fltAmount)
		{
			float[,] arrOutputRows =
			{
				{ 0.393f, 0.769f, 0.189f },
				{ 0.349f, 0.686f, 0.168f },
				{ 0.272f, 0.534f, 0.131f }
			};
			return Create(Blend(Transpose(arrOutputRows), fltAmount), 0f, 1f);
		}

		/// <summary>
		/// Turns the colours grey by fltAmount (0 none, 1 full grey) with the BT.601 luma weights.
		/// </summary>
		public static ColorMatrix5x5 CreateGrayScaleBt601(float fltAmount)
		{
			float[,] arrOutputRows =
			{
				{ 0.299f, 0.587f, 0.114f },
				{ 0.299f, 0.587f, 0.114f },
				{ 0.299f, 0.587f, 0.114f }
			};
			return Create(Blend(Transpose(arrOutputRows), fltAmount), 0f, 1f);
		}

		/// <summary>
		/// Makes the picture fltTransparency (0 opaque, 1 invisible) transparent.
		/// </summary>
		public static ColorMatrix5x5 CreateTransparency(float fltTransparency)
		{
			return Create(new float[,] { { 1f, 0f, 0f }, { 0f, 1f, 0f }, { 0f, 0f, 1f } }, 0f, 1f - fltTransparency);
		}

		/// <summary>
		/// Gets the matrix that applies objFirst and then objSecond.
		/// </summary>
		public static ColorMatrix5x5 operator *(ColorMatrix5x5 objFirst, ColorMatrix5x5 objSecond)
		{
			if (objFirst.m_arrElements == null)
				return objSecond;
			if (objSecond.m_arrElements == null)
				return objFirst;

			float[] arrResult = new float[Order * Order];
			for (int i = 0; i < Order; i++)
			{
				for (int j = 0; j < Order; j++)
				{
					float fltSum = 0f;
					for (int k = 0; k < Order; k++)
						fltSum += objFirst.m_arrElements[i * Order + k] * objSecond.m_arrElements[k * Order + j];
					arrResult[i * Order + j] = fltSum;
				}
			}
			return new ColorMatrix5x5(arrResult);
		}

		/// <summary>
		/// Gets the GDI+ colour matrix.
		/// </summary>
		public ColorMatrix ToColorMatrix()
		{
			float[][] arrRows = new float[Order][];
			for (int i = 0; i < Order; i++)
			{
				arrRows[i] = new float[Order];
				for (int j = 0; j < Order; j++)
					arrRows[i][j] = this[i, j];
			}
			return new ColorMatrix(arrRows);
		}
	}
}
