/*
 * Draws an image centred in a preview cell, scaled to fit inside a 2-pixel margin, with
 * antialiasing, and then restores the Graphics smoothing mode.
 */
namespace Privivan.ComponentModel.Design {
    #region Using Directives

    using System;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Drawing.Drawing2D;

    using Drawing;

    #endregion

    public static class UITypeEditorUtility {
        #region Methods

        public static void PaintValue(PaintValueEventArgs e, Image objImage) {
            PaintValue(e.Graphics, e.Bounds, objImage);
        }

        /// <summary>
        /// The image area is the bounds inset by 2 on each side. For example, 20×16 bounds give
        /// 16×12, and bounds 4 pixels wide or less draw nothing. ScaleToMaximum's factor is applied
        /// to the image's own size. The result is centred in the full bounds rather than the inset
        /// area.
        /// </summary>
        public static void PaintValue(Graphics objGraphics, Rectangle rcBounds, Image objImage) {
            if (objImage != null && rcBounds.Width > 0 && rcBounds.Height > 0) {
                Rectangle rcImageBounds = new Rectangle(rcBounds.X + 2, rcBounds.Y + 2, rcBounds.Width - 4, rcBounds.Height - 4);
                if (rcImageBounds.Width > 0 && rcImageBounds.Height > 0) {
                    // The lock keeps a single Image object, such as one shared through a static
                    // field, from being read and drawn by two callers at once.
                    lock (objImage) {
                        Size szImageSize = objImage.Size;
                        Size szMaximumSize = rcImageBounds.Size;
                        Single flScaleFactor = ScaleUtility.ScaleToMaximum(szImageSize, ref szMaximumSize);
                        Size szScaledSize = new Size((Int32)(objImage.Width * flScaleFactor), (Int32)(objImage.Height * flScaleFactor));
                        SmoothingMode oldMode = objGraphics.SmoothingMode;
                        objGraphics.SmoothingMode = SmoothingMode.AntiAlias;
                        objGraphics.DrawImage(objImage, rcBounds.X + (rcBounds.Width - szScaledSize.Width) / 2, rcBounds.Y + (rcBounds.Height - szScaledSize.Height) / 2, szScaledSize.Width, szScaledSize.Height);
                        objGraphics.SmoothingMode = oldMode;
                    }
                }
            }
        }

        #endregion
    }
}
