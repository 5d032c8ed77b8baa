/*
 * A zoom tool: dragging with the left button outlines a rectangle, and releasing zooms the canvas
 * to that rectangle. Press and last positions come from the base ToolboxItem (MouseDownArgs,
 * LastMouseArgs, IsMouseDown), and the outline is built from them in page coordinates and
 * converted to client coordinates. Each move repaints the old outline's area and the new one's,
 * OnAfterPaint draws the focus rectangle, and release or cancel repaints its area once more.
 * Pressing left and right together cancels the drag and can switch to whole-page zoom.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Privivan.Drawing;
using Privivan.Ui.Forms;

namespace Privivan.Diagram.Shapes.Tools
{
    [Serializable]
    public class RectangleZoomToolboxItem : ToolboxItem
    {

        #region Constructors

        public RectangleZoomToolboxItem() : base()
        {

        }

        #endregion

        #region Event Handling

        public override void OnMouseDown(CanvasElementMouseEventArgs e)
        {
            ShapePageView objPageView = (ShapePageView)e.PageView;
            ShapeCanvasControl objCanvasControl = (ShapeCanvasControl)objPageView.CanvasControl;
            Graphics objGraphics = e.Graphics;

            // Both bits must be set, so this branch is taken only when left and right are down at
            // once; a plain left press goes to the else branch.
            if ((e.Button & (MouseButtons.Left | MouseButtons.Right)) == (MouseButtons.Left | MouseButtons.Right))
            {
                OnCancel(objPageView, objGraphics, false);

                // After the cancel, the zoom changes to whole page only when this press is at the
                // stored press point and the canvas zoom is manual.
                if (MouseDownArgs == e.Location && objCanvasControl.AutoZoomType == EAutoZoomType.Manual)
                {
                    objCanvasControl.Zoom(EAutoZoomType.Page);
                    return;
                }
            }
            else if (e.Button == MouseButtons.Left)
            {
                // Auto scroll starts before the base handler records the press.
                objPageView.StartAutoScroll();
                base.OnMouseDown(e);
            }
        }

        public override void OnMouseUp(CanvasElementMouseEventArgs e)
        {
            ShapePageView objPageView = (ShapePageView)e.PageView;
            ShapeCanvasControl objCanvasControl = (ShapeCanvasControl)objPageView.CanvasControl;

            if (e.Button == MouseButtons.Left)
            {
                if (IsMouseDown)
                {
                    Graphics objGraphics = e.Graphics;
                    GraphicsDpiProvider objInfo = new GraphicsDpiProvider(objGraphics);
                    // The rectangle runs from the press to the last recorded pointer. A drag from
                    // (50, 40) back to (20, 10) gives width and height of -30 before normalizing.
                    RectangleF rctRectangle = new RectangleF(MouseDownArgs.X, MouseDownArgs.Y, LastMouseArgs.X - MouseDownArgs.X, LastMouseArgs.Y - MouseDownArgs.Y);
                    RectangleUtility.NormalizeRectangleF(ref rctRectangle);
                    RectangleF rctMouse = objPageView.PageToClient(objInfo, rctRectangle);
                    // The client rectangle is grown by one on every side before invalidating: (10,
                    // 10, 30, 20) becomes (9, 9, 32, 22).
                    rctMouse.X -= 1;
                    rctMouse.Y -= 1;

                    rctMouse.Width += 2;
                    rctMouse.Height += 2;

                    objCanvasControl.InvalidateCanvas(rctMouse);

                    // A release with no width or height only repaints; it does not zoom.
                    if (rctRectangle.Width > 0 && rctRectangle.Height > 0)
                        objCanvasControl.ZoomRectangle(rctRectangle);

                    // The base handler runs last, so MouseDownArgs and LastMouseArgs still
                    // describe this drag while they are read above.
                    base.OnMouseUp(e);
                }
            }
        }

        public override void OnMouseMove(CanvasElementMouseEventArgs e)
        {
            CanvasPageView objPageView = e.PageView;

            if (e.Button == MouseButtons.Left)
            {
                if (IsMouseDown)
                {
                    ShapeCanvasControl objDrawingViewer = (ShapeCanvasControl)objPageView.CanvasControl;

                    Graphics objGraphics = e.Graphics;
                    GraphicsDpiProvider objProvider = new GraphicsDpiProvider(objGraphics);

                    PointF pntMousePosition = e.Location;

                    // First the area of the previous outline, press to LastMouseArgs, is
                    // repainted.
                    RectangleF rctRectangle = new RectangleF(MouseDownArgs.X, MouseDownArgs.Y, LastMouseArgs.X - MouseDownArgs.X, LastMouseArgs.Y - MouseDownArgs.Y);
                    RectangleUtility.NormalizeRectangleF(ref rctRectangle);
                    RectangleF rctMouse = objPageView.PageToClient(objProvider, rctRectangle);
                    rctMouse.X -= 1;
                    rctMouse.Y -= 1;

                    rctMouse.Width += 2;
                    rctMouse.Height += 2;

                    objDrawingViewer.InvalidateCanvas(rctMouse);

                    // Then the area of the new outline, press to the current pointer, is
                    // repainted.
                    rctRectangle = new RectangleF(MouseDownArgs.X, MouseDownArgs.Y, pntMousePosition.X - MouseDownArgs.X, pntMousePosition.Y - MouseDownArgs.Y);
                    RectangleUtility.NormalizeRectangleF(ref rctRectangle);
                    rctMouse = objPageView.PageToClient(objProvider, rctRectangle);
                    rctMouse.X -= 1;
                    rctMouse.Y -= 1;

                    rctMouse.Width += 2;
                    rctMouse.Height += 2;

                    objDrawingViewer.InvalidateCanvas(rctMouse);

                }
            }

            // The cross cursor is set on every move, not only while dragging.
            e.Cursor = Cursors.Cross;

            // The base handler runs after the invalidation, so LastMouseArgs still held the
            // previous point while it was used above.
            base.OnMouseMove(e);

        }

        public override void OnAfterPaint(ShapePageView objPageView, ControlDrawingContext e)
        {
            base.OnAfterPaint(objPageView, e);

            if (IsMouseDown)
            {
                Graphics objGraphics = e.Graphics;
                GraphicsDpiProvider objInfo = new GraphicsDpiProvider(objGraphics);

                RectangleF rctRectangle = new RectangleF(MouseDownArgs.X, MouseDownArgs.Y, LastMouseArgs.X - MouseDownArgs.X, LastMouseArgs.Y - MouseDownArgs.Y);
                RectangleUtility.NormalizeRectangleF(ref rctRectangle);
                rctRectangle = objPageView.PageToClient(objInfo, rctRectangle);

                // The outline is already in client coordinates, so the page transform is reset for
                // drawing it and then restored from the saved matrix.
                using (Matrix objMatrix = objGraphics.Transform)
                {
                    objGraphics.ResetTransform();

                    objGraphics.DrawFocusRectangle(ref rctRectangle);

                    objGraphics.Transform = objMatrix;
                }
            }

        }

        public override void OnCancel(ShapePageView objPageView, Graphics objGraphics, bool bActivateSelectTool)
        {
            // The outline's area is repainted before the base cancel runs, while the press and
            // last positions still describe it.
            if (IsMouseDown)
            {
                ShapeCanvasControl objCanvasControl = (ShapeCanvasControl)objPageView.CanvasControl;
                RectangleF rctRectangle = new RectangleF(MouseDownArgs.X, MouseDownArgs.Y, LastMouseArgs.X - MouseDownArgs.X, LastMouseArgs.Y - MouseDownArgs.Y);
                RectangleUtility.NormalizeRectangleF(ref rctRectangle);
                var objInfo = new GraphicsDpiProvider(objGraphics);
                RectangleF rctMouse = objPageView.PageToClient(objInfo, rctRectangle);
                rctMouse.X -= 1;
                rctMouse.Y -= 1;

                rctMouse.Width += 2;
                rctMouse.Height += 2;

                objCanvasControl.InvalidateCanvas(rctMouse);
            }

            base.OnCancel(objPageView, objGraphics, bActivateSelectTool);
        }

        #endregion
    }
}
