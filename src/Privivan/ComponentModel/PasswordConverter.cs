/*
 * Masks a password in property displays: any non-empty string turns into a fixed run of asterisks,
 * and anything else becomes the empty string. Conversion from other types, standard values and
 * sub-properties are all refused.
 */
using System;
using System.ComponentModel;

namespace Privivan.ComponentModel
{
    public class PasswordConverter : TypeConverter
    {
        /// <summary>
        /// The mask length is fixed, so the shown text does not depend on the password's length.
        /// </summary>
        private const string DEFAULT_VALUE = "*******";

        public PasswordConverter() { }

        /// <summary>
        /// Reports no source types, so shown text cannot be turned back into a value through this
        /// converter.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return false;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            throw new NotSupportedException();
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return typeof(string).Equals(destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // The destination type is not checked; null, empty strings and non-string values all
            // give the empty string.
            if (string.IsNullOrEmpty(value as string))
            {
                return string.Empty;
            }
            return DEFAULT_VALUE;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return false;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            throw new NotSupportedException();
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return false;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            throw new NotSupportedException();
        }
    }
}
