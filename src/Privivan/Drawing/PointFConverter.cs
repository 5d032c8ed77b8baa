using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;

namespace Privivan.Drawing
{
	/// <summary>
	/// Converts a <see cref="PointF"/> to and from the text "X; Y" (the culture's list separator
	/// between the parts) and to an <see cref="InstanceDescriptor"/>, and shows X and Y as child
	/// properties. Derived converters can adjust the point before it is shown and after it is
	/// parsed.
	/// </summary>
	public class PointFConverter : TypeConverter
	{
		#region PointFConverter()

		public PointFConverter()
		{
		}

		/// <summary>
		/// The type of the property the converter serves; a nullable PointF lets blank text become
		/// null.
		/// </summary>
		public PointFConverter(Type objPropertyType)
		{
			PropertyType = objPropertyType;
		}

		#endregion

		#region Properties

		public Type PropertyType { get; }

		#endregion

		#region Adjustments

		/// <summary>
		/// Called with each parsed point before it is returned.
		/// </summary>
		protected virtual PointF AfterConvertFrom(ITypeDescriptorContext objContext, PointF pntValue)
		{
			return pntValue;
		}

		/// <summary>
		/// Called with each point before it is converted.
		/// </summary>
		protected virtual PointF BeforeConvertTo(ITypeDescriptorContext objContext, PointF pntValue)
		{
			return pntValue;
		}

		#endregion

		#region ConvertFrom

		public override bool CanConvertFrom(ITypeDescriptorContext objContext, Type objSourceType)
		{
			return objSourceType == typeof(string) || base.CanConvertFrom(objContext, objSourceType);
		}

		/// <summary>
		/// Two parts give X and Y, one part sets both. Blank text gives null for a nullable
		/// property and <see cref="PointF.Empty"/> otherwise.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext objContext, CultureInfo objCulture, object value)
		{
			if (value is string strValue)
			{
				strValue = strValue.Trim();

				if (strValue.Length == 0)
				{
					if (PropertyType != null && Nullable.GetUnderlyingType(PropertyType) != null)
						return null;

					return PointF.Empty;
				}

				if (objCulture == null)
					objCulture = CultureInfo.CurrentCulture;

				string[] arrParts = strValue.Split(new string[] { objCulture.TextInfo.ListSeparator }, StringSplitOptions.None);
				TypeConverter objFloatConverter = TypeDescriptor.GetConverter(typeof(float));
				float[] arrValues = new float[arrParts.Length];

				// A part that is not a number in this culture makes the float converter throw.
				for (int intI = 0; intI < arrParts.Length; intI++)
					arrValues[intI] = (float)objFloatConverter.ConvertFromString(objContext, objCulture, arrParts[intI].Trim());

				PointF pntValue;

				if (arrValues.Length == 2)
					pntValue = new PointF(arrValues[0], arrValues[1]);
				else if (arrValues.Length == 1)
					pntValue = new PointF(arrValues[0], arrValues[0]);
				else
					throw new ArgumentException("\"" + strValue + "\" is not a point: it needs an X and a Y value.", nameof(value));

				return AfterConvertFrom(objContext, pntValue);
			}

			return base.ConvertFrom(objContext, objCulture, value);
		}

		#endregion

		#region ConvertTo

		public override bool CanConvertTo(ITypeDescriptorContext objContext, Type objDestinationType)
		{
			return objDestinationType == typeof(string) || objDestinationType == typeof(InstanceDescriptor) || base.CanConvertTo(objContext, objDestinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext objContext, CultureInfo objCulture, object value, Type objDestinationType)
		{
			if (value is PointF pntValue)
			{
				pntValue = BeforeConvertTo(objContext, pntValue);

				if (objDestinationType == typeof(string))
				{
					if (objCulture == null)
						objCulture = CultureInfo.CurrentCulture;

					TypeConverter objFloatConverter = TypeDescriptor.GetConverter(typeof(float));
					// The space after the separator is only for reading; parsing trims it.
					string strSeparator = objCulture.TextInfo.ListSeparator + " ";

					return objFloatConverter.ConvertToString(objContext, objCulture, pntValue.X) + strSeparator +
						objFloatConverter.ConvertToString(objContext, objCulture, pntValue.Y);
				}

				if (objDestinationType == typeof(InstanceDescriptor))
				{
					return new InstanceDescriptor(typeof(PointF).GetConstructor(new Type[] { typeof(float), typeof(float) }),
						new object[] { pntValue.X, pntValue.Y });
				}
			}

			return base.ConvertTo(objContext, objCulture, value, objDestinationType);
		}

		#endregion

		#region CreateInstance

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext objContext)
		{
			return true;
		}

		public override object CreateInstance(ITypeDescriptorContext objContext, IDictionary objPropertyValues)
		{
			if (objPropertyValues == null)
				throw new ArgumentNullException(nameof(objPropertyValues));

			return new PointF((float)objPropertyValues["X"], (float)objPropertyValues["Y"]);
		}

		#endregion

		#region GetProperties

		public override bool GetPropertiesSupported(ITypeDescriptorContext objContext)
		{
			return true;
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext objContext, object value, Attribute[] arrAttributes)
		{
			return TypeDescriptor.GetProperties(typeof(PointF), arrAttributes).Sort(new string[] { "X", "Y" });
		}

		#endregion
	}
}
