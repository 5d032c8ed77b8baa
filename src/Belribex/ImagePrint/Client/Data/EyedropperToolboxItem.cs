/*
 * Samples a color under the mouse pointer on a canvas, shows it in a small floating square beside
 * the pointer, and on a click passes the sampled color to an overridable apply step. Each mouse
 * move samples a color, invalidates the previous preview rectangle and stores a new one in a
 * shared nullable field, which the after-paint hook then draws. Leaving the canvas, pressing
 * Escape or cancelling invalidates and clears that rectangle. The base tool reads the screen pixel
 * from the device context. The derived tool instead maps the pointer into the pixels of a selected
 * image shape and stores the picked color as that image's transparent color in one UI transaction.
 */
using Privivan;
using Privivan.Diagram;
using Privivan.Diagram.Shapes;
using Privivan.Diagram.Shapes.Tools;
using Privivan.Drawing;
using Privivan.Drawing.Transform;
using Privivan.Ui;
using Privivan.Ui.Forms;
using Privivan.Windows.Win32;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security.Permissions;
using System.Linq;
using System.Windows.Forms;

namespace Belribex.ImagePrint.Client.Data
{
    /// <summary>
    /// Derived tools change how a color is sampled by overriding TryGetColorAt, and what a click
    /// does by overriding ApplyChanges; the preview and repaint logic stays here.
    /// </summary>
    public class EyedropperToolboxItem : ToolboxItem
    {
        /// <summary>
        /// The preview square is 32 by 32 control pixels and sits 20 pixels away from the pointer
        /// on each axis.
        /// </summary>
        private const int PreviewBoxSizeInPixels = 32;
        private const int PreviewBoxDistanceInPixels = 20;

        /// <summary>
        /// Null means no preview is shown. The value is kept so the next move, leave or cancel can
        /// invalidate the exact area that was last painted.
        /// </summary>
        private Rectangle? m_rcPreviewColorBoxInPixels;
        /// <summary>
        /// The selected color is what a click would apply; the display color is what the preview
        /// paints. The base sampler sets both to the same value.
        /// </summary>
        private Color m_intSelectedColor = Color.Transparent;
        private Color m_intDisplayColor = Color.Transparent;

        public EyedropperToolboxItem()
        {
        }
        public override void OnMouseLeave(CanvasElementEventArgs e)
        {
            CanvasPageView objCanvasPageView = e.PageView;
            // Invalidation must happen before the field is cleared, because InvalidateInternal
            // reads it; clearing first would leave the old square painted on the canvas.
            InvalidateInternal(objCanvasPageView);
            m_rcPreviewColorBoxInPixels = null;
            base.OnMouseLeave(e);
        }
        public override void OnMouseMove(CanvasElementMouseEventArgs e)
        {
            ShapePageView objShapePageView = (ShapePageView)e.PageView;
            Graphics objGraphics = e.Graphics;

            // The out arguments write straight into the fields, so OnAfterPaint always paints the
            // most recently sampled display color.
            if (TryGetColorAt(e, out m_intSelectedColor, out m_intDisplayColor))
            {
                //Invalidate Preview Box
                Privivan.Diagram.CanvasControl control = (Privivan.Diagram.CanvasControl)objShapePageView.CanvasControl;

                // The old square is invalidated before the new position is computed, so its area
                // is repainted without the preview.
                if (m_rcPreviewColorBoxInPixels.HasValue)
                {
                    control.InvalidateCanvasInPixels(m_rcPreviewColorBoxInPixels.Value);
                }

                Rectangle rcCanvas = control.GetCanvasRectangleInPixels(new GraphicsDpiProvider(objGraphics));
                Point pntMouse = e.ControlLocation;
                Point pntPreviewBox = Point.Empty;

                // Top Right corner
                if (pntMouse.X + PreviewBoxDistanceInPixels + PreviewBoxSizeInPixels <= rcCanvas.Right)
                {
                    pntPreviewBox.X = pntMouse.X + PreviewBoxDistanceInPixels;
                }
                // Top Left corner
                else
                {
                    pntPreviewBox.X = pntMouse.X - PreviewBoxDistanceInPixels - PreviewBoxSizeInPixels;
                }
                // Top
                if (pntMouse.Y - PreviewBoxDistanceInPixels - PreviewBoxSizeInPixels >= rcCanvas.Top)
                {
                    pntPreviewBox.Y = pntMouse.Y - PreviewBoxDistanceInPixels - PreviewBoxSizeInPixels;
                }
                // Bottom
                else
                {
                    pntPreviewBox.Y = pntMouse.Y + PreviewBoxDistanceInPixels;
                }

                m_rcPreviewColorBoxInPixels = new Rectangle(pntPreviewBox, new Size(PreviewBoxSizeInPixels, PreviewBoxSizeInPixels));
                // Invalidating the new area triggers a repaint, and OnAfterPaint draws the square
                // during that repaint.
                control.InvalidateCanvasInPixels(m_rcPreviewColorBoxInPixels.Value);
            }
            else
            {
                // When no color can be sampled, the preview is removed rather than left at a stale
                // position.
                InvalidateInternal(objShapePageView);
                m_rcPreviewColorBoxInPixels = null;
            }

            // The pipette cursor is set and the event marked handled whether or not sampling
            // succeeded.
            e.Cursor = CursorUtility.Pipette;
            e.Handled = true;
            base.OnMouseMove(e);
        }
        /// <summary>
        /// The base sampler reads the already rendered pixel at the pointer through the device
        /// context. GetHdc must be paired with ReleaseHdc before the Graphics object is used again.
        /// Alpha is forced to 255 and the method always returns true.
        /// </summary>
        protected virtual bool TryGetColorAt(CanvasElementMouseEventArgs e, out Color intOutSelectedColor, out Color intOutDisplayColor)
        {
            var objGraphics = e.Graphics;
            IntPtr hDC = objGraphics.GetHdc();
            uint intRgb = NativeMethods.GetPixel(hDC, e.ControlLocation);
            objGraphics.ReleaseHdc(hDC);
            intOutSelectedColor = ColorUtility.FromRgb(intRgb, 255);
            intOutDisplayColor = intOutSelectedColor;
            return true;
        }
        public override void OnMouseDown(CanvasElementMouseEventArgs e)
        {
            // The color is sampled again at the click point rather than taken from the fields
            // written during the last move.
            if (this.TryGetColorAt(e, out Color intSelectedColor, out Color intRealColor))
            {
                var objShapePageView = (ShapePageView)e.PageView;
                this.ApplyChanges(objShapePageView, intSelectedColor);
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// The base tool does nothing on a click; derived tools override this to apply the picked
        /// color.
        /// </summary>
        protected virtual void ApplyChanges(ShapePageView objPageView, Color intSelectedColor)
        {
        }

        /// <summary>
        /// The base paint runs first, so the square is drawn on top. It draws a white square, then
        /// the display color inset by 2 pixels, then a dark gray border. Smoothing is turned off
        /// for crisp pixel edges and restored afterwards.
        /// </summary>
        public override void OnAfterPaint(ShapePageView objPageView, ControlDrawingContext e)
        {
            base.OnAfterPaint(objPageView, e);
            if (m_rcPreviewColorBoxInPixels.HasValue)
            {
                var objGraphics = e.Graphics;
                var intOldSmoothingMode = objGraphics.SmoothingMode;
                objGraphics.SmoothingMode = SmoothingMode.None;
                var rcColor = m_rcPreviewColorBoxInPixels.Value;
                objGraphics.FillRectangle(Brushes.White, rcColor);
                RectangleUtility.Deflate(ref rcColor, 2);
                using (Brush objColorFillBrush = new SolidBrush(m_intDisplayColor))
                {
                    objGraphics.FillRectangle(objColorFillBrush, rcColor);
                }
                var rcBorder = m_rcPreviewColorBoxInPixels.Value;
                rcBorder.Width -= 1; //to compensate we draw border on the right and bottom as well
                rcBorder.Height -= 1;
                objGraphics.DrawRectangle(Pens.DarkGray, rcBorder);
                objGraphics.SmoothingMode = intOldSmoothingMode;
            }
        }
        public override void OnKeyDown(CanvasElementKeyEventArgs e)
        {
            // Escape is acted on only if nothing has handled the key yet. It cancels the tool with
            // select-tool activation requested and restores the canvas control's own cursor.
            if (!e.Handled)
            {
                if (e.KeyCode == Keys.Escape)
                {
                    ShapePageView objShapePageView = (ShapePageView)e.PageView;
                    Graphics objGraphics = e.Graphics;
                    this.OnCancel(objShapePageView, objGraphics, true);
                    Privivan.Diagram.CanvasControl objCanvasControl = (Privivan.Diagram.CanvasControl)objShapePageView.CanvasControl;
                    e.Cursor = objCanvasControl.Cursor;
                    e.Handled = true;
                }
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// Any cancel, including one from Escape, erases and forgets the preview before the base
        /// cancel runs.
        /// </summary>
        public override void OnCancel(ShapePageView objPageView, Graphics objGraphics, bool bActivateSelectTool)
        {
            InvalidateInternal(objPageView);
            m_rcPreviewColorBoxInPixels = null;
            base.OnCancel(objPageView, objGraphics, bActivateSelectTool);
        }

        /// <summary>
        /// This does nothing when no preview exists, so it can be called repeatedly.
        /// </summary>
        private void InvalidateInternal(CanvasPageView objPageView)
        {
            if (m_rcPreviewColorBoxInPixels.HasValue)
            {
                Privivan.Diagram.CanvasControl control = (Privivan.Diagram.CanvasControl)objPageView.CanvasControl;
                control.InvalidateCanvasInPixels(m_rcPreviewColorBoxInPixels.Value);
            }
        }
    }

    /// <summary>
    /// Picks a color from the pixels of a selected image shape rather than from the screen, then
    /// sets it as that image's transparent color.
    /// </summary>
    public class ImageTransparentColorToolboxItem : EyedropperToolboxItem
    {
        public ImageTransparentColorToolboxItem()
        {

        }

        /// <summary>
        /// Returns false when the hit shape is not a selected image shape, the transform or a
        /// bitmap cannot be obtained, or the mapped pixel lies outside the bitmap.
        /// </summary>
        protected override bool TryGetColorAt(CanvasElementMouseEventArgs e, out System.Drawing.Color intOutImageTransparentColor, out System.Drawing.Color intOutDisplayTransparentColor)
        {
            var objPageView = (ShapePageView)e.PageView;
            var control = (CanvasControl)objPageView.CanvasControl;
            ShapePage page = objPageView.Page;
            var ptContolLocation = e.Location;
            PointF ptPageLocation = page.PageToPageClientRectangle(ptContolLocation);
            GraphicsDpiProvider dpiProvider = new GraphicsDpiProvider(e.Graphics);
            float fltBorderToHitTestInPageClientUnits = objPageView.GetHitTestBorderInZoomedScaleUnits(dpiProvider);
            EVisualElementHitTestOptions intHitTestOptions = EVisualElementHitTestOptions.FrameBounds | EVisualElementHitTestOptions.CenteredFidelityTestSupported | EVisualElementHitTestOptions.PrecisionNotRequired;
            // The hit test uses page coordinates, with a tolerance border taken from the page view
            // at the current DPI.
            IShape objShapeToken = page.Layers.HitTest(objPageView, e.Graphics, ptPageLocation, fltBorderToHitTestInPageClientUnits, intHitTestOptions);
            if (objShapeToken is ImageShape token)
            {
                // Only an image that is already selected can be sampled, which matches
                // ApplyChanges acting only on selected shapes.
                if (objPageView.SelectedShapes.Contains(objShapeToken))
                {
                    if (CanvasUtility.TryGetClientToElementTransform(control, token, dpiProvider, ETransformOptions.ElementClient | ETransformOptions.ParentClient, out var mxTransform))
                    {
                        RectangleF rcBounds = token.Bounds;

                        using (ControlDrawingContext objDrawingContext = control.CreateControlDrawingContext(e.Graphics))
                        {
                            var objPaintEventArgs = new Privivan.Diagram.Shapes.ShapePaintEventArgs(objDrawingContext, objPageView, ECanvasElementPaintOptions.FillBackground);
                            // The image is rendered at the shape's bounds; only a Bitmap can be
                            // read pixel by pixel.
                            Image objImage = token.GetRenderImage(objPaintEventArgs, rcBounds);
                            if (objImage != null)
                            {
                                if (objImage is Bitmap objBitmap)
                                {
                                    // The lock serializes access with any other code that locks
                                    // the same bitmap object while pixels are read.
                                    lock (objBitmap)
                                    {
                                        Size szBitmap = objBitmap.Size;
                                        SizeF szBitmapInPageUnits = ScaleUnitUtility.Convert(szBitmap.ToSizeF(), EScaleUnit.Pixel, page.Unit, dpiProvider);
                                        ElementTransform2D objElementTransform2D = token.HasFormat ? token.Format.Transform : null;

                                        // With a format transform, its inverse is appended, a flip
                                        // is applied using the possibly negative bounds size, and
                                        // the normalized size is scaled to the bitmap size.
                                        // Example: a bitmap 2 page units wide shown in bounds 4
                                        // units wide gives an X scale of 0.5.
                                        if (objElementTransform2D != null)
                                        {
                                            var mxInverseFormatTransform = objElementTransform2D.GetInverse();
                                            mxTransform.Multiply(ref mxInverseFormatTransform, MatrixOrder.Append);
                                            var rcFormatBounds = objElementTransform2D.Bounds;
                                            var rcNormalizedFormatBounds = RectangleUtility.NormalizeRectangleF(rcFormatBounds);
                                            var szFlip = rcFormatBounds.Size;
                                            mxTransform.Flip(ref szFlip, MatrixOrder.Append);
                                            mxTransform.Scale(szBitmapInPageUnits.Width / rcNormalizedFormatBounds.Width, szBitmapInPageUnits.Height / rcNormalizedFormatBounds.Height, MatrixOrder.Append);
                                        }
                                        else
                                        {
                                            var rcNormalizedBounds = RectangleUtility.NormalizeRectangleF(rcBounds);
                                            var szFlip = rcBounds.Size;
                                            mxTransform.Flip(ref szFlip, MatrixOrder.Append);
                                            mxTransform.Scale(szBitmapInPageUnits.Width / rcNormalizedBounds.Width, szBitmapInPageUnits.Height / rcNormalizedBounds.Height, MatrixOrder.Append);
                                        }

                                        // This converts page units to bitmap pixels. If no ratio
                                        // is available, the matrix stays in page units.
                                        if (ScaleUnitUtility.TryGetConversionRatio(dpiProvider, page.Unit, EScaleUnit.Pixel, out SizeF szPixelRatio))
                                        {
                                            mxTransform.ScaleAppend(ref szPixelRatio);
                                        }

                                        var pntBitmapLocation = mxTransform.TransformPointF(e.ControlLocation);
                                        var pntPixel = pntBitmapLocation.ToPoint();

                                        //Omit returning color for image pixles outside the bounds of the image.
                                        if (pntPixel.X >= 0 && pntPixel.X < szBitmap.Width && pntPixel.Y >= 0 && pntPixel.Y < szBitmap.Height)
                                        {
                                            intOutImageTransparentColor = objBitmap.GetPixel(pntPixel.X, pntPixel.Y);
                                            intOutDisplayTransparentColor = intOutImageTransparentColor;
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Every failure path leaves both outputs at the default empty color.
            intOutImageTransparentColor = default(Color);
            intOutDisplayTransparentColor = default(Color);

            return false;
        }

        /// <summary>
        /// All selected image shapes are changed inside one UI transaction, and other shapes are
        /// skipped. Passing Color.Transparent switches UseTransparentColor off. Properties are set
        /// by name through their descriptors, and the transaction is committed only after the loop
        /// finishes.
        /// </summary>
        protected override void ApplyChanges(ShapePageView objPageView, Color intSelectedColor)
        {
            if (objPageView.HasSelectedShapes)
            {
                var bUseTransparentColor = intSelectedColor != Color.Transparent;
                using (var objUITransaction = objPageView.GetRequiredUIManager().CreateTransaction("Transparent Color"))
                {
                    for (int i = 0; i < objPageView.SelectedShapes.Count; i++)
                    {
                        var objImageShape = objPageView.SelectedShapes[i] as ImageShape;
                        if (objImageShape == null)
                            continue;

                        var objPropertyDescriptorCollection = TypeDescriptor.GetProperties(objImageShape.Format);
                        objPropertyDescriptorCollection["TransparentColor"].SetValue(objImageShape.Format, intSelectedColor);
                        objPropertyDescriptorCollection["UseTransparentColor"].SetValue(objImageShape.Format, bUseTransparentColor);
                    }
                    objUITransaction.Commit();
                }
            }
        }
    }

}
