/*
 * Wraps the standard converter of a property type and passes each parsed value through
 * ValidationUtility.AdjustValueToRange with the descriptor context. Blank input becomes null for
 * nullable types. For other types, blank input becomes the type's default value, adjusted the same
 * way. The wrapped converter is created on first use and cached, and the remaining members forward
 * to it, with TypeConverter's own behaviour as the fallback when it is null.
 */
using System;
using System.ComponentModel;
using System.Globalization;

using Privivan.Reflection;

namespace Privivan.ComponentModel
{
    public class RangeConverter : TypeConverter
	{
		private TypeConverter m_objBaseConverter;

		public RangeConverter(Type objPropertyType)
		{
            PropertyType = objPropertyType;
		}

        protected Type PropertyType { get; private set; }

		/// <summary>
		/// Resolved lazily, so construction does nothing but store the type.
		/// </summary>
		protected TypeConverter GetBaseConverter()
		{
			if (m_objBaseConverter == null)
			{
                m_objBaseConverter = TypeDescriptor.GetConverter(PropertyType);
			}

			return m_objBaseConverter;
		}
		
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			var converter = GetBaseConverter();
			return (converter != null && converter.CanConvertFrom(context, sourceType));
        }

        public override object ConvertFrom(ITypeDescriptorContext objContext, CultureInfo objCulture, object value)
        {
            if (objCulture == null)
                objCulture = CultureInfo.CurrentCulture;

            // Only non-blank strings are parsed. A value that is not a string makes the cast yield
            // null and follows the blank path, just as whitespace does.
            if (!string.IsNullOrWhiteSpace(value as string))
            {
                var objBaseConverter = GetBaseConverter();
                if (objBaseConverter != null)
                {
                    var objResult = objBaseConverter.ConvertFrom(objContext, objCulture, value);
                    // Adjusted in place through ref, so the returned object can differ from what
                    // the wrapped converter produced.
                    ValidationUtility.AdjustValueToRange(objContext, ref objResult);
                    return objResult;
                }
            }

            // Nullable types turn blank input into null without any range adjustment.
            if (NullableUtility.IsNullable(PropertyType))
                return null;

            // The default value then goes through the same range adjustment as parsed input.
            var objNextVal = ReflectionUtility.GetDefaultValueFromType(PropertyType);
            ValidationUtility.AdjustValueToRange(objContext, ref objNextVal);
            return objNextVal;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
			var converter = GetBaseConverter();
			return (converter != null && converter.CanConvertTo(context, destinationType));
        }

        public override object ConvertTo(ITypeDescriptorContext objContext, CultureInfo objCulture, object value, Type objDestinationType)
        {
            if (objCulture == null)
                objCulture = CultureInfo.CurrentCulture;

            // A null destination bypasses the wrapped converter; TypeConverter.ConvertTo then
            // throws ArgumentNullException.
            if (objDestinationType != null)
            {
                var converter = GetBaseConverter();
                if (converter != null)
                    return converter.ConvertTo(objContext, objCulture, value, objDestinationType);
            }

            return base.ConvertTo(objContext, objCulture, value, objDestinationType);
        }

        /// <summary>
        /// This member and the three below forward the same way and use the base implementation
        /// only when no wrapped converter is available.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			TypeConverter converter = GetBaseConverter();
			if (converter != null)
			{
				return converter.GetStandardValuesExclusive(context);
			}

			return base.GetStandardValuesExclusive(context);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			TypeConverter converter = GetBaseConverter();
			if (converter != null)
			{
				return converter.GetStandardValuesSupported(context);
			}

			return base.GetStandardValuesSupported(context);
		}
		
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			TypeConverter converter = GetBaseConverter();
			if (converter != null)
			{
				return converter.GetStandardValues(context);
			}

			return base.GetStandardValues(context);
		}

		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			TypeConverter converter = GetBaseConverter();
			if (converter != null)
			{
				return converter.GetPropertiesSupported(context);
			}

			return base.GetPropertiesSupported(context);
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			TypeConverter converter = GetBaseConverter();
			if (converter != null)
			{
				return converter.GetProperties(context, value, attributes);
			}

			return base.GetProperties(context, value, attributes);
		}
	}
}
