/*
 * Provides two orderings for PaperSizeF lists: one by culture-specific display name and one by
 * area measured in a single chosen unit. Each comparer implements only the ascending comparison
 * and passes the sort direction to ComparerBase. Before reading any size data, both treat the same
 * reference as Equal and return Smallest1 for a null x and Smallest2 for a null y.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using Privivan.Collections;

namespace Privivan.Drawing
{
    public class PaperSizeFPaperNameComparer : ComparerBase<PaperSizeF>
    {
        public PaperSizeFPaperNameComparer(CultureInfo objCulture, ListSortDirection intDirection = ListSortDirection.Ascending) : base(intDirection)
        {
            Culture = objCulture;
        }

        public CultureInfo Culture { get; private set; }

        protected override ECompareResult CompareAscending(PaperSizeF x, PaperSizeF y)
        {
            // This check also catches two nulls, so the null checks that follow see at most one
            // null.
            if (ReferenceEquals(x, y))
            {
                return ECompareResult.Equal;
            }
            if (x is null)
            {
                return ECompareResult.Smallest1;
            }
            if (y is null)
            {
                return ECompareResult.Smallest2;
            }
            // GetName is virtual, so for a PrinterPaperSizeF the printer-supplied Name is compared
            // when it is set.
            return CompareUtility.Compare(x.GetName(Culture), y.GetName(Culture), true);
        }
    }

    public class PaperSizeFAreaComparer : ComparerBase<PaperSizeF>
    {
        public PaperSizeFAreaComparer(EScaleUnit intUnit, ListSortDirection intDirection = ListSortDirection.Ascending) : base(intDirection)
        {
            Unit = intUnit;
        }

        public EScaleUnit Unit { get; private set; }

        protected override ECompareResult CompareAscending(PaperSizeF x, PaperSizeF y)
        {
            if (ReferenceEquals(x, y))
            {
                return ECompareResult.Equal;
            }
            if (x is null)
            {
                return ECompareResult.Smallest1;
            }
            if (y is null)
            {
                return ECompareResult.Smallest2;
            }

            // Both sizes are first converted to the same Unit so that sizes stored in different
            // units compare on one scale. In millimetres, 210×297 gives 62370 and 215.9×279.4
            // gives about 60322, so the second sorts first in ascending order.
            SizeF sizeX = x.ConvertTo(Unit);
            SizeF sizeY = y.ConvertTo(Unit);
            float fltAreaX = sizeX.Width*sizeX.Height;
            float fltAreaY = sizeY.Width*sizeY.Height;
            return CompareUtility.Compare(fltAreaX, fltAreaY);
        }
    }
}
