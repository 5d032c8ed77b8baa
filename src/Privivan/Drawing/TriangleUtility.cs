using System.Drawing;
using System.Drawing.Drawing2D;

namespace Privivan.Drawing
{
    /// <summary>
    /// Paints the small arrow triangles of menus, tabs and bread crumbs, fitted into a bounding
    /// rectangle (see <see cref="PolygonFactory.GetTrianglePoints"/>).
    /// </summary>
    public static class TriangleUtility
    {
        /// <summary>The shadow is drawn this far right and down of the triangle.</summary>
        private const float SHADOW_OFFSET = 1f;

        /// <summary>
        /// Paints the triangle pointing in the direction: first its shadow (filled with the shadow
        /// brush and outlined with the shadow pen, where given), then the triangle itself, filled
        /// with the fill brush and outlined with the border pen, where given. Anti-aliased; the
        /// graphics' smoothing mode is restored afterwards.
        /// </summary>
        public static void PaintTriangle(Graphics objGraphics, RectangleF rcBounds, ETriangleDirection intDirection,
            Brush objFillBrush, Pen objBorderPen, Brush objShadowBrush, Pen objShadowPen)
        {
            if (rcBounds.Width <= 0 || rcBounds.Height <= 0)
            {
                return;
            }

            PointF[] arrPoints = PolygonFactory.GetTrianglePoints(intDirection, rcBounds);
            SmoothingMode intOldSmoothingMode = objGraphics.SmoothingMode;
            objGraphics.SmoothingMode = SmoothingMode.AntiAlias;
            try
            {
                if (objShadowBrush != null || objShadowPen != null)
                {
                    PointF[] arrShadowPoints = new PointF[arrPoints.Length];
                    for (int i = 0; i < arrPoints.Length; i++)
                    {
                        arrShadowPoints[i] = new PointF(arrPoints[i].X + SHADOW_OFFSET, arrPoints[i].Y + SHADOW_OFFSET);
                    }
                    TriangleUtility.PaintPolygon(objGraphics, arrShadowPoints, objShadowBrush, objShadowPen);
                }

                TriangleUtility.PaintPolygon(objGraphics, arrPoints, objFillBrush, objBorderPen);
            }
            finally
            {
                objGraphics.SmoothingMode = intOldSmoothingMode;
            }
        }

        private static void PaintPolygon(Graphics objGraphics, PointF[] arrPoints, Brush objBrush, Pen objPen)
        {
            if (objBrush != null)
            {
                objGraphics.FillPolygon(objBrush, arrPoints);
            }
            if (objPen != null)
            {
                objGraphics.DrawPolygon(objPen, arrPoints);
            }
        }
    }
}
