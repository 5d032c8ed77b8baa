/*
 * Wraps the standard converter for the property's type and forwards every query and conversion to
 * it, except conversion to string. For string output, a value that NullableUtility.IsNullOrZero
 * accepts becomes a fixed placeholder text. Any other IFormattable value is padded to eight digits
 * using the supplied culture, and remaining values use their own ToString.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

using Privivan.Reflection;

namespace Privivan.ComponentModel
{
    public class AutoIncrementConverter : TypeConverter
    {
        /// <summary>
        /// Text returned for string output when NullableUtility.IsNullOrZero accepts the value.
        /// </summary>
        private const string NULL_VALUE = "(auto)";
        /// <summary>
        /// Custom numeric format with eight zero placeholders: 42 becomes "00000042", and a value
        /// with more than eight digits is shown in full.
        /// </summary>
        private const string VALUE_FORMAT = "00000000";

        /// <summary>
        /// Resolved once in the constructor; TypeDescriptor.GetConverter yields at least the base
        /// TypeConverter for any type, so every forwarding member below can call it directly.
        /// </summary>
        private TypeConverter m_objBaseConverter;

        public AutoIncrementConverter(Type objPropertyType)
            : base()
        {
            m_objBaseConverter = TypeDescriptor.GetConverter(objPropertyType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return m_objBaseConverter.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return m_objBaseConverter.ConvertFrom(context, culture, value);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return m_objBaseConverter.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// String output is built here whatever CanConvertTo reports for string. Every other
        /// destination, including the ones the wrapped converter rejects, goes to that converter.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo objCulture, object value, Type destinationType)
        {
            if (typeof(string).Equals(destinationType))
            {
                // The null/zero check runs before formatting, so 0 yields the placeholder rather
                // than "00000000".
                if (NullableUtility.IsNullOrZero(value))
                {
                    return NULL_VALUE;
                }
                else
                {
                    // Values that do not implement IFormattable fall back to their own ToString,
                    // without padding and without the culture.
                    var objFormattable = value as IFormattable;

                    if (objFormattable != null)
                        return objFormattable.ToString(VALUE_FORMAT, objCulture);
                    else
                        return value.ToString();
                }
            }
            else
            {
                return m_objBaseConverter.ConvertTo(context, objCulture, value, destinationType);
            }
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return m_objBaseConverter.GetStandardValuesSupported(context);
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return m_objBaseConverter.GetStandardValuesExclusive(context);
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return m_objBaseConverter.GetStandardValues(context);
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return m_objBaseConverter.GetPropertiesSupported(context);
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            return m_objBaseConverter.GetProperties(context, value, attributes);
        }

        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return m_objBaseConverter.GetCreateInstanceSupported(context);
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            return m_objBaseConverter.CreateInstance(context, propertyValues);
        }

        public override bool IsValid(ITypeDescriptorContext context, object value)
        {
            return m_objBaseConverter.IsValid(context, value);
        }
    }
}
