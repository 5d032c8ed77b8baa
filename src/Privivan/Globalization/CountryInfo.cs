/*
 * Immutable record of one country's names, numeric geographic id and ISO region codes, all set
 * once through the constructor. It is bound to CountryInfoConverter for string conversion and
 * standard-value lists, and it reports itself as not cloneable for multi-edit.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Privivan.ComponentModel;


namespace Privivan.Globalization
{
    [TypeConverter(typeof(CountryInfoConverter))]
    public class CountryInfo : IMultiEditCloneable
    {
        public CountryInfo(string strDisplayName, string strEnglishName, string strNativeName, int intGeoId, string strIsoCode3, string strIsoCode2)
        {
            DisplayName = strDisplayName;
            EnglishName = strEnglishName;
            NativeName = strNativeName;
            GeoId = intGeoId;
            IsoCode3 = strIsoCode3;
            IsoCode2 = strIsoCode2;
        }

        public string DisplayName { get; private set; }

        public string EnglishName { get; private set; }

        public string NativeName { get; private set; }

        public int GeoId { get; private set; }

        public string IsoCode3 { get; private set; }

        public string IsoCode2 { get; private set; }

        public override string ToString()
        {
            // Falls back through the three names and then the three- and two-letter codes, taking
            // the first that is neither null nor empty. If all are empty, object.ToString gives
            // the type name.
            if (!string.IsNullOrEmpty(DisplayName))
                return DisplayName;
            if (!string.IsNullOrEmpty(EnglishName))
                return EnglishName;
            if (!string.IsNullOrEmpty(NativeName))
                return NativeName;
            if (!string.IsNullOrEmpty(IsoCode3))
                return IsoCode3;
            if (!string.IsNullOrEmpty(IsoCode2))
                return IsoCode2;

            return base.ToString();
        }

        /// <summary>
        /// Explicit implementation, reachable only through IMultiEditCloneable, and false for every
        /// instance.
        /// </summary>
        bool IMultiEditCloneable.IsMultiEditCloneable
        {
            get { return false; }
        }
    }
}
