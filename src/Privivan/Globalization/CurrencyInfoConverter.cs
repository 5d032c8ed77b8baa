using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Privivan.Globalization
{
    /// <summary>
    /// Type converter for <see cref="CurrencyInfo"/>.
    /// </summary>
    [Serializable]
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public class CurrencyInfoConverter : TypeConverter
    {
        //* Fields

        // s_objStandardValues -----------------------------------------------

        /// <summary>
        /// All available system currencies.
        /// </summary>
        private static StandardValuesCollection s_objStandardValues = null;

        /// <summary>
        /// Lock object for <see cref="s_objStandardValues"/>.
        /// </summary>
        private static readonly object s_objStandardValuesLock = new object();

        //* Constructors

        // CurrencyInfoConverter ----------------------------------------------

        /// <summary>
        /// Create a new instance.
        /// </summary>
        public CurrencyInfoConverter()
        {
        }

        //* Methods

        // CanConvertFrom -----------------------------------------------------

        /// <summary>
        /// Overwrite convert from.
        /// </summary>
        /// <param name="context">Converting context.</param>
        /// <param name="sourceType">Type to convert from.</param>
        /// <returns>Result of convertable.</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Only strings are accepted as a source type.
            return typeof(string).Equals(sourceType);
        }

        // ConvertFrom --------------------------------------------------------
        /// <summary>
        /// Convert from value to <see cref="Type"/>.
        /// </summary>
        /// <param name="objContext">Context for type descriptor.</param>
        /// <param name="objCulture">Convertinc culture.</param>
        /// <param name="value">Value.</param>
        /// <returns>Desired <see cref="Type"/>.</returns>
        public override object ConvertFrom(ITypeDescriptorContext objContext, CultureInfo objCulture, object value)
        {
            // Non-string, null or blank input falls through to the default below instead of
            // failing.
            if (value != null)
            {
                string strName = value as string;
                if( strName != null
                    && string.IsNullOrWhiteSpace(strName) == false)
                {
                    CurrencyInfo objCurrency;
                    // Matches any of the five currency texts, ignoring case, through
                    // CurrencyUtility.TryParse.
                    if (CurrencyUtility.TryParse(strName, out objCurrency) == true)
                    {
                        return objCurrency;
                    }
                }
            }

            // Unknown or empty text yields the first currency in English-name order instead of
            // null, so a bad value in a property grid is silently replaced. Null is returned only
            // when the system lists no currencies.
            StandardValuesCollection objValues = GetStandardValues(objContext);
            if (objValues.Count > 0)
            {
                return objValues[0];
            }

            return null;
        }

        // CanConvertTo -------------------------------------------------------
        /// <summary>
        /// Overwrite convert to.
        /// </summary>
        /// <param name="context">Context for type descriptor.</param>
        /// <param name="destinationType">Convert to type.</param>
        /// <returns>Result of convertable.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Only conversion to string is offered; other targets go to the base converter.
            return typeof(string).Equals(destinationType);
        }

        // ConvertTo ----------------------------------------------------------
        /// <summary>
        /// Convert to specified type.
        /// </summary>
        /// <param name="context">Context for type descriptor.</param>
        /// <param name="culture">Convert culture info.</param>
        /// <param name="value">Convert to value.</param>
        /// <param name="destinationType">Convert to type.</param>
        /// <returns>Converted string. <see cref="CurrencyInfo.DisplayName"/>.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            CurrencyInfo objValue = value as CurrencyInfo;
            if(objValue != null
                && typeof(string).Equals(destinationType))
            {
                // Returns the display text, which TryParse accepts again, so text written out here
                // reads back as the same currency.
                return objValue.DisplayName;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        // GetStandardValuesSupported -----------------------------------------
        /// <summary>
        /// Overwrite supported standard values.
        /// </summary>
        /// <param name="objContext">Required context for type descriptor.</param>
        /// <returns>Return true.</returns>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext objContext)
        {
            // Supporting standard values lets a property grid show a drop-down list of the system
            // currencies.
            return true;
        }

        // GetStandardValuesExclusive -----------------------------------------
        /// <summary>
        /// Overwrite standard values exclusive.
        /// </summary>
        /// <param name="objContext">Type descriptor context.</param>
        /// <returns>Result of exclusive</returns>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext objContext)
        {
            // Not exclusive, so users may type free text; ConvertFrom then resolves it or falls
            // back to the first currency.
            return false;
        }

        // GetStandardValues --------------------------------------------------
        /// <summary>
        /// Get all available standard values.
        /// </summary>
        /// <param name="objContext">Type descriptor context.</param>
        /// <returns>All available currencies.</returns>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext objContext)
        {
            // Built once and shared by every converter instance and context; the lock keeps the
            // first build from running twice.
            lock (s_objStandardValuesLock)
            {
                if (s_objStandardValues == null)
                {
                    // Wraps the shared cached array, so both caches show the same currencies in
                    // the same order.
                    s_objStandardValues = new StandardValuesCollection(CurrencyUtility.GetSystemCurrencies());
                }
                return s_objStandardValues;
            }
        }
    }
}
