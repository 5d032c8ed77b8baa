/*
 * Designer for rich text box shapes. It allows negative sizes, which lets a drag flip the box.
 * When the shape has no border, it draws a selection rectangle before the drag handles, so the box
 * stays visible while selected.
 */
using System.Drawing;
using Privivan.Diagram.Shapes.Design;

namespace Privivan.Diagram.Shapes
{
    public class RichTextBoxShapeDesigner : RectangleShapeDesigner, IRichTextBoxShapeDesigner
    {
        public RichTextBoxShapeDesigner(IShape objShape)
            : base(objShape)
        {
        }

        public override object[] GetHandles(EShapeHandleOptions intOptions)
        {
            return base.GetHandles(intOptions);
        }

        /// <summary>
        /// The cast throws InvalidCastException if the designer was built for a shape that is not
        /// an IRichTextBoxShape.
        /// </summary>
        public new IRichTextBoxShape Shape
        {
            get { return (IRichTextBoxShape)base.Shape; }
        }
        public override bool AllowNegativeSize
        {
            get { return true; }
        }

        protected override void DrawDragHandles(Graphics objGraphics, ShapePageView objPageView, ETrackerState intState)
        {
            // A bordered shape already shows its edge, so the extra rectangle is only drawn
            // without a border.
            if (this.Shape.Border == null)
            {
                DrawSelectedBorderRectangle(objGraphics, objPageView);
            }

            base.DrawDragHandles(objGraphics, objPageView, intState);
        }

        /// <summary>
        /// The explicit interface member forwards to the inherited GetHandleRectangleF.
        /// </summary>
        RectangleF IShapeDesigner.GetHandleRectangleF(ShapePageView objPageView, Graphics objGraphics, object objHandle, in SizeF szHandleSize)
        {
            return GetHandleRectangleF(objPageView, objGraphics, objHandle, szHandleSize);
        }
    }
}
