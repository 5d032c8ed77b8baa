/*
 * Spaces items evenly on a circle centered in the canvas, with radius half the canvas's smaller
 * side, then returns the union of their new bounds, or LayoutUtility.Align's result when Alignment
 * is not TopLeft.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Privivan.Drawing
{
	public class CircleLayout : LayoutEngine
	{
		public CircleLayout()
		{
		}

		public ContentAlignment Alignment { get; set; }

		public override RectangleF Arrange<TArrangableItem>(IList<TArrangableItem> objItems, RectangleF rcCanvasRectangle)
		{
			var dbWidth = (double)rcCanvasRectangle.Width;
			var dbHeight = (double)rcCanvasRectangle.Height;
			var dbRadius = Math.Min(dbWidth,dbHeight) / 2;
			double dbAngle = 0;
			// With 4 items the step is π/2: on a 200×100 canvas (radius 50) centers go 50 right,
			// 50 down, 50 left and 50 up from the middle, running clockwise since Y grows
			// downward.
			double dbDelta = (2 * Math.PI) / objItems.Count;
			var pntCenter = rcCanvasRectangle.GetMiddleCenter();
			var rcNewItemBounds = new RectangleF();
			for (var iIndex = 0; iIndex < objItems.Count; iIndex++)
			{
				var objItem = objItems[iIndex];
				var pntItemMiddleCenter = objItem.GetBounds().GetMiddleCenter();
				// The offset from the item's current center to its circle point is added to
				// Location, so the item is shifted by that amount rather than placed by its
				// corner.
				var dbX = pntCenter.X + (dbRadius * Math.Cos(dbAngle)) - pntItemMiddleCenter.X;
				var dbY = pntCenter.Y + (dbRadius * Math.Sin(dbAngle)) - pntItemMiddleCenter.Y;
				objItem.Location = new PointF(objItem.Location.X + (float)dbX,objItem.Location.Y + (float)dbY);
				var rcItemBounds = objItem.GetBounds();
				if( iIndex == 0) {
					rcNewItemBounds = rcItemBounds;
				}
				else {
					rcNewItemBounds.UnionF(rcItemBounds);
				}
				dbAngle += dbDelta;
			}
			var rcContentBounds = rcNewItemBounds;
			if( Alignment != ContentAlignment.TopLeft) {
				return LayoutUtility.Align(objItems, rcContentBounds, rcCanvasRectangle, Alignment);
			}
			return rcContentBounds;
		}
	}
}
