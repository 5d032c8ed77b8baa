/*
 * Static helpers for System.Drawing colors: HSL adjustments, grayscale, blending, inversion,
 * opacity scaling, packing into a red-in-low-byte uint, random known colors, and conversion to and
 * from "#" hex strings. One array of all KnownColor values feeds both the random picker and a
 * lazily built, lock-guarded table that maps ARGB integers to named non-system colors.
 * TryParseColor runs each parsed hex value through that table, and ToString writes a form the
 * parser reads back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;

using Privivan.Collections;
using Privivan.Text;

namespace Privivan.Drawing
{
	public static class ColorUtility
	{
		#region Constants
		/// <summary>
		/// Luminance weights for ColorToGrayScale; they sum to 1.0, which keeps the gray level
		/// within 0..255.
		/// </summary>
		public const float	GRAY_RED	 = 0.3f;
		public const float	GRAY_GREEN	 = 0.59f;
		public const float	GRAY_BLUE	 = 0.11f;
		#endregion


		#region BrightnessSaturationHue


		/// <summary>
		/// Replaces the HSL lightness outright; the Modify variants below multiply the current
		/// component by the factor instead.
		/// </summary>
		public static Color SetBrightness(Color intColor, float fltBrightness)
		{
			HslColor objHsl = HslColor.FromRgb(intColor);
			objHsl.Lightness = fltBrightness;
			return objHsl.ToRgb();
		}

		public static Color ModifyBrightness(Color intColor, float fltBrightness)
		{
			HslColor objHsl = HslColor.FromRgb(intColor);
			objHsl.Lightness *= fltBrightness;
			return objHsl.ToRgb();
		}

		public static Color SetSaturation(Color intColor, float fltSaturation)
		{
			HslColor objHsl = HslColor.FromRgb(intColor);
			objHsl.Saturation = fltSaturation;
			return objHsl.ToRgb();
		}

		public static Color ModifySaturation(Color intColor, float fltSaturation)
		{
			HslColor objHsl = HslColor.FromRgb(intColor);
			objHsl.Saturation *= fltSaturation;
			return objHsl.ToRgb();
		}

		public static Color SetHue(Color intColor, float fltHue)
		{
			HslColor objHsl = HslColor.FromRgb(intColor);
			objHsl.Hue = fltHue;
			return objHsl.ToRgb();
		}

		/// <summary>
		/// Because the hue is multiplied, a hue of zero stays zero for any factor.
		/// </summary>
		public static Color ModifyHue(Color intColor, float fltHue)
		{
			HslColor objHsl = HslColor.FromRgb(intColor);
			objHsl.Hue *= fltHue;
			return objHsl.ToRgb();
		}
		#endregion


		#region HLS Color


		public static HslColor ToHsl(this Color intColor)
		{
			return HslColor.FromRgb(intColor);
		}

		#endregion


		#region KnownColors


		/// <summary>
		/// Includes system colors; both GetRandomKnownColor and KnownColorLookup read this array.
		/// </summary>
		private static readonly KnownColor[] s_arrKnownColors = (KnownColor[])Enum.GetValues(typeof(KnownColor));

		public static Color GetRandomKnownColor(this Random objRandom)
		{
			int intResult = objRandom.Next(0, s_arrKnownColors.Length - 1);
			return Color.FromKnownColor(s_arrKnownColors[intResult]);
		}

		public static Color GetRandomKnownColor()
		{
			Random objRandom = new Random();
			return GetRandomKnownColor(objRandom);
		}
		#endregion


		#region Color Blending

		/// <summary>
		/// For example, (100, 150, 200) gives 30 + 88.5 + 22 = 140.5, which truncates to gray 140;
		/// alpha is kept.
		/// </summary>
		public static Color ColorToGrayScale(Color intColor)
		{
			int intGrayScale = (int)(intColor.R * GRAY_RED + intColor.G * GRAY_GREEN + intColor.B * GRAY_BLUE);
			return(Color.FromArgb(intColor.A, intGrayScale, intGrayScale, intGrayScale));
		}

		/// <summary>
		/// Takes the truncating mean of each channel and drops alpha, so the result is opaque:
		/// (255,0,0) with (0,0,255) gives (127,0,127).
		/// </summary>
		public static Color GetBlendedColor(Color intColor1, Color intColor2)
		{
			int intRed = ((intColor1.R + intColor2.R) / 2);
			int intGreen = ((intColor1.G + intColor2.G) / 2);
			int intBlue = ((intColor1.B + intColor2.B) / 2);

			return(Color.FromArgb(intRed, intGreen, intBlue));
		}

		/// <summary>
		/// intNewAlpha weights intColor1 on a 0..255 scale and intColor2 gets the rest, alpha
		/// included: 255 returns intColor1, 0 returns intColor2, and 128 with red 255 against 0
		/// gives 128.
		/// </summary>
		public static Color GetAlphaBlendedColor(Color intColor1, Color intColor2, int intNewAlpha)
		{
			int intRed = ((intColor1.R * intNewAlpha + (255 - intNewAlpha) * intColor2.R) / 255);
			int intGreen = ((intColor1.G * intNewAlpha + (255 - intNewAlpha) * intColor2.G) / 255);
			int intBlue = ((intColor1.B * intNewAlpha + (255 - intNewAlpha) * intColor2.B) / 255);
			int intAlpha = ((intColor1.A * intNewAlpha + (255 - intNewAlpha) * intColor2.A) / 255);

			return(Color.FromArgb(intAlpha, intRed, intGreen, intBlue));
		}

		// the result has no transparency
		public static Color GetAlphaBlendedColorHighRes(Color intColor1, Color intColor2, int intAlpha1)
		{
			// Below 100 the weight is a percent, otherwise per mille, so 50 and 500 both mean half
			// while 100 means ten percent; adding intDenom/2 rounds to nearest, e.g. 25 with red
			// 200 over 100 gives (5000 + 7500 + 50) / 100 = 125.
			int intDenom, intAlpha2;
			if (intAlpha1 < 100)
			{
				// 2 significant digits
				intAlpha2 = 100 - intAlpha1;
				intDenom = 100;
			}
			else
			{
				// 3 significant digits
				intAlpha2 = 1000 - intAlpha1;
				intDenom = 1000;
			}

			// alpha blend each color channel with
			// rounding and normalization
			int intRed = (intAlpha1 * intColor1.R + intAlpha2 * intColor2.R + intDenom / 2) / intDenom;
			int intGreen = (intAlpha1 * intColor1.G + intAlpha2 * intColor2.G + intDenom / 2) / intDenom;
			int intBlue = (intAlpha1 * intColor1.B + intAlpha2 * intColor2.B + intDenom / 2) / intDenom;

			return Color.FromArgb(intRed, intGreen, intBlue);
		}
		#endregion


		#region Invert Color

		public static Color GetInvertedColor(Color intColor)
		{
			int intRed = 255 - intColor.R;
			int intGreen = 255 - intColor.G;
			int intBlue = 255 - intColor.B;

			return(Color.FromArgb(intColor.A, intRed, intGreen, intBlue));
		}
		#endregion


		#region Extension Methods


		/// <summary>
		/// For example, (0x11, 0x22, 0x33) packs to 0x00332211; FromRgb reverses this layout,
		/// ignoring the top byte and taking alpha from intAlpha.
		/// </summary>
		public static uint ToRgb(byte intRed, byte intGreen, byte intBlue)
		{
			return (((uint)intRed) | (((uint)intGreen) << 8) | (((uint)intBlue) << 16));
		}

		public static uint ToRgb(this Color intColor)
		{
			return ToRgb(intColor.R, intColor.G, intColor.B);
		}

		public static Color FromRgb(uint intRgb, byte intAlpha = 255)
		{
			uint intRed = (intRgb & 0x000000FF);
			uint intGreen = ((intRgb & 0x0000FF00) >> 8);
			uint intBlue = ((intRgb & 0x00FF0000) >> 16);

			return (Color.FromArgb(intAlpha, (int)intRed, (int)intGreen, (int)intBlue));
		}

		public static bool IsTransparent(this Color intColor)
		{
			return (intColor.A == 0);
		}

		public static bool IsSemiTransparent(Color intColor)
		{
			return (intColor.A < 255);
		}

		#endregion


		#region Opacity


		/// <summary>
		/// Scales the existing alpha with truncation (200 at 0.5 gives 100); factors of 1 or more
		/// return the color unchanged, so opacity is never raised.
		/// </summary>
		public static Color SetOpacity(Color intColor, float fltOpacity)
		{
			if (fltOpacity < 1.0f)
			{
				return Color.FromArgb((int)(intColor.A * fltOpacity), intColor);
			}
			return(intColor);
		}


		#endregion


		#region Known Colors

		private static Dictionary<int, Color>	s_objKnownColorLookup   = null;
		private static readonly object s_objColorLock = new object();

		/// <summary>
		/// Only non-system known colors are keyed by ARGB, so system colors never come back from a
		/// lookup; locking each access keeps concurrent first callers from building the table
		/// twice.
		/// </summary>
		private static Dictionary<int, Color> KnownColorLookup
		{
			get
			{
				lock (s_objColorLock)
				{
					if (s_objKnownColorLookup == null)
					{
						s_objKnownColorLookup = new Dictionary<int, Color>();
						for(int i = 0; i < s_arrKnownColors.Length; i++)
						{
							Color intColor = Color.FromKnownColor(s_arrKnownColors[i]);
							if (!intColor.IsSystemColor)
							{
								int intArgb = intColor.ToArgb();
								s_objKnownColorLookup.AddIfNotExists(intArgb, intColor);
							}
						}
					}
					return(s_objKnownColorLookup);
				}
			}
		}

		/// <summary>
		/// Returns the named known color with this exact ARGB, or else an unnamed color from the
		/// same value; the Color overload below returns its argument instead.
		/// </summary>
		public static Color ToKnownColor(int intArgb)
		{
			Color intColor = Color.Black;
			if (KnownColorLookup.TryGetValue(intArgb, out intColor))
			{
				return(intColor);
			}
			return(Color.FromArgb(intArgb));
		}

		public static Color ToKnownColor(Color intColor)
		{
			int intArgb = intColor.ToArgb();

			Color intKnownColor = Color.Black;
			if (KnownColorLookup.TryGetValue(intArgb, out intKnownColor))
			{
				return(intKnownColor);
			}

			return(intColor);
		}
		#endregion


		#region Color Parsing


		/// <summary>
		/// After trimming and lower-casing, input must start with "#" or the result is false with
		/// Black; the rest is tried as hex, then as a decimal integer, then as a known color name.
		/// </summary>
		public static bool TryParseColor(string strColor, out Color intOutColor)
		{
			intOutColor = Color.Black;
			if (!String.IsNullOrWhiteSpace(strColor))
			{
				//trim and switch to lower-case for parsing
				strColor = StringUtility.Trim(strColor).ToLower();

				if (strColor.StartsWith("#"))
				{
					// #rrggbb format
					strColor = strColor.Substring(1);
				}
				else
				{
					return false;
				}

				// try to parse hex color value (like "FF0059E1")
				int intArgb;
				if (Int32.TryParse(strColor, global::System.Globalization.NumberStyles.HexNumber, global::System.Globalization.NumberFormatInfo.InvariantInfo, out intArgb)
					|| Int32.TryParse(strColor, global::System.Globalization.NumberStyles.Integer, global::System.Globalization.NumberFormatInfo.InvariantInfo, out intArgb))
				{
					// RGB only specified       (only RGB exists.  ex. "C0C0" out of "FFC0C0C0")
					if (intArgb >= 0 && intArgb <= 0x00FFFFFF)
					{
						intArgb |= unchecked((int)0xFF000000);
					}
					intOutColor = ColorUtility.ToKnownColor(intArgb);
					return true;
				}
				else
				{
					// try to parse common known color names (ex. "red", "cornflowerblue")
					try
					{
						// An unrecognized name yields a color whose IsKnownColor is false, and
						// that color is rejected.
						Color intNamedColor = Color.FromName(strColor);
						if (intNamedColor.IsKnownColor)
						{
							intOutColor = intNamedColor;
							return true;
						}
					}
					catch { }
				}
			}

			return false;
		}

		public static Color ParseColor(string strColor, Color intDefaultColor)
		{
			if (TryParseColor(strColor, out Color intOutColor))
			{
				return (intOutColor);
			}
			return (intDefaultColor);
		}

		public static readonly Color DefaultColor = Color.Black;


		#endregion


		#region ToColorString Methods


		public static string ToString(Color intColor)
		{
			return ToString(intColor, "#");
		}

		/// <summary>
		/// Writes A, R, G and B as two uppercase hex digits each after an optional prefix, and
		/// drops the alpha pair when opaque: (255, 17, 34, 51) gives "#112233", while the same
		/// color with alpha 0x80 gives "#80112233".
		/// </summary>
		public static string ToString(Color intColor, string strPrefix)
		{
			byte[] intData = new byte[4] { intColor.A, intColor.R, intColor.G, intColor.B };
			char[] chrDigit = new char[intData.Length * 2];
			for (int i = 0; i < intData.Length; i++)
			{
				int intDigit = ((int)intData[i]);
				chrDigit[i * 2] = m_arrHexDigits[intDigit >> 4];
				chrDigit[i * 2 + 1] = m_arrHexDigits[intDigit & 0xF];
			}

			string strString = new string(chrDigit);

			StringBuilder objSB = new StringBuilder(chrDigit.Length);
			if (!String.IsNullOrEmpty(strPrefix))
			{
				objSB.Append(strPrefix);
			}

			//---simplify result from "#FF112233" to "#112233" for full opacity
			if (intColor.A == 0xFF)
			{
				objSB.Append(strString.Substring(2));
			}
			else
			{
				objSB.Append(strString);
			}

			return objSB.ToString();
		}
		private static readonly char[] m_arrHexDigits = {
            '0', '1', '2', '3', '4', '5', '6', '7',
            '8', '9', 'A', 'B', 'C', 'D', 'E', 'F'
        };
		#endregion
	}
}
