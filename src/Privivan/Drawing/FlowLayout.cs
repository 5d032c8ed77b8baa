/*
 * Places items left to right in rows from the canvas's top-left, wrapping when the next item would
 * pass the right edge, and returns their combined bounds or LayoutUtility.Align's result when
 * Alignment is not TopLeft.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Privivan.Drawing
{
	public class FlowLayout : LayoutEngine
	{
		public FlowLayout()
		{
		}

		public ContentAlignment Alignment { get; set; }

		public PaddingF Margin { get; set; }

		public override RectangleF Arrange<TArrangableItem>(IList<TArrangableItem> objItems, RectangleF rcCanvasRectangle)
		{
			var rcResult = new RectangleF();
			float fltCurrentRowMaximumHeight = 0;
			var fltX = rcCanvasRectangle.Left;
			var fltY = rcCanvasRectangle.Top;
			for (int iIndex = 0; iIndex < objItems.Count; iIndex++)
			{
				var objItem = objItems[iIndex];
				var szItem = objItem.Size;
				// The gap between neighbours is Margin.Right plus Margin.Left. With a canvas from
				// 0 to 100, all margins 5 and items 40 wide, the first sits at 0 and the second at
				// 50, and the third (95+40+5>100) wraps to 0, one row height plus 10 lower. A
				// first item too wide still stays on the first row.
				if (fltX + szItem.Width + Margin.Left > rcCanvasRectangle.Right)
				{
					fltX = rcCanvasRectangle.Left;
					if( iIndex > 0)
					{
						fltY = fltY + fltCurrentRowMaximumHeight + Margin.Top + Margin.Bottom;
					}
					fltCurrentRowMaximumHeight = 0;
				}
				else
				{
					if( iIndex > 0)
					{
						fltX = fltX + Margin.Left;
					}
				}
				objItem.Location = new PointF(fltX, fltY);
				fltX = fltX + Margin.Right + szItem.Width;
				if( szItem.Height > fltCurrentRowMaximumHeight)
				{
					fltCurrentRowMaximumHeight = szItem.Height;
				}
				var rcItemBounds = objItem.GetBounds();
				if( iIndex == 0)
				{
					rcResult = rcItemBounds;
				}
				else
				{
					rcResult.UnionF(rcItemBounds);
				}
			}
			var rcContentBounds = rcResult;
			if (Alignment != ContentAlignment.TopLeft)
			{
				return LayoutUtility.Align(objItems, rcContentBounds, rcCanvasRectangle, Alignment);
			}
			return rcContentBounds;
		}
	}
}
