using System.Drawing;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// An item that a flow item control arranges left to right and wraps at the control's width;
    /// it measures and paints itself in its own coordinates, with its origin at Location.
    /// </summary>
    public interface IFlowItem : Privivan.Drawing.IArrangableItem
    {
        /// <summary>Whether the point, in the item's coordinates, is on the item.</summary>
        bool HitTest(PointF pntLocation);

        /// <summary>Paints the item at its origin.</summary>
        void OnPaint(IFlowItemPaintEventArgs e);

        /// <summary>The size of the item when the line has at most the width.</summary>
        SizeF OnMeasure(IFlowItemMeasureEventArgs e, float fltMaxWidth);

        /// <summary>The area, in the item's coordinates relative to the canvas, to repaint when the item changes.</summary>
        RectangleF InvalidateRectangle { get; }
    }
}
