/*
 * Converts strings to and from initials. Incoming strings pass through unchanged. Outgoing strings
 * drop whitespace characters and upper-case each remaining character with the supplied culture, or
 * the current culture when none is given. String is the only source and destination type this
 * converter accepts.
 */
using System.ComponentModel;
using System.Globalization;
using System;
using System.Text;

using Privivan.Text;

namespace Privivan.ComponentModel
{
    public class InitialsConverter : TypeConverter
    {
        public InitialsConverter() : base()
        {
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type objSourceType)
        {
            return typeof(string).Equals(objSourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // No normalisation is done on the way in; a value that is not a string yields null
            // rather than an exception.
            return value as string;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type objDestinationType)
        {
            return typeof(string).Equals(objDestinationType);
        }

        /// <summary>
        /// Trace: " j. d " becomes "J.D.". Null and empty input are returned as they are.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext objContext, CultureInfo objCulture, object value, Type destinationType)
        {
            string initials = value as string;

            if (string.IsNullOrEmpty(initials))
            {
                return initials;
            }
            else
            {
                int length = initials.Length;
                var sb = new StringBuilder(length);

                for (int i = 0; i < length; i++)
                {
                    char chr = initials[i];
                    if (StringUtility.IsWhiteSpace(chr))
                    {
                        //Omit spaces in Initials
                    }
                    else
                    {
                        // Each character is upper-cased on its own with the culture, so casing
                        // rules differ by culture; under Turkish, for example, 'i' becomes 'İ'.
                        var sInitial = chr.ToString().ToUpper(objCulture ?? CultureInfo.CurrentCulture);
                        sb.Append(sInitial);
                    }
                }

                return sb.ToString();
            }
        }
    }
}
