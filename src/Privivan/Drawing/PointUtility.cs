/*
 * Extension and helper methods for System.Drawing Point and PointF values: component-wise
 * arithmetic, rounding, clamping, bounding boxes, rectangle detection, distances and regular
 * polygon generation. Most operations come in pairs: a form taking the point by ref that changes
 * the caller's variable in place, and a by-value form that changes its own copy through the ref
 * form and returns it. The integer Point helpers come first and the float PointF helpers, suffixed
 * F, follow. The class is static and keeps no state, so the methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;

namespace Privivan.Drawing
{
    public static class PointUtility
    {
        #region Point

        /// <summary>
        /// The ref receiver makes the call change the caller's variable itself, so it can only be
        /// invoked on a variable, not on a property or a method result.
        /// </summary>
        public static void Add(this ref Point pntPoint, int intX, int intY)
        {
            pntPoint.X += intX;
            pntPoint.Y += intY;
        }

        /// <summary>
        /// Point is a struct passed by value, so the ref Add shifts this method's own copy and the
        /// caller's point stays unchanged; e.g. (3,4) with 2,-1 returns (5,3).
        /// </summary>
        public static Point Add(Point pntPoint, int intX, int intY)
        {
            pntPoint.Add(intX, intY);
            return pntPoint;
        }

        /// <summary>
        /// The in parameter passes pntValue2 by read-only reference; only pntValue1 is written.
        /// </summary>
        public static void Add(this ref Point pntValue1, in Point pntValue2)
        {
            pntValue1.X += pntValue2.X;
            pntValue1.Y += pntValue2.Y;
        }

        public static Point Add(Point pntValue1, in Point pntValue2)
        {
            Add(ref pntValue1, pntValue2);
            return pntValue1;
        }

        public static void Subtract(this ref Point pntPoint, int intX, int intY)
        {
            pntPoint.X -= intX;
            pntPoint.Y -= intY;
        }

        /// <summary>
        /// Works on the by-value copy as Add does; e.g. (5,5) minus 2,7 gives (3,-2).
        /// </summary>
        public static PointF Subtract(Point pntPoint, int intX, int intY)
        {
            Subtract(ref pntPoint, intX, intY);
            return pntPoint;
        }

        public static void Subtract(this ref Point pntValue1, in Point pntValue2)
        {
            pntValue1.X -= pntValue2.X;
            pntValue1.Y -= pntValue2.Y;
        }

        public static Point Subtract(Point pntValue1, in Point pntValue2)
        {
            Subtract(ref pntValue1, pntValue2);
            return pntValue1;
        }

        /// <summary>
        /// Same effect as Add(int, int): each axis moves by its own amount.
        /// </summary>
        public static void Offset(this ref Point pntPoint, int intOffsetX, int intOffsetY)
        {
            pntPoint.X += intOffsetX;
            pntPoint.Y += intOffsetY;
        }

        public static PointF Offset(Point pntPoint, int intOffsetX, int intOffsetY)
        {
            Offset(ref pntPoint, intOffsetX, intOffsetY);
            return pntPoint;
        }

        public static void Offset(this ref Point pntPoint, in Point pntOffset)
        {
            // Point's own instance Offset(int, int) takes precedence over this extension in
            // overload resolution, so this line calls the System.Drawing method, which also moves
            // the point in place.
            pntPoint.Offset(pntOffset.X, pntOffset.Y);
        }

        public static void Offset(ref Point pntPoint, in Size szOffset)
        {
            // Lacks the this modifier, so it is called as PointUtility.Offset(ref p, size); Width
            // moves X and Height moves Y.
            pntPoint.Offset(szOffset.Width, szOffset.Height);
        }

        public static PointF Offset(Point pntPoint, in Point pntOffset)
        {
            Offset(ref pntPoint, pntOffset);
            return pntPoint;
        }

        public static PointF Offset(Point pntPoint, in Size szOffset)
        {
            Offset(ref pntPoint, szOffset);
            return pntPoint;
        }

        /// <summary>
        /// Multiplies each axis with int arithmetic, so in an unchecked context a very large
        /// product wraps around instead of throwing; e.g. (3,-2) scaled by 4,2 gives (12,-4).
        /// </summary>
        public static void Scale(this ref Point pntPoint, int intScaleX, int intScaleY)
        {
            pntPoint.X *= intScaleX;
            pntPoint.Y *= intScaleY;
        }

        public static void Scale(this ref Point pntPoint, int intScale)
        {
            pntPoint.Scale(intScale, intScale);
        }

        public static PointF Scale(Point pntPoint, int intScale)
        {
            pntPoint.Scale(intScale);
            return pntPoint;
        }

        /// <summary>
        /// Both overloads use every element; the array form also accepts points listed directly as
        /// arguments.
        /// </summary>
        public static Rectangle GetBounds(params Point[] arrPoints) => GetBounds(arrPoints, arrPoints.Length);
        public static Rectangle GetBounds(IList<Point> objPoints) => GetBounds(objPoints, objPoints.Count);

        /// <summary>
        /// Needs at least one point because index 0 is read unconditionally, and intPoints must not
        /// exceed the list's count; only the first intPoints entries are scanned, so a prefix of a
        /// larger buffer can be measured.
        /// </summary>
        public static Rectangle GetBounds(IList<Point> objPoints, int intPoints)
        {
            int left = objPoints[0].X;
            int right = objPoints[0].X;
            int top = objPoints[0].Y;
            int bottom = objPoints[0].Y;
            // Starts at 1 because point 0 already seeded all four edges; with intPoints of 1 the
            // result is a zero-size rectangle at that point.
            for (int i = 1; i < intPoints; i++)
            {
                var pntPoint = objPoints[i];

                if (pntPoint.X < left)
                {
                    left = pntPoint.X;
                }

                if (pntPoint.X > right)
                {
                    right = pntPoint.X;
                }

                if (pntPoint.Y < top)
                {
                    top = pntPoint.Y;
                }

                if (pntPoint.Y > bottom)
                {
                    bottom = pntPoint.Y;
                }
            }

            // E.g. (2,8), (5,1), (-1,4) give left -1, right 5, top 1, bottom 8, so Rectangle(-1,
            // 1, 6, 7).
            return new Rectangle(left, top, right - left, bottom - top);
        }

        public static void Validate(this in Point pntPoint)
        {
        }

        #endregion Point

        #region PointF

        /// <summary>
        /// Both coordinates must pass FloatUtility.IsZero; one non-zero axis makes the result
        /// false.
        /// </summary>
        public static bool IsZeroF(this in PointF pntValue) => FloatUtility.IsZero(pntValue.X) && FloatUtility.IsZero(pntValue.Y);

        public static float AngleBetweenF(this in PointF pntPoint1, in PointF pntPoint2)
        {
            // Atan2 takes Y first and returns radians between -π and π, which MathUtility then
            // converts for the caller.
            var vecPoint1ToPoint2 = new Vector2D(pntPoint1, pntPoint2);
            return (float)MathUtility.ConvertRadiansToDegrees(Math.Atan2(vecPoint1ToPoint2.Y, vecPoint1ToPoint2.X));
        }

        /// <summary>
        /// Each axis is compared separately with FloatUtility.Equals, and both comparisons must
        /// succeed.
        /// </summary>
        public static bool EqualsF(this in PointF pntValue1, in PointF pntValue2)
        {
            return FloatUtility.Equals(pntValue1.X, pntValue2.X) &&
                   FloatUtility.Equals(pntValue1.Y, pntValue2.Y);
        }

        /// <summary>
        /// The same min and max bound both axes; e.g. (-3, 12) clamped to 0..10 becomes (0, 10).
        /// </summary>
        public static void ClampF(ref PointF pntInOutValue, float fltMinValue, float fltMaxValue)
        {
            if (pntInOutValue.X < fltMinValue)
            {
                pntInOutValue.X = fltMinValue;
            }
            else if (pntInOutValue.X > fltMaxValue)
            {
                pntInOutValue.X = fltMaxValue;
            }

            if (pntInOutValue.Y < fltMinValue)
            {
                pntInOutValue.Y = fltMinValue;
            }
            else if (pntInOutValue.Y > fltMaxValue)
            {
                pntInOutValue.Y = fltMaxValue;
            }
        }

        /// <summary>
        /// Right and Bottom are Left+Width and Top+Height, so a point lying exactly on the right or
        /// bottom edge is kept as is, not pulled inside.
        /// </summary>
        public static void ClampF(ref PointF pntInOutValue, in RectangleF rcContainer)
        {
            if (pntInOutValue.X < rcContainer.Left)
            {
                pntInOutValue.X = rcContainer.Left;
            }
            else if (pntInOutValue.X > rcContainer.Right)
            {
                pntInOutValue.X = rcContainer.Right;
            }

            if (pntInOutValue.Y < rcContainer.Top)
            {
                pntInOutValue.Y = rcContainer.Top;
            }
            else if (pntInOutValue.Y > rcContainer.Bottom)
            {
                pntInOutValue.Y = rcContainer.Bottom;
            }
        }

        /// <summary>
        /// Math.Round here rounds halves to the nearest even number, so 2.5 becomes 2 and 3.5
        /// becomes 4.
        /// </summary>
        public static void RoundF(ref PointF pntInOutValue)
        {
            pntInOutValue.X = (float)Math.Round(pntInOutValue.X);
            pntInOutValue.Y = (float)Math.Round(pntInOutValue.Y);
        }

        /// <summary>
        /// Math.Round accepts 0 to 15 decimals and throws ArgumentOutOfRangeException outside that
        /// range; e.g. (1.236, 4.001) at 2 decimals gives (1.24, 4.0).
        /// </summary>
        public static void RoundF(ref PointF pntInOutValue, int intDecimals)
        {
            pntInOutValue.X = (float)Math.Round(pntInOutValue.X, intDecimals);
            pntInOutValue.Y = (float)Math.Round(pntInOutValue.Y, intDecimals);
        }

        public static PointF RoundF(this PointF pntValue)
        {
            RoundF(ref pntValue);
            return pntValue;
        }

        public static PointF RoundF(this PointF pntValue, int intDecimals)
        {
            RoundF(ref pntValue, intDecimals);
            return pntValue;
        }

        /// <summary>
        /// Float addition applied to each axis independently; the other AddF forms all reach this
        /// result through the ref path.
        /// </summary>
        public static void AddF(this ref PointF pntInOutPoint, float fltX, float fltY)
        {
            pntInOutPoint.X += fltX;
            pntInOutPoint.Y += fltY;
        }

        public static PointF AddF(this PointF pntPoint, float fltX, float fltY)
        {
            AddF(ref pntPoint, fltX, fltY);
            return pntPoint;
        }

        public static void AddF(this ref PointF pntInOutValue1, in PointF pntValue2)
        {
            pntInOutValue1.X += pntValue2.X;
            pntInOutValue1.Y += pntValue2.Y;
        }

        public static PointF AddF(this PointF pntValue1, in PointF pntValue2)
        {
            AddF(ref pntValue1, pntValue2);
            return pntValue1;
        }

        public static void SubtractF(this ref PointF pntInOutPoint, float fltX, float fltY)
        {
            pntInOutPoint.X -= fltX;
            pntInOutPoint.Y -= fltY;
        }

        public static PointF SubtractF(this PointF pntPoint, float fltX, float fltY)
        {
            SubtractF(ref pntPoint, fltX, fltY);
            return pntPoint;
        }

        public static void SubtractF(this ref PointF pntInOutValue1, in PointF pntValue2)
        {
            pntInOutValue1.X -= pntValue2.X;
            pntInOutValue1.Y -= pntValue2.Y;
        }

        public static PointF SubtractF(this PointF pntValue1, in PointF pntValue2)
        {
            SubtractF(ref pntValue1, pntValue2);
            return pntValue1;
        }

        public static void OffsetF(this ref PointF pntInOutPoint, float fltOffsetX, float fltOffsetY)
        {
            pntInOutPoint.X += fltOffsetX;
            pntInOutPoint.Y += fltOffsetY;
        }

        public static PointF OffsetF(PointF pntPoint, float fltOffsetX, float fltOffsetY)
        {
            pntPoint.OffsetF(fltOffsetX, fltOffsetY);
            return pntPoint;
        }

        public static void OffsetF(this ref PointF pntInOutPoint, in PointF pntOffset)
        {
            pntInOutPoint.OffsetF(pntOffset.X, pntOffset.Y);
        }

        public static void OffsetF(this ref PointF pntInOutPoint, in SizeF szOffset)
        {
            pntInOutPoint.OffsetF(szOffset.Width, szOffset.Height);
        }

        public static PointF OffsetF(this PointF pntPoint, in PointF pntOffset)
        {
            OffsetF(ref pntPoint, pntOffset);
            return pntPoint;
        }

        public static PointF OffsetF(this PointF pntPoint, in SizeF szOffset)
        {
            OffsetF(ref pntPoint, szOffset);
            return pntPoint;
        }

        /// <summary>
        /// The indexer returns a copy of each PointF, so the changed copy must be written back with
        /// objPoints[i]; without that line the list would be left unchanged.
        /// </summary>
        public static void OffsetF(this IList<PointF> objPoints, in SizeF szOffset)
        {
            for (int i = 0; i < objPoints.Count; i++)
            {
                var pntPoint = objPoints[i];
                pntPoint.X += szOffset.Width;
                pntPoint.Y += szOffset.Height;
                objPoints[i] = pntPoint;
            }
        }

        public static void OffsetF(this IList<PointF> objPoints, in PointF pntOffset)
        {
            for (int i = 0; i < objPoints.Count; i++)
            {
                var pntPoint = objPoints[i];
                pntPoint.X += pntOffset.X;
                pntPoint.Y += pntOffset.Y;
                objPoints[i] = pntPoint;
            }
        }

        /// <summary>
        /// X and Y take separate factors; a negative factor mirrors that axis around the origin.
        /// </summary>
        public static void ScaleF(this ref PointF pntInOutPoint, float fltScaleX, float fltScaleY)
        {
            pntInOutPoint.X *= fltScaleX;
            pntInOutPoint.Y *= fltScaleY;
        }

        public static PointF ScaleF(PointF pntPoint, float fltScaleX, float fltScaleY)
        {
            pntPoint.ScaleF(fltScaleX, fltScaleY);
            return pntPoint;
        }

        public static void ScaleF(this ref PointF pntInOutPoint, in SizeF szScale)
        {
            pntInOutPoint.ScaleF(szScale.Width, szScale.Height);
        }

        public static PointF ScaleF(PointF pntPoint, in SizeF szScale)
        {
            pntPoint.ScaleF(szScale.Width, szScale.Height);
            return pntPoint;
        }

        /// <summary>
        /// Uniform scaling: one factor is applied to both axes through the two-factor overload.
        /// </summary>
        public static void ScaleF(this ref PointF pntInOutPoint, float fltScale)
        {
            pntInOutPoint.ScaleF(fltScale, fltScale);
        }

        public static PointF ScaleF(this PointF pntPoint, float fltScale)
        {
            ScaleF(ref pntPoint, fltScale);
            return pntPoint;
        }

        /// <summary>
        /// Each axis is picked independently, so the result can differ from both inputs; e.g. (1,5)
        /// and (3,2) give (3,5), and MinF gives (1,2).
        /// </summary>
        public static PointF MaxF(this in PointF pntValue1, in PointF pntValue2)
        {
            return new PointF(Math.Max(pntValue1.X, pntValue2.X), Math.Max(pntValue1.Y, pntValue2.Y));
        }

        public static PointF MinF(in PointF pntValue1, in PointF pntValue2)
        {
            return new PointF(Math.Min(pntValue1.X, pntValue2.X), Math.Min(pntValue1.Y, pntValue2.Y));
        }

        /// <summary>
        /// Floor moves toward negative infinity, so -1.5 becomes -2, while CeilingF below turns
        /// -1.5 into -1.
        /// </summary>
        public static void FloorF(ref PointF pntInOutPoint)
        {
            pntInOutPoint.X = (float)Math.Floor(pntInOutPoint.X);
            pntInOutPoint.Y = (float)Math.Floor(pntInOutPoint.Y);
        }

        public static PointF FloorF(this PointF pntPoint)
        {
            FloorF(ref pntPoint);
            return pntPoint;
        }

        public static void CeilingF(ref PointF pntInOutPoint)
        {
            pntInOutPoint.X = (float)Math.Ceiling(pntInOutPoint.X);
            pntInOutPoint.Y = (float)Math.Ceiling(pntInOutPoint.Y);
        }

        public static PointF CeilingF(this PointF pntPoint)
        {
            CeilingF(ref pntPoint);
            return pntPoint;
        }

        /// <summary>
        /// The rectangle is not normalized: start (10,10) and end (4,20) give X 10, Y 10, Width -6,
        /// Height 10.
        /// </summary>
        public static RectangleF GetBoundsF(in PointF pntStart, in PointF pntEnd)
        {
            return new RectangleF(pntStart.X, pntStart.Y, pntEnd.X - pntStart.X, pntEnd.Y - pntStart.Y);
        }

        /// <summary>
        /// Same two points as GetBoundsF but with ordered edges: (10,10) and (4,20) give X 4, Y 10,
        /// Width 6, Height 10.
        /// </summary>
        public static RectangleF GetNormalizedBoundsF(in PointF pntValue1, in PointF pntValue2)
        {
            float fltLeft = pntValue1.X;
            float fltRight = pntValue1.X;
            float fltTop = pntValue1.Y;
            float fltBottom = pntValue1.Y;
            if (pntValue2.X < fltLeft)
            {
                fltLeft = pntValue2.X;
            }

            if (pntValue2.X > fltRight)
            {
                fltRight = pntValue2.X;
            }

            if (pntValue2.Y < fltTop)
            {
                fltTop = pntValue2.Y;
            }

            if (pntValue2.Y > fltBottom)
            {
                fltBottom = pntValue2.Y;
            }

            return new RectangleF(fltLeft, fltTop, fltRight - fltLeft, fltBottom - fltTop);
        }

        public static RectangleF GetNormalizedBoundsF(params PointF[] arrPoints) =>
            GetNormalizedBoundsF(arrPoints, arrPoints.Length);

        public static RectangleF GetNormalizedBoundsF(this IList<PointF> objPoints) =>
            GetNormalizedBoundsF(objPoints, objPoints.Count);

        /// <summary>
        /// Same scan as the integer GetBounds: at least one point is required and intPoints must
        /// not exceed the list's count.
        /// </summary>
        public static RectangleF GetNormalizedBoundsF(this IList<PointF> objPoints, int intPoints)
        {
            float left = objPoints[0].X;
            float right = objPoints[0].X;
            float top = objPoints[0].Y;
            float bottom = objPoints[0].Y;
            for (int i = 1; i < intPoints; i++)
            {
                var pntPoint = objPoints[i];

                if (pntPoint.X < left)
                {
                    left = pntPoint.X;
                }

                if (pntPoint.X > right)
                {
                    right = pntPoint.X;
                }

                if (pntPoint.Y < top)
                {
                    top = pntPoint.Y;
                }

                if (pntPoint.Y > bottom)
                {
                    bottom = pntPoint.Y;
                }
            }

            return new RectangleF(left, top, right - left, bottom - top);
        }

        public static bool TryGetRectangleF(this IList<PointF> objPoints, int intStartIndex, int intCount,
            out RectangleF rcOutRectangle)
        {
            // Only exactly four points qualify. They must go round the box from intStartIndex,
            // first edge horizontal, e.g. top-left first, or top-right first as Path2D.AddRectangle
            // adds them. The result is normalized. Any other count returns false without reading
            // the list.
            if (intCount == 4)
            {
                // Indices intStartIndex through intStartIndex+3 must exist in the list; the names
                // follow the top-left-first order.
                var pntTopLeft = objPoints[intStartIndex];
                var pntTopRight = objPoints[intStartIndex + 1];
                var pntBottomRight = objPoints[intStartIndex + 2];
                var pntBottomLeft = objPoints[intStartIndex + 3];

                // E.g. (0,0), (10,0), (10,5), (0,5): both horizontal edges share a Y and both
                // vertical edges share an X, so the test passes.
                if (FloatUtility.Equals(pntTopRight.Y, pntTopLeft.Y)
                    && FloatUtility.Equals(pntBottomRight.Y, pntBottomLeft.Y)
                    && FloatUtility.Equals(pntTopRight.X, pntBottomRight.X)
                    && FloatUtility.Equals(pntTopLeft.X, pntBottomLeft.X))
                {
                    // From the opposite corners; with top-right first, (10,0), (0,0), (0,5),
                    // (10,5) give FromLTRB(10,0,0,5) with width -10 before NormalizeRectangleF is
                    // applied.
                    rcOutRectangle = RectangleUtility.NormalizeRectangleF(RectangleF.FromLTRB(pntTopLeft.X, pntTopLeft.Y, pntBottomRight.X, pntBottomRight.Y));
                    return true;
                }
            }

            rcOutRectangle = default;
            return false;
        }

        /// <summary>
        /// Uses the whole list, so only a list holding exactly four points can succeed.
        /// </summary>
        public static bool TryGetRectangleF(this IList<PointF> objPoints, out RectangleF rcOutRectangle) =>
            TryGetRectangleF(objPoints, 0, objPoints.Count, out rcOutRectangle);

        public static bool IsRectangleF(this IList<PointF> objPoints, int intStartIndex, int intCount) =>
            TryGetRectangleF(objPoints, intStartIndex, intCount, out _);

        public static bool IsRectangleF(this IList<PointF> objPoints) => IsRectangleF(objPoints, 0, objPoints.Count);

        /// <summary>
        /// Because of the Conditional attribute, calls to these methods are compiled only when the
        /// calling code defines DEBUG.
        /// </summary>
        [Conditional("DEBUG")]
        public static void ValidateF(this in PointF pntPoint)
        {
        }

        [Conditional("DEBUG")]
        public static void ValidateF(IList<PointF> objPoints)
        {
        }

        [Conditional("DEBUG")]
        public static void ValidateF(IList<PointF> objPoints, int intCount)
        {
            for (int i = 0; i < objPoints.Count; i++)
            {
                var pntPoint = objPoints[i];
            }
        }

        /// <summary>
        /// Skips the square root, which is enough for comparing distances; e.g. (0,0) to (3,4)
        /// gives 25.
        /// </summary>
        public static float GetDistanceSquaredF(in PointF pntStart, in PointF pntEnd)
        {
            float fltX = pntEnd.X - pntStart.X;
            float fltY = pntEnd.Y - pntStart.Y;

            return fltX * fltX + fltY * fltY;
        }

        /// <summary>
        /// The square root of GetDistanceSquaredF, so (0,0) to (3,4) gives 5.
        /// </summary>
        public static float GetDistanceF(this in PointF pntStart, in PointF pntEnd) =>
            (float)Math.Sqrt(GetDistanceSquaredF(pntStart, pntEnd));

        /// <summary>
        /// The int casts truncate toward zero instead of rounding: (2.7, -2.7) becomes (2, -2).
        /// </summary>
        public static Point ToPoint(this in PointF pntValue) => new Point((int)pntValue.X, (int)pntValue.Y);

        public static Point ToPoint(this PointF pntValue, float fltMinValue, float fltMaxValue)
        {
            // Clamping before the casts limits each coordinate to the given range; e.g. (150.5,
            // -3) with 0..100 gives (100, 0).
            ClampF(ref pntValue, fltMinValue, fltMaxValue);
            return new Point((int)pntValue.X, (int)pntValue.Y);
        }

        /// <summary>
        /// Only X values trade places; both Y values stay where they were, and SwapY does the
        /// reverse.
        /// </summary>
        public static void SwapX(ref PointF pntValue1, ref PointF pntValue2)
        {
            float fltX = pntValue1.X;
            pntValue1.X = pntValue2.X;
            pntValue2.X = fltX;
        }

        public static void SwapY(ref PointF pntValue1, ref PointF pntValue2)
        {
            float fltY = pntValue1.Y;
            pntValue1.Y = pntValue2.Y;
            pntValue2.Y = fltY;
        }

        /// <summary>
        /// Returns a regular polygon which fits in the bounds.
        /// </summary>
        public static PointF[] CreatePolygon(in RectangleF rcBounds, int intSides, int intAngleOffset = 0)
        {
            // With intSides of 0 the array is empty and the loop never runs, so an empty polygon
            // is returned.
            var arrPoints = new PointF[intSides];
            var pntCenter = RectangleExtension.GetMiddleCenter(rcBounds);
            // Separate half-width and half-height radii stretch the polygon into an ellipse
            // matching the bounds rather than a circle.
            var szScale = new SizeF(rcBounds.Width / 2, rcBounds.Height / 2);
            var dblStepAngle = Math.PI * 2 / intSides;
            // The starting angle is intAngleOffset steps of dblStepAngle/(intSides-1); e.g. 4
            // sides and offset 3 start at π/2, offset 0 starts at 0.
            double dblAngle = dblStepAngle / (intSides - 1) * intAngleOffset;
            for (int i = 0; i < arrPoints.Length; i++)
            {
                ref var pntPoint = ref arrPoints[i];
                // Positive sine adds to Y, so in screen coordinates with Y downward, the points
                // run clockwise; for bounds (0,0,100,100), 4 sides and offset 0 they come out near
                // (100,50), (50,100), (0,50), (50,0).
                pntPoint = new PointF((float)(pntCenter.X + szScale.Width * Math.Cos(dblAngle)),
                    (float)(pntCenter.Y + szScale.Height * Math.Sin(dblAngle)));

                // Float rounding in the cos and sin terms can put a vertex slightly outside the
                // bounds, so each axis is clamped back to the edges.
                if (pntPoint.X < rcBounds.Left)
                {
                    pntPoint.X = rcBounds.Left;
                }
                else if (pntPoint.X > rcBounds.Right)
                {
                    pntPoint.X = rcBounds.Right;
                }

                if (pntPoint.Y < rcBounds.Top)
                {
                    pntPoint.Y = rcBounds.Top;
                }
                else if (pntPoint.Y > rcBounds.Bottom)
                {
                    pntPoint.Y = rcBounds.Bottom;
                }

                // Each vertex advances by one full step, so the points are spread evenly around
                // the ellipse.
                dblAngle += dblStepAngle;
            }

            return arrPoints;
        }

        #endregion PointF
    }
}
