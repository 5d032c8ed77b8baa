using System;
using System.Drawing;

using Privivan.Diagram.Shapes.Design;
using Privivan.Drawing;

namespace Privivan.Diagram.Shapes
{
    /// <summary>
    /// Provides user interface functions for attachment shapes.
    /// </summary>
    public class AttachmentShapeDesigner : RectangleShapeDesigner, IAttachmentShapeDesigner
    {
        // methods

        /// <summary>
        /// Initializes a new instance of the AttachmentShapeDesigner class.
        /// </summary>
        /// <param name="objShape">The attachment shape that is designed.</param>
        public AttachmentShapeDesigner(IShape objShape)
            : base(objShape)
        {
        }

        /// <summary>
        /// Retrieves the available handles for a specified point.
        /// </summary>
        /// <param name="intOptions">The handle options, passed on unchanged to the base designer.</param>
        /// <returns>An array of available handles.</returns>
        public override object [] GetHandles(EShapeHandleOptions intOptions)
        {
            // Kept as a plain pass-through so subclasses of this designer can override handle
            // selection here.
            return base.GetHandles(intOptions);
        }

        /// <summary>
        /// Gets the designed shape.
        /// </summary>
        public new IAttachmentShape Shape
        {
            get
            {
                return (IAttachmentShape)base.Shape;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the shape may have a negative size.
        /// </summary>
        public override Boolean AllowNegativeSize
        {
            get
            {
                // Attachment shapes may be dragged so that width or height becomes negative;
                // painting only draws when the normalized bounds are positive.
                return true;
            }
        }

        /// <summary>
        /// Draws the drag handles of the shape.
        /// </summary>
        /// <param name="objGraphics">The graphics to draw.</param>
        /// <param name="intState">The state of the tracker.</param>
        protected override void DrawDragHandles(Graphics objGraphics, ShapePageView objPageView, ETrackerState intState)
        {
            // Without a border nothing outlines the shape while selected, so the selection
            // rectangle is drawn first and the handles on top of it.
            if (Shape.Border == null)
                DrawSelectedBorderRectangle(objGraphics, objPageView);

            base.DrawDragHandles(objGraphics, objPageView, intState);
        }

        /// <summary>
        /// Explicit interface implementation that forwards the in-parameter overload to the
        /// inherited method.
        /// </summary>
        RectangleF IShapeDesigner.GetHandleRectangleF(ShapePageView objPageView, Graphics objGraphics, Object objHandle, in SizeF szHandleSize)
        {
            return GetHandleRectangleF(objPageView, objGraphics, objHandle, in szHandleSize);
        }
    }
}
