/*
 * Returns anchor points of Rectangle and RectangleF: the four corners, the four edge midpoints and
 * the centre. It also maps a ContentAlignment or ERectangleEdges value to one of those points. The
 * integer versions halve Width and Height with integer division, so an odd size puts the midpoint
 * toward Left or Top. The float versions keep the exact half. Right and Bottom are Left+Width and
 * Top+Height, which is one past the last covered pixel for integer rectangles.
 */
using System;
using System.Drawing;

namespace Privivan.Drawing
{
    public static class RectangleExtension
    {
        /// <summary>
        /// Passing with in lets the method read the caller's struct in place, without a copy.
        /// </summary>
        public static Point GetTopLeft(this in Rectangle rcRectangle)
        {
            return new Point(rcRectangle.Left, rcRectangle.Top);
        }

        public static Point GetTopCenter(this in Rectangle rcRectangle)
        {
            // Integer division truncates. For Left 10 and Width 5, 5/2 = 2 gives X 12. For a
            // negative Width of -5 it gives -2, rounding toward zero.
            return new Point(rcRectangle.Left + (rcRectangle.Width / 2), rcRectangle.Top);
        }

        public static Point GetTopRight(this in Rectangle rcRectangle)
        {
            // Right is Left+Width. For Left 10 and Width 5 it is 15, just past the last column,
            // 14.
            return new Point(rcRectangle.Right, rcRectangle.Top);
        }

        public static Point GetMiddleLeft(this in Rectangle rcRectangle)
        {
            // Height/2 truncates the same way as the width halves, so Top 0 and Height 7 give Y 3.
            return new Point(rcRectangle.Left, rcRectangle.Top + (rcRectangle.Height / 2));
        }

        public static Point GetMiddleCenter(this in Rectangle rcRectangle)
        {
            // Both axes truncate independently. A 5x7 rectangle at (0,0) gives (2,3).
            return new Point(rcRectangle.Left + (rcRectangle.Width / 2), rcRectangle.Top + (rcRectangle.Height / 2));
        }

        public static Point GetMiddleRight(this in Rectangle rcRectangle)
        {
            return new Point(rcRectangle.Right, rcRectangle.Top + (rcRectangle.Height / 2));
        }

        public static Point GetBottomLeft(this in Rectangle rcRectangle)
        {
            // Bottom is Top+Height, one row past the last covered row.
            return new Point(rcRectangle.Left, rcRectangle.Bottom);
        }

        public static Point GetBottomCenter(this in Rectangle rcRectangle)
        {
            return new Point(rcRectangle.Left + (rcRectangle.Width / 2), rcRectangle.Bottom);
        }

        public static Point GetBottomRight(this in Rectangle rcRectangle)
        {
            return new Point(rcRectangle.Right, rcRectangle.Bottom);
        }

        /// <summary>
        /// This gives the same value as the X of GetMiddleCenter, without building a Point.
        /// </summary>
        public static int GetCenterX(this in Rectangle rcRectangle)
        {
            return rcRectangle.Left + (rcRectangle.Width / 2);
        }

        public static int GetCenterY(this in Rectangle rcRectangle)
        {
            return rcRectangle.Top + (rcRectangle.Height / 2);
        }

        public static PointF GetTopLeft(this in RectangleF rcRectangle)
        {
            return new PointF(rcRectangle.Left, rcRectangle.Top);
        }

        public static PointF GetTopCenter(this in RectangleF rcRectangle)
        {
            // The float half is exact. Left 10 and Width 5 give 12.5, with no rounding.
            return new PointF(rcRectangle.Left + (rcRectangle.Width / 2.0f), rcRectangle.Top);
        }

        public static PointF GetTopRight(this in RectangleF rcRectangle)
        {
            return new PointF(rcRectangle.Right, rcRectangle.Top);
        }

        public static PointF GetMiddleLeft(this in RectangleF rcRectangle)
        {
            return new PointF(rcRectangle.Left, rcRectangle.Top + (rcRectangle.Height / 2.0f));
        }

        public static PointF GetMiddleCenter(this in RectangleF rcRectangle)
        {
            // For a 5x7 rectangle at (0,0) this gives (2.5, 3.5), where the integer version gives
            // (2,3).
            return new PointF(rcRectangle.Left + (rcRectangle.Width / 2.0f), rcRectangle.Top + (rcRectangle.Height / 2.0f));
        }

        public static PointF GetMiddleRight(this in RectangleF rcRectangle)
        {
            return new PointF(rcRectangle.Right, rcRectangle.Top + (rcRectangle.Height / 2.0f));
        }

        public static PointF GetBottomLeft(this in RectangleF rcRectangle)
        {
            return new PointF(rcRectangle.Left, rcRectangle.Bottom);
        }

        public static PointF GetBottomCenter(this in RectangleF rcRectangle)
        {
            return new PointF(rcRectangle.Left + (rcRectangle.Width / 2.0f), rcRectangle.Bottom);
        }

        public static PointF GetBottomRight(this in RectangleF rcRectangle)
        {
            return new PointF(rcRectangle.Right, rcRectangle.Bottom);
        }

        /// <summary>
        /// This matches the X of GetMiddleCenter for RectangleF.
        /// </summary>
        public static float GetCenterX(this in RectangleF rcRectangle)
        {
            return rcRectangle.Left + (rcRectangle.Width / 2.0f);
        }

        public static float GetCenterY(this in RectangleF rcRectangle)
        {
            return rcRectangle.Top + (rcRectangle.Height / 2.0f);
        }

        /// <summary>
        /// Only the nine single alignments have a case. A combined or undefined ContentAlignment
        /// value reaches default and throws ArgumentOutOfRangeException. Only RectangleF has this
        /// mapping.
        /// </summary>
        public static PointF GetLocation(this in RectangleF rcRectangle, ContentAlignment intAlignment)
        {
            switch (intAlignment)
            {
                case ContentAlignment.TopLeft:
                    return rcRectangle.GetTopLeft();
                case ContentAlignment.TopCenter:
                    return rcRectangle.GetTopCenter();
                case ContentAlignment.TopRight:
                    return rcRectangle.GetTopRight();
                case ContentAlignment.MiddleLeft:
                    return rcRectangle.GetMiddleLeft();
                case ContentAlignment.MiddleCenter:
                    return rcRectangle.GetMiddleCenter();
                case ContentAlignment.MiddleRight:
                    return rcRectangle.GetMiddleRight();
                case ContentAlignment.BottomLeft:
                    return rcRectangle.GetBottomLeft();
                case ContentAlignment.BottomCenter:
                    return rcRectangle.GetBottomCenter();
                case ContentAlignment.BottomRight:
                    return rcRectangle.GetBottomRight();
                default:
                    throw new ArgumentOutOfRangeException(nameof(intAlignment));
            }
        }

        /// <summary>
        /// Each named edge maps to its midpoint and each corner to the corner point. There is no
        /// centre case, and any value without a case, including combined flags, throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static PointF GetLocation(this in RectangleF rcRectangle, ERectangleEdges intEdge)
        {
            switch (intEdge)
            {
                case ERectangleEdges.TopLeft:
                    return rcRectangle.GetTopLeft();
                case ERectangleEdges.Top:
                    // Top, Left, Right and Bottom return edge midpoints, not corners.
                    return rcRectangle.GetTopCenter();
                case ERectangleEdges.TopRight:
                    return rcRectangle.GetTopRight();
                case ERectangleEdges.Left:
                    return rcRectangle.GetMiddleLeft();
                case ERectangleEdges.Right:
                    return rcRectangle.GetMiddleRight();
                case ERectangleEdges.BottomLeft:
                    return rcRectangle.GetBottomLeft();
                case ERectangleEdges.Bottom:
                    return rcRectangle.GetBottomCenter();
                case ERectangleEdges.BottomRight:
                    return rcRectangle.GetBottomRight();
                default:
                    throw new ArgumentOutOfRangeException(nameof(intEdge));
            }
        }
    }
}
