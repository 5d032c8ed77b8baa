/*
 * Lays out a container's visible children as a left-to-right flow that wraps into rows.
 * LayoutInternal repeatedly asks MeasureRow for the next row, passing a rectangle whose top sits
 * just below the rows already placed. MeasureRow moves each child to its spot and reports the
 * row's size plus the index where the next row must start. The overall size is the sum of the row
 * heights and the width of the widest row.
 */
using Privivan.Collections;
using System.Drawing;

namespace Privivan.Diagram
{
    public sealed class CanvasFlowLayoutEngine : CanvasLayoutEngine
    {
        public CanvasFlowLayoutEngine() : base()
        {
        }

        public override void InitializeChild(ICanvasElement objContainerElement, ECanvasElementBoundsChangedType intSpecified)
        {
        }

        public override bool PerformLayout(ICanvasElement objContainerElement, CanvasElementLayoutEventArgs e)
        {
            return false;
        }

        private SizeF LayoutInternal(ICanvasElement objContainerElement, RectangleF rcDisplayRectangle, bool bShouldMeasureOnly)
        {
            if (objContainerElement.HasChildren)
            {
                SizeF szMeasuredSize = SizeF.Empty;
                var children = objContainerElement.Children;
                int intTotalChildren = children.Count;
                // The index advances only through MeasureRow's out parameter, which always moves
                // at least one child forward, so the loop is sure to end.
                for (int intChildIndex = 0; intChildIndex < intTotalChildren;)
                {
                    RectangleF rcRemainingDisplayRectangle =
                        new RectangleF
                        (
                            rcDisplayRectangle.X,
                            rcDisplayRectangle.Y + szMeasuredSize.Height,
                            rcDisplayRectangle.Width,
                            rcDisplayRectangle.Height - szMeasuredSize.Height
                        );
                    SizeF szRow = MeasureRow
                    (
                        objContainerElement,
                        intChildIndex,
                        intTotalChildren,
                        rcRemainingDisplayRectangle,
                        bShouldMeasureOnly,
                        out intChildIndex
                    );
                    szMeasuredSize.Height += szRow.Height;
                    if (szMeasuredSize.Width < szRow.Width)
                    {
                        szMeasuredSize.Width = szRow.Width;
                    }
                }
                return szMeasuredSize;
            }
            return SizeF.Empty;
        }

        private SizeF MeasureRow
        (
            ICanvasElement objContainerElement,
            int intStartChildIndex,
            int intEndChildIndex,
            RectangleF rcDisplayRectangle,
            bool bShouldMeasureOnly,
            out int intOutBreakIndex
        )
        {
            PointF ptChildLocation = rcDisplayRectangle.Location;
            intOutBreakIndex = intStartChildIndex;

            int intPlaced = 0;
            SizeF szRow = SizeF.Empty;
            for (int intChildIndex = intStartChildIndex; intChildIndex < intEndChildIndex; intChildIndex++)
            {
                var childElement = (IVisualElement)objContainerElement.Children[intChildIndex];
                {
                    SizeF szMeasured;
                    if (childElement.Visibility == ECanvasElementVisibility.Visible)
                    {
                        szMeasured = childElement.Size;
                        childElement.Location = ptChildLocation;

                        SizeF szChildMeasured = childElement.Size;
                        ptChildLocation.X += szChildMeasured.Width;

                        // A child wraps when its right edge reaches or passes the display's right
                        // edge, unless it is the first visible child of the row, which always
                        // stays so an oversized child cannot stall layout. Example: with right
                        // edge 100 and widths 40, 50 and 30, X becomes 40, 90 and then 120, so the
                        // third child breaks and the next row starts at index 2. The breaking
                        // child has already had its Location set above, but the next row places it
                        // again.
                        if (intPlaced > 0 && ptChildLocation.X >= rcDisplayRectangle.Right)
                        {
                            break;
                        }

                        // Row width runs from the row's left edge to the right edge of the last
                        // child kept, and row height is that of the tallest kept child.
                        szRow.Width = ptChildLocation.X - rcDisplayRectangle.X;
                        if (szRow.Height < szChildMeasured.Height)
                        {
                            szRow.Height = szChildMeasured.Height;
                        }
                        intPlaced++;
                    }
                }
                intOutBreakIndex++;
            }
            return szRow;
        }

        public override void ProcessSuspendedLayoutEventArgs(ICanvasElement objContainerElement, CanvasElementLayoutEventArgs e)
        {
        }
    }
}
