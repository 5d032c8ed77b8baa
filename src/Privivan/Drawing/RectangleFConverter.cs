/*
 * Turns a RectangleF into text by converting each value with the float converter in the given
 * culture and joining them with the list separator and a space. Parsing splits on the separator
 * alone and trims each part, so text this converter writes reads back. CreateInstance and
 * GetProperties let a property grid edit the four values as child rows and rebuild the struct from
 * them. Unknown source or destination types fall through to the TypeConverter base.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;

namespace Privivan.Drawing
{
	/// <summary>
	/// Converts a <see cref="RectangleF"/> to and from the text "X; Y; Width; Height" (the
	/// culture's list separator between the parts) and to an <see cref="InstanceDescriptor"/>, and
	/// shows the four values as child properties.
	/// </summary>
	public class RectangleFConverter : TypeConverter
	{
		#region RectangleFConverter()

		public RectangleFConverter()
		{
		}

		#endregion

		#region ConvertFrom

		public override bool CanConvertFrom(ITypeDescriptorContext objContext, Type objSourceType)
		{
			return objSourceType == typeof(string) || base.CanConvertFrom(objContext, objSourceType);
		}

		/// <summary>
		/// Blank text gives null; anything but four numbers throws.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext objContext, CultureInfo objCulture, object value)
		{
			if (value is string strValue)
			{
				strValue = strValue.Trim();

				if (strValue.Length == 0)
					return null;

				// A null culture means the current one, in both directions.
				if (objCulture == null)
					objCulture = CultureInfo.CurrentCulture;

				// With a comma separator, "1, 2, 3, 4" gives four parts. Empty parts are kept, so
				// "1,,3,4" still has four parts and the empty one fails to parse.
				string[] arrParts = strValue.Split(new string[] { objCulture.TextInfo.ListSeparator }, StringSplitOptions.None);

				if (arrParts.Length != 4)
					throw new ArgumentException("\"" + strValue + "\" is not a rectangle: it needs X, Y, Width and Height.", nameof(value));

				TypeConverter objFloatConverter = TypeDescriptor.GetConverter(typeof(float));
				float[] arrValues = new float[4];

				// Each part is trimmed to drop the space that ConvertTo writes after the
				// separator, and text the float converter rejects makes it throw.
				for (int intI = 0; intI < 4; intI++)
					arrValues[intI] = (float)objFloatConverter.ConvertFromString(objContext, objCulture, arrParts[intI].Trim());

				return new RectangleF(arrValues[0], arrValues[1], arrValues[2], arrValues[3]);
			}

			return base.ConvertFrom(objContext, objCulture, value);
		}

		#endregion

		#region ConvertTo

		public override bool CanConvertTo(ITypeDescriptorContext objContext, Type objDestinationType)
		{
			// InstanceDescriptor lets designer code be generated as a call to the four-float
			// constructor.
			return objDestinationType == typeof(string) || objDestinationType == typeof(InstanceDescriptor) || base.CanConvertTo(objContext, objDestinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext objContext, CultureInfo objCulture, object value, Type objDestinationType)
		{
			if (value is RectangleF rcValue)
			{
				if (objDestinationType == typeof(string))
				{
					if (objCulture == null)
						objCulture = CultureInfo.CurrentCulture;

					TypeConverter objFloatConverter = TypeDescriptor.GetConverter(typeof(float));
					// Example: in en-US, (10, 20, 30.5, 40) becomes "10, 20, 30.5, 40".
					string strSeparator = objCulture.TextInfo.ListSeparator + " ";

					return objFloatConverter.ConvertToString(objContext, objCulture, rcValue.X) + strSeparator +
						objFloatConverter.ConvertToString(objContext, objCulture, rcValue.Y) + strSeparator +
						objFloatConverter.ConvertToString(objContext, objCulture, rcValue.Width) + strSeparator +
						objFloatConverter.ConvertToString(objContext, objCulture, rcValue.Height);
				}

				if (objDestinationType == typeof(InstanceDescriptor))
				{
					return new InstanceDescriptor(typeof(RectangleF).GetConstructor(new Type[] { typeof(float), typeof(float), typeof(float), typeof(float) }),
						new object[] { rcValue.X, rcValue.Y, rcValue.Width, rcValue.Height });
				}
			}

			return base.ConvertTo(objContext, objCulture, value, objDestinationType);
		}

		#endregion

		#region CreateInstance

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext objContext)
		{
			// Returning true lets callers rebuild the rectangle through CreateInstance after one
			// child value changes, since RectangleF is a struct.
			return true;
		}

		public override object CreateInstance(ITypeDescriptorContext objContext, IDictionary objPropertyValues)
		{
			if (objPropertyValues == null)
				throw new ArgumentNullException(nameof(objPropertyValues));

			// Each key must hold a boxed float; a missing key or any other type makes the cast
			// throw.
			return new RectangleF((float)objPropertyValues["X"], (float)objPropertyValues["Y"],
				(float)objPropertyValues["Width"], (float)objPropertyValues["Height"]);
		}

		#endregion

		#region GetProperties

		public override bool GetPropertiesSupported(ITypeDescriptorContext objContext)
		{
			return true;
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext objContext, object value, Attribute[] arrAttributes)
		{
			// Sort puts X, Y, Width and Height first in that order, and the other RectangleF
			// properties follow alphabetically.
			return TypeDescriptor.GetProperties(typeof(RectangleF), arrAttributes).Sort(new string[] { "X", "Y", "Width", "Height" });
		}

		#endregion
	}
}
