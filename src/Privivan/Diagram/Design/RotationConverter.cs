using System;
using System.ComponentModel;
using System.Globalization;

namespace Privivan.Diagram.Design
{
	/// <summary>
	/// Converts a rotation in degrees to and from text such as "45°", and offers the multiples of
	/// 45° as standard values. Parsed angles are brought into 0° up to (not including) 360°.
	/// </summary>
	public class RotationConverter : TypeConverter
	{
		/// <summary>
		/// The sign that follows an angle.
		/// </summary>
		public const string DegreeSign = "\u00B0";

		private static readonly float[] s_arrStandardValues = { 0f, 45f, 90f, 135f, 180f, 225f, 270f, 315f };

		public override bool CanConvertTo(ITypeDescriptorContext objContext, Type objDestinationType)
		{
			return typeof(string) == objDestinationType || base.CanConvertTo(objContext, objDestinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext objContext, CultureInfo objCulture, object value, Type objDestinationType)
		{
			if (typeof(string) == objDestinationType && value is float)
				return ((float)value).ToString("0.##", objCulture ?? CultureInfo.CurrentCulture) + DegreeSign;

			return base.ConvertTo(objContext, objCulture, value, objDestinationType);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext objContext, Type objSourceType)
		{
			return typeof(string) == objSourceType || base.CanConvertFrom(objContext, objSourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext objContext, CultureInfo objCulture, object value)
		{
			string strValue = value as string;
			if (strValue == null)
				return base.ConvertFrom(objContext, objCulture, value);

			strValue = strValue.Trim();
			if (strValue.EndsWith(DegreeSign, StringComparison.Ordinal))
				strValue = strValue.Substring(0, strValue.Length - DegreeSign.Length).TrimEnd();

			// Empty text is no rotation.
			if (strValue.Length == 0)
				return 0f;

			float fltValue;
			if (float.TryParse(strValue, NumberStyles.Float, objCulture ?? CultureInfo.CurrentCulture, out fltValue) == false)
				throw new FormatException("'" + (string)value + "' is not an angle.");

			return Normalize(fltValue);
		}

		/// <summary>
		/// Brings an angle into 0° up to (not including) 360°; for example -90° becomes 270°.
		/// </summary>
		public static float Normalize(float fltDegrees)
		{
			float fltResult = fltDegrees % 360f;
			if (fltResult < 0f)
				fltResult += 360f;
			return fltResult;
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext objContext)
		{
			return true;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext objContext)
		{
			return false;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext objContext)
		{
			return new StandardValuesCollection(s_arrStandardValues);
		}
	}
}
