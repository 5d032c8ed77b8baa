using System;
using System.Collections.Generic;
using System.Drawing;
using Privivan.Collections;

namespace Privivan.Drawing
{
    /// <summary>
    ///     Class TransformationUtility. This class cannot be inherited.
    /// </summary>
    public static class TransformationUtility
    {
        #region Scale

        /// <summary>
        ///     Scales the points.
        /// </summary>
        /// <param name="objPoints">The points.</param>
        /// <param name="intPoints">The points.</param>
        /// <param name="fltScaleX">The scale X.</param>
        /// <param name="fltScaleY">The scale Y.</param>
        public static void ScalePoints(IList<PointF> objPoints, int intPoints, float fltScaleX, float fltScaleY)
        {
            // Only the first intPoints entries are scaled, and the list is changed in place.
            // intPoints must not exceed the list's count, or the indexer throws. Zero or a
            // negative count does nothing.
            if (intPoints > 0)
                for (int i = 0; i < intPoints; i++)
                {
                    // PointF is a struct and the IList indexer hands back a copy, so the scaled
                    // value has to be written back through the indexer. Changing the copy alone
                    // would leave the list untouched.
                    PointF pntValue = objPoints[i];
                    objPoints[i] = new PointF(pntValue.X * fltScaleX, pntValue.Y * fltScaleY);
                }
        }

        /// <summary>
        ///     Scales the points.
        /// </summary>
        /// <param name="objPoints">The points.</param>
        /// <param name="fltScaleX">The scale X.</param>
        /// <param name="fltScaleY">The scale Y.</param>
        public static void ScalePoints(IList<PointF> objPoints, float fltScaleX, float fltScaleY)
        {
            // The whole list is scaled. An empty list is left as it is.
            if (objPoints.Count > 0) ScalePoints(objPoints, objPoints.Count, fltScaleX, fltScaleY);
        }

        /// <summary>
        ///     Scales the points.
        /// </summary>
        /// <param name="objPoints">The points.</param>
        /// <param name="intPoints">The points.</param>
        /// <param name="szScale">The scale.</param>
        public static void ScalePoints(IList<PointF> objPoints, int intPoints, in SizeF szScale)
        {
            // Width scales X and Height scales Y, so a size of (2, 0.5) turns (10, 10) into (20,
            // 5).
            ScalePoints(objPoints, intPoints, szScale.Width, szScale.Height);
        }

        /// <summary>
        ///     Scales the points.
        /// </summary>
        /// <param name="arrPoints">The points.</param>
        /// <param name="intPoints">The points.</param>
        /// <param name="fltScaleX">The scale X.</param>
        /// <param name="fltScaleY">The scale Y.</param>
        public static void ScalePoints(PointF[] arrPoints, int intPoints, float fltScaleX, float fltScaleY)
        {
            // Scales the first intPoints elements in place. A count of zero or less leaves the
            // array unchanged.
            if (intPoints > 0)
                for (int i = 0; i < intPoints; i++)
                {
                    // A ref to the array element edits the stored point directly, with no copy and
                    // write-back as the IList overload needs. intPoints must not exceed the array
                    // length, or the access throws.
                    ref PointF pntValue = ref arrPoints[i];
                    pntValue.X = pntValue.X * fltScaleX;
                    pntValue.Y = pntValue.Y * fltScaleY;
                }
        }

        /// <summary>
        ///     Scales the points.
        /// </summary>
        /// <param name="arrPoints">The points.</param>
        /// <param name="fltScaleX">The scale X.</param>
        /// <param name="fltScaleY">The scale Y.</param>
        public static void ScalePoints(PointF[] arrPoints, float fltScaleX, float fltScaleY)
        {
            // The whole array is scaled. An empty array is left as it is.
            if (arrPoints.Length > 0) ScalePoints(arrPoints, arrPoints.Length, fltScaleX, fltScaleY);
        }

        /// <summary>
        ///     Scales the points.
        /// </summary>
        /// <param name="arrPoints">The points.</param>
        /// <param name="intPoints">The points.</param>
        /// <param name="szScale">The scale.</param>
        public static void ScalePoints(PointF[] arrPoints, int intPoints, in SizeF szScale)
        {
            ScalePoints(arrPoints, intPoints, szScale.Width, szScale.Height);
        }

        #endregion

        #region Offset

        /// <summary>
        ///     Offsets the points.
        /// </summary>
        /// <param name="objPoints">The points.</param>
        /// <param name="intPoints">The points.</param>
        /// <param name="fltOffsetX">The offset X.</param>
        /// <param name="fltOffsetY">The offset Y.</param>
        public static void OffsetPoints(IList<PointF> objPoints, int intPoints, float fltOffsetX, float fltOffsetY)
        {
            // Shifts the first intPoints entries in place. The count must not exceed the list's
            // count, and zero or less does nothing.
            if (intPoints > 0)
                for (int i = 0; i < intPoints; i++)
                {
                    // The point is read as a copy, shifted, and stored back through the indexer,
                    // because PointF is a value type.
                    PointF pntValue = objPoints[i];
                    objPoints[i] = new PointF(pntValue.X + fltOffsetX, pntValue.Y + fltOffsetY);
                }
        }

        /// <summary>
        ///     Offsets the points.
        /// </summary>
        /// <param name="objPoints">The points.</param>
        /// <param name="fltOffsetX">The offset X.</param>
        /// <param name="fltOffsetY">The offset Y.</param>
        public static void OffsetPoints(IList<PointF> objPoints, float fltOffsetX, float fltOffsetY)
        {
            // The whole list is shifted. An empty list is left as it is.
            if (objPoints.Count > 0) OffsetPoints(objPoints, objPoints.Count, fltOffsetX, fltOffsetY);
        }

        /// <summary>
        ///     Offsets the points.
        /// </summary>
        /// <param name="objPoints">The points.</param>
        /// <param name="intPoints">The points.</param>
        /// <param name="pntOffset">The offset.</param>
        public static void OffsetPoints(IList<PointF> objPoints, int intPoints, in PointF pntOffset)
        {
            OffsetPoints(objPoints, intPoints, pntOffset.X, pntOffset.Y);
        }

        /// <summary>
        ///     Offsets the points.
        /// </summary>
        /// <param name="arrPoints">The points.</param>
        /// <param name="intPoints">The points.</param>
        /// <param name="fltOffsetX">The offset X.</param>
        /// <param name="fltOffsetY">The offset Y.</param>
        public static void OffsetPoints(PointF[] arrPoints, int intPoints, float fltOffsetX, float fltOffsetY)
        {
            // Shifts the first intPoints elements. A count of zero or less leaves the array
            // unchanged.
            if (intPoints > 0)
                for (int i = 0; i < intPoints; i++)
                {
                    // A ref to the element shifts the array slot in place. intPoints must not
                    // exceed the array length.
                    ref PointF pntValue = ref arrPoints[i];
                    pntValue.X = pntValue.X + fltOffsetX;
                    pntValue.Y = pntValue.Y + fltOffsetY;
                }
        }

        /// <summary>
        ///     Offsets the points.
        /// </summary>
        /// <param name="arrPoints">The points.</param>
        /// <param name="fltOffsetX">The offset X.</param>
        /// <param name="fltOffsetY">The offset Y.</param>
        public static void OffsetPoints(PointF[] arrPoints, float fltOffsetX, float fltOffsetY)
        {
            // The whole array is shifted. An empty array is left as it is.
            if (arrPoints.Length > 0) OffsetPoints(arrPoints, arrPoints.Length, fltOffsetX, fltOffsetY);
        }

        /// <summary>
        ///     Offsets the points.
        /// </summary>
        /// <param name="arrPoints">The points.</param>
        /// <param name="intPoints">The points.</param>
        /// <param name="pntOffset">The offset.</param>
        public static void OffsetPoints(PointF[] arrPoints, int intPoints, in PointF pntOffset)
        {
            OffsetPoints(arrPoints, intPoints, pntOffset.X, pntOffset.Y);
        }

        #endregion

        #region Snap To Grid

        /// <summary>
        ///     Snaps to grid.
        /// </summary>
        /// <param name="fltLocation">The location.</param>
        /// <param name="fltGridSize">The grid size.</param>
        /// <param name="intSnapMode">The snap mode.</param>
        /// <returns>System.Single.</returns>
        public static float SnapToGridF(float fltLocation, float fltGridSize,
            ESnapToGridMode intSnapMode = ESnapToGridMode.Round)
        {
            // f counts whole grid cells. The result is f times the grid size, so every result is a
            // multiple of fltGridSize. The grid size must be nonzero, because the location is
            // divided by it.
            int f;

            switch (intSnapMode)
            {
                case ESnapToGridMode.Floor:
                    // Floor rounds toward zero, not toward negative infinity. With grid 5, 7
                    // becomes 5 and -7 becomes -5 (-1.4 rounds up to -1). Negative values
                    // therefore take Ceiling.
                    if (fltLocation >= 0)
                    {
                        double dblFloor = Math.Floor(fltLocation / fltGridSize);
                        dblFloor.Clamp(int.MinValue, int.MaxValue);
                        f = (int)dblFloor;
                    }
                    else
                    {
                        double dblCeil = Math.Ceiling(fltLocation / fltGridSize);
                        dblCeil.Clamp(int.MinValue, int.MaxValue);
                        f = (int)dblCeil;
                    }

                    break;

                // Ceiling rounds away from zero. With grid 5, 7 becomes 10 and -7 becomes -10
                // (-1.4 rounds down to -2).
                case ESnapToGridMode.Ceiling:
                    if (fltLocation >= 0)
                    {
                        double dblCeil = Math.Ceiling(fltLocation / fltGridSize);
                        dblCeil.Clamp(int.MinValue, int.MaxValue);
                        f = (int)dblCeil;
                    }
                    else
                    {
                        double dblFloor = Math.Floor(fltLocation / fltGridSize);
                        dblFloor.Clamp(int.MinValue, int.MaxValue);
                        f = (int)dblFloor;
                    }

                    break;

                case ESnapToGridMode.Round:
                    // Math.Round uses banker's rounding, so a value exactly halfway goes to the
                    // even cell count. With grid 10, 25 gives 2.5, which rounds to 2 and snaps to
                    // 20. 35 snaps to 40.
                    double dblRnd = Math.Round(fltLocation / fltGridSize);
                    dblRnd.Clamp(int.MinValue, int.MaxValue);
                    f = (int)dblRnd;
                    break;

                // Any value outside the three modes throws instead of returning an unsnapped
                // location.
                default:
                    throw new ArgumentOutOfRangeException(nameof(intSnapMode));
            }

            return f * fltGridSize;
        }

        /// <summary>
        ///     Snaps to grid.
        /// </summary>
        /// <param name="pntInOutLocation">The location.</param>
        /// <param name="szGridSize">The grid size.</param>
        /// <param name="intSnapMode">The snap mode.</param>
        public static void SnapToGridF(this ref PointF pntInOutLocation, in SizeF szGridSize,
            ESnapToGridMode intSnapMode = ESnapToGridMode.Round)
        {
            // Each axis snaps to its own grid dimension: X to Width and Y to Height.
            pntInOutLocation.X = SnapToGridF(pntInOutLocation.X, szGridSize.Width, intSnapMode);
            pntInOutLocation.Y = SnapToGridF(pntInOutLocation.Y, szGridSize.Height, intSnapMode);
        }

        /// <summary>
        ///     Snaps to grid.
        /// </summary>
        /// <param name="pntLocation">The location.</param>
        /// <param name="szGridSize">The grid size.</param>
        /// <param name="intSnapMode">The snap mode.</param>
        /// <returns>PointF.</returns>
        public static PointF SnapToGridF(PointF pntLocation, in SizeF szGridSize,
            ESnapToGridMode intSnapMode = ESnapToGridMode.Round)
        {
            // pntLocation is a by-value copy, so snapping it in place does not touch the caller's
            // point.
            SnapToGridF(ref pntLocation, szGridSize, intSnapMode);
            return pntLocation;
        }

        /// <summary>
        ///     Snaps to grid.
        /// </summary>
        /// <param name="szInOutItemSize">Size of the item.</param>
        /// <param name="szGridSize">The grid size.</param>
        /// <param name="intSnapMode">The snap mode.</param>
        public static void SnapToGridF(this ref SizeF szInOutItemSize, in SizeF szGridSize,
            ESnapToGridMode intSnapMode = ESnapToGridMode.Round)
        {
            // Width and Height are snapped like coordinates, so a size can snap down to zero. Use
            // the rectangle overloads when a minimum of one cell is needed.
            szInOutItemSize.Width = SnapToGridF(szInOutItemSize.Width, szGridSize.Width, intSnapMode);
            szInOutItemSize.Height = SnapToGridF(szInOutItemSize.Height, szGridSize.Height, intSnapMode);
        }

        /// <summary>
        ///     Snaps to grid.
        /// </summary>
        /// <param name="szItemSize">Size of the item.</param>
        /// <param name="szGridSize">The grid size.</param>
        /// <param name="intSnapMode">The snap mode.</param>
        /// <returns>SizeF.</returns>
        public static SizeF SnapToGridF(SizeF szItemSize, in SizeF szGridSize,
            ESnapToGridMode intSnapMode = ESnapToGridMode.Round)
        {
            // szItemSize is a copy, so the caller's size stays unchanged.
            SnapToGridF(ref szItemSize, szGridSize, intSnapMode);
            return szItemSize;
        }

        /// <summary>
        ///     Snaps to grid.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle.</param>
        /// <param name="szGridSize">The grid size.</param>
        /// <param name="intSnapMode">The snap mode.</param>
        public static void SnapToGridF(this ref RectangleF rcInOutValue, in SizeF szGridSize,
            ESnapToGridMode intSnapMode = ESnapToGridMode.Round)
        {
            // The edges are snapped instead of the location and size, so both sides land on grid
            // lines. Width and height are then recomputed from the snapped edges.
            float l = rcInOutValue.Left;
            float r = rcInOutValue.Right;
            float t = rcInOutValue.Top;
            float b = rcInOutValue.Bottom;

            float nl = SnapToGridF(l, szGridSize.Width, intSnapMode);
            float nr = SnapToGridF(r, szGridSize.Width, intSnapMode);
            float nt = SnapToGridF(t, szGridSize.Height, intSnapMode);
            float nb = SnapToGridF(b, szGridSize.Height, intSnapMode);
            float nw = nr - nl;
            float nh = nb - nt;

            // A rectangle that would shrink below one cell is given exactly one cell, with the
            // sign of the original width. With grid 10 and Round mode, x 12 and width 2 snap to
            // edges 10 and 10, so the width becomes 10. An original width of zero gives Sign 0, so
            // the width stays 0.
            if (Math.Abs(nw) < szGridSize.Width) nw = szGridSize.Width * Math.Sign(rcInOutValue.Width);

            // Same minimum-one-cell rule vertically, keeping the sign of the original height.
            if (Math.Abs(nh) < szGridSize.Height) nh = szGridSize.Height * Math.Sign(rcInOutValue.Height);

            rcInOutValue = new RectangleF(nl, nt, nw, nh);
        }

        /// <summary>
        ///     Snaps to grid.
        /// </summary>
        /// <param name="rcValue">The rectangle.</param>
        /// <param name="szGridSize">The grid size.</param>
        /// <param name="intSnapMode">The snap mode.</param>
        /// <returns>System.Drawing.RectangleF.</returns>
        public static RectangleF SnapToGridF(RectangleF rcValue, in SizeF szGridSize,
            ESnapToGridMode intSnapMode = ESnapToGridMode.Round)
        {
            // rcValue is a copy, so the caller's rectangle is not modified.
            SnapToGridF(ref rcValue, szGridSize, intSnapMode);
            return rcValue;
        }

        /// <summary>
        ///     Snaps to grid.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle.</param>
        /// <param name="szGridSize">The grid size.</param>
        public static void SnapToGridRoundDownF(this ref RectangleF rcInOutValue, in SizeF szGridSize)
        {
            float l = rcInOutValue.Left;
            float r = rcInOutValue.Right;
            float t = rcInOutValue.Top;
            float b = rcInOutValue.Bottom;

            // The left and top edges take Ceiling and the right and bottom edges take Floor, so
            // for non-negative coordinates the rectangle shrinks onto the grid lines inside it.
            // With grid 10, edges 12 and 38 become 20 and 30, giving width 10.
            float nl = SnapToGridF(l, szGridSize.Width, ESnapToGridMode.Ceiling);
            float nr = SnapToGridF(r, szGridSize.Width, ESnapToGridMode.Floor);
            float nt = SnapToGridF(t, szGridSize.Height, ESnapToGridMode.Ceiling);
            float nb = SnapToGridF(b, szGridSize.Height, ESnapToGridMode.Floor);
            float nw = nr - nl;
            float nh = nb - nt;

            // Only a width of exactly zero is replaced by one grid cell, signed like the original
            // width. Other widths below one cell are kept.
            if (nw.IsZero()) nw = szGridSize.Width * Math.Sign(rcInOutValue.Width);

            if (nh.IsZero()) nh = szGridSize.Height * Math.Sign(rcInOutValue.Height);

            rcInOutValue = new RectangleF(nl, nt, nw, nh);
        }

        /// <summary>
        ///     Snaps to grid.
        /// </summary>
        /// <param name="rcValue">The rectangle.</param>
        /// <param name="szGridSize">The grid size.</param>
        /// <returns>System.Drawing.RectangleF.</returns>
        public static RectangleF SnapToGridRoundDownF(RectangleF rcValue, in SizeF szGridSize)
        {
            // Works on a copy and returns the snapped rectangle.
            SnapToGridRoundDownF(ref rcValue, szGridSize);
            return rcValue;
        }

        /// <summary>
        ///     Snaps to grid.
        /// </summary>
        /// <param name="rcInOutValue">The rectangle.</param>
        /// <param name="szGridSize">The grid size.</param>
        public static void SnapToGridRoundUpF(this ref RectangleF rcInOutValue, in SizeF szGridSize)
        {
            float l = rcInOutValue.Left;
            float r = rcInOutValue.Right;
            float t = rcInOutValue.Top;
            float b = rcInOutValue.Bottom;

            // The left and top edges take Floor and the right and bottom edges take Ceiling, so
            // for non-negative coordinates the rectangle grows to the enclosing grid lines. With
            // grid 10, edges 12 and 38 become 10 and 40, giving width 30.
            float nl = SnapToGridF(l, szGridSize.Width, ESnapToGridMode.Floor);
            float nr = SnapToGridF(r, szGridSize.Width, ESnapToGridMode.Ceiling);
            float nt = SnapToGridF(t, szGridSize.Height, ESnapToGridMode.Floor);
            float nb = SnapToGridF(b, szGridSize.Height, ESnapToGridMode.Ceiling);
            float nw = nr - nl;
            float nh = nb - nt;

            // A zero width, from an edge already on a grid line with nothing to enclose, becomes
            // one cell signed like the original. A zero original width still gives 0.
            if (nw.IsZero()) nw = szGridSize.Width * Math.Sign(rcInOutValue.Width);

            if (nh.IsZero()) nh = szGridSize.Height * Math.Sign(rcInOutValue.Height);

            rcInOutValue = new RectangleF(nl, nt, nw, nh);
        }

        /// <summary>
        ///     Snaps to grid.
        /// </summary>
        /// <param name="rcValue">The rectangle.</param>
        /// <param name="szGridSize">The grid size.</param>
        /// <returns>System.Drawing.RectangleF.</returns>
        public static RectangleF SnapToGridRoundUpF(RectangleF rcValue, in SizeF szGridSize)
        {
            // Works on a copy and returns the snapped rectangle.
            SnapToGridRoundUpF(ref rcValue, szGridSize);
            return rcValue;
        }

        #endregion
    }
}
