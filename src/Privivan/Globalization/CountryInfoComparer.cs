/*
 * Orders CountryInfo objects by one field chosen at construction, with the sort direction handled
 * by ComparerBase. CompareAscending deals with shared references and nulls first, then delegates
 * the field comparison to CompareUtility.
 */
using System;
using Privivan.Collections;
using System.ComponentModel;

namespace Privivan.Globalization
{
    public class CountryInfoComparer : ComparerBase<CountryInfo>
    {
        public CountryInfoComparer(ECountryInfoConverterSortBy intSortBy, ListSortDirection intDirection = ListSortDirection.Ascending)
            : base(intDirection)
        {
            SortBy = intSortBy;
        }

        public ECountryInfoConverterSortBy SortBy { get; private set; }

        protected override ECompareResult CompareAscending(CountryInfo x, CountryInfo y)
        {
            // The same reference, or two nulls, counts as equal before any field is read.
            if (x == y)
                return ECompareResult.Equal;

            // A null x returns Smallest1 and a null y returns Smallest2, so a null never reaches
            // the field switch.
            if (x == null)
                return ECompareResult.Smallest1;

            if (y == null)
                return ECompareResult.Smallest2;

            switch (SortBy)
            {
                case ECountryInfoConverterSortBy.DisplayName:
                    return CompareUtility.Compare(x.DisplayName, y.DisplayName);
                case ECountryInfoConverterSortBy.EnglishName:
                    return CompareUtility.Compare(x.EnglishName, y.EnglishName);
                case ECountryInfoConverterSortBy.NativeName:
                    return CompareUtility.Compare(x.NativeName, y.NativeName);
                case ECountryInfoConverterSortBy.GeoId:
                    // GeoId is compared as an integer; every other case compares strings.
                    return CompareUtility.Compare(x.GeoId, y.GeoId);
                case ECountryInfoConverterSortBy.Iso3Code:
                    return CompareUtility.Compare(x.IsoCode3, y.IsoCode3);
                case ECountryInfoConverterSortBy.Iso2Code:
                    return CompareUtility.Compare(x.IsoCode2, y.IsoCode2);
                // A SortBy value outside the six handled members is only detected here, at
                // comparison time, and throws.
                default:
                    throw new ApplicationException("invalid SortBy!");
            }
        }
    }
}
