/*
 * Date converter whose ConvertTo and ConvertFrom replace the caller's culture with one resolved
 * from the descriptor context before handing off to NullableDateTimeConverter. Date text then
 * follows the culture manager reachable through the context, not just the culture passed in.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using Privivan.ComponentModel;
using Privivan.Globalization;

namespace Brirazo.Client.Data
{
    public class CultureManagerDateTimeConverter : NullableDateTimeConverter
    {
        public CultureManagerDateTimeConverter()
        {
        }

        public CultureManagerDateTimeConverter(Type objPropertyType)
            : base(objPropertyType)
        {
        }

        public override object ConvertTo(ITypeDescriptorContext objContext, CultureInfo objCulture, object value, Type objDestinationType)
        {
            // Resolution order is the context's culture manager's current culture, then the passed
            // culture, then the thread's current culture, so a null culture is never forwarded to
            // the base.
            objCulture = CultureManagerUtility.GetRequiredCulture(objContext, objCulture);
            return base.ConvertTo(objContext, objCulture, value, objDestinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext objContext, CultureInfo objCulture, object value)
        {
            objCulture = CultureManagerUtility.GetRequiredCulture(objContext, objCulture);
            return base.ConvertFrom(objContext, objCulture, value);
        }
    }
}
