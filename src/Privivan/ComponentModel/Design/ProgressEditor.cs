/*
 * Shows a Single value as a horizontal progress bar in the property preview. It keeps the
 * standard-values drop-down of its base class, but that drop-down is not resizable.
 */
namespace Privivan.ComponentModel.Design {
    #region Using Directives

    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Reflection;

    #endregion

    [Serializable]
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public class ProgressEditor : StandardValuesEditor {
        #region Construction

        public ProgressEditor() {}

        #endregion

        #region Inherited Members

        public override Boolean IsDropDownResizable => false;

        public override Boolean GetPaintValueSupported(ITypeDescriptorContext context) {
            return true;
        }

        /// <summary>
        /// The value is treated as a fraction of the width and clamped to the box. For example,
        /// bounds 20 wide give a 19-pixel box, and 0.5 fills 9.5 pixels. Values of 1.5 and -0.2
        /// fill 19 and 0 pixels. One pixel is taken off the width and height because
        /// DrawRectangle's outline covers width + 1 pixels. A null value paints nothing.
        /// </summary>
        public override void PaintValue(PaintValueEventArgs e) {
            Graphics  objGraphics = e.Graphics;
            Object    objValue    = e.Value;
            if (objValue != null) {
                Single value     = (Single)objValue;
                Rectangle rcBounds    = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height - 1);
                RectangleF rcFilled    = new RectangleF(rcBounds.Left, rcBounds.Top, Math.Max(Math.Min(rcBounds.Width * value, rcBounds.Width), 0), rcBounds.Height);

                using (Brush objBrush = new SolidBrush(SystemColors.ActiveCaption)) {
                    objGraphics.FillRectangle(objBrush, rcFilled);
                }

                using (Pen objPen = new Pen(Color.Black)) {
                    objGraphics.DrawRectangle(objPen, rcBounds);
                }
            }
        }

        #endregion
    }
}
