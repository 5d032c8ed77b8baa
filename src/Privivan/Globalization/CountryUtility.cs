/*
 * Builds and caches one list of countries derived from the framework's specific cultures. It then
 * looks countries up by ISO code, by any name or code, or from a culture. Every lookup calls
 * GetSystemCountries, which fills the static array once under a lock and returns that same array
 * afterwards. Lookups scan the array linearly with case-insensitive ordinal comparison and return
 * the first match.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace Privivan.Globalization
{
    public static class CountryUtility
    {
        #region System Countries

        public static CountryInfo[] GetSystemCountries()
        {
            lock (s_objSystemCountriesLock)
            {
                if (null == s_arrSystemCountries)
                {
                    // Specific cultures carry a region, so each one yields a RegionInfo. Several
                    // cultures can share a country, as en-CA and fr-CA both map to CAN.
                    var objCultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
                    var objCountries = new Dictionary<string, CountryInfo>(objCultures.Length);
                    for (int iIndex = 0; iIndex < objCultures.Length; iIndex++)
                    {
                        var objRegion = new RegionInfo(objCultures[iIndex].Name);
                        var strIso3 = objRegion.ThreeLetterISORegionName;
                        // Keyed by three-letter code, so the first culture seen for a region
                        // supplies its CountryInfo and later cultures of that region are skipped.
                        if (!objCountries.ContainsKey(strIso3))
                        {
                            var objCountry = new CountryInfo(objRegion.DisplayName, objRegion.EnglishName, objRegion.NativeName, objRegion.GeoId, strIso3, objRegion.TwoLetterISORegionName);
                            objCountries.Add(strIso3, objCountry);
                        }
                    }

                    s_arrSystemCountries = objCountries.Values.ToArray();
                    // The dictionary's order is not relied on; the final array is sorted by
                    // DisplayName.
                    Array.Sort(s_arrSystemCountries, new CountryInfoComparer(ECountryInfoConverterSortBy.DisplayName, ListSortDirection.Ascending));
                }
                // Every caller receives the same cached array instance.
                return s_arrSystemCountries;
            }
        }

        public static bool TryGetCountry(string strIso3Code, out CountryInfo objOutCountry)
        {
            objOutCountry = null;
            var arrCountries = GetSystemCountries();
            for (int iIndex = 0; iIndex < arrCountries.Length; iIndex++)
            {
                var objItem = arrCountries[iIndex];
                // Ordinal and case-insensitive, so "deu" matches "DEU".
                if (String.Equals(strIso3Code, objItem.IsoCode3, StringComparison.OrdinalIgnoreCase))
                {
                    objOutCountry = objItem;
                    return true;
                }
            }

            return false;
        }

        public static bool TryParse(string strCountryName, out CountryInfo objOutCountry)
        {
            objOutCountry = null;
            var arrCountries = GetSystemCountries();
            for (int iIndex = 0; iIndex < arrCountries.Length; iIndex++)
            {
                var objItem = arrCountries[iIndex];
                // For each country in DisplayName order, tries the three names and then both ISO
                // codes, so the first country with any matching field is returned.
                if (String.Equals(strCountryName, objItem.DisplayName, StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(strCountryName, objItem.EnglishName, StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(strCountryName, objItem.NativeName, StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(strCountryName, objItem.IsoCode3, StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(strCountryName, objItem.IsoCode2, StringComparison.OrdinalIgnoreCase))
                {
                    objOutCountry = objItem;
                    return true;
                }
            }

            return false;
        }

        public static bool TryGetCountry(CultureInfo objCulture, out CountryInfo objOutCountry)
        {
            // Throws when the culture is null or its name is not a region or specific culture
            // name, such as the invariant culture.
            var objRegion = new RegionInfo(objCulture.Name);
            // Goes through the region's three-letter code, so any culture of the same region
            // yields the same CountryInfo.
            return TryGetCountry(objRegion.ThreeLetterISORegionName, out objOutCountry);
        }
        static readonly Object s_objSystemCountriesLock = new Object();
        /// <summary>
        /// Filled once by GetSystemCountries and never cleared.
        /// </summary>
        static CountryInfo[] s_arrSystemCountries = null;

        #endregion
    }
}
