/*
 * Previews a Single angle in degrees as an outlined rectangle rotated about the centre of the
 * preview cell. A zero angle or a non-Single value draws nothing, and the drop-down list comes
 * from StandardValuesEditor. The Graphics smoothing mode and transform are changed only for the
 * drawing and then restored.
 */
namespace Privivan.ComponentModel.Design {
    #region Using Directives

    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Drawing.Drawing2D;
    using System.Reflection;

    using Drawing;

    #endregion

    [Serializable]
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public class RotationEditor : StandardValuesEditor {
        #region Construction

        public RotationEditor() {}

        #endregion

        #region Inherited Members

        public override Boolean IsDropDownResizable => false;

        public override Boolean GetPaintValueSupported(ITypeDescriptorContext context) {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e) {
            if (e.Value is Single) {
                Single value     = (Single)e.Value;
                Graphics  objGraphics = e.Graphics;
                if (FloatUtility.IsZero(value) == false) {
                    Rectangle rcBounds    = e.Bounds;
                    Rectangle rcSquaredBox= new Rectangle(rcBounds.X, rcBounds.Y, rcBounds.Width - 1, rcBounds.Height - 1);
                    // The box is half the cell's width and a quarter of its width, capped at the
                    // cell height. For example, bounds 20×16 give a 19×15 area and a 9×4 box,
                    // centred in that area.
                    Size  szSquaredBox  = new Size(rcSquaredBox.Width / 2, Math.Min(rcSquaredBox.Width / 4, rcSquaredBox.Height));
                    Rectangle rcMiddleBounds = e.Bounds;
                    // The pivot comes from the full, unshrunk bounds.
                    Point   ptMiddle     = RectangleExtension.GetMiddleCenter(ref rcMiddleBounds);

                    // Graphics.Transform returns a copy, so this matrix keeps the caller's
                    // transform for restoring at the end. The using block disposes it afterwards.
                    using (Matrix objMatrix = objGraphics.Transform) {
                        SmoothingMode oldMode = objGraphics.SmoothingMode;
                        objGraphics.SmoothingMode = SmoothingMode.AntiAlias;

                        // Translating to the middle, rotating and translating back turns the
                        // drawing about the cell centre rather than the origin. For example, 90
                        // turns the 9×4 box upright.
                        objGraphics.TranslateTransform(ptMiddle.X, ptMiddle.Y);
                        objGraphics.RotateTransform(value);
                        objGraphics.TranslateTransform(-ptMiddle.X, -ptMiddle.Y);

                        using (Pen objPen = new Pen(Color.Black)) {
                            objGraphics.DrawRectangle(
                                objPen,
                                new Rectangle(
                                    rcSquaredBox.Left + (rcSquaredBox.Width  - szSquaredBox.Width)  / 2,
                                    rcSquaredBox.Top  + (rcSquaredBox.Height - szSquaredBox.Height) / 2,
                                    szSquaredBox.Width,
                                    szSquaredBox.Height));
                        }

                        // Restoring both settings keeps the shared Graphics unchanged for whatever
                        // the caller draws next, such as the item text.
                        objGraphics.SmoothingMode = oldMode;
                        objGraphics.Transform     = objMatrix;
                    }
                }
            }
        }

        #endregion
    }
}
