/*
 * TypeConverter that lets editors treat CountryInfo as text and offer a fixed drop-down list of
 * countries. Text becomes a country through CountryUtility.TryParse, and a country is written back
 * as its English name. TryParse also matches English names, so written text can be read back in.
 * The standard values come from CountryUtility.GetSystemCountries. They are wrapped once and
 * cached in a static field guarded by a lock.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;

namespace Privivan.Globalization
{
    // When using Privivan.Editing, the property .NET name must be the name of the type + "Converter", i.e. "CountryInfoConverter"

    [Serializable]
    [Obfuscation(Feature = "renaming", Exclude = true)] // Renaming breaks editing of views (NullReferenceException)
    public class CountryInfoConverter : TypeConverter
    {
        public CountryInfoConverter()
        { }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Only string is reported as a source type.
            return typeof(string).Equals(sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext objContext, CultureInfo objCulture, object value)
        {
            // string => CountryInfo
            if (null != value && value is string)
            {
                var strValue = (string)value;
                if (!string.IsNullOrWhiteSpace(strValue))
                {
                    CountryInfo objCountry = null;
                    if (CountryUtility.TryParse(strValue, out objCountry))
                    {
                        return objCountry;
                    }
                }

                // Reached for blank text and for text that matches no name or code; null is
                // returned instead of a conversion exception.
                return null;
            }

            // Non-string values are passed to the base TypeConverter.
            return base.ConvertFrom(objContext, objCulture, value);
        }

        // CountryInfo => string
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return typeof(string).Equals(destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            var objItem = value as CountryInfo;
            if (null != objItem && typeof(string).Equals(destinationType))
            {
                // EnglishName is written whatever the culture argument is, and TryParse matches it
                // case-insensitively when the text is read back.
                return objItem.EnglishName;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "See https://connect.microsoft.com/VisualStudio/feedback/details/346997/make-cadadmembersasstatic-less-aggresive")]
        public override bool GetStandardValuesSupported(ITypeDescriptorContext objContext)
        {
            return true;
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "See https://connect.microsoft.com/VisualStudio/feedback/details/346997/make-cadadmembersasstatic-less-aggresive")]
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext objContext)
        {
            // Exclusive means editors restrict the value to the standard values list.
            return true;
        }

        /// <summary>
        /// Get the standard values that will appear in editor.
        /// </summary>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext objContext)
        {
            lock (s_objStandardValuesLock)
            {
                // The collection is built lazily on the first request, and the lock makes
                // concurrent first calls share one collection.
                if (null == s_objStandardValues)
                {
                    s_objStandardValues = new StandardValuesCollection(CountryUtility.GetSystemCountries());
                }

                return s_objStandardValues;
            }
        }
        /// <summary>
        /// Shared by all converter instances; it is null until the first GetStandardValues call and
        /// is never reset afterwards.
        /// </summary>
        private static StandardValuesCollection s_objStandardValues = null;
        private static readonly Object s_objStandardValuesLock = new Object();
    }
}
