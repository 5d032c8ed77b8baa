/*
 * Draws a push button with three small dots centred on its face. ButtonRendererUtility paints the
 * face and the focus rectangle, then a private helper paints the dots on top. The dots use the
 * text colour, or the text-shadow colour when the button is disabled. The Graphics smoothing mode
 * is switched for the dot fills and put back afterwards.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms.VisualStyles;

namespace Privivan.Drawing
{
    public static class BrowseButtonRendererUtility
    {
        public static void DrawBrowseButton(Graphics objGraphics, in Rectangle rcBounds, PushButtonState intState)
        {
            // Zero or negative sizes return at once, so nothing is drawn and no colour is looked
            // up.
            if (rcBounds.Width <= 0 || rcBounds.Height <= 0) return;

            ButtonRendererUtility.DrawButton(objGraphics, rcBounds, intState);
            // The dots are drawn after the face, so they sit on top of it. Drawing them first
            // would let the button background paint over them.
            DrawButtonDotsInternal(objGraphics, in rcBounds, intState);
        }

        public static void DrawBrowseButton(Graphics objGraphics, in Rectangle rcBounds, bool bIsFocused, PushButtonState intState)
        {
            if (rcBounds.Width <= 0 || rcBounds.Height <= 0) return;

            ButtonRendererUtility.DrawButton(objGraphics, in rcBounds, bIsFocused, intState);
            // The dots go after the face but before the focus rectangle, so the dotted focus
            // outline stays above them.
            DrawButtonDotsInternal(objGraphics, in rcBounds, intState);
            if(bIsFocused)
            {
                ButtonRendererUtility.DrawButtonFocusRectangle(objGraphics, rcBounds, intState);
            }
        }

        /// <summary>
        /// The three dots are 1x1 pixels spaced 3 apart, spanning 7 pixels, and centered
        /// horizontally. For a width of 21 they start at Left+7. Vertically they sit at the middle
        /// minus 1.
        /// </summary>
        private static void DrawButtonDotsInternal(Graphics objGraphics, in Rectangle rcBounds, PushButtonState intState)
        {
            if (rcBounds.Width <= 0 || rcBounds.Height <= 0) return;

            var intX = rcBounds.Left + (rcBounds.Width - 7) / 2;
            // Because of the minus 1, the dots sit just above the true middle. For example, Top 10
            // and Height 21 give 10 + 10 - 1 = 19.
            var intY = rcBounds.Top + rcBounds.Height / 2 - 1;
            // In classic mode GetColor handles only TextColor and TextShadowColor, and these are
            // the only two properties asked for here.
            var clrColor = intState != PushButtonState.Disabled ?
                ButtonRendererUtility.GetColor(ColorProperty.TextColor) :
                ButtonRendererUtility.GetColor(ColorProperty.TextShadowColor);

            var intOldSmoothingMode = objGraphics.SmoothingMode;
            // Default smoothing keeps each 1x1 fill from being antialiased. The caller's mode is
            // restored in the finally block even if a fill throws.
            objGraphics.SmoothingMode = SmoothingMode.Default;
            try
            {
                using (Brush bshColor = new SolidBrush(clrColor))
                {
                    for (var intIndex = 0; intIndex < 3; intIndex++)
                    {
                        // Offsets of 0, 3 and 6 put the dots at intX, intX+3 and intX+6, covering
                        // the 7 pixels used in the centring above.
                        objGraphics.FillRectangle(bshColor, intX + intIndex * 3, intY, 1, 1);
                    }
                }
            }
            finally
            {
                objGraphics.SmoothingMode = intOldSmoothingMode;
            }
        }
    }
}
