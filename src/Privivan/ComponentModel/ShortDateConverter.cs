/*
 * Date converter that writes DateTime values as date-only text and leaves every other conversion
 * to NullableDateTimeConverter. DateTime.MinValue becomes an empty string. The invariant culture
 * yields ISO yyyy-MM-dd, and any other culture uses its own short date pattern.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Privivan.ComponentModel
{
    public class ShortDateConverter : NullableDateTimeConverter
    {
        public ShortDateConverter()
        {
        }

        public ShortDateConverter(Type objPropertyType)
            : base(objPropertyType)
        {
        }

        public override object ConvertTo(ITypeDescriptorContext objContext, CultureInfo objCulture, object value, Type objDestinationType)
        {
            // to string
            if (typeof(string) == objDestinationType && value != null && value is DateTime)
            {
                var objDateTime = (DateTime)value;

                // MinValue stands for an unset nullable date, so it is written as empty text
                // instead of as year 0001.
                if (DateTime.MinValue == objDateTime)
                {
                    return string.Empty; // Nullable<>
                }

                objCulture = Globalization.CultureManagerUtility.GetRequiredCulture(objContext, objCulture);
                // A reference check: only the InvariantCulture instance itself takes the fixed ISO
                // path, with a four-digit year, then month, then day.
                if (ReferenceEquals(CultureInfo.InvariantCulture, objCulture))
                {
                    return objDateTime.ToString("yyyy-MM-dd", objCulture); // ISO Date: YYYY-MM-DD
                }

                // The resolved culture's short date pattern is applied explicitly, so the time
                // part of the value is dropped.
                var objDateTimeFormat = (System.Globalization.DateTimeFormatInfo)objCulture.GetFormat(typeof(DateTimeFormatInfo));
                var strShortDateFormat = objDateTimeFormat.ShortDatePattern;

                return objDateTime.ToString(strShortDateFormat, objCulture);
            }
            
            // Other destinations, non-DateTime values and null go to the base with the original
            // objCulture, not the resolved one.
            return base.ConvertTo(objContext, objCulture, value, objDestinationType);
        }
    }
}
