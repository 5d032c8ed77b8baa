/*
 * Compares PointF values by X and then by Y, passing the sort direction to the comparer base, with
 * DefaultAscending as a shared ascending instance.
 */
using System.ComponentModel;
using System.Drawing;
using Privivan.Collections;

namespace Privivan.Drawing
{
	public class PointFComparer : ComparerBase<PointF>
	{
		public PointFComparer(ListSortDirection intDirection = ListSortDirection.Ascending) : base(intDirection) { }

		public static readonly PointFComparer DefaultAscending = new PointFComparer(ListSortDirection.Ascending);

		protected override ECompareResult CompareAscending(PointF pntValue1, PointF pntValue2)
		{
			// X orders the points first, and Y orders two points with equal X.
			if( pntValue1.X == pntValue2.X && pntValue1.Y == pntValue2.Y)
			{
				// Only exactly equal coordinates give Equal, with no tolerance.
				return ECompareResult.Equal;
			}
			else if( pntValue1.X < pntValue2.X || (pntValue1.X == pntValue2.X && pntValue1.Y < pntValue2.Y))
			{
				// Example: (1,5) against (2,0) gives Smallest1, as does (1,2) against (1,3).
				return ECompareResult.Smallest1;
			}
			else
			{
				return ECompareResult.Smallest2;
			}
		}
	}
}
