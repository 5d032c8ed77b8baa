namespace Privivan.Drawing
{
	using System;

	/// <summary>
	/// Color struct using HSL colours (Hue, Saturation, Lightness) 
	/// </summary>
	public struct HslColor
	{
		#region Static

		/// <summary>
		/// Default instance with hue, saturation and lightness all at 0; FromRgb starts from it and
		/// overwrites each field.
		/// </summary>
		public static readonly HslColor Empty = new HslColor();

		#endregion

		#region Attributes

		private float m_fltHue;
		private float m_fltSaturation;
		private float m_fltLightness;

		#endregion

		#region Constructors & Destructors

		/// <summary>
		/// Creates a new HslColor using values for Hue, Saturation, and Lightness
		/// </summary>
		/// <param name="fltHue">Hue</param>
		/// <param name="fltSaturation">Saturation</param>
		/// <param name="fltLightness">Lightness</param>
		public HslColor(float fltHue, float fltSaturation, float fltLightness)
		{
			// The constructor writes the fields directly, so the [0, 1] range checks in the
			// property setters do not run here.
			m_fltHue = fltHue;
			m_fltSaturation = fltSaturation;
			m_fltLightness = fltLightness;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the hue. Values inside [0, 1]
		/// </summary>
		public float Hue
		{
			get => m_fltHue;

			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException(nameof(value));
				}

				if (value > 1)
				{
					throw new ArgumentOutOfRangeException(nameof(value));
				}

				m_fltHue = value;
			}
		}

		/// <summary>
		/// Gets or sets the saturation. Values inside [0, 1]
		/// </summary>
		public float Saturation
		{
			get => m_fltSaturation;

			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException(nameof(value));
				}

				if (value > 1)
				{
					throw new ArgumentOutOfRangeException(nameof(value));
				}

				m_fltSaturation = value;

			}
		}

		/// <summary>
		/// Gets or sets the lightness. Values inside [0, 1]
		/// </summary>
		public float Lightness
		{
			get => m_fltLightness;

			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException(nameof(value));
				}

				if (value > 1)
				{
					throw new ArgumentOutOfRangeException(nameof(value));
				}

				m_fltLightness = value;
			}
		}

		#endregion

		#region Methods
	
		/// <summary>
		/// Converts this HSL color to an RGB color.
		/// </summary>
		/// <returns>The RGB color representation.</returns>
		public System.Drawing.Color ToRgb()
		{
			// Lightness sets the largest channel and (1 - Saturation) scales it down to the
			// smallest one. For example, L = 1 and S = 0.5 give 255 and 128.
			var max = (int)Math.Round(this.Lightness * 255.0f);
			var min = (int)Math.Round( (1.0f-this.Saturation) * (this.Lightness/1.0f) * 255.0f);
			// The spread between the largest and smallest channel, as a fraction of 255.
			var spread = (max - min)/255.0f;

			// Each sixth of the hue circle picks which channel is largest, which is smallest, and
			// which one ramps between them. 1530 is 6 * 255, so one full sixth of hue moves the
			// ramping channel across the whole spread.
			if (this.Hue >= 0 && this.Hue <= (1.0f/6.0f))
			{
				// With L = 1, S = 1 and Hue = 0, this gives max 255, ramp 0 and min 0, so the
				// result is pure red.
				var ramp = (int)Math.Round((this.Hue * spread * 1530.0f + min));
				return System.Drawing.Color.FromArgb(max, ramp, min);
			}

			else if ( this.Hue <= (2.0f/6.0f) )
			{
				// In the falling sixths the ramping channel starts at the largest value and drops
				// by the spread over the sixth.
				var ramp = (int)Math.Round(-((this.Hue - 1.0f/6.0f) * spread) * 1530.0f + max);
				return System.Drawing.Color.FromArgb(ramp, max, min);
			}
			else if ( this.Hue <= (3.0f/6.0f) )
			{
				var ramp = (int)Math.Round((this.Hue - 2.0f/6.0f) * spread * 1530.0f + min);
				return System.Drawing.Color.FromArgb(min, max, ramp);
			}
			else if ( this.Hue <= (4.0f/6.0f) )
			{
				var ramp = (int)Math.Round(-((this.Hue - 3.0f/6.0f) * spread) * 1530.0f + max);
				return System.Drawing.Color.FromArgb(min, ramp, max);
			}
			else if ( this.Hue <= (5.0f/6.0f) )
			{
				var ramp = (int)Math.Round((this.Hue - 4.0f/6.0f) * spread * 1530.0f + min);
				return System.Drawing.Color.FromArgb(ramp, min, max);
			}
			else if ( this.Hue <= 1.0f)
			{
				var ramp = (int)Math.Round(-((this.Hue - 5.0f/6.0f) * spread) * 1530.0f + max);
				return System.Drawing.Color.FromArgb(max, min, ramp);
			}
			return System.Drawing.Color.Black;
		}

		/// <summary>
		/// Creates a new instance of the <see cref="T:Privivan.Drawing.HslColor"/> struct based on RGB value.
		/// </summary>
		/// <param name="intColor">Int color.</param>
		/// <returns>The hls equivalent of the RGB value.</returns>
		public static HslColor FromRgb(System.Drawing.Color intColor)
		{
			// Every field is assigned through its property setter, so any result outside [0, 1]
			// throws instead of being stored.
			var result = Empty;

			int max, min;

			if (intColor.R > intColor.G)
			{
				max = intColor.R;
				min = intColor.G;
			}
			else
			{
				max = intColor.G;
				min = intColor.R;
			}

			// Blue can only raise the maximum or lower the minimum, never both, because the
			// red/green pair already satisfies min <= max.
			if (intColor.B > max)
				max = intColor.B;
			else if (intColor.B < min)
				min = intColor.B;

			int difference = max - min;

			//LUMINANCE	
			result.Lightness = max / 255.0f;

			//SATURATION
			if (max == 0)
				result.Saturation = 0;
			else
				result.Saturation = (float)difference / (float)max;

			//HUE
			float scalingFactor = 0.0f;
			
			// Grey input has a zero spread; the factor stays 0 so the hue becomes 0 instead of
			// dividing by zero.
			if (difference != 0)
				scalingFactor = 60.0f / (float)difference;

			if (max == intColor.R)
			{
				// Adding 360 keeps a negative angle on the circle, so the stored hue stays within
				// [0, 1).
				if (intColor.G < intColor.B)
				{
					result.Hue = (360.0f + scalingFactor * (intColor.G - intColor.B)) / 360.0f;
				}
				else
				{
					result.Hue = (scalingFactor * (intColor.G - intColor.B)) / 360.0f;
				}
			}
			else if (max == intColor.G)
			{
				result.Hue = (120.0f + scalingFactor * (intColor.B - intColor.R)) / 360.0f;
			}
			else if (max == intColor.B)
			{
				// Pure blue (0, 0, 255) gives (240 + 0) / 360, about 0.667.
				result.Hue = (240.0f + scalingFactor * (intColor.R - intColor.G)) / 360.0f;
			}
			else
			{
				result.Hue = 0;
			}
			return result;
		}
		#endregion

		#region Override Operators

		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		/// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
		public override int GetHashCode()
		{
			// Equal colours give equal sums. Different colours whose scaled components add up to
			// the same total share a hash code.
			return (int)((Hue * 10000000) + (Saturation * 10000000) + (Lightness * 10000000));
		}

		/// <summary>
		/// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
		/// </summary>
		/// <param name="obj">The <see cref="T:System.Object"/> to compare with the current <see cref="T:System.Object"/>.</param>
		/// <returns><c>true</c> if the specified <see cref="T:System.Object"/> is equal to the current
		/// <see cref="T:System.Object"/>; otherwise, <c>false</c>.</returns>
		public override bool Equals(object obj)
		{
			if (obj is HslColor)
			{
				var c = (HslColor)obj;
				// The float components are compared exactly, so colours that differ only by
				// rounding are not equal.
				return (this.Hue == c.Hue) && (this.Lightness == c.Lightness) && (this.Saturation == c.Saturation);
			}
			return false;
		}

		public static bool operator ==(HslColor c1, HslColor c2)
		{
			return c1.Equals(c2);
		}

		public static bool operator !=(HslColor c1, HslColor c2)
		{
			return !c1.Equals(c2);
		}

		#endregion
	}
}
