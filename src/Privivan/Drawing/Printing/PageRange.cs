/*
 * Describes which pages to print as inclusive ranges of page indexes and totals them. PageRange
 * holds one FromPage to ToPage pair, and PageRangeCollection is a list of them with deep cloning
 * and a page count.
 */
using System;
using System.Collections.Generic;
using Privivan.Collections;

namespace Privivan.Drawing.Printing
{
    public sealed class PageRange : ICloneable
    {
        public PageRange(int intFromPage, int intToPage)
        {
            FromPage = intFromPage;
            ToPage = intToPage;
        }

        public PageRange(int intSinglePage) : this(intSinglePage, intSinglePage) { }

        public int FromPage { get; private set; }
        public int ToPage { get; private set; }

        /// <summary>
        /// A single page, whose two ends are equal, is not a range.
        /// </summary>
        public bool IsRange => FromPage < ToPage;

        public PageRange Clone()
        {
            return new PageRange(FromPage, ToPage);
        }

        object ICloneable.Clone()
        {
            return Clone();
        }
    }

    public sealed class PageRangeCollection : List<PageRange>
    {
        public PageRangeCollection() : base() { }
        public PageRangeCollection(int intCapacity) : base(intCapacity) { }

        /// <summary>
        /// Clones each range, so the copy shares no PageRange objects with this list.
        /// </summary>
        public PageRangeCollection Clone()
        {
            PageRangeCollection objPageRanges = new PageRangeCollection();

            int intCount = this.Count;
            for (int intIndex = 0; intIndex < intCount; intIndex++)
            {
                PageRange objPageRange = this[intIndex].Clone();
                objPageRanges.Add(objPageRange);
            }

            return objPageRanges;
        }

        public int GetTotalPagesToPrint()
        {
            int intTotal = 0;
            int intCount = this.Count;

            for (int intIndex = 0; intIndex < intCount; intIndex++)
            {
                PageRange objPageRange = this[intIndex];
                // Negative ends are clamped to 0 before counting, and each range adds ToPage minus
                // FromPage plus one. Example: ranges 2 to 5 and -3 to 1 give 4 + 2 = 6.
                int intMinPage = Math.Max(0, objPageRange.FromPage);
                int intMaxPage = Math.Max(0, objPageRange.ToPage);
                intTotal += intMaxPage - intMinPage + 1;
            }

            return intTotal;
        }
    }
}
