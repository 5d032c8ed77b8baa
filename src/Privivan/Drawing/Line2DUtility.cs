/*
 * Extension methods that answer geometric questions about an ILine2D: hit tests, intersections
 * with lines, rectangles and ellipses, gradients and intercepts, and text output. Most build on
 * normalized bounds from PointUtility, the signed point-to-line distance from LineUtility and the
 * IsZero test. The hit tests, the ellipse test and IsValid check bounds first, so distance or
 * equation work runs only for points near the segment. The gradient members share one sign
 * convention: TryGetGradient returns the negated rise over run, and GetY and the intercepts are
 * written to match it.
 */
using System;
using System.Drawing;
using System.Text;

namespace Privivan.Drawing
{
    public static class Line2DUtility
    {
        /// <summary>
        /// A point hits when it lies inside the line's bounds inflated by the hit size, and the
        /// absolute signed distance is below both the hit width and the hit height, so the smaller
        /// one governs. With a hit size of 4 by 2, a point 3 units off the line misses.
        /// </summary>
        public static bool HitTest(this ILine2D objLine, PointF pntLocation, SizeF szHitAreaSize)
        {
            RectangleF rcbBoundsHitArea = objLine.GetNormalizedBounds();
            rcbBoundsHitArea.InflateF(in szHitAreaSize);

            if (rcbBoundsHitArea.Contains(pntLocation))
            {
                float fltDistance = Math.Abs(objLine.GetDistance(in pntLocation));
                if (fltDistance < szHitAreaSize.Width && fltDistance < szHitAreaSize.Height)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Exact test: the point must lie in the normalized bounds, and its distance to the line
        /// must pass IsZero.
        /// </summary>
        public static bool HitTest(this ILine2D objLine, PointF pntLocation)
        {
            if (objLine.GetNormalizedBounds().Contains(pntLocation))
            {
                if (objLine.GetDistance(in pntLocation).IsZero())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Every point must lie on the line; an empty array returns true.
        /// </summary>
        public static bool HitTest(this ILine2D objLine, PointF[] arrPoints)
        {
            for (int ntj = 0; ntj < arrPoints.Length; ntj++)
            {
                if (!objLine.HitTest(arrPoints[ntj]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Treats the array as a polyline and tests each consecutive pair as a segment. Fewer than
        /// two points returns false, and the first segment that hits ends the search.
        /// </summary>
        public static bool HitTest(PointF[] arrLines, PointF pntLocation, SizeF szHitAreaSize)
        {
            for (int ntj = 1; ntj < arrLines.Length; ntj++)
            {
                if (new Line2D(arrLines[ntj - 1], arrLines[ntj]).HitTest(pntLocation, szHitAreaSize))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool TryGetIntersection(this ILine2D objLine, ILine2D objOther, out PointF pntOutIntersection)
        {
            // Returns the result of the underlying call.
            return LineUtility.TryGetIntersectionF(objLine.Start, objLine.End, objOther.Start, objOther.End, out pntOutIntersection);
        }

        public static bool TryGetSegmentIntersection(this ILine2D objLine, ILine2D objOther, bool bIncludeEndPoints, out PointF pntOutIntersection)
        {
            return LineUtility.TryGetSegmentIntersectionF(objLine.Start, objLine.End, objOther.Start, objOther.End, bIncludeEndPoints, out pntOutIntersection);
        }

        /// <summary>
        /// Inclusive overlap test on rectangles that must already be normalized, since Right and
        /// Bottom are X + Width and Y + Height. For example, (0,0,10,10) and (10,5,3,3) touch at X
        /// = 10 and count as intersecting.
        /// </summary>
        public static bool IntersectsWithF(in RectangleF rcNormalized1, in RectangleF rcNormalized2)
        {
            return ((rcNormalized2.X <= rcNormalized1.Right) && (rcNormalized1.X <= rcNormalized2.Right) && (rcNormalized2.Y <= rcNormalized1.Bottom) && (rcNormalized1.Y <= rcNormalized2.Bottom));
        }

        /// <summary>
        /// Unlike RectangleF.Contains, which excludes the right and bottom edges, this includes all
        /// four edges.
        /// </summary>
        public static bool Contains(in RectangleF rcNormalized, in PointF pntLocation)
        {
            return ((pntLocation.X >= rcNormalized.Left) && (pntLocation.X <= rcNormalized.Right) && (pntLocation.Y >= rcNormalized.Top) && (pntLocation.Y <= rcNormalized.Bottom));
        }

        public static bool IntersectsWith(this ILine2D objLine, ILine2D objOther, bool bIncludeEndPoints)
        {
            return objLine.TryGetSegmentIntersection(objOther, bIncludeEndPoints, out _);
        }

        /// <summary>
        /// A segment with either end inside the rectangle counts at once, which also covers a
        /// segment lying wholly inside. Otherwise it must cross one of the four edges, which are
        /// built here as lines between the corners. The first check uses RectangleF.Contains, so an
        /// end lying exactly on the right or bottom edge falls through to the edge tests.
        /// </summary>
        public static bool IntersectsWith(this ILine2D objLine, in RectangleF rcRectangle, bool bIncludeEndPoints)
        {
            if (rcRectangle.Contains(objLine.Start) || rcRectangle.Contains(objLine.End))
            {
                return true;
            }

            PointF pntTopLeft = rcRectangle.GetTopLeft();
            PointF pntTopRight = rcRectangle.GetTopRight();
            if (objLine.IntersectsWith(new Line2D(pntTopLeft, pntTopRight), bIncludeEndPoints))
            {
                return true;
            }

            PointF pntBottomLeft = rcRectangle.GetBottomLeft();
            PointF pntBottomRight = rcRectangle.GetBottomRight();
            if (objLine.IntersectsWith(new Line2D(pntBottomLeft, pntBottomRight), bIncludeEndPoints))
            {
                return true;
            }

            if (objLine.IntersectsWith(new Line2D(pntTopLeft, pntBottomLeft), bIncludeEndPoints))
            {
                return true;
            }

            if (objLine.IntersectsWith(new Line2D(pntTopRight, pntBottomRight), bIncludeEndPoints))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Either output can be null, and the method returns true when at least one intersection
        /// lies within the line's bounds. A bounding-box overlap test rejects distant lines before
        /// any algebra.
        /// </summary>
        public static bool TryGetIntersectionWithEllipse(this ILine2D objLine, in RectangleF rcEllipse, out PointF? pntOutIntersection1, out PointF? pntOutIntersection2)
        {
            pntOutIntersection1 = null;
            pntOutIntersection2 = null;
            RectangleF rcLineBounds = objLine.GetNormalizedBounds();
            RectangleF rcEllipseBounds = RectangleUtility.NormalizeRectangleF(rcEllipse);
            if (!IntersectsWithF(in rcLineBounds, in rcEllipseBounds))
            {
                return false;
            }

            PointF pntEllipseTopLeft = rcEllipseBounds.GetTopLeft();
            float fltEllipseX = pntEllipseTopLeft.X + rcEllipseBounds.Width / 2;
            float fltEllipseY = pntEllipseTopLeft.Y + rcEllipseBounds.Height / 2;

            // Moves the line so the ellipse's centre is the origin. Results are moved
            // back before they are returned.
            PointF pntLineStart = PointUtility.OffsetF(objLine.Start, -fltEllipseX, -fltEllipseY);
            PointF pntLineEnd = PointUtility.OffsetF(objLine.End, -fltEllipseX, -fltEllipseY);

            // These hold the semi-axes (half the width and half the height),
            // not their squares.
            float fltHalfWidth = rcEllipseBounds.Width / 2;
            float fltHalfHeight = rcEllipseBounds.Height / 2;
            // A vertical line has no finite gradient, so the ellipse equation is solved for y
            // directly: y = ±(b/a)·√(a² − x²), where a and b are the semi-axes and x is the line's
            // offset from the centre.
            if (objLine.IsVertical())
            {
                float fltResult = (float)((fltHalfHeight / fltHalfWidth) * Math.Sqrt(fltHalfWidth * fltHalfWidth - pntLineStart.X * pntLineStart.X));

                PointF pnt1 = new PointF(pntLineStart.X + fltEllipseX, -fltResult + fltEllipseY);
                PointF pnt2 = new PointF(pntLineStart.X + fltEllipseX, fltResult + fltEllipseY);
                // Each candidate is kept only if it falls within the line's bounds, so crossings
                // of the infinite line beyond the segment's ends are dropped.
                if (rcLineBounds.ContainsF(in pnt1, true))
                {
                    pntOutIntersection1 = pnt1;
                }

                if (rcLineBounds.ContainsF(in pnt2, true))
                {
                    pntOutIntersection2 = pnt2;
                }
            }
            else
            {
                // The gradient and intercept are taken in the shifted coordinates; the shift
                // leaves the gradient unchanged, but the intercept is relative to the ellipse
                // centre.
                double dblGradient = (pntLineEnd.Y - pntLineStart.Y) / (pntLineEnd.X - pntLineStart.X);
                double dblYIntersect = pntLineStart.Y - (dblGradient * pntLineStart.X);

                // Substituting y = mx + c into x²/a² + y²/b² = 1 and multiplying by a²b² gives
                // (m²a² + b²)x² + 2mca²x + a²c² − a²b² = 0; these are its three coefficients.
                // Example: ellipse (0,0,4,2) has centre (2,1), a = 2 and b = 1. The line
                // (-1,1)-(5,1) shifts to y = 0, so A = 1, B = 0 and C = −4.
                double dblA = dblGradient * dblGradient * (fltHalfWidth * fltHalfWidth) + fltHalfHeight * fltHalfHeight;
                double dblB = 2 * dblGradient * dblYIntersect * (fltHalfWidth * fltHalfWidth);
                double dblC = fltHalfWidth * fltHalfWidth * (dblYIntersect * dblYIntersect) - (fltHalfWidth * fltHalfWidth) * (fltHalfHeight * fltHalfHeight);

                // Positive means two crossings, zero means a tangent, and negative means none, in
                // which case both outputs stay null. In the example the discriminant is 16, giving
                // x = 2 and x = −2.
                double dblDiscriminant = dblB * dblB - 4 * dblA * dblC;
                if (dblDiscriminant > 0)
                {
                    double dblX1 = (-dblB + Math.Sqrt(dblDiscriminant)) / (2 * dblA);
                    double dblX2 = (-dblB - Math.Sqrt(dblDiscriminant)) / (2 * dblA);
                    double dblY1 = dblGradient * dblX1 + dblYIntersect;
                    double dblY2 = dblGradient * dblX2 + dblYIntersect;
                    // The root from the minus sign goes to the first output, and when dblA is
                    // positive that is the smaller x. The example yields (0,1) and (4,1) after
                    // shifting back.
                    PointF pnt1 = new PointF((float)dblX2 + fltEllipseX, (float)dblY2 + fltEllipseY);
                    PointF pnt2 = new PointF((float)dblX1 + fltEllipseX, (float)dblY1 + fltEllipseY);

                    if (rcLineBounds.ContainsF(in pnt1, true))
                    {
                        pntOutIntersection1 = pnt1;
                    }

                    if (rcLineBounds.ContainsF(in pnt2, true))
                    {
                        pntOutIntersection2 = pnt2;
                    }
                }
                else if (dblDiscriminant == 0)
                {
                    // A tangent line touches at a single point, which is reported only in the
                    // first output.
                    double dblX1 = -dblB / (2 * dblA);
                    double dblY1 = dblGradient * dblX1 + dblYIntersect;
                    PointF pnt1 = new PointF((float)dblX1 + fltEllipseX, (float)dblY1 + fltEllipseY);
                    if (rcLineBounds.ContainsF(in pnt1, true))
                    {
                        pntOutIntersection1 = pnt1;
                    }
                }
            }

            return pntOutIntersection1 != null || pntOutIntersection2 != null;
        }

        /// <summary>
        /// This is the signed run, End.X minus Start.X, and GetHeight is the matching rise;
        /// IsVertical and IsHorizontal test them with IsZero.
        /// </summary>
        public static float GetWidth(this ILine2D objLine)
        {
            return objLine.End.X - objLine.Start.X;
        }

        public static float GetHeight(this ILine2D objLine)
        {
            return objLine.End.Y - objLine.Start.Y;
        }

        public static PointF[] ToArray(this ILine2D objLine)
        {
            return new PointF[] { objLine.Start, objLine.End };
        }

        /// <summary>
        /// True only when both points are at the origin, as with Line2D.Empty.
        /// </summary>
        public static bool IsEmpty(this ILine2D objLine)
        {
            return objLine.Start.IsEmpty && objLine.End.IsEmpty;
        }

        public static bool IsVertical(this ILine2D objLine)
        {
            return objLine.GetWidth().IsZero();
        }

        public static bool IsHorizontal(this ILine2D objLine)
        {
            return objLine.GetHeight().IsZero();
        }

        public static RectangleF GetBounds(this ILine2D objLine)
        {
            return PointUtility.GetBoundsF(objLine.Start, objLine.End);
        }

        public static RectangleF GetNormalizedBounds(this ILine2D objLine)
        {
            return PointUtility.GetNormalizedBoundsF(objLine.Start, objLine.End);
        }

        public static float GetDistance(this ILine2D objLine)
        {
            return PointUtility.GetDistanceF(objLine.Start, objLine.End);
        }

        /// <summary>
        /// The point fltDistance away from pntFrom along the line, towards the line's other end:
        /// from the end point towards the start, from any other point towards the end. A
        /// negative distance goes the other way; a line without length gives pntFrom.
        /// </summary>
        public static PointF GetPointAlongLine(this ILine2D objLine, PointF pntFrom, float fltDistance)
        {
            PointF pntTowards = pntFrom == objLine.End ? objLine.Start : objLine.End;
            float fltLength = pntFrom.GetDistanceF(pntTowards);

            if (FloatUtility.IsZero(fltLength))
            {
                return pntFrom;
            }

            // Example: on the line (0,0)-(10,0), starting from (0,0) with distance 4 gives factor
            // 0.4 and the point (4,0). Starting from End (10,0), it heads towards the start and
            // gives (6,0).
            float fltFactor = fltDistance / fltLength;
            return new PointF(pntFrom.X + (pntTowards.X - pntFrom.X) * fltFactor, pntFrom.Y + (pntTowards.Y - pntFrom.Y) * fltFactor);
        }

        public static PointF GetMidPoint(this ILine2D objLine)
        {
            return new PointF((objLine.Start.X + objLine.End.X) / 2, (objLine.Start.Y + objLine.End.Y) / 2);
        }

        /// <summary>
        /// Signed distance from LineUtility; IsLeftOf relies on its sign, and HitTest uses its
        /// absolute value.
        /// </summary>
        public static float GetDistance(this ILine2D objLine, in PointF pntLocation)
        {
            return LineUtility.GetDistance(objLine.Start, objLine.End, in pntLocation);
        }

        /// <summary>
        /// True when the signed distance is negative; which side that is follows LineUtility's sign
        /// convention.
        /// </summary>
        public static bool IsLeftOf(this ILine2D objLine, PointF pntLocation)
        {
            return objLine.GetDistance(pntLocation) < 0;
        }

        /// <summary>
        /// Vertical lines fail and give 0 as the output. The rise over run is negated, so
        /// (0,0)-(10,5) yields −0.5, and GetY and the intercept members assume this sign.
        /// </summary>
        public static bool TryGetGradient(this ILine2D objLine, out float fltOutGradient)
        {
            fltOutGradient = 0.0f;
            float width = objLine.GetWidth();
            if (width.IsZero())
            {
                return false;
            }
            float height = objLine.GetHeight();
            fltOutGradient = height / width;
            fltOutGradient = -fltOutGradient;

            return true;
        }

        /// <summary>
        /// The Y intercept uses the negated gradient. For (2,1)-(4,2) the gradient is −0.5 and the
        /// intercept is 1 + (−0.5)(2) = 0, which matches the line y = x/2 through the origin.
        /// </summary>
        public static bool TryGetGradient(this ILine2D objLine, out float fltOutGradient, out float fltOutYIntercept)
        {
            fltOutGradient = 0.0f;
            fltOutYIntercept = 0.0f;
            bool blnResult = objLine.TryGetGradient(out fltOutGradient);
            if (!blnResult)
            {
                return false;
            }

            fltOutYIntercept = objLine.GetYIntersect(fltOutGradient);

            return true;
        }

        /// <summary>
        /// The X intercept is the Y intercept divided by the gradient, in the same negated
        /// convention: (2,2)-(4,3) gives gradient −0.5, Y intercept 1 and X intercept −2. A
        /// horizontal line has gradient 0, so the float division yields infinity or NaN instead of
        /// throwing.
        /// </summary>
        public static bool TryGetGradient(this ILine2D objLine, out float fltOutGradient, out float fltOutYintercept, out float fltOutXintercept)
        {
            fltOutGradient = 0.0f;
            fltOutYintercept = 0.0f;
            fltOutXintercept = 0.0f;

            bool blnResult = objLine.TryGetGradient(out fltOutGradient, out fltOutYintercept);
            if (!blnResult)
            {
                return false;
            }

            fltOutXintercept = fltOutYintercept / fltOutGradient;
            return true;
        }

        /// <summary>
        /// The point is not a location on the line: its X holds the X intercept and its Y holds the
        /// Y intercept.
        /// </summary>
        public static bool TryGetGradient(this ILine2D objLine, out float fltOutGradient, out PointF pntOutIntercept)
        {
            fltOutGradient = 0.0f;
            pntOutIntercept = default(PointF);
            float fltX;
            float fltY;

            bool blnResult = objLine.TryGetGradient(out fltOutGradient, out fltY, out fltX);
            if (!blnResult)
            {
                return false;
            }

            pntOutIntercept = new PointF(fltX, fltY);
            return true;
        }

        /// <summary>
        /// Subtracts because the gradient is negated: for (0,0)-(10,5), gradient −0.5 and x = 4
        /// give y = 2.
        /// </summary>
        public static float GetY(this ILine2D objLine, float fltGradient, float fltX)
        {
            return objLine.Start.Y - fltGradient * (fltX - objLine.Start.X);
        }

        /// <summary>
        /// Throws ApplicationException for vertical lines, which have no gradient.
        /// </summary>
        public static float GetY(this ILine2D objLine, float fltX)
        {
            bool blnResult = objLine.TryGetGradient(out float fltGradient);
            if (!blnResult)
            {
                throw new ApplicationException("Weird, unable to get the gradient!");
            }

            return objLine.GetY(fltGradient, fltX);
        }

        private static float GetYIntersect(this ILine2D objLine, float fltGradient)
        {
            return objLine.Start.Y + fltGradient * objLine.Start.X;
        }

        public static float GetDeterminant(Line2D objLine1, Line2D objLine2)
        {
            Vector2D vecLine1 = new Vector2D(objLine1.Start, objLine1.End);
            Vector2D vecLine2 = new Vector2D(objLine2.Start, objLine2.End);
            return Vector2D.Determinant(in vecLine1, in vecLine2);
        }

        /// <summary>
        /// Checks that a point lies on the segment: it must be inside the normalized bounds and,
        /// for sloped lines, match GetY. The vertical check must come before GetY, which throws for
        /// vertical lines; for vertical or horizontal lines the bounds already shrink to the
        /// segment. Example: (0,0)-(10,5) accepts (4,2).
        /// </summary>
        public static bool IsValid(this ILine2D objLine, PointF pntLocation)
        {
            RectangleF rcbStartAndEnd = objLine.GetNormalizedBounds();
            if (rcbStartAndEnd.ContainsF(in pntLocation, true))
            {
                if (objLine.IsVertical())
                {
                    return true;
                }
                else if (objLine.IsHorizontal())
                {
                    return true;
                }

                float fltY = objLine.GetY(pntLocation.X);
                if ((fltY - pntLocation.Y).IsZero())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Every point must pass; an empty array returns true.
        /// </summary>
        public static bool IsValid(this ILine2D objLine, PointF[] arrPoints)
        {
            for (int nti = 0; nti < arrPoints.Length; nti++)
            {
                if (!objLine.IsValid(arrPoints[nti]))
                {
                    return false;
                }
            }

            return true;
        }

        public static float GetAngle(this ILine2D objLine)
        {
            return objLine.Start.AngleBetweenF(objLine.End);
        }

        /// <summary>
        /// Produces (x sep y)-(x sep y), where sep is the current culture's list separator
        /// regardless of objProvider.
        /// </summary>
        public static string ConvertToString(this ILine2D objLine, string strFormat, IFormatProvider objProvider)
        {
            string strListSeparator = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator;

            StringBuilder objBuilder = new StringBuilder();
            objBuilder.Append("(");
            objBuilder.Append(objLine.Start.X.ToString(strFormat, objProvider));
            objBuilder.Append(strListSeparator);

            objBuilder.Append(objLine.Start.Y.ToString(strFormat, objProvider));
            objBuilder.Append(")-(");

            objBuilder.Append(objLine.End.X.ToString(strFormat, objProvider));
            objBuilder.Append(strListSeparator);

            objBuilder.Append(objLine.End.Y.ToString(strFormat, objProvider));
            objBuilder.Append(")");

            return objBuilder.ToString();
        }

        public static string ToString(this ILine2D objLine, IFormatProvider objProvider)
        {
            return objLine.ConvertToString(null, objProvider);
        }
    }
}
