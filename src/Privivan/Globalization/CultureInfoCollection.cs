/*
 * Collection of CultureInfo objects with two lookups: by locale id, and by a string matched
 * against name fields chosen through ECultureInfoFindOptions flags. Both lookups walk the items in
 * index order and stop at the first hit.
 */
using System;
using System.Globalization;

namespace Privivan.Globalization
{
    public class CultureInfoCollection : Privivan.Collections.CollectionBase<CultureInfo>
    {
        public CultureInfoCollection() : base()
        { }

        public bool Contains(ELocale intLocale)
        {
            for (int iIndex = 0; iIndex < Count; iIndex++)
            {
                // Matches on the culture's numeric LCID, cast to ELocale for the comparison.
                if (intLocale == (ELocale)this[iIndex].LCID)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The loop is over items, and each item's enabled fields are checked in a fixed order:
        /// Name, DisplayName, EnglishName, NativeName, then the two-letter, three-letter and
        /// Windows language names. An earlier item matching on a later field therefore wins over a
        /// later item matching on Name.
        /// </summary>
        public bool TryGetItem(string strCultureName, ECultureInfoFindOptions intOptions, out CultureInfo objOutCulture)
        {
            for (int iIndex = 0; iIndex < Count; iIndex++)
            {
                var objItem = this[iIndex];
                // Each field is compared only when intOptions contains all of that flag's bits.
                // The comparison is ordinal and case-insensitive, so "EN-us" matches a culture
                // named "en-US".
                if ((intOptions & ECultureInfoFindOptions.Name) == ECultureInfoFindOptions.Name &&
                    string.Equals(strCultureName, objItem.Name, StringComparison.OrdinalIgnoreCase))
                {
                    objOutCulture = objItem;
                    return true;
                }

                if ((intOptions & ECultureInfoFindOptions.DisplayName) == ECultureInfoFindOptions.DisplayName &&
                    string.Equals(strCultureName, objItem.DisplayName, StringComparison.OrdinalIgnoreCase))
                {
                    objOutCulture = objItem;
                    return true;
                }

                if ((intOptions & ECultureInfoFindOptions.EnglishName) == ECultureInfoFindOptions.EnglishName &&
                    string.Equals(strCultureName, objItem.EnglishName, StringComparison.OrdinalIgnoreCase))
                {
                    objOutCulture = objItem;
                    return true;
                }

                if ((intOptions & ECultureInfoFindOptions.NativeName) == ECultureInfoFindOptions.NativeName &&
                    string.Equals(strCultureName, objItem.NativeName, StringComparison.OrdinalIgnoreCase))
                {
                    objOutCulture = objItem;
                    return true;
                }

                if ((intOptions & ECultureInfoFindOptions.TwoLetterISOLanguageName) == ECultureInfoFindOptions.TwoLetterISOLanguageName &&
                    string.Equals(strCultureName, objItem.TwoLetterISOLanguageName, StringComparison.OrdinalIgnoreCase))
                {
                    objOutCulture = objItem;
                    return true;
                }

                if ((intOptions & ECultureInfoFindOptions.ThreeLetterISOLanguageName) == ECultureInfoFindOptions.ThreeLetterISOLanguageName &&
                    string.Equals(strCultureName, objItem.ThreeLetterISOLanguageName, StringComparison.OrdinalIgnoreCase))
                {
                    objOutCulture = objItem;
                    return true;
                }

                if ((intOptions & ECultureInfoFindOptions.ThreeLetterWindowsLanguageName) == ECultureInfoFindOptions.ThreeLetterWindowsLanguageName &&
                    string.Equals(strCultureName, objItem.ThreeLetterWindowsLanguageName, StringComparison.OrdinalIgnoreCase))
                {
                    objOutCulture = objItem;
                    return true;
                }
            }

            // The out value is null whenever nothing matched.
            objOutCulture = null;
            return false;
        }
    }
}
