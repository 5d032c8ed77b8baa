using System;
using System.Drawing;
using System.Windows.Forms;

using Privivan.Diagram.Shapes.Design;

namespace Privivan.Diagram.Shapes
{
    /// <summary>
    /// Provides data for the MouseMove and DoubleClick events of the ShapeDocument class.
    /// </summary>
    public class ShapeMouseEventArgs : VisualElementMouseEventArgs
    {
        // constructors
        /// <summary>
        /// Initializes a new instance of the ShapeMouseEventArgs class.
        /// </summary>
        /// <param name="objGraphics">The graphics that is associated with the mouse event.</param>
        /// <param name="intButton">One of the MouseButtons values indicating which mouse button was pressed.</param>
        /// <param name="intClicks">The number of times a mouse button was pressed.</param>
        /// <param name="pntControlLocation">The location of the mouse during the mouse event.</param>
        /// <param name="intDelta">A signed count of the number of detents the wheel has rotated.</param>
        /// <param name="intHitTest">The area of the hits.</param>
        /// <param name="bIsHandled">A value indicating whether the event is already handled.</param>
        public ShapeMouseEventArgs(ShapePageView objPageView, Graphics objGraphics, MouseButtons intButton, Int32 intClicks, Point pntControlLocation, PointF pntShapeLocation, Int32 intDelta, Cursor objCursor, EShapeHitTest intHitTest, Boolean bIsHandled)
            : base(objPageView, objGraphics, intButton, intClicks, pntControlLocation, pntShapeLocation, intDelta, objCursor, bIsHandled)
        {
            // This overload leaves ConnectionPoint and DragHandle null.
            HitTest = intHitTest;
        }

        /// <summary>
        /// Initializes a new instance of the ShapeMouseEventArgs class.
        /// </summary>
        /// <param name="objGraphics">The graphics that is associated with the mouse event.</param>
        /// <param name="intButton">One of the MouseButtons values indicating which mouse button was pressed.</param>
        /// <param name="intClicks">The number of times a mouse button was pressed.</param>
        /// <param name="pntControlLocation">The location of the mouse during the mouse event.</param>
        /// <param name="intDelta">A signed count of the number of detents the wheel has rotated.</param>
        /// <param name="intHitTest">The area of the hits.</param>
        /// <param name="bIsHandled">A value indicating whether the event is already handled.</param>
        public ShapeMouseEventArgs(ShapePageView objPageView, Graphics objGraphics, MouseButtons intButton, Int32 intClicks, Point pntControlLocation, PointF pntShapeLocation, Int32 intDelta, Cursor objCursor, EShapeHitTest intHitTest, IConnectionPoint objConnectionPoint, Boolean bIsHandled)
            : base(objPageView, objGraphics, intButton, intClicks, pntControlLocation, pntShapeLocation, intDelta, objCursor, bIsHandled)
        {
            // Used when the hit is on a connection point; DragHandle stays null.
            HitTest = intHitTest;
            ConnectionPoint = objConnectionPoint;
        }

        /// <summary>
        /// Initializes a new instance of the ShapeMouseEventArgs class.
        /// </summary>
        /// <param name="objGraphics">The graphics that is associated with the mouse event.</param>
        /// <param name="intButton">One of the MouseButtons values indicating which mouse button was pressed.</param>
        /// <param name="intClicks">The number of times a mouse button was pressed.</param>
        /// <param name="pntControlLocation">The location of the mouse during the mouse event.</param>
        /// <param name="intDelta">A signed count of the number of detents the wheel has rotated.</param>
        /// <param name="intHitTest">The area of the hits.</param>
        /// <param name="bIsHandled">A value indicating whether the event is already handled.</param>
        public ShapeMouseEventArgs(ShapePageView objPageView, Graphics objGraphics, MouseButtons intButton, Int32 intClicks, Point pntControlLocation, PointF pntShapeLocation, Int32 intDelta, Cursor objCursor, EShapeHitTest intHitTest, object objDragHandle, Boolean bIsHandled)
            : base(objPageView, objGraphics, intButton, intClicks, pntControlLocation, pntShapeLocation, intDelta, objCursor, bIsHandled)
        {
            // Used when the hit is on a drag handle; ConnectionPoint stays null.
            HitTest = intHitTest;
            DragHandle = objDragHandle;
        }

        /// <summary>
        /// Gets the hit test.
        /// </summary>
        public EShapeHitTest HitTest { get; private set; }

        /// <summary>
        /// Gets the drag handle.
        /// </summary>
        public Object DragHandle { get; private set; }

        /// <summary>
        /// The connection point.
        /// </summary>
        public IConnectionPoint ConnectionPoint { get; private set; }

        /// <summary>
        /// Gets the page view.
        /// </summary>
        public new ShapePageView PageView
        {
            get
            {
                // Throws InvalidCastException if the event was raised for a view that is not a
                // ShapePageView.
                return (ShapePageView)base.PageView;
            }
        }
    }
}
