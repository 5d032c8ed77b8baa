using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Privivan.Drawing
{
    /// <summary>
    /// Paints the soft drop shadows of windows and panels.
    /// </summary>
    public static class GraphicsShadowUtility
    {
        /// <summary>The width, in pixels, of the edge over which a shadow fades out.</summary>
        public const int SHADOW_EDGE = 10;

        /// <summary>
        /// Paints a shadow over the bounds, within the clip: the colour fills the inside and fades
        /// to transparent over the outer <see cref="SHADOW_EDGE"/> pixels (less for small bounds),
        /// with rounded corners. The graphics' clip is restored afterwards.
        /// </summary>
        public static void PaintHSVShadow(this Graphics objGraphics, Rectangle rcBounds, Rectangle rcClip, Color crColor)
        {
            if (rcBounds.Width <= 0 || rcBounds.Height <= 0 || rcClip.Width <= 0 || rcClip.Height <= 0)
            {
                return;
            }

            float fltEdge = Math.Min(SHADOW_EDGE, Math.Min(rcBounds.Width, rcBounds.Height) / 2f);
            GraphicsState objState = objGraphics.Save();
            try
            {
                objGraphics.SetClip(rcClip, CombineMode.Intersect);
                using (GraphicsPath objPath = GraphicsPathFactory.CreateRoundedRectanglePath(rcBounds, fltEdge))
                using (PathGradientBrush objBrush = ShadowUtility.CreateShadowBrush(objPath, crColor))
                {
                    // The solid middle reaches to the fading edge on every side.
                    objBrush.FocusScales = new PointF(
                        Math.Max(0f, 1f - 2f * fltEdge / rcBounds.Width),
                        Math.Max(0f, 1f - 2f * fltEdge / rcBounds.Height));
                    objGraphics.FillPath(objBrush, objPath);
                }
            }
            finally
            {
                objGraphics.Restore(objState);
            }
        }
    }
}
