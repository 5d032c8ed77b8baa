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
			// Only X orders the points, so two points with equal X and different Y compare as
			// Smallest2 (greater) in either argument order.
			if( pntValue1.X == pntValue2.X && pntValue1.Y == pntValue2.Y)
			{
				return ECompareResult.Equal;
			}
			else if( pntValue1.X < pntValue2.X)
			{
				return ECompareResult.Smallest1;
			}
			else
			{
				return ECompareResult.Smallest2;
			}
		}
	}
}
