using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Privivan.Collections;

namespace Privivan.Drawing
{
    /// <summary>
    /// This class defines an utility for a <see cref="RectangleF"/>.
    /// </summary>
    public static class RectangleUtility
    {
        /// <summary>
        /// Gets the rounded corners that are drawn by default.
        /// </summary>
        public const ERectangleCorners DefaultRoundedCorners = ERectangleCorners.All;

        #region Methods

        /// <summary>
        /// Clamps a rectangle between a minimum and a maximum value.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to clamp.</param>
        /// <param name="fltMinValue">The min value.</param>
        /// <param name="fltMaxValue">The max value.</param>
        public static void ClampF(ref RectangleF rcInOutValue, float fltMinValue, float fltMaxValue)
        {
            // All four edges are clamped on their own and the size is rebuilt from them, so a
            // rectangle straddling the range loses only the part outside it. With a range of 0 to
            // 100, X 90 with width 20 becomes X 90 with width 10.
            var fltX = rcInOutValue.Left;
            var fltY = rcInOutValue.Top;
            var fltR = rcInOutValue.Right;
            var fltB = rcInOutValue.Bottom;

            CompareUtility.Clamp(ref fltX, fltMinValue, fltMaxValue);
            CompareUtility.Clamp(ref fltY, fltMinValue, fltMaxValue);
            CompareUtility.Clamp(ref fltR, fltMinValue, fltMaxValue);
            CompareUtility.Clamp(ref fltB, fltMinValue, fltMaxValue);

            // The width is built from the clamped right minus the clamped left, so a rectangle
            // wholly outside the range collapses to zero width on the range bound.
            rcInOutValue = new RectangleF(fltX, fltY, fltR - fltX, fltB - fltY);
        }

        /// <summary>
        /// Flips the rectangle around the X cooridinate.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to flip.</param>
        public static void FlipX(this ref RectangleF rcInOutValue)
        {
            // Both edges are read before X changes, because Right depends on X and Width.
            var fltLeft = rcInOutValue.Left;
            var fltRight = rcInOutValue.Right;

            // After the flip X holds the old right edge and the width is negated, so the rectangle
            // covers the same area with a negative width. X 10 with width 20 becomes X 30 with
            // width -20.
            rcInOutValue.X = fltRight;
            rcInOutValue.Width = fltLeft - fltRight;
        }

        /// <summary>
        /// Flips the rectangle around the Y cooridinate.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to flip.</param>
        public static void FlipY(this ref RectangleF rcInOutValue)
        {
            // Both edges are read before Y changes, because Bottom depends on Y and Height.
            var fltTop = rcInOutValue.Top;
            var fltBottom = rcInOutValue.Bottom;

            // After the flip Y holds the old bottom edge and the height is negated, so the area is
            // unchanged but the height is negative.
            rcInOutValue.Y = fltBottom;
            rcInOutValue.Height = fltTop - fltBottom;
        }

        /// <summary>
        /// Sets the bottom of a rectangle by resizing it.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle.</param>
        /// <param name="fltBottom">The bottom to set.</param>
        public static void SetBottomF(this ref RectangleF rcInOutValue, float fltBottom)
        {
            // Only the height changes; the top stays put. A bottom above the top gives a negative
            // height.
            rcInOutValue.Height = fltBottom - rcInOutValue.Top;
        }

        /// <summary>
        /// Sets the right of a rectangle by resizing it.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle.</param>
        /// <param name="fltRight">The right to set.</param>
        public static void SetRightF(this ref RectangleF rcInOutValue, float fltRight)
        {
            // Only the width changes; the left stays put. A right edge left of the left edge gives
            // a negative width.
            rcInOutValue.Width = fltRight - rcInOutValue.Left;
        }

        /// <summary>
        /// Truncates a <see cref="RectangleF"/> into a <see cref="Rectangle"/>.
        /// </summary>
        /// <param name="rcValue">The rectangle to truncate.</param>
        /// <returns>The truncated rectangle.</returns>
        public static Rectangle ToRectangle(this in RectangleF rcValue)
        {
            return TruncateF(rcValue);
        }

        /// <summary>
        /// Truncates a <see cref="RectangleF"/> into a <see cref="Rectangle"/>.
        /// </summary>
        /// <param name="rcValue">The rectangle to truncate.</param>
        /// <returns>The truncated rectangle.</returns>
        public static Rectangle TruncateF(this in RectangleF rcValue)
        {
            // The cast drops the fraction toward zero on each field by itself, so X 1.7 with width
            // 2.6 becomes X 1 with width 2, and the right edge moves from 4.3 to 3. Negative
            // values move toward zero, not down.
            return new Rectangle((int)rcValue.X, (int)rcValue.Y, (int)rcValue.Width, (int)rcValue.Height);
        }

        /// <summary>
        /// Converts a rectangle into an array of 4 points.
        /// </summary>
        /// <param name="rcValue">The rectangle to convert.</param>
        /// <returns>The converted rectangle.</returns>
        public static PointF[] ToPointsF(this in RectangleF rcValue)
        {
            // The corners go clockwise from the top left in screen space, where Y grows downward.
            return new[]
            {
                rcValue.GetTopLeft(),
                rcValue.GetTopRight(),
                rcValue.GetBottomRight(),
                rcValue.GetBottomLeft()
            };
        }

        /// <summary>
        /// Rounds a rectangle.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to round.</param>
        public static void RoundF(ref RectangleF rcInOutValue)
        {
            // The edges are rounded rather than the location and size, so neighbouring rectangles
            // that share an edge still share it after rounding. X 0.4 with width 1.2 has a right
            // edge of 1.6, giving X 0 with width 2.
            var fltLeft = (float)Math.Round(rcInOutValue.Left);
            var fltTop = (float)Math.Round(rcInOutValue.Top);
            var fltRight = (float)Math.Round(rcInOutValue.Right);
            // Math.Round on a float widens it to double and rounds halves to the nearest even
            // whole number, so 2.5 becomes 2 and 3.5 becomes 4.
            var fltBottom = (float)Math.Round(rcInOutValue.Bottom);

            rcInOutValue.X = fltLeft;
            rcInOutValue.Y = fltTop;
            rcInOutValue.Width = fltRight - fltLeft;
            rcInOutValue.Height = fltBottom - fltTop;
        }

        /// <summary>
        /// Rounds a rectangle.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to round.</param>
        /// <param name="intDecimals">The number of decimals to keep.</param>
        public static void RoundF(
            this ref RectangleF rcInOutValue,
            int intDecimals)
        {
            // The edges are rounded to the given number of decimals and the size is rebuilt from
            // them; the result is cast back to float, so it may not hold that exact decimal.
            var fltLeft = (float)Math.Round(rcInOutValue.Left, intDecimals);
            var fltTop = (float)Math.Round(rcInOutValue.Top, intDecimals);
            var fltRight = (float)Math.Round(rcInOutValue.Right, intDecimals);
            var fltBottom = (float)Math.Round(rcInOutValue.Bottom, intDecimals);

            rcInOutValue.X = fltLeft;
            rcInOutValue.Y = fltTop;
            rcInOutValue.Width = fltRight - fltLeft;
            rcInOutValue.Height = fltBottom - fltTop;
        }

        /// <summary>
        /// Rounds a rectangle.
        /// </summary>
        /// <param name="rcValue">The rectangle to round.</param>
        /// <returns>The rounded rectangle.</returns>
        public static RectangleF RoundF(this RectangleF rcValue)
        {
            // The parameter is a copy, so the caller's rectangle is left unchanged and the rounded
            // copy is returned.
            RoundF(ref rcValue);

            return rcValue;
        }

        /// <summary>
        /// Rounds a rectangle.
        /// </summary>
        /// <param name="rcValue">The rectangle to round.</param>
        /// <param name="intDecimals">The number of decimals to keep.</param>
        /// <returns>The rounded rectangle.</returns>
        public static RectangleF RoundF(
            this RectangleF rcValue,
            int intDecimals)
        {
            RoundF(ref rcValue, intDecimals);

            return rcValue;
        }

        /// <summary>
        /// Gets the distance between a point and a rectangle, this is an apbrirazotion based on the smallest distance between the point and the rectangle corners and edge centers.
        /// </summary>
        /// <param name="rcInValue">The rectangle.</param>
        /// <param name="pntLocation">The Point.</param>
        /// <returns>The distance.</returns>
        public static float GetDistance(this in RectangleF rcInValue, in PointF pntLocation)
        {
            // Only the four corners and the four edge midpoints are measured, so the result is an
            // upper bound on the true distance. A point inside the rectangle still gets a positive
            // value, and a point near the middle of a long edge may be measured to that edge's
            // midpoint instead of its nearest spot.
            var fltDistances = new[] {
                pntLocation.GetDistanceF(rcInValue.GetTopLeft()),
                pntLocation.GetDistanceF(rcInValue.GetTopCenter()),
                pntLocation.GetDistanceF(rcInValue.GetTopRight()),

                pntLocation.GetDistanceF(rcInValue.GetMiddleLeft()),
                pntLocation.GetDistanceF(rcInValue.GetMiddleRight()),

                pntLocation.GetDistanceF(rcInValue.GetBottomLeft()),
                pntLocation.GetDistanceF(rcInValue.GetBottomCenter()),
                pntLocation.GetDistanceF(rcInValue.GetBottomRight())
            };
            // The array always holds eight entries, so starting from the first one is always
            // valid.
            var fltMinDistance = fltDistances[0];

            for (var intI = 1; intI < fltDistances.Length; intI++)
            {
                var fltDistance = fltDistances[intI];

                // A strict comparison keeps the first of several equal distances; since only the
                // value is returned, which one is kept does not matter.
                if (fltDistance < fltMinDistance)
                {
                    fltMinDistance = fltDistance;
                }
            }

            return fltMinDistance;
        }

        /// <summary>
        /// Determines whether a rectangle contains a point.
        /// </summary>
        /// <param name="rcRectangle">The rectangle object.</param>
        /// <param name="fltLocationX">The point x axis value to test.</param>
        /// <param name="fltLocationY">The point y axis value to test.</param>
        /// <param name="bIncludeEdges">Determines whether the edges are includes in the function.</param>
        /// <returns>true if the point is contained; false otherwise.</returns>
        public static bool ContainsF(this in RectangleF rcRectangle, float fltLocationX, float fltLocationY,
            bool bIncludeEdges = true)
        {
            // With edges included a point on the right or bottom edge counts as inside; without
            // them a point on any edge is outside. These tests assume a normalized rectangle: with
            // a negative width Right is less than Left and nothing is ever inside.
            return bIncludeEdges
                ? rcRectangle.Left <= fltLocationX && rcRectangle.Right >= fltLocationX &&
                  rcRectangle.Top <= fltLocationY && rcRectangle.Bottom >= fltLocationY
                : rcRectangle.Left < fltLocationX && rcRectangle.Right > fltLocationX && rcRectangle.Top < fltLocationY &&
                  rcRectangle.Bottom > fltLocationY;
        }

        /// <summary>
        /// Determines whether a rectangle contains a point.
        /// </summary>
        /// <param name="rcRectangle">The rectangle object.</param>
        /// <param name="pntLocation">The point to test.</param>
        /// <param name="bIncludeEdges">Determines whether the edges are includes in the function.</param>
        /// <returns>true if the point is contained; false otherwise.</returns>
        public static bool ContainsF(this in RectangleF rcRectangle, in PointF pntLocation, bool bIncludeEdges = true)
        {
            return rcRectangle.ContainsF(pntLocation.X, pntLocation.Y, bIncludeEdges);
        }

        /// <summary>
        /// Determines whether a rectangle contains a point.
        /// </summary>
        /// <param name="rcRectangle">The rectangle object.</param>
        /// <param name="pntLocation">The point to test.</param>
        /// <param name="bIncludeEdges">Determines whether the edges are includes in the function.</param>
        /// <returns>true if the point is contained; false otherwise.</returns>
        public static bool ContainsF(this in RectangleF rcRectangle, in Point pntLocation, bool bIncludeEdges = true)
        {
            // Integer point coordinates are promoted to float for the comparison, so the same edge
            // rules as the float overloads apply.
            return bIncludeEdges
                ? rcRectangle.Left <= pntLocation.X && rcRectangle.Right >= pntLocation.X &&
                  rcRectangle.Top <= pntLocation.Y && rcRectangle.Bottom >= pntLocation.Y
                : rcRectangle.Left < pntLocation.X && rcRectangle.Right > pntLocation.X &&
                  rcRectangle.Top < pntLocation.Y && rcRectangle.Bottom > pntLocation.Y;
        }

        /// <summary>
        /// Compare the edges of a rectangle with a point.
        /// </summary>
        /// <param name="rcRectangle">The rectangle to compare.</param>
        /// <param name="pntLocation">The point to compare.</param>
        /// <param name="intCompareEdges">The edges to compare.</param>
        /// <param name="bIncludeEdges">True to include the edges comparison else false.</param>
        /// <returns>True if the edges are contained in the rectangle else false.</returns>
        public static bool ContainsF(
            this in RectangleF rcRectangle,
            in PointF pntLocation,
            ERectangleEdges intCompareEdges,
            bool bIncludeEdges = true)
        {
            // Only the flagged edges are tested, so with no flags set any point passes; with only
            // Left flagged, any point at or right of the left edge passes, however far to the
            // right.
            if (bIncludeEdges)
            {
                if ((intCompareEdges & ERectangleEdges.Left) == ERectangleEdges.Left)
                {
                    if (pntLocation.X < rcRectangle.Left)
                    {
                        return false;
                    }
                }

                if ((intCompareEdges & ERectangleEdges.Right) == ERectangleEdges.Right)
                {
                    if (pntLocation.X > rcRectangle.Right)
                    {
                        return false;
                    }
                }

                if ((intCompareEdges & ERectangleEdges.Top) == ERectangleEdges.Top)
                {
                    if (pntLocation.Y < rcRectangle.Top)
                    {
                        return false;
                    }
                }

                if ((intCompareEdges & ERectangleEdges.Bottom) == ERectangleEdges.Bottom)
                {
                    if (pntLocation.Y > rcRectangle.Bottom)
                    {
                        return false;
                    }
                }

                return true;
            }
            // Without edges included, a point on a flagged edge is outside.
            if ((intCompareEdges & ERectangleEdges.Left) == ERectangleEdges.Left)
            {
                if (pntLocation.X <= rcRectangle.Left)
                {
                    return false;
                }
            }

            if ((intCompareEdges & ERectangleEdges.Right) == ERectangleEdges.Right)
            {
                if (pntLocation.X >= rcRectangle.Right)
                {
                    return false;
                }
            }

            if ((intCompareEdges & ERectangleEdges.Top) == ERectangleEdges.Top)
            {
                if (pntLocation.Y <= rcRectangle.Top)
                {
                    return false;
                }
            }

            if ((intCompareEdges & ERectangleEdges.Bottom) == ERectangleEdges.Bottom)
            {
                if (pntLocation.Y >= rcRectangle.Bottom)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Determines whether a rectangle intersects with an array of lines.
        /// </summary>
        /// <param name="rcInValue">The rectangle to compare.</param>
        /// <param name="arrLines">The array of lines to compare.</param>
        /// <param name="bIncludeEndPoints">True to include the end-points in the calculation else false.</param>
        /// <returns>True if the rectangle intersect with one of the lines else false.</returns>
        public static bool IntersectsWith(
            this in Rectangle rcInValue,
            PointF[] arrLines,
            bool bIncludeEndPoints)
        {
            // The array is read as a polyline, each point joined to the next, so n points give n -
            // 1 segments. An array of fewer than two points has no segments and always gives
            // false; a null array throws.
            for (var intI = 1; intI < arrLines.Length; intI++)
            {
                ILine2D lnLine = new Line2D(arrLines[intI - 1], arrLines[intI]);
                // The integer rectangle is widened to float once per segment for the line test.
                RectangleF rcValue = rcInValue;
                if (Line2DUtility.IntersectsWith(lnLine, rcValue, bIncludeEndPoints))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether a rectancle intersects with another.
        /// </summary>
        /// <param name="rcRectangle1">The first rectangle object.</param>
        /// <param name="rcRectangle2">The second rectangle object.</param>
        /// <param name="bIncludeEdges">Determines whether the edges are includes in the function.</param>
        /// <returns>true if there are intersected; false otherwise.</returns>
        public static bool IntersectsWithF(
            this in RectangleF rcRectangle1,
            in RectangleF rcRectangle2,
            bool bIncludeEdges = true)
        {
            // The test compares each rectangle's left and top with the other's right and bottom,
            // so it assumes both are normalized. With edges included, rectangles that only touch
            // on an edge or a corner count as intersecting.
            return bIncludeEdges
                ? rcRectangle2.X <= rcRectangle1.Right && rcRectangle1.X <= rcRectangle2.Right &&
                  rcRectangle2.Y <= rcRectangle1.Bottom && rcRectangle1.Y <= rcRectangle2.Bottom
                : rcRectangle2.X < rcRectangle1.Right && rcRectangle1.X < rcRectangle2.Right &&
                  rcRectangle2.Y < rcRectangle1.Bottom && rcRectangle1.Y < rcRectangle2.Bottom;
        }

        /// <summary>
        /// Get the intersection between 2 rectangles.
        /// </summary>
        /// <param name="rcRectangle1">The first rectangle.</param>
        /// <param name="rcRectangle2">The second rectangle to intersect with the first one.</param>
        /// <returns>The rectangle intersection.</returns>
        public static RectangleF IntersectF(RectangleF rcRectangle1, in RectangleF rcRectangle2)
        {
            IntersectF(ref rcRectangle1, in rcRectangle2);
            return rcRectangle1;
        }

        /// <summary>
        /// Get the intersection between rectangles.
        /// </summary>
        /// <param name="rcInOutValue1">The first rectangle.</param>
        /// <param name="rcValue2">The second rectangle to intersect with the first one.</param>
        public static void IntersectF(this ref RectangleF rcInOutValue1, in RectangleF rcValue2)
        {
            // The overlap is the larger of the two lefts and tops and the smaller of the two
            // rights and bottoms.
            var fltLeft = Math.Max(rcInOutValue1.X, rcValue2.X);
            var fltRight = Math.Min(rcInOutValue1.Right, rcValue2.Right);
            var fltTop = Math.Max(rcInOutValue1.Y, rcValue2.Y);
            var fltBottom = Math.Min(rcInOutValue1.Bottom, rcValue2.Bottom);

            // With an equal right and left the overlap is kept as a zero-width strip, so
            // rectangles that only touch give a zero-sized result on the shared edge.
            if ((fltRight >= fltLeft) && (fltBottom >= fltTop))
            {
                rcInOutValue1.X = fltLeft;
                rcInOutValue1.Y = fltTop;
                rcInOutValue1.Width = fltRight - fltLeft;
                rcInOutValue1.Height = fltBottom - fltTop;
            }
            else
            {
                // When there is no overlap the result is empty but sits at the larger left and
                // top, not at the origin, so a caller must check the size and not the location.
                rcInOutValue1.X = fltLeft;
                rcInOutValue1.Y = fltTop;
                rcInOutValue1.Width = 0;
                rcInOutValue1.Height = 0;
            }
        }

        /// <summary>
        /// Round a rectangle outward.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to round.</param>
        public static void CeilingF(ref RectangleF rcInOutValue)
        {
            // Left and top round down while right and bottom round up, so the result always covers
            // the input. X 1.2 with width 2.6 spans 1.2 to 3.8 and becomes X 1 with width 3.
            var fltLeft = (float)Math.Floor(rcInOutValue.Left);
            var fltTop = (float)Math.Floor(rcInOutValue.Top);
            var fltRight = (float)Math.Ceiling(rcInOutValue.Right);
            var fltBottom = (float)Math.Ceiling(rcInOutValue.Bottom);

            rcInOutValue = new RectangleF(fltLeft, fltTop, fltRight - fltLeft, fltBottom - fltTop);
        }

        /// <summary>
        /// Round a rectangle outward.
        /// </summary>
        /// <param name="rcInValue">The rectangle to round.</param>
        /// <returns>The rounded rectangle.</returns>
        public static RectangleF CeilingF(RectangleF rcInValue)
        {
            CeilingF(ref rcInValue);
            return rcInValue;
        }

        /// <summary>
        /// Adds a child rectangle into a source rectangle.
        /// </summary>
        /// <param name="rcInOutSource">The source rectangle.</param>
        /// <param name="rcChild">The child rectangle to add.</param>
        public static void UnionF(this ref RectangleF rcInOutSource, RectangleF rcChild)
        {
            // Both rectangles are normalized first so that Min and Max pick the true outer edges
            // when a width or height is negative. The source is left normalized even if the child
            // adds nothing.
            rcInOutSource.NormalizeRectangleF();
            NormalizeRectangleF(ref rcChild);

            // The union keeps the outer edges of both, so an empty rectangle still pulls the
            // result out to its location; adding a zero-size rectangle at the origin stretches the
            // result to the origin.
            var fltLeft = Math.Min(rcInOutSource.X, rcChild.X);
            var fltTop = Math.Min(rcInOutSource.Y, rcChild.Y);
            var fltRight = Math.Max(rcInOutSource.Right, rcChild.Right);
            var fltBottom = Math.Max(rcInOutSource.Bottom, rcChild.Bottom);

            rcInOutSource.X = fltLeft;
            rcInOutSource.Y = fltTop;
            rcInOutSource.Width = fltRight - fltLeft;
            rcInOutSource.Height = fltBottom - fltTop;
        }

        /// <summary>
        /// Adds a point into a source rectangle.
        /// </summary>
        /// <param name="rcInOutSource">The source rectangle.</param>
        /// <param name="pntPoint">The point to add.</param>
        public static void UnionF(this ref RectangleF rcInOutSource, in PointF pntPoint)
        {
            // The source is not normalized here, so with a negative width Right is left of X and
            // the result can be wrong. A default source at the origin is always stretched to
            // include the origin.
            var fltLeft = Math.Min(rcInOutSource.X, pntPoint.X);
            var fltTop = Math.Min(rcInOutSource.Y, pntPoint.Y);
            var fltRight = Math.Max(rcInOutSource.Right, pntPoint.X);
            var fltBottom = Math.Max(rcInOutSource.Bottom, pntPoint.Y);

            rcInOutSource.X = fltLeft;
            rcInOutSource.Y = fltTop;
            rcInOutSource.Width = fltRight - fltLeft;
            rcInOutSource.Height = fltBottom - fltTop;
        }

        /// <summary>
        /// Unions all rectangles into one.
        /// </summary>
        /// <param name="objItems">The rectangles to union.</param>
        /// <param name="rcOutResult">The unioned rectangle.</param>
        public static bool TryUnionF(IList<RectangleF> objItems, out RectangleF rcOutResult)
        {
            // An empty list gives false and a default result; a null list throws on Count.
            if (objItems.Count > 0)
            {
                // The first item seeds the result, so a single item is returned as it is, not
                // normalized.
                rcOutResult = objItems[0];
                for (var intI = 1; intI < objItems.Count; intI++)
                {
                    var rcItem = objItems[intI];

                    rcOutResult.UnionF(rcItem);
                }

                return true;
            }

            rcOutResult = default;
            return false;
        }

        /// <summary>
        /// Unions the rectangles into one.
        /// </summary>
        /// <param name="objItems">The rectangles to union.</param>
        public static RectangleF UnionF(IList<RectangleF> objItems)
        {
            // An empty list gives the default empty rectangle at the origin, which cannot be told
            // apart from a real zero-sized result there.
            return TryUnionF(objItems, out var rcResult) ? rcResult : default;
        }

        /// <summary>
        /// Unions the rectangles into one.
        /// </summary>
        /// <param name="arrItems">The rectangles to union.</param>
        public static RectangleF UnionF(params RectangleF[] arrItems)
        {
            // The params array is passed on as a list without copying.
            return UnionF((IList<RectangleF>)arrItems);
        }

        /// <summary>
        /// Sets the location of a relative rectangle.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to set.</param>
        public static void RelativeRectangleF(this ref RectangleF rcInOutValue)
        {
            // Only the location is reset; the size, including a negative one, is kept.
            rcInOutValue.X = 0;
            rcInOutValue.Y = 0;
        }

        /// <summary>
        /// Gets the location of a relative rectangle.
        /// </summary>
        /// <param name="rcInValue">The rectangle.</param>
        /// <returns>The relative rectangle.</returns>
        public static RectangleF GetRelativeRectangleF(this RectangleF rcInValue)
        {
            RelativeRectangleF(ref rcInValue);

            return rcInValue;
        }

        /// <summary>
        /// Sets the location of a relative rectangle.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to set.</param>
        public static void RelativeNormalizedRectangleF(ref RectangleF rcInOutValue)
        {
            // Normalizing must come first, because normalizing a negative size moves the location,
            // which the next step then resets to the origin.
            NormalizeRectangleF(ref rcInOutValue);
            RelativeRectangleF(ref rcInOutValue);
        }

        /// <summary>
        /// Gets the location of a relative rectangle.
        /// </summary>
        /// <param name="rcInValue">The rectangle.</param>
        /// <returns>The relative rectangle.</returns>
        public static RectangleF GetRelativeNormalizedRectangleF(this RectangleF rcInValue)
        {
            RelativeNormalizedRectangleF(ref rcInValue);

            return rcInValue;
        }

        /// <summary>
        /// The area the rectangle covers (width times height).
        /// </summary>
        public static float Area(this in RectangleF rcValue)
        {
            return rcValue.Width * rcValue.Height;
        }

        /// <summary>
        /// Normalizes a rectangle.
        /// </summary>
        /// <param name="rcRectangle">The rectangle to normalize.</param>
        /// <returns>The normalized rectangle.</returns>
        public static RectangleF NormalizeRectangleF(RectangleF rcRectangle)
        {
            NormalizeRectangleF(ref rcRectangle);
            return rcRectangle;
        }

        /// <summary>
        /// Normalizes a rectangle.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to normalize.</param>
        public static void NormalizeRectangleF(this ref RectangleF rcInOutValue)
        {
            // A negative width is turned positive and X moves to the true left edge, so the area
            // stays the same. X 30 with width -20 becomes X 10 with width 20.
            if (rcInOutValue.Width < 0)
            {
                rcInOutValue.X += rcInOutValue.Width;
                rcInOutValue.Width = -rcInOutValue.Width;
            }

            if (rcInOutValue.Height < 0)
            {
                rcInOutValue.Y += rcInOutValue.Height;
                rcInOutValue.Height = -rcInOutValue.Height;
            }
        }

        /// <summary>
        /// Normalizes a size and its related location.
        /// </summary>
        /// <param name="pntInOutLocation">The location to normalize.</param>
        /// <param name="szInOutSize">The size to normalize.</param>
        public static void NormalizeRectangleF(
            ref PointF pntInOutLocation,
            ref SizeF szInOutSize)
        {
            // Same rule as for a rectangle, applied to a location and size kept apart.
            if (szInOutSize.Width < 0)
            {
                pntInOutLocation.X += szInOutSize.Width;
                szInOutSize.Width = -szInOutSize.Width;
            }

            if (szInOutSize.Height < 0)
            {
                pntInOutLocation.Y += szInOutSize.Height;
                szInOutSize.Height = -szInOutSize.Height;
            }
        }

        /// <summary>
        /// Determines whether a rectangle is normalized.
        /// </summary>
        /// <param name="rcInValue">The rectangle to test.</param>
        public static bool IsNormalizedRectangleF(in RectangleF rcInValue)
        {
            // A zero width or height still counts as normalized.
            return rcInValue.Bottom >= rcInValue.Top && rcInValue.Right >= rcInValue.Left;
        }

        /// <summary>
        /// Validates that a rectangle is normalized.
        /// </summary>
        /// <param name="rcInValue">The rectangle to test.</param>
        public static void ValidateNormalizedRectangleF(in RectangleF rcInValue)
        {
            if (!IsNormalizedRectangleF(rcInValue))
            {
                // Thrown for a negative width or height.
                throw new ArgumentException(
                    "The rectangle is not normalized!");
            }
        }

        /// <summary>
        /// Scales the location and the size of a rectangle.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to scale.</param>
        /// <param name="fltScaleX">The X scale factor.</param>
        /// <param name="fltScaleY">The Y scale factor.</param>
        public static void ScaleF(
            this ref RectangleF rcInOutValue,
            float fltScaleX,
            float fltScaleY)
        {
            // The location is scaled as well as the size, so scaling is about the origin, not the
            // rectangle's own corner. X 10 with width 20 scaled by 2 becomes X 20 with width 40. A
            // negative factor flips the rectangle and leaves a negative size.
            rcInOutValue.X *= fltScaleX;
            rcInOutValue.Y *= fltScaleY;
            rcInOutValue.Width *= fltScaleX;
            rcInOutValue.Height *= fltScaleY;
        }

        /// <summary>
        /// Scales the location and the size of a rectangle.
        /// </summary>
        /// <param name="rcInValue">The rectangle to scale.</param>
        /// <param name="fltScaleX">The X scale factor.</param>
        /// <param name="fltScaleY">The Y scale factor.</param>
        /// <returns>The scaled rectangle.</returns>
        public static RectangleF ScaleF(RectangleF rcInValue,
            float fltScaleX,
            float fltScaleY)
        {
            ScaleF(ref rcInValue, fltScaleX, fltScaleY);

            return rcInValue;
        }

        /// <summary>
        /// Scales the location and the size of a rectangle.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to scale.</param>
        /// <param name="fltScale">The scale factor.</param>
        public static void ScaleF(
            this ref RectangleF rcInOutValue,
            float fltScale)
        {
            ScaleF(ref rcInOutValue, fltScale, fltScale);
        }

        /// <summary>
        /// Scales the location and the size of a rectangle.
        /// </summary>
        /// <param name="rcInValue">The rectangle to scale.</param>
        /// <param name="fltScale">The scale factor.</param>
        /// <returns>The scaled rectangle.</returns>
        public static RectangleF ScaleF(
            RectangleF rcInValue,
            float fltScale)
        {
            ScaleF(ref rcInValue, fltScale);

            return rcInValue;
        }

        /// <summary>
        /// Scales the location and the size of a rectangle.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to scale.</param>
        /// <param name="szScale">The scale to apply.</param>
        public static void ScaleF(
            this ref RectangleF rcInOutValue,
            in SizeF szScale)
        {
            // The width of the scale applies to X and Width, and its height to Y and Height.
            rcInOutValue.X *= szScale.Width;
            rcInOutValue.Y *= szScale.Height;
            rcInOutValue.Width *= szScale.Width;
            rcInOutValue.Height *= szScale.Height;
        }

        /// <summary>
        /// Scales the location and the size of a rectangle.
        /// </summary>
        /// <param name="rcInValue">The rectangle to scale.</param>
        /// <param name="szScale">The scale to apply.</param>
        /// <returns>The scaled rectangle.</returns>
        public static RectangleF ScaleF(
            RectangleF rcInValue,
            in SizeF szScale)
        {
            ScaleF(ref rcInValue, szScale);

            return rcInValue;
        }

        /// <summary>
        /// Deflates the rectangle with one size.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to deflate.</param>
        /// <param name="fltSize">The size.</param>
        public static void DeflateF(
            this ref RectangleF rcInOutValue, float fltSize)
        {
            DeflateF(ref rcInOutValue, fltSize, fltSize);
        }

        /// <summary>
        /// Deflates the rectangle with one size.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to deflate.</param>
        /// <param name="fltWidth">The width to apply.</param>
        /// <param name="fltHeight">The height to apply.</param>
        public static void DeflateF(this ref RectangleF rcInOutValue, float fltWidth, float fltHeight)
        {
            // Deflating is inflating by the negated amounts, so each side moves in by the amount
            // and the size shrinks by twice it.
            InflateF(ref rcInOutValue, -fltWidth, -fltHeight);
        }

        /// <summary>
        /// Deflates the rectangle with one size.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to deflate.</param>
        /// <param name="fltSize">The size to apply.</param>
        /// <param name="intEdges">The edges border size to apply.</param>
        public static void DeflateF(
            this ref RectangleF rcInOutValue, float fltSize,
            ERectangleEdges intEdges)
        {
            // A negated size pulls each flagged edge inward by that amount.
            InflateF(ref rcInOutValue, -fltSize, intEdges);
        }

        /// <summary>
        /// Deflates the rectangle an height size.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to deflate.</param>
        /// <param name="fltSize">The height to apply.</param>
        public static void VerticalDeflateF(this ref RectangleF rcInOutValue, float fltSize)
        {
            // Only the top and bottom move in; the width is passed as zero.
            DeflateF(ref rcInOutValue, 0, fltSize);
        }

        /// <summary>
        /// Deflates the rectangle a width size.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to deflate.</param>
        /// <param name="fltSize">The width to apply.</param>
        public static void HorizontalDeflateF(this ref RectangleF rcInOutValue, float fltSize)
        {
            // Only the left and right move in; the height is passed as zero.
            DeflateF(ref rcInOutValue, fltSize, 0f);
        }

        /// <summary>
        /// Deflates the rectangle.
        /// </summary>
        /// <param name="rcInValue">The rectangle.</param>
        /// <param name="fltWidth">The width to apply.</param>
        /// <param name="fltHeight">The height to apply.</param>
        /// <returns>The deflated rectangle.</returns>
        public static RectangleF DeflateF(RectangleF rcInValue, float fltWidth, float fltHeight)
        {
            DeflateF(ref rcInValue, fltWidth, fltHeight);

            return rcInValue;
        }

        /// <summary>
        /// Deflates the rectangle.
        /// </summary>
        /// <param name="rcInValue">The rectangle.</param>
        /// <param name="fltSize">The size to apply.</param>
        /// <returns>The deflated rectangle.</returns>
        public static RectangleF DeflateF(RectangleF rcInValue, float fltSize)
        {
            return DeflateF(rcInValue, fltSize, fltSize);
        }

        /// <summary>
        /// Deflates the rectangle.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to deflate.</param>
        /// <param name="szSize">The size.</param>
        public static void DeflateF(
            this ref RectangleF rcInOutValue,
            in SizeF szSize)
        {
            DeflateF(ref rcInOutValue, szSize.Width, szSize.Height);
        }

        /// <summary>
        /// Deflates the rectangle.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to deflate.</param>
        /// <param name="objPadding">The padding.</param>
        public static void DeflateF(
            this ref RectangleF rcInOutValue,
            in PaddingF objPadding)
        {
            // The location moves by the left and top padding while the size drops by both sides,
            // so the right and bottom edges move in by the right and bottom padding.
            rcInOutValue.X += objPadding.Left;
            rcInOutValue.Y += objPadding.Top;
            rcInOutValue.Width -= objPadding.Horizontal;
            rcInOutValue.Height -= objPadding.Vertical;
        }

        /// <summary>
        /// Deflates the height of a rectangle.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to deflate.</param>
        /// <param name="objPadding">The padding.</param>
        public static void VerticalDeflateF(
            this ref RectangleF rcInOutValue,
            in PaddingF objPadding)
        {
            // Only the top and bottom padding are applied; X and width are left unchanged.
            rcInOutValue.Y += objPadding.Top;
            rcInOutValue.Height -= objPadding.Vertical;
        }

        /// <summary>
        /// Deflates the width of a rectangle.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to deflate.</param>
        /// <param name="objPadding">The padding.</param>
        public static void HorizontalDeflateF(this ref RectangleF rcInOutValue, in PaddingF objPadding)
        {
            // Only the left and right padding are applied; Y and height are left unchanged.
            rcInOutValue.X += objPadding.Left;
            rcInOutValue.Width -= objPadding.Horizontal;
        }

        /// <summary>
        /// Deflates the rectangle.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to deflate.</param>
        /// <param name="objPadding">The padding.</param>
        public static void DeflateF(
            this ref RectangleF rcInOutValue,
            in Padding objPadding)
        {
            // Same rule as the float padding version: the location moves by the left and top
            // padding and the size drops by the horizontal and vertical totals.
            rcInOutValue.X += objPadding.Left;
            rcInOutValue.Y += objPadding.Top;
            rcInOutValue.Width -= objPadding.Horizontal;
            rcInOutValue.Height -= objPadding.Vertical;
        }

        /// <summary>
        /// Deflates the rectangle.
        /// </summary>
        /// <param name="rcInValue">The rectangle to deflate.</param>
        /// <param name="objPadding">The padding.</param>
        /// <returns>The deflated rectangle.</returns>
        public static RectangleF DeflateF(
            RectangleF rcInValue,
            in PaddingF objPadding)
        {
            DeflateF(ref rcInValue, objPadding);

            return rcInValue;
        }

        /// <summary>
        /// Deflates the rectangle.
        /// </summary>
        /// <param name="rcInValue">The rectangle to deflate.</param>
        /// <param name="objPadding">The padding.</param>
        /// <returns>The deflated rectangle.</returns>
        public static RectangleF DeflateF(
            RectangleF rcInValue,
            in Padding objPadding)
        {
            DeflateF(ref rcInValue, objPadding);

            return rcInValue;
        }

        /// <summary>
        /// Offsets the location of a rectangle.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to offset.</param>
        /// <param name="pntOffset">The offset to apply.</param>
        public static void OffsetF(
            this ref RectangleF rcInOutValue,
            in PointF pntOffset)
        {
            OffsetF(ref rcInOutValue, pntOffset.X, pntOffset.Y);
        }

        /// <summary>
        /// Offsets the location of a rectangle.
        /// </summary>
        /// <param name="rcValue">The rectangle to offset.</param>
        /// <param name="pntOffset">The offset to apply.</param>
        /// <returns>The offseted rectangles.</returns>
        public static RectangleF OffsetF(
            RectangleF rcValue,
            in PointF pntOffset)
        {
            OffsetF(ref rcValue, pntOffset);

            return rcValue;
        }

        /// <summary>
        /// Offsets the location of a rectangle.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to offset.</param>
        /// <param name="fltOffsetX">The x axis offset to apply.</param>
        /// <param name="fltOffsetY">The y axis offset to apply.</param>
        public static void OffsetF(this ref RectangleF rcInOutValue, float fltOffsetX, float fltOffsetY)
        {
            rcInOutValue.X += fltOffsetX;
            rcInOutValue.Y += fltOffsetY;
        }

        /// <summary>
        /// Offsets the location of a rectangle.
        /// </summary>
        /// <param name="rcValue">The rectangle to offset.</param>
        /// <param name="fltOffsetX">The x axis offset to apply.</param>
        /// <param name="fltOffsetY">The y axis offset to apply.</param>
        /// <returns>The offseted rectangles.</returns>
        public static RectangleF OffsetF(RectangleF rcValue, float fltOffsetX, float fltOffsetY)
        {
            OffsetF(ref rcValue, fltOffsetX, fltOffsetY);

            return rcValue;
        }

        /// <summary>
        /// Inflates the rectangle with size.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to inflate.</param>
        /// <param name="fltWidth">The width to apply.</param>
        /// <param name="fltHeight">The height to apply.</param>
        public static void InflateF(this ref RectangleF rcInOutValue, float fltWidth, float fltHeight)
        {
            // Each side moves out by the amount, so width and height grow by twice it; a rectangle
            // at X 10 with width 20 inflated by 5 becomes X 5 with width 30. A negative amount
            // shrinks it and the result may get a negative width, which is kept as is here.
            rcInOutValue.X -= fltWidth;
            rcInOutValue.Y -= fltHeight;
            // Width is added to twice, once for the left side moved out and once for the right
            // side.
            rcInOutValue.Width += fltWidth;
            rcInOutValue.Width += fltWidth;
            // Height is added to twice, once for the top moved up and once for the bottom moved
            // down.
            rcInOutValue.Height += fltHeight;
            rcInOutValue.Height += fltHeight;
        }

        /// <summary>
        /// Inflates the height of a rectangle.
        /// </summary>
        /// <param name="rcInValue">The rectangle to inflate.</param>
        /// <param name="fltSize">The height to apply.</param>
        public static void VerticalInflateF(this ref RectangleF rcInValue, float fltSize)
        {
            // A zero horizontal amount leaves X and width unchanged, so only the top and bottom
            // move out.
            rcInValue.InflateF(0, fltSize);
        }

        /// <summary>
        /// Inflates the width of a rectangle.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to inflate.</param>
        /// <param name="fltSize">The width to apply.</param>
        public static void HorizontalInflateF(this ref RectangleF rcInOutValue, float fltSize)
        {
            // A zero vertical amount leaves Y and height unchanged, so only the left and right
            // move out.
            rcInOutValue.InflateF(fltSize, 0f);
        }

        /// <summary>
        /// Inflates the rectangle.
        /// </summary>
        /// <param name="rcInValue">The rectangle to inflate.</param>
        /// <param name="fltWidth">The width to apply.</param>
        /// <param name="fltHeight">The height to apply.</param>
        /// <returns>The inflated rectangle.</returns>
        public static RectangleF InflateF(RectangleF rcInValue, float fltWidth, float fltHeight)
        {
            rcInValue.InflateF(fltWidth, fltHeight);

            return rcInValue;
        }

        /// <summary>
        /// Inflates the rectangle.
        /// </summary>
        /// <param name="rcInValue">The rectangle to inflate.</param>
        /// <param name="fltSize">The size to apply.</param>
        /// <returns>The inflated rectangle.</returns>
        public static RectangleF InflateF(RectangleF rcInValue, float fltSize)
        {
            return InflateF(rcInValue, fltSize, fltSize);
        }

        /// <summary>
        /// Inflates the size of a rectangle.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to inflate.</param>
        /// <param name="fltSize">The size.</param>
        public static void InflateF(this ref RectangleF rcInOutValue, float fltSize)
        {
            InflateF(ref rcInOutValue, fltSize, fltSize);
        }

        /// <summary>
        /// Inflates the size of a rectangle.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to inflate.</param>
        /// <param name="szSize">The size to apply.</param>
        public static void InflateF(this ref RectangleF rcInOutValue, in SizeF szSize)
        {
            InflateF(ref rcInOutValue, szSize.Width, szSize.Height);
        }

        /// <summary>
        /// Inflates the size of a rectangle.
        /// </summary>
        /// <param name="rcValue">The rectangle to inflate.</param>
        /// <param name="szSize">The size.</param>
        public static RectangleF InflateF(RectangleF rcValue, in SizeF szSize)
        {
            InflateF(ref rcValue, szSize);

            return rcValue;
        }

        /// <summary>
        /// Inflates the rectangle.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to inflate.</param>
        /// <param name="objPadding">The padding.</param>
        public static void InflateF(
            this ref RectangleF rcInOutValue,
            in Padding objPadding)
        {
            // The location moves out by the left and top padding while the size grows by both
            // sides, so each edge moves out by its own padding.
            rcInOutValue.X -= objPadding.Left;
            rcInOutValue.Y -= objPadding.Top;
            rcInOutValue.Width += objPadding.Horizontal;
            rcInOutValue.Height += objPadding.Vertical;
        }

        /// <summary>
        /// Inflates the rectangle.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to inflate.</param>
        /// <param name="objPadding">The padding.</param>
        public static void InflateF(
            this ref RectangleF rcInOutValue,
            in PaddingF objPadding)
        {
            rcInOutValue.X -= objPadding.Left;
            rcInOutValue.Y -= objPadding.Top;
            rcInOutValue.Width += objPadding.Horizontal;
            rcInOutValue.Height += objPadding.Vertical;
        }

        /// <summary>
        /// Inflates the height of a rectangle.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to inflate.</param>
        /// <param name="objPadding">The padding.</param>
        public static void VerticalInflateF(
            this ref RectangleF rcInOutValue,
            in PaddingF objPadding)
        {
            // Only the vertical part of the padding is applied; X and width are left unchanged.
            rcInOutValue.Y -= objPadding.Top;
            rcInOutValue.Height += objPadding.Vertical;
        }

        /// <summary>
        /// Inflates the width of a rectangle.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to inflate.</param>
        /// <param name="objPadding">The padding.</param>
        public static void HorizontalInflateF(this ref RectangleF rcInOutValue, in PaddingF objPadding)
        {
            // Only the horizontal part of the padding is applied; Y and height are left unchanged.
            rcInOutValue.X -= objPadding.Left;
            rcInOutValue.Width += objPadding.Horizontal;
        }

        /// <summary>
        /// Inflates the rectangle.
        /// </summary>
        /// <param name="rcInValue">The rectangle to inflate.</param>
        /// <param name="objPadding">The padding.</param>
        /// <returns>The inflated rectangle.</returns>
        public static RectangleF InflateF(
            RectangleF rcInValue,
            in Padding objPadding)
        {
            InflateF(ref rcInValue, objPadding);

            return rcInValue;
        }

        /// <summary>
        /// Adjust the size of an edge rectangle.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to inflate.</param>
        /// <param name="fltSize">The size to apply.</param>
        /// <param name="intEdges">The edges border size to apply.</param>
        public static void InflateF(
            this ref RectangleF rcInOutValue,
            float fltSize, ERectangleEdges intEdges)
        {
            // Each flagged edge moves out by the size on its own side only, so flagging Left and
            // Right together adds the size twice to the width, while flagging just Right adds it
            // once and leaves X alone.
            if ((intEdges & ERectangleEdges.Left) == ERectangleEdges.Left)
            {
                // Moving the left edge out also needs the width grown by the same amount, so the
                // right edge stays where it was.
                rcInOutValue.X -= fltSize;
                rcInOutValue.Width += fltSize;
            }

            if ((intEdges & ERectangleEdges.Top) == ERectangleEdges.Top)
            {
                // Moving the top edge up also needs the height grown by the same amount, so the
                // bottom edge stays where it was.
                rcInOutValue.Y -= fltSize;
                rcInOutValue.Height += fltSize;
            }

            if ((intEdges & ERectangleEdges.Right) == ERectangleEdges.Right)
            {
                rcInOutValue.Width += fltSize;
            }

            if ((intEdges & ERectangleEdges.Bottom) == ERectangleEdges.Bottom)
            {
                rcInOutValue.Height += fltSize;
            }
        }

        /// <summary>
        /// Adjust the anchors if the width or the height are negative.
        /// </summary>
        /// <param name="intInOutEdge">The edge to adjust.</param>
        /// <param name="szItemSize">The size that contents the inverted values.</param>
        public static void AdjustEdgeByNegativeSize(
            ref ERectangleEdges intInOutEdge,
            in SizeF szItemSize)
        {
            // When the width is negative, the left and right edges swap roles, so a Left flag
            // becomes Right and the other way round. If both are set, only Left is moved, which
            // leaves just Right.
            if (szItemSize.Width < 0)
            {
                if ((intInOutEdge & ERectangleEdges.Left) == ERectangleEdges.Left)
                {
                    intInOutEdge &= ~ERectangleEdges.Left;
                    intInOutEdge |= ERectangleEdges.Right;
                }
                else if ((intInOutEdge & ERectangleEdges.Right) == ERectangleEdges.Right)
                {
                    intInOutEdge &= ~ERectangleEdges.Right;
                    intInOutEdge |= ERectangleEdges.Left;
                }
            }

            // The same swap for top and bottom when the height is negative; if both are set the
            // result is just Bottom.
            if (szItemSize.Height < 0)
            {
                if ((intInOutEdge & ERectangleEdges.Top) == ERectangleEdges.Top)
                {
                    intInOutEdge &= ~ERectangleEdges.Top;
                    intInOutEdge |= ERectangleEdges.Bottom;
                }
                else if ((intInOutEdge & ERectangleEdges.Bottom) == ERectangleEdges.Bottom)
                {
                    intInOutEdge &= ~ERectangleEdges.Bottom;
                    intInOutEdge |= ERectangleEdges.Top;
                }
            }
        }

        /// <summary>
        /// Normalizes a rectangle.
        /// </summary>
        /// <param name="rcInValue">The rectangle to normalize.</param>
        /// <returns>The normalized rectangle.</returns>
        public static Rectangle NormalizeRectangle(Rectangle rcInValue)
        {
            NormalizeRectangle(ref rcInValue);
            return rcInValue;
        }

        /// <summary>
        /// Normalizes a rectangle.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to normalize.</param>
        public static void NormalizeRectangle(ref Rectangle rcInOutValue)
        {
            // Integer version of the same normalization: X 30 with width -20 becomes X 10 with
            // width 20.
            if (rcInOutValue.Width < 0)
            {
                rcInOutValue.X += rcInOutValue.Width;
                rcInOutValue.Width = -rcInOutValue.Width;
            }

            if (rcInOutValue.Height < 0)
            {
                rcInOutValue.Y += rcInOutValue.Height;
                rcInOutValue.Height = -rcInOutValue.Height;
            }
        }

        /// <summary>
        /// Normalizes a size and its related location.
        /// </summary>
        /// <param name="pntInOutLocation">The location to normalize.</param>
        /// <param name="szInOutSize">The size to normalize.</param>
        public static void NormalizeRectangle(
            ref PointF pntInOutLocation,
            ref SizeF szInOutSize)
        {
            if (szInOutSize.Width < 0)
            {
                pntInOutLocation.X += szInOutSize.Width;
                szInOutSize.Width = -szInOutSize.Width;
            }

            if (szInOutSize.Height < 0)
            {
                pntInOutLocation.Y += szInOutSize.Height;
                szInOutSize.Height = -szInOutSize.Height;
            }
        }

        /// <summary>
        /// Determines whether a rectangle is normalized.
        /// </summary>
        /// <param name="rcInValue">The rectangle to test.</param>
        public static bool IsNormalizedRectangle(in Rectangle rcInValue)
        {
            return rcInValue.Bottom >= rcInValue.Top && rcInValue.Right >= rcInValue.Left;
        }

        /// <summary>
        /// Validates that a rectangle is normalized.
        /// </summary>
        /// <param name="rcInValue">The rectangle to test.</param>
        public static void ValidateNormalizedRectangle(in Rectangle rcInValue)
        {
            if (!IsNormalizedRectangle(rcInValue))
            {
                throw new ArgumentException(
                    "The rectangle is not normalized!");
            }
        }

        /// <summary>
        /// Sets the location of a relative rectangle.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to set.</param>
        public static void RelativeRectangle(ref Rectangle rcInOutValue)
        {
            rcInOutValue.X = 0;
            rcInOutValue.Y = 0;
        }

        /// <summary>
        /// Gets the location of a relative rectangle.
        /// </summary>
        /// <param name="rcInValue">The rectangle.</param>
        /// <returns>The relative rectangle.</returns>
        public static Rectangle GetRelativeRectangleF(Rectangle rcInValue)
        {
            RelativeRectangle(ref rcInValue);

            return rcInValue;
        }

        /// <summary>
        /// Gets the location of a normalized relative rectangle.
        /// </summary>
        /// <param name="rcInValue">The rectangle.</param>
        /// <returns>The relative rectangle.</returns>
        public static Rectangle GetRelativeNormalizedRectangle(Rectangle rcInValue)
        {
            // Normalizing must come first, because it moves the location that is then reset to the
            // origin.
            NormalizeRectangle(ref rcInValue);
            RelativeRectangle(ref rcInValue);

            return rcInValue;
        }

        /// <summary>
        /// Unions the rectangles into one.
        /// </summary>
        /// <param name="arrItems">The rectangles to union.</param>
        public static Rectangle Union(params Rectangle[] arrItems)
        {
            // An empty array gives the default empty rectangle; unlike the float union, the items
            // are not normalized.
            if (arrItems.Length > 0)
            {
                var rcResult = arrItems[0];
                for (var intI = 1; intI < arrItems.Length; intI++)
                {
                    var rcItem = arrItems[intI];

                    Union(ref rcResult, rcItem);
                }

                return rcResult;
            }

            return default;
        }

        /// <summary>
        /// Adds a child rectangle into a source rectangle.
        /// </summary>
        /// <param name="rcInOutSource">The source rectangle.</param>
        /// <param name="rcInChild">The child rectangle to add.</param>
        public static void Union(this ref Rectangle rcInOutSource, in Rectangle rcInChild)
        {
            // The integer union does not normalize its inputs, and the outer edges include empty
            // rectangles, so a zero-size rectangle still stretches the result to its location.
            var intLeft = Math.Min(rcInOutSource.X, rcInChild.X);
            var intTop = Math.Min(rcInOutSource.Y, rcInChild.Y);
            var intRight = Math.Max(rcInOutSource.Right, rcInChild.Right);
            var intBottom = Math.Max(rcInOutSource.Bottom, rcInChild.Bottom);
            rcInOutSource.X = intLeft;
            rcInOutSource.Y = intTop;
            rcInOutSource.Width = intRight - intLeft;
            rcInOutSource.Height = intBottom - intTop;
        }

        /// <summary>
        /// Converts a rectangle to a outward rounded one.
        /// </summary>
        /// <param name="rcRectangle">The rectangle to ceil.</param>
        /// <returns>The ceiled rectangle.</returns>
        public static Rectangle Ceiling(in RectangleF rcRectangle)
        {
            // The ceiled values are already whole numbers, so the integer casts lose nothing
            // unless they fall outside the int range.
            var rcValue = CeilingF(rcRectangle);
            return new Rectangle((int)rcValue.X, (int)rcValue.Y, (int)rcValue.Width, (int)rcValue.Height);
        }

        /// <summary>
        /// Adjusts the size of a rectangle by the width and height specified.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to inflate.</param>
        /// <param name="intWidth">The width to apply.</param>
        /// <param name="intHeight">The height to apply.</param>
        public static void Inflate(this ref Rectangle rcInOutValue, int intWidth, int intHeight)
        {
            // The integer version works like the float one: each side moves by the amount, so a
            // width of 20 inflated by 3 becomes 26 and X moves back by 3.
            rcInOutValue.X -= intWidth;
            rcInOutValue.Y -= intHeight;
            rcInOutValue.Width += intWidth;
            rcInOutValue.Width += intWidth;
            rcInOutValue.Height += intHeight;
            rcInOutValue.Height += intHeight;

            // Unlike the float version, a negative width or height after the change resets the
            // whole rectangle to the default empty value at the origin; deflating a width of 10 by
            // 6 gives -2 and so ends here.
            if (rcInOutValue.Width < 0 || rcInOutValue.Height < 0)
            {
                rcInOutValue = default;
            }
        }

        /// <summary>
        /// Adjusts the size of a rectangle by the size specified.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to inflate.</param>
        /// <param name="intSize">The size to apply.</param>
        public static void Inflate(this ref Rectangle rcInOutValue, int intSize)
        {
            Inflate(ref rcInOutValue, intSize, intSize);
        }

        /// <summary>
        /// Adjusts the size of a rectangle by the width and height specified in the Size structure.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to inflate.</param>
        /// <param name="szSize">The size to apply.</param>
        public static void Inflate(this ref Rectangle rcInOutValue, in Size szSize)
        {
            Inflate(ref rcInOutValue, szSize.Width, szSize.Height);
        }

        /// <summary>
        /// Adjusts the size of a rectangle by the padding specified.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to inflate.</param>
        /// <param name="objPadding">The padding.</param>
        /// <param name="bIsRightToLeft">Determines whether the rectangle is considered from right to left.</param>
        public static void Inflate(
            this ref Rectangle rcInOutValue,
            in Padding objPadding,
            bool bIsRightToLeft = false)
        {
            if (bIsRightToLeft)
            {
                // In right-to-left layout the right padding is applied on the X side; the total
                // width change is still the full horizontal padding.
                rcInOutValue.X -= objPadding.Right;
                rcInOutValue.Y -= objPadding.Top;
                rcInOutValue.Width += objPadding.Horizontal;
                rcInOutValue.Height += objPadding.Vertical;
            }
            else
            {
                rcInOutValue.X -= objPadding.Left;
                rcInOutValue.Y -= objPadding.Top;
                rcInOutValue.Width += objPadding.Horizontal;
                rcInOutValue.Height += objPadding.Vertical;
            }
        }

        /// <summary>
        /// Adjusts the size of a rectangle by the padding specified.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to inflate.</param>
        /// <param name="objPadding">The padding.</param>
        /// <param name="bIsRightToLeft">Determines whether the rectangle is considered from right to left.</param>
        /// <returns>The inflated rectangle.</returns>
        public static Rectangle Inflate(
            Rectangle rcInOutValue,
            in Padding objPadding,
            bool bIsRightToLeft = false)
        {
            Inflate(ref rcInOutValue, objPadding, bIsRightToLeft);
            return rcInOutValue;
        }

        /// <summary>
        /// Adjusts the size of a rectangle by the width and height specified.
        /// </summary>
        /// <param name="rcInValue">The rectangle to inflate.</param>
        /// <param name="intWidth">The width to apply.</param>
        /// <param name="intHeight">The height to apply.</param>
        /// <returns>The inflated rectangle.</returns>
        public static Rectangle Inflate(Rectangle rcInValue, int intWidth, int intHeight)
        {
            Inflate(ref rcInValue, intWidth, intHeight);

            return rcInValue;
        }

        /// <summary>
        /// Deflates the rectangle with one size.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to deflate.</param>
        /// <param name="intWidth">The width to apply.</param>
        /// <param name="intHeight">The height to apply.</param>
        public static void Deflate(this ref Rectangle rcInOutValue, int intWidth, int intHeight)
        {
            // Goes through the integer Inflate, so a deflate that would leave a negative width or
            // height yields the default empty rectangle.
            Inflate(ref rcInOutValue, -intWidth, -intHeight);
        }

        /// <summary>
        /// Deflates the rectangle with one size.
        /// </summary>
        /// <param name="rcInValue">The rectangle to deflate.</param>
        /// <param name="intWidth">The width to apply.</param>
        /// <param name="intHeight">The height to apply.</param>
        /// <returns>The deflated rectangle.</returns>
        public static Rectangle Deflate(Rectangle rcInValue, int intWidth, int intHeight)
        {
            Deflate(ref rcInValue, intWidth, intHeight);

            return rcInValue;
        }

        /// <summary>
        /// Deflates the size of the rectangle.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to deflate.</param>
        /// <param name="intSize">The size.</param>
        public static void Deflate(this ref Rectangle rcInOutValue, int intSize)
        {
            // Goes through the integer Inflate with both amounts negated, so an overshrunk
            // rectangle becomes the default empty rectangle.
            Inflate(ref rcInOutValue, -intSize, -intSize);
        }

        /// <summary>
        /// Deflates the size of the rectangle.
        /// </summary>
        /// <param name="rcInValue">The rectangle to deflate.</param>
        /// <param name="intSize">The size.</param>
        /// <returns>The deflated rectangle.</returns>
        public static Rectangle Deflate(Rectangle rcInValue, int intSize)
        {
            Deflate(ref rcInValue, intSize);

            return rcInValue;
        }

        /// <summary>
        /// Deflates the size of the rectangle.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to deflate.</param>
        /// <param name="szSize">The size.</param>
        public static void Deflate(this ref Rectangle rcInOutValue, in Size szSize)
        {
            Deflate(ref rcInOutValue, szSize.Width, szSize.Height);
        }

        /// <summary>
        /// Deflates the size of the rectangle.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle to deflate.</param>
        /// <param name="objPadding">The padding.</param>
        /// <param name="bIsRightToLeft">Determines whether the rectangle is considered from right to left.</param>
        public static void Deflate(
            this ref Rectangle rcInOutValue,
            in Padding objPadding,
            bool bIsRightToLeft = false)
        {
            if (bIsRightToLeft)
            {
                // Mirrors the right-to-left inflate: X moves by the right padding while the width
                // still shrinks by the full horizontal padding.
                rcInOutValue.X += objPadding.Right;
                rcInOutValue.Y += objPadding.Top;
                rcInOutValue.Width -= objPadding.Horizontal;
                rcInOutValue.Height -= objPadding.Vertical;
            }
            else
            {
                rcInOutValue.X += objPadding.Left;
                rcInOutValue.Y += objPadding.Top;
                rcInOutValue.Width -= objPadding.Horizontal;
                rcInOutValue.Height -= objPadding.Vertical;
            }
        }

        /// <summary>
        /// Deflates the size of the rectangle.
        /// </summary>
        /// <param name="rcInValue">The rectangle to deflate.</param>
        /// <param name="objPadding">The padding.</param>
        /// <param name="bIsRightToLeft">Determines whether the rectangle is considered from right to left.</param>
        /// <returns>The deflated rectangle.</returns>
        public static Rectangle Deflate(
            Rectangle rcInValue,
            in Padding objPadding,
            bool bIsRightToLeft = false)
        {
            Deflate(ref rcInValue, objPadding, bIsRightToLeft);

            return rcInValue;
        }

        /// <summary>
        /// Validates a rectangle.
        /// </summary>
        /// <param name="rcInValue">The rectangle to validate.</param>
        public static void Validate(in Rectangle rcInValue)
        {
            // The location and the size are checked one after the other, so a fault in the
            // location is reported first.
            rcInValue.Location.Validate();
            rcInValue.Size.Validate();
        }

        /// <summary>
        /// Converts 2 points into a rectangle.
        /// </summary>
        /// <param name="pntPoint1">The first point.</param>
        /// <param name="pntPoint2">The second point.</param>
        /// <returns>The rectangle based on the 2 points.</returns>
        public static RectangleF FromPointsF(in PointF pntPoint1, in PointF pntPoint2)
        {
            // The first point is the location and the size is the difference, so a second point
            // above or left of the first gives a negative size that is not normalized here.
            return new RectangleF(pntPoint1.X, pntPoint1.Y, pntPoint2.X - pntPoint1.X, pntPoint2.Y - pntPoint1.Y);
        }

        /// <summary>
        /// Validates a rectangle.
        /// </summary>
        /// <param name="rcInValue">The rectangle to validate.</param>
        public static void ValidateF(this in RectangleF rcInValue)
        {
            // Only the size is checked here; the location is not.
            SizeUtility.ValidateF(rcInValue.Size);
        }

        #endregion
    }
}
