using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace Privivan.Globalization
{
    /// <summary>
    /// Utility for Currency
    /// </summary>
    public static class CurrencyUtility
    {
        #region Methods

        /// <summary>
        /// Try get currency provider from service provider.
        /// </summary>
        /// <param name="objServiceProvider">Service provider.</param>
        /// <param name="objOutCurrencyProvider">Output currency provider.</param>
        /// <returns>True whe currency provider found, otherwise false.</returns>
        public static bool TryGetCurrencyProvider(this IServiceProvider objServiceProvider, out ICurrencyProvider objOutCurrencyProvider)
        {
            objOutCurrencyProvider = ServiceProviderUtility.GetService<ICurrencyProvider>(objServiceProvider);
            // False also when the service provider has no ICurrencyProvider registered; the out
            // value is then null.
            return objOutCurrencyProvider != null ;
        }

        /// <summary>
        /// Get required currency provider from service provider.
        /// </summary>
        /// <param name="objServiceProvider">Service provider.</param>
        /// <returns>Currency provider.</returns>
        public static ICurrencyProvider GetRequiredCurrencyProvider(this IServiceProvider objServiceProvider)
        {
            // Unlike TryGetCurrencyProvider, this is expected to fail rather than return null when
            // no provider is registered.
            return ServiceProviderUtility.GetRequiredService<ICurrencyProvider>(objServiceProvider);
        }

        // GetSystemCurrencies ------------------------------------------------
        /// <summary>
        /// Get system currencys.
        /// </summary>
        /// <returns>Sytsem current list.</returns>
        public static CurrencyInfo[] GetSystemCurrencies()
        {
            // The lock makes the one-time build of the shared array happen once even when several
            // threads ask at the same time; later calls return the same cached array.
            lock (s_objSystemCurrenciesLock)
            {
                // Built lazily on first use, because walking every specific culture and creating a
                // RegionInfo for each is costly.
                if (s_arrSystemCurrencies == null)
                {
                    // Get cultures
                    var arrCultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
                    // create dictionary for duplicates avoidance
                    var objCurrenciyDictionary = new Dictionary<string, CurrencyInfo>(arrCultures.Length);
                    // Many cultures share one currency (for example several regions using the same
                    // ISO code), so only the first culture seen for each ISO symbol supplies the
                    // names.
                    for (int i = 0; i < arrCultures.Length; i++)
                    {
                        // RegionInfo is built from the culture name, so the currency names come from the
                        // region of that culture, not from the culture's own language.
                        RegionInfo objRegionInfo = new RegionInfo(arrCultures[i].Name);
                        string strIsoCurrencySymbol = objRegionInfo.ISOCurrencySymbol;
                        // Duplicates are keyed by the ISO symbol as an exact, case-sensitive
                        // string.
                        if (!objCurrenciyDictionary.ContainsKey(strIsoCurrencySymbol))
                        {
                            CurrencyInfo objCurrency = new CurrencyInfo(objRegionInfo.CurrencyEnglishName, objRegionInfo.CurrencyNativeName, strIsoCurrencySymbol, objRegionInfo.CurrencySymbol);
                            objCurrenciyDictionary.Add(strIsoCurrencySymbol, objCurrency);
                        }
                    }
                    // set array
                    s_arrSystemCurrencies = objCurrenciyDictionary.Values.ToArray();
                    // sort by english name
                    Array.Sort(s_arrSystemCurrencies, new CurrencyInfoComparer(ECurrencyInfoConverterSortBy.EnglishName, ListSortDirection.Ascending));
                }
                // The cached array is handed out itself, so a caller that writes into it changes
                // the list every later caller sees, including the converter's standard values.
                return s_arrSystemCurrencies;
            }
        }

        // TryGetCurrencyFromIsoCurrencySymbol --------------------------------
        /// <summary>
        /// Try get <see cref="CurrencyInfo"/> from ISO currency symbol string.
        /// </summary>
        /// <param name="strIsoCurrencySymbol">ISO currency symbol.</param>
        /// <param name="objOutCurrency">Output currency info.</param>
        /// <returns>True when matched currency, otherwise false.</returns>
        public static bool TryGetCurrencyFromIsoCurrencySymbol(string strIsoCurrencySymbol, out CurrencyInfo objOutCurrency)
        {
            // Null is returned through the out value whenever no match is found.
            objOutCurrency = null;
            CurrencyInfo[] arrCurrencies = GetSystemCurrencies();
            foreach (CurrencyInfo objCurrency in arrCurrencies)
            {
                // A linear search over the sorted list; the first currency whose ISO symbol
                // matches, ignoring case, wins. A null symbol never matches, because every stored
                // symbol comes from RegionInfo.
                if (string.Equals(strIsoCurrencySymbol, objCurrency.IsoCurrencySymbol, StringComparison.OrdinalIgnoreCase) == true)
                {
                    objOutCurrency = objCurrency;
                    return true;
                }
            }
            return false;
        }

        // TryParse -----------------------------------------------------------

        /// <summary>
        /// Try to parse <see cref="CurrencyInfo"/> from specified currency name
        /// </summary>
        /// <param name="strCurrencyName">The currency name to find.</param>
        /// <param name="objOutCurrency">Output currency.</param>
        /// <returns>True when <see cref="CurrencyInfo"/> matched, otherwise false.</returns>
        public static bool TryParse(string strCurrencyName, out CurrencyInfo objOutCurrency)
        {
            // Null is returned through the out value when nothing matches.
            objOutCurrency = null;
            CurrencyInfo[] arrCurrencies = GetSystemCurrencies();
            foreach (CurrencyInfo objCurrency in arrCurrencies)
            {
                // Each currency is tried against its display, English, native, ISO and plain
                // symbol in that order, and the first currency in English-name order wins. A
                // symbol shared by several currencies therefore resolves to whichever of them
                // sorts first.
                if (string.Equals(strCurrencyName, objCurrency.DisplayName, StringComparison.OrdinalIgnoreCase) == true
                    || string.Equals(strCurrencyName, objCurrency.EnglishName, StringComparison.OrdinalIgnoreCase) == true
                    || string.Equals(strCurrencyName, objCurrency.NativeName, StringComparison.OrdinalIgnoreCase) == true
                    || string.Equals(strCurrencyName, objCurrency.IsoCurrencySymbol, StringComparison.OrdinalIgnoreCase) == true
                    || string.Equals(strCurrencyName, objCurrency.CurrencySymbol, StringComparison.OrdinalIgnoreCase) == true)
                {
                    objOutCurrency = objCurrency;
                    return true;
                }
            }
            return false;
        }

        // TryGetCurrency -----------------------------------------------------

        /// <summary>
        /// Try get <see cref="CurrencyInfo"/> from specified culture.
        /// </summary>
        /// <param name="objCulture">The culture.</param>
        /// <param name="objOutCurrency">Output curreny info parsed from specified culture</param>
        /// <returns>True when <see cref="CurrencyInfo"/> found, otherwise false.</returns>
        public static bool TryGetCurrency(CultureInfo objCulture, out CurrencyInfo objOutCurrency)
        {
            objOutCurrency = null;
            // Throws for a null culture, and may throw for a culture whose name cannot produce a
            // RegionInfo, such as a neutral culture.
            RegionInfo objRegionInfo = new RegionInfo(objCulture.Name);
            string strIsoCurrencySymbol = objRegionInfo.ISOCurrencySymbol;
            return TryGetCurrencyFromIsoCurrencySymbol(strIsoCurrencySymbol, out objOutCurrency);
        }

        #endregion

        #region Externals

        /// <summary>
        /// Lock object for <see cref="s_arrSystemCurrencies"/>
        /// </summary>
        private static readonly object s_objSystemCurrenciesLock = new object();

        /// <summary>
        /// System currency list sorted by <see cref="ECurrencyInfoConverterSortBy.EnglishName"/>.
        /// </summary>
        private static CurrencyInfo[] s_arrSystemCurrencies = null;

        #endregion
    }
}
