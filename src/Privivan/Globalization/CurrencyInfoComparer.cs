using System;
using System.ComponentModel;
using Privivan.Collections;

namespace Privivan.Globalization
{
    /// <summary>
    /// Represents the comparer for <see cref="CurrencyInfo"/>.
    /// </summary>
    public class CurrencyInfoComparer : ComparerBase<CurrencyInfo>
    {
        #region Constructors

        /// <summary>
        /// Create a new instance.
        /// </summary>
        /// <param name="intSortBy">Sort predicate of <see cref="ECurrencyInfoConverterSortBy"/>.</param>
        /// <param name="intDirection">Sort direction of <see cref="ListSortDirection"/>.</param>
        public CurrencyInfoComparer(
            ECurrencyInfoConverterSortBy intSortBy,
            ListSortDirection intDirection = ListSortDirection.Ascending)
            : base(intDirection)
        {
            SortBy = intSortBy;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Get sort by predicate of <see cref="ECurrencyInfoConverterSortBy"/>.
        /// </summary>
        public ECurrencyInfoConverterSortBy SortBy { get;  private set; }

        #endregion

        #region Methods

        /// <summary>
        /// compare the specified currencies by ascending.
        /// </summary>
        /// <param name="x">Object to compare.</param>
        /// <param name="y">Object to compare.</param>
        /// <returns>Compare result</returns>
        protected override ECompareResult CompareAscending(CurrencyInfo x, CurrencyInfo y)
        {
            // is equal or both null cases
            if(x == y)
            {
                // The same reference, or both null, counts as equal before any field is read.
                return ECompareResult.Equal;
            }

            // is x null (and not y null)
            if(x == null)
            {
                // Nulls sort before any currency in ascending order.
                return ECompareResult.Smallest1;
            }

            // is y null (and not x null)
            if(y == null)
            {
                return ECompareResult.Smallest2;
            }

            // is equal type?
            switch (SortBy)
            {
                default:
                    // Any SortBy value outside the five named members throws rather than returning
                    // an arbitrary order.
                    throw new ApplicationException("invalid SortBy!");

                case ECurrencyInfoConverterSortBy.DisplayName:
                    // Compares the cached display text, which begins with the English name, so
                    // this order mostly follows EnglishName with the ISO code breaking ties.
                    return CompareUtility.Compare(x.DisplayName, y.DisplayName);

                case ECurrencyInfoConverterSortBy.EnglishName:
                    return CompareUtility.Compare(x.EnglishName, y.EnglishName);

                case ECurrencyInfoConverterSortBy.NativeName:
                    return CompareUtility.Compare(x.NativeName, y.NativeName);

                case ECurrencyInfoConverterSortBy.IsoCurrencySymbol:
                    return CompareUtility.Compare(x.IsoCurrencySymbol, y.IsoCurrencySymbol);

                case ECurrencyInfoConverterSortBy.CurrencySymbol:
                    return CompareUtility.Compare(x.CurrencySymbol, y.CurrencySymbol);
            }
        }

        #endregion
    }
}
