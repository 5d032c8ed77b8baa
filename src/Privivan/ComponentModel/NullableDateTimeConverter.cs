using System;
using System.ComponentModel;
using System.Globalization;

namespace Privivan.ComponentModel
{
    /// <summary>
    /// Date converter for <see cref="DateTime"/> and <see cref="Nullable{DateTime}"/> properties:
    /// blank text is the empty value, null for a nullable property and
    /// <see cref="DateTime.MinValue"/> otherwise; an empty value converts to an empty string.
    /// </summary>
    public class NullableDateTimeConverter : DateTimeConverter
    {
        public NullableDateTimeConverter()
            : this(typeof(DateTime?))
        {
        }

        public NullableDateTimeConverter(Type objPropertyType)
        {
            PropertyType = objPropertyType;
        }

        /// <summary>
        /// The type of the converted property.
        /// </summary>
        protected Type PropertyType { get; private set; }

        public override object ConvertFrom(ITypeDescriptorContext objContext, CultureInfo objCulture, object value)
        {
            // Blank text clears the value instead of failing to parse.
            var strValue = value as string;
            if (strValue != null && string.IsNullOrWhiteSpace(strValue))
            {
                if (PropertyType != null && Nullable.GetUnderlyingType(PropertyType) != null)
                {
                    return null;
                }

                return DateTime.MinValue;
            }

            return base.ConvertFrom(objContext, objCulture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext objContext, CultureInfo objCulture, object value, Type objDestinationType)
        {
            // A null value (an empty Nullable<DateTime>) and DateTime.MinValue both give an empty
            // string.
            if (typeof(string) == objDestinationType && (value == null || (value is DateTime && DateTime.MinValue == (DateTime)value)))
            {
                return string.Empty;
            }

            return base.ConvertTo(objContext, objCulture, value, objDestinationType);
        }
    }
}
