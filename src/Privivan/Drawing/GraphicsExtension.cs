/*
 * Extension methods on System.Drawing.Graphics that wrap GDI+ drawing, measuring, image and
 * transform calls. Several wrappers catch GDI+ ExternalException or OverflowException and then
 * draw nothing instead of letting the error escape. The ...InScaleUnits methods take geometry in
 * an EScaleUnit. When that unit differs from the page unit and a conversion ratio exists, they
 * scale the geometry by the ratio and apply the inverse scale, either to the world transform
 * (restored afterwards) or to the measured results. Overloads that take Pen2D or Brush2D hand the
 * work to those objects, some of them between Enter and Leave calls.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Privivan.Collections;

namespace Privivan.Drawing
{
    /// <summary>
    /// Stateless apart from the per-thread disabled-image attributes, so every method works only on
    /// the Graphics passed in.
    /// </summary>
    public static class GraphicsExtension
    {
        /// <summary>
        /// Graphics has no ExcludeClip overload for RectangleF, so the rectangle is wrapped in a
        /// temporary Region.
        /// </summary>
        public static void ExcludeClip(this Graphics objGraphics, in RectangleF rcExcludeClip)
        {
            // The Region is disposed as soon as the clip has been updated; the Graphics does not
            // need it afterwards.
            using (Region objRegion = new Region(rcExcludeClip))
            {
                objGraphics.ExcludeClip(objRegion);
            }
        }

        /// <summary>
        /// Builds an I-beam outline as one closed eight-point figure and fills it. The two heads
        /// and the body are laid out as adjacent rectangles, with the body centred across the head
        /// width.
        /// </summary>
        public static void DrawDropIBar(this Graphics objGraphics, PointF pntLocation, SizeF szHeadSize, SizeF szBodySize, Brush objBrush, FlowDirection intDirection)
        {
            // Alternate fill mode is used; the figure does not cross itself, so its whole interior
            // is filled.
            Path2D objPath = new Path2D(FillMode.Alternate);

            switch (intDirection)
            {
                // Horizontal flow directions give a vertical I. For example, location (10,20),
                // head 9x3 and body 3x10 give head0 (10,20,9,3), body at x = 10 + (9-3)/2 = 13
                // spanning y 23..33, and head1 (10,33,9,3) ending at y 36.
                case FlowDirection.LeftToRight:
                case FlowDirection.RightToLeft:
                    RectangleF rcHead0 = new RectangleF(pntLocation, szHeadSize);
                    RectangleF rcBody = new RectangleF(pntLocation.X + (szHeadSize.Width - szBodySize.Width) / 2, rcHead0.Bottom, szBodySize.Width, szBodySize.Height);
                    RectangleF rcHead1 = new RectangleF(pntLocation.X, rcBody.Bottom, szHeadSize.Width, szHeadSize.Height);
                    // The points run clockwise around the outline: across the top head, down the
                    // body's right side, around the bottom head and back up the body's left side.
                    objPath.AddLines(new PointF[]
                    {
                        rcHead0.GetTopLeft(),
                        rcHead0.GetTopRight(),
                        rcBody.GetTopRight(),
                        rcBody.GetBottomRight(),
                        rcHead1.GetBottomRight(),
                        rcHead1.GetBottomLeft(),
                        rcBody.GetBottomLeft(),
                        rcBody.GetTopLeft(),
                    });
                    objPath.CloseFigure();
                    break;
                // Vertical flow directions give a horizontal I. Head and body sizes are read with
                // width and height swapped, so the same arguments give the shape turned 90
                // degrees. With head 9x3 and body 3x10, the left head is 3 wide and 9 tall, the
                // body is 10 wide and 3 tall at y+3, and the right head starts at x+13.
                case FlowDirection.TopDown:
                case FlowDirection.BottomUp:
                    RectangleF rcLeft = new RectangleF(pntLocation.X, pntLocation.Y, szHeadSize.Height, szHeadSize.Width);
                    RectangleF rcBody90 = new RectangleF(rcLeft.Right, pntLocation.Y + (szHeadSize.Width - szBodySize.Width) / 2, szBodySize.Height, szBodySize.Width);
                    RectangleF rcRight = new RectangleF(rcBody90.Right, pntLocation.Y, szHeadSize.Height, szHeadSize.Width);
                    objPath.AddLines(new PointF[]
                    {
                        rcLeft.GetTopLeft(),
                        rcBody90.GetTopLeft(),
                        rcBody90.GetTopRight(),
                        rcRight.GetTopRight(),
                        rcRight.GetBottomRight(),
                        rcBody90.GetBottomRight(),
                        rcBody90.GetBottomLeft(),
                        rcLeft.GetBottomLeft(),
                    });
                    objPath.CloseFigure();
                    break;
                // Any other FlowDirection value is rejected before anything is drawn.
                default:
                    throw new System.ArgumentOutOfRangeException("intDirection");
            }
            // FillPath needs more than two points, which the eight-point figure always has.
            FillPath(objGraphics, objBrush, objPath);
        }

        /// <summary>
        /// Draws the outline as a larger I-beam in the outline brush, then the normal I-beam on top
        /// of it. The larger shape is moved up and left by the outline size and has its heads grown
        /// by twice that size. Its body is twice the outline size wider but twice the outline size
        /// shorter, so the outline stays the same thickness at both ends. With outline 1, head 9x3
        /// and body 3x10 at (10,20), the outer shape spans y 19..37 and the inner one spans y
        /// 20..36.
        /// </summary>
        public static void DrawDropIBar(this Graphics objGraphics, PointF pntLocation, SizeF szHeadSize, SizeF szBodySize, Brush objBrush, FlowDirection intDirection, float fltOutlineSize, Brush objOutlineBrush)
        {
            DrawDropIBar(objGraphics, 
                new PointF(pntLocation.X - fltOutlineSize, pntLocation.Y - fltOutlineSize), 
                new SizeF(szHeadSize.Width + fltOutlineSize * 2, szHeadSize.Height + fltOutlineSize * 2),
                new SizeF(szBodySize.Width + fltOutlineSize * 2, szBodySize.Height - fltOutlineSize * 2),
                objOutlineBrush, 
                intDirection
                );
            // Drawn second so the fill covers the middle of the outline shape.
            DrawDropIBar(objGraphics, pntLocation, szHeadSize, szBodySize, objBrush, intDirection);
        }

        /// <summary>
        /// Draws nothing for paths with fewer than two points, since no line can be stroked from
        /// them.
        /// </summary>
        public static void DrawPath(this Graphics objGraphics, Pen objPen, Path2D objPath)
        {
            if (objPath.Count >= 2)
            {
                // The converted GraphicsPath is a temporary GDI+ object and is disposed after each
                // call.
                using (GraphicsPath objGraphicsPath = objPath.ToGraphicsPath())
                {
                    try
                    {
                        // GDI+ errors and overflow from extreme coordinates are swallowed, so a
                        // bad path draws nothing instead of throwing out of the paint code.
                        objGraphics.DrawPath(objPen, objGraphicsPath);
                    }
                    catch (System.Runtime.InteropServices.ExternalException)
                    {
                    }
                    catch (System.OverflowException)
                    {
                    }
                }
            }
        }

        public static void DrawPath(this Graphics objGraphics, Pen2D objPen, Path2D objPath)
        {
            objPen.DrawPath(objGraphics, objPath);
        }

        /// <summary>
        /// Unlike DrawPath, this needs at least three points, because fewer than three cannot
        /// enclose an area.
        /// </summary>
        public static void FillPath(this Graphics objGraphics, Brush objBrush, Path2D objPath)
        {
            if (objPath.Count > 2)
            {
                using (GraphicsPath objGraphicsPath = objPath.ToGraphicsPath())
                {
                    try
                    {
                        objGraphics.FillPath(objBrush, objGraphicsPath);
                    }
                    catch (System.Runtime.InteropServices.ExternalException)
                    {
                    }
                    catch (System.OverflowException)
                    {
                    }
                }
            }
        }

        public static void FillPath(this Graphics objGraphics, Brush2D objBrush, Path2D objPath)
        {
            objBrush.FillPath(objGraphics, objPath);
        }

        #region Scale Units

        /// <summary>
        /// Draws text whose layout rectangle is given in intUnit. Empty or null text returns at
        /// once.
        /// </summary>
        public static void DrawStringInScaleUnits(this Graphics objGraphics, EScaleUnit intUnit, string strText, Font objFont, Brush objBrush, RectangleF rcLayoutInScaleUnits, StringFormat objFormat)
        {
            if (string.IsNullOrEmpty(strText))
            {
                return;
            }

            // Maps the current page unit to the matching EScaleUnit so it can be compared with the
            // caller's unit.
            EScaleUnit intScaleUnit = ScaleUnitUtility.FromGraphicsUnit(objGraphics.PageUnit);
            // When the units match, or no conversion ratio can be found, the rectangle is used
            // unchanged in page units.
            if (intScaleUnit == intUnit ||
                !ScaleUnitUtility.TryGetConversionRatio(new GraphicsDpiProvider(objGraphics), intUnit, intScaleUnit, out SizeF szRatio))
            {
                try
                {
                    objGraphics.DrawString(strText, objFont, objBrush, rcLayoutInScaleUnits, objFormat);
                }
                catch (System.Runtime.InteropServices.ExternalException)
                {
                }
                return;
            }
            // Scaling the layout by the ratio and prepending the inverse scale to the transform
            // cancel out for the layout position, so the text lands where the unscaled rectangle
            // would have. The font is drawn through the 1/ratio scale. With ratio (2,2), the
            // rectangle (10,10,50,20) becomes (20,20,100,40) and is mapped back by 0.5.
            RectangleUtility.ScaleF(ref rcLayoutInScaleUnits, szRatio);
            // Graphics.Transform returns a copy, so this matrix keeps the original transform,
            // which is put back after drawing and then disposed.
            using (Matrix objMatrix = objGraphics.Transform)
            {
                objGraphics.ScaleTransform(1f / szRatio.Width, 1f / szRatio.Height, MatrixOrder.Prepend);
                try
                {
                    objGraphics.DrawString(strText, objFont, objBrush, rcLayoutInScaleUnits, objFormat);
                }
                catch (System.Runtime.InteropServices.ExternalException)
                {
                }
                // Restores the caller's transform; only an ExternalException from DrawString is
                // caught before this line.
                objGraphics.Transform = objMatrix;
            }
        }

        /// <summary>
        /// The same as the rectangle overload, but for a single anchor point that is scaled by the
        /// ratio before the inverse scale is applied.
        /// </summary>
        public static void DrawStringInScaleUnits(this Graphics objGraphics, EScaleUnit intUnit, string strText, Font objFont, Brush objBrush, PointF pntLocationInScaleUnits, StringFormat objFormat)
        {
            if (string.IsNullOrEmpty(strText))
            {
                return;
            }

            EScaleUnit intScaleUnit = ScaleUnitUtility.FromGraphicsUnit(objGraphics.PageUnit);
            if (intScaleUnit == intUnit ||
                !ScaleUnitUtility.TryGetConversionRatio(new GraphicsDpiProvider(objGraphics), intUnit, intScaleUnit, out SizeF szRatio))
            {
                try
                {
                    objGraphics.DrawString(strText, objFont, objBrush, pntLocationInScaleUnits, objFormat);
                }
                catch (System.Runtime.InteropServices.ExternalException)
                {
                }
                return;
            }

            PointUtility.ScaleF(ref pntLocationInScaleUnits, szRatio);
            using (Matrix objMatrix = objGraphics.Transform)
            {
                objGraphics.ScaleTransform(1f / szRatio.Width, 1f / szRatio.Height, MatrixOrder.Prepend);
                try
                {
                    objGraphics.DrawString(strText, objFont, objBrush, pntLocationInScaleUnits, objFormat);
                }
                catch (System.Runtime.InteropServices.ExternalException)
                {
                }
                objGraphics.Transform = objMatrix;
            }
        }

        /// <summary>
        /// The rotated form. A zero angle delegates to the unrotated overload; otherwise the
        /// rotating DrawString extension below does the drawing.
        /// </summary>
        public static void DrawStringInScaleUnits(this Graphics objGraphics, EScaleUnit intUnit, string strText, Font objFont, Brush objBrush, RectangleF rcLayoutInScaleUnits, StringFormat objFormat, float fltAngleInDegrees)
        {
            if (string.IsNullOrEmpty(strText))
            {
                return;
            }

            if (FloatUtility.IsZero(fltAngleInDegrees))
            {
                objGraphics.DrawStringInScaleUnits(intUnit, strText, objFont, objBrush, rcLayoutInScaleUnits, objFormat);
                return;
            }

            EScaleUnit intScaleUnit = ScaleUnitUtility.FromGraphicsUnit(objGraphics.PageUnit);
            if (intScaleUnit == intUnit ||
                !ScaleUnitUtility.TryGetConversionRatio(new GraphicsDpiProvider(objGraphics), intUnit, intScaleUnit, out SizeF szRatio))
            {
                try
                {
                    // Every exception is swallowed here, not only GDI+ errors, because the
                    // rotating DrawString changes the transform.
                    objGraphics.DrawString(strText, objFont, objBrush, rcLayoutInScaleUnits, objFormat, fltAngleInDegrees);
                }
                catch
                {
                }
                return;
            }
            RectangleUtility.ScaleF(ref rcLayoutInScaleUnits, szRatio);
            using (Matrix objMatrix = objGraphics.Transform)
            {
                objGraphics.ScaleTransform(1f / szRatio.Width, 1f / szRatio.Height, MatrixOrder.Prepend);
                try
                {
                    objGraphics.DrawString(strText, objFont, objBrush, rcLayoutInScaleUnits, objFormat, fltAngleInDegrees);
                }
                catch
                {
                }
                objGraphics.Transform = objMatrix;
            }
        }

        /// <summary>
        /// Measures character ranges in intUnit and returns regions in intUnit. Empty text or an
        /// empty range array gives an empty array without calling GDI+.
        /// </summary>
        public static Region[] MeasureCharacterRangesInScaleUnits(this Graphics objGraphics, EScaleUnit intUnit, string strText, Font objFont, in RectangleF rcBounds, StringFormat objFormat, CharacterRange[] arrCharacterRanges)
        {
            if (string.IsNullOrEmpty(strText) || arrCharacterRanges.Length == 0)
            {
                return new Region[0];
            }

            EScaleUnit intScaleUnit = ScaleUnitUtility.FromGraphicsUnit(objGraphics.PageUnit);
            if (intScaleUnit == intUnit ||
                !ScaleUnitUtility.TryGetConversionRatio(new GraphicsDpiProvider(objGraphics), intUnit, intScaleUnit, out SizeF szRatio))
            {
                return objGraphics.MeasureCharacterRanges(strText, objFont, rcBounds, objFormat, arrCharacterRanges);
            }
            // The caller's rectangle is passed with in, so it is copied before being scaled into
            // page units.
            RectangleF rcBoundsInPageUnits = rcBounds;
            RectangleUtility.ScaleF(ref rcBoundsInPageUnits, szRatio);
            Region[] arrRegions = objGraphics.MeasureCharacterRanges(strText, objFont, rcBoundsInPageUnits, objFormat, arrCharacterRanges);
            if (arrRegions != null)
            {
                // Each region is measured in page units and is brought back to intUnit with the
                // inverse scale. With ratio 2, a region at x = 40 in page units ends up at x = 20.
                using (Matrix mxMatrix = new Matrix())
                {
                    mxMatrix.Scale(1f / szRatio.Width, 1f / szRatio.Height, MatrixOrder.Prepend);
                    for (int i = 0; i < arrRegions.Length; i++)
                    {
                        arrRegions[i].Transform(mxMatrix);
                    }
                }
            }

            return arrRegions;
        }

        /// <summary>
        /// Converts the measured regions into bounding rectangles. Each region is disposed and its
        /// array slot set to null through the ref local, so the caller gets only rectangles. A null
        /// region leaves RectangleF.Empty in its slot.
        /// </summary>
        public static RectangleF[] MeasureCharacterRangeBoundsInScaleUnits(this Graphics objGraphics, EScaleUnit intUnit, string strText, Font objFont, in RectangleF rcBounds, StringFormat objFormat, CharacterRange[] arrCharacterRanges)
        {
            Region[] arrRegions = objGraphics.MeasureCharacterRangesInScaleUnits(intUnit, strText, objFont, rcBounds, objFormat, arrCharacterRanges);
            if (arrRegions != null && arrRegions.Length > 0)
            {
                RectangleF[] arrRectangles = new RectangleF[arrRegions.Length];
                for (int i = 0; i < arrRegions.Length; i++)
                {
                    ref Region objRegion = ref arrRegions[i];
                    if (objRegion != null)
                    {
                        RectangleF rcRectangle = objRegion.GetBounds(objGraphics);
                        arrRectangles[i] = rcRectangle;
                        objRegion.Dispose();
                        objRegion = null;
                    }
                }
                return arrRectangles;
            }
            else
            {
                return new RectangleF[0];
            }
        }

        /// <summary>
        /// Overload of MeasureCharacterRanges that takes the ranges as an argument. It works on a
        /// copy of the format, so the caller's StringFormat keeps its own measurable ranges.
        /// </summary>
        public static Region[] MeasureCharacterRanges(this Graphics objGraphics, string strText, Font objFont, in RectangleF rcBounds, StringFormat objFormat, CharacterRange[] arrCharacterRanges)
        {
            Region[] arrRegions;

            if (string.IsNullOrEmpty(strText) || arrCharacterRanges.Length == 0)
            {
                return new Region[0];
            }

            using (StringFormat objFormat1 = new StringFormat(objFormat))
            {
                if (arrCharacterRanges.Length <= 32 /* REMARKS of MSDN: Maximum number of ranges is 32. */)
                {
                    objFormat1.SetMeasurableCharacterRanges(arrCharacterRanges);
                    arrRegions = objGraphics.MeasureCharacterRanges(strText, objFont, rcBounds, objFormat1);
                }
                else
                {
                    // More than 32 ranges are measured in batches, and each batch's regions are
                    // copied into the result at the batch's offset. For 70 ranges, the batches
                    // start at 0, 32 and 64, with 32, 32 and 6 ranges. The whole string is
                    // measured again for each batch.
                    Region[] arrRegions0 = new Region[arrCharacterRanges.Length];
                    for (int i = 0; i < arrCharacterRanges.Length; i += 32 /* REMARKS of MSDN: Maximum number of ranges is 32. */)
                    {
                        int intLength = System.Math.Min(arrCharacterRanges.Length - i, 32);
                        CharacterRange[] arrCharacterRanges1 = new CharacterRange[intLength];
                        for (int j = 0; j < intLength; j++)
                        {
                            arrCharacterRanges1[j] = arrCharacterRanges[i + j];
                        }
                        objFormat1.SetMeasurableCharacterRanges(arrCharacterRanges1);
                        System.Array.Copy(objGraphics.MeasureCharacterRanges(strText, objFont, rcBounds, objFormat1), 0, arrRegions0, i, intLength);
                    }
                    arrRegions = arrRegions0;
                }
            }

            return arrRegions;
        }

        /// <summary>
        /// Measures unbounded text in intUnit. When GDI+ fails, it falls back to zero width and one
        /// line of font height in intUnit.
        /// </summary>
        public static SizeF MeasureStringInScaleUnits(this Graphics objGraphics, EScaleUnit intUnit, string strText, Font objFont, StringFormat objFormat)
        {
            EScaleUnit intScaleUnit = ScaleUnitUtility.FromGraphicsUnit(objGraphics.PageUnit);
            if (intScaleUnit == intUnit ||
                !ScaleUnitUtility.TryGetConversionRatio(new GraphicsDpiProvider(objGraphics), intUnit, intScaleUnit, out SizeF szRatio))
            {
                try
                {
                    return objGraphics.MeasureString(strText, objFont, objFormat);
                }
                catch (System.Runtime.InteropServices.ExternalException)
                {
                }
            }
            else
            {
                try
                {
                    // The page-unit size is divided by the ratio to give intUnit.
                    return objGraphics.MeasureString(strText, objFont, objFormat).ScaleF(1f / szRatio.Width, 1f / szRatio.Height);
                }
                catch (System.Runtime.InteropServices.ExternalException)
                {
                }
            }

            // Reached only after an ExternalException, because both branches return on success.
            float fltHeightInScaleUnits = objFont.GetHeightInScaleUnits(intUnit, new GraphicsDpiProvider(objGraphics));
            return new SizeF(0, fltHeightInScaleUnits);
        }

        /// <summary>
        /// Like the overload above, but the layout area is first scaled into page units so that
        /// wrapping happens at the same width.
        /// </summary>
        public static SizeF MeasureStringInScaleUnits(this Graphics objGraphics, EScaleUnit intUnit, string strText, Font objFont, SizeF szLayoutAreaInScaleUnits, StringFormat objFormat)
        {
            EScaleUnit intScaleUnit = ScaleUnitUtility.FromGraphicsUnit(objGraphics.PageUnit);
            if (intScaleUnit == intUnit ||
                !ScaleUnitUtility.TryGetConversionRatio(new GraphicsDpiProvider(objGraphics), intUnit, intScaleUnit, out SizeF szRatio))
            {
                try
                {
                    return objGraphics.MeasureString(strText, objFont, szLayoutAreaInScaleUnits, objFormat);
                }
                catch (System.Runtime.InteropServices.ExternalException)
                {
                }
            }
            else
            {
                SizeUtility.ScaleF(ref szLayoutAreaInScaleUnits, szRatio);
                try
                {
                    return objGraphics.MeasureString(strText, objFont, szLayoutAreaInScaleUnits, objFormat).ScaleF(1f / szRatio.Width, 1f / szRatio.Height);
                }
                catch (System.Runtime.InteropServices.ExternalException)
                {
                }
            }

            float fltHeightInScaleUnits = objFont.GetHeightInScaleUnits(intUnit, new GraphicsDpiProvider(objGraphics));
            return new SizeF(0, fltHeightInScaleUnits);
        }

        /// <summary>
        /// Counts how many leading characters fit within a width by measuring each character as its
        /// own one-character range inside an unbounded rectangle. The lines fitted are always 1
        /// once measuring succeeds, and the height is one line of font height.
        /// </summary>
        public static SizeF MeasureStringInScaleUnits(this Graphics objGraphics, EScaleUnit intUnit, string strText, Font objFont, float fltWidthInScaleUnits, StringFormat objFormat, out int intOutCharactersFitted, out int intOutLinesFitted)
        {
            float fltHeightInScaleUnits = objFont.GetHeightInScaleUnits(intUnit, new GraphicsDpiProvider(objGraphics));
            if (!string.IsNullOrEmpty(strText))
            {
                // One range per character, so long text goes through several 32-range batches in
                // MeasureCharacterRanges.
                CharacterRange[] arrCharacterRanges = new CharacterRange[strText.Length];
                int i;
                for (i = 0; i < strText.Length; i++)
                {
                    arrCharacterRanges[i] = new CharacterRange(i, 1);
                }

                Region[] arrRegions = objGraphics.MeasureCharacterRangesInScaleUnits(intUnit, strText, objFont, new RectangleF(0, 0, float.MaxValue, float.MaxValue), objFormat, arrCharacterRanges);
                if (arrRegions != null)
                {
                    float fltMaxWidth = 0;
                    // The loop stops at the first character whose right edge passes the width, so
                    // the count is the index of that character. With right edges 5, 11 and 18 and
                    // a width of 12, the result is 2 characters and a width of 11.
                    for (intOutCharactersFitted = 0; intOutCharactersFitted < arrRegions.Length; intOutCharactersFitted++)
                    {
                        RectangleF rc = arrRegions[intOutCharactersFitted].GetBounds(objGraphics);
                        if (rc.Right > fltWidthInScaleUnits)
                        {
                            break;
                        }
                        else if (fltMaxWidth < rc.Right)
                        {
                            fltMaxWidth = rc.Right;
                        }
                    }
                    // Disposing the regions also covers those past the break, which were measured
                    // but not examined.
                    arrRegions.DisposeItems();

                    intOutLinesFitted = 1;
                    return new SizeF(fltMaxWidth, fltHeightInScaleUnits);
                }
            }

            // Empty text, or a null region array, reports nothing fitted but still returns the
            // font height.
            intOutCharactersFitted = 0;
            intOutLinesFitted = 0;
            return new SizeF(0, fltHeightInScaleUnits);
        }

        /// <summary>
        /// Rotated measuring with an unlimited layout area.
        /// </summary>
        public static SizeF MeasureStringInScaleUnits(this Graphics objGraphics, EScaleUnit intUnit, string strText, Font objFont, StringFormat objFormat, float fltAngleInDegrees)
        {
            return objGraphics.MeasureStringInScaleUnits(intUnit, strText, objFont, new SizeF(float.MaxValue, float.MaxValue), objFormat, fltAngleInDegrees);
        }

        /// <summary>
        /// Measures the text upright, then passes its size through a rotation about the centre of
        /// the layout area. Negative angles are first turned into their positive equivalents.
        /// </summary>
        public static SizeF MeasureStringInScaleUnits(this Graphics objGraphics, EScaleUnit intUnit, string strText, Font objFont, SizeF szLayoutArea, StringFormat objFormat, float fltAngleInDegrees)
        {
            SizeF szRect = objGraphics.MeasureStringInScaleUnits(intUnit, strText, objFont, szLayoutArea, objFormat);
            if (!FloatUtility.IsZero(fltAngleInDegrees))
            {
                fltAngleInDegrees = MathUtility.GetPositiveAngleInDegrees(fltAngleInDegrees);

                Matrix2D mxAngle = new Matrix2D();

                // The transforms are prepended, so the centre translation, the rotation and the
                // translation back apply in reverse order of the calls, which gives a rotation
                // about the centre.
                mxAngle.Translate(szLayoutArea.Width / 2, szLayoutArea.Height / 2, MatrixOrder.Prepend);
                mxAngle.Rotate(fltAngleInDegrees, MatrixOrder.Prepend);
                mxAngle.Translate(-szLayoutArea.Width / 2, -szLayoutArea.Height / 2, MatrixOrder.Prepend);

                mxAngle.TransformSizeF(ref szRect);
            }

            return szRect;
        }

        #endregion

        #region Image

        /// <summary>
        /// A thread-static field gives each thread its own lazily created ImageAttributes, so no
        /// instance is shared between threads. The null initializer runs only on the first thread,
        /// but every thread starts with null anyway.
        /// </summary>
        [ThreadStatic]
        private static ImageAttributes s_objDisabledImageAttributes = null;
        private static ImageAttributes DisabledImageAttributes
        {
            get
            {
                if (s_objDisabledImageAttributes == null)
                {
                    // Created on first use on each thread and reused for every disabled draw on
                    // that thread.
                    s_objDisabledImageAttributes = BitmapFactory.CreateDisabledImageAttributes(1f);
                }

                return s_objDisabledImageAttributes;
            }
        }

        /// <summary>
        /// The source rectangle is read in pixels, and the disabled attributes recolour the image
        /// as it is drawn.
        /// </summary>
        public static void DrawImageDisabled(this Graphics objGraphics, Image objImage, in RectangleF rcDestination, in RectangleF rcSource)
        {
            DrawImage(objGraphics, objImage, rcDestination, rcSource, GraphicsUnit.Pixel, DisabledImageAttributes);
        }

        public static void DrawImageDisabled(this Graphics objGraphics, Image objImage, in RectangleF rcDestination)
        {
            // Uses the whole image as the source, from (0,0) to its pixel width and height.
            objGraphics.DrawImageDisabled(objImage, rcDestination, new RectangleF(0, 0, objImage.Width, objImage.Height));
        }

        public static void DrawImageDisabled(this Graphics objGraphics, Image objImage, in PointF pntLocation)
        {
            // The destination has the image's pixel size at the given point, so the image is not
            // stretched by the rectangle itself.
            objGraphics.DrawImageDisabled(objImage, new RectangleF(pntLocation.X, pntLocation.Y, objImage.Width, objImage.Height));
        }

        /// <summary>
        /// Delegates to the location overload, so the destination size is the image's pixel size.
        /// </summary>
        public static void DrawImageDisabledUnscaled(this Graphics objGraphics, Image objImage, in PointF pntLocation)
        {
            objGraphics.DrawImageDisabled(objImage, pntLocation);
        }

        public static void DrawImage(this Graphics objGraphics, Image objImage, in Rectangle rcDestination, in Rectangle rcSource)
        {
            try
            {
                objGraphics.DrawImage(objImage, rcDestination, rcSource, GraphicsUnit.Pixel);
            }
            catch (System.Runtime.InteropServices.ExternalException)
            {
            }
            catch (System.OverflowException)
            {
            }
        }

        public static void DrawImage(this Graphics objGraphics, Image objImage, in Rectangle rcDestination, in Rectangle rcSource, GraphicsUnit intGraphicsUnit, ImageAttributes objImageAttributes)
        {
            try
            {
                // The Rectangle-based DrawImage with ImageAttributes takes the source as separate
                // numbers, so the rectangle is split into its parts.
                objGraphics.DrawImage(objImage, rcDestination, rcSource.X, rcSource.Y, rcSource.Width, rcSource.Height, intGraphicsUnit, objImageAttributes);
            }
            catch (System.Runtime.InteropServices.ExternalException)
            {
            }
            catch (System.OverflowException)
            {
            }
        }

        public static void DrawImage(this Graphics objGraphics, Image objImage, in Rectangle rcDestination, GraphicsUnit intGraphicsUnit, ImageAttributes objImageAttributes)
        {
            objGraphics.DrawImage(objImage, rcDestination, new Rectangle(0, 0, objImage.Width, objImage.Height), intGraphicsUnit, objImageAttributes);
        }

        public static void DrawImage(this Graphics objGraphics, Image objImage, in Point pntLocation, GraphicsUnit intGraphicsUnit, ImageAttributes objImageAttributes)
        {
            objGraphics.DrawImage(objImage, new Rectangle(pntLocation, objImage.Size), intGraphicsUnit, objImageAttributes);
        }

        /// <summary>
        /// Draws text rotated by fltAngle degrees about the centre of its layout rectangle. A zero
        /// angle uses the plain DrawString call.
        /// </summary>
        public static void DrawString(this Graphics objGraphics, string strText, Font objFont, Brush objBrush, in RectangleF rcLayout, StringFormat objFormat, float fltAngle)
        {
            if (string.IsNullOrEmpty(strText))
            {
                return;
            }

            if (FloatUtility.IsZero(fltAngle))
            {
                objGraphics.DrawString(strText, objFont, objBrush, rcLayout, objFormat);
            }
            else
            {
                using (Matrix objOldMatrix = objGraphics.Transform)
                {
                    // With prepended order, the last call applies first: move the centre to the
                    // origin, rotate, then move it back.
                    objGraphics.TranslateTransform(rcLayout.GetCenterX(), rcLayout.GetCenterY(), MatrixOrder.Prepend);
                    objGraphics.RotateTransform(fltAngle, MatrixOrder.Prepend);
                    objGraphics.TranslateTransform(-rcLayout.GetCenterX(), -rcLayout.GetCenterY(), MatrixOrder.Prepend);
                    objGraphics.DrawString(strText, objFont, objBrush, rcLayout, objFormat);
                    // Restores the transform saved before the rotation, then disposes the saved
                    // copy.
                    objGraphics.Transform = objOldMatrix;
                }
            }
        }

        #endregion

        #region Draw Rectangle

        public static void DrawRoundedRectangle(this Graphics objGraphics, Pen objPen, in RectangleF rcRectangle, float fltCornerRadius)
        {
            // The rounded path is built for one call and disposed straight after stroking.
            using (GraphicsPath objGraphicsPath = GraphicsPathFactory.CreateRoundedRectanglePath(rcRectangle, fltCornerRadius))
            {
                objGraphics.DrawPath(objPen, objGraphicsPath);
            }
        }

        public static void FillRectangle(this Graphics objGraphics, Brush2D objBrush, in RectangleF rcRectangle, float fltCornerRadius)
        {
            using (GraphicsPath objGraphicsPath = GraphicsPathFactory.CreateRoundedRectanglePath(rcRectangle, fltCornerRadius))
            {
                objBrush.FillPath(objGraphics, objGraphicsPath);
            }
        }

        /// <summary>
        /// The stroke is drawn between Enter and Leave, and Leave runs even if drawing throws. The
        /// custom line caps are drawn after Leave.
        /// </summary>
        public static void DrawPath(this Graphics objGraphics, Pen2D objPen, GraphicsPath objPath)
        {
            objPen.Enter();
            try
            {
                objPen.DrawPath(objGraphics, objPath);
            }
            finally
            {
                objPen.Leave();
            }
            objPen.DrawCustomLineCaps(objGraphics, objPath);
        }

        /// <summary>
        /// Enter and Leave bracket the fill, with Leave in finally so it runs even if the fill
        /// throws.
        /// </summary>
        public static void FillPath(this Graphics objGraphics, Brush2D objBrush, GraphicsPath objPath)
        {
            objBrush.Enter();
            try
            {
                objBrush.FillPath(objGraphics, objPath);
            }
            finally
            {
                objBrush.Leave();
            }
        }

        public static void FillPolygon(this Graphics objGraphics, Brush2D objBrush, PointF[] arrPoints)
        {
            objBrush.FillPolygon(objGraphics, arrPoints);
        }

        public static void FillPolygon(this Graphics objGraphics, Brush2D objBrush, PointF[] arrPoints, FillMode intFillMode)
        {
            objBrush.FillPolygon(objGraphics, arrPoints, intFillMode);
        }

        public static void DrawLine(this Graphics objGraphics, Pen objPen, in Line2D objLine)
        {
            objGraphics.DrawLine(objPen, objLine.Start, objLine.End);
        }

        public static void FillEllipse(this Graphics objGraphics, Brush2D objBrush, RectangleF rcEllipse)
        {
            objBrush.FillEllipse(objGraphics, rcEllipse);
        }

        /// <summary>
        /// Takes the rectangle as four floats. An OutOfMemoryException from GDI+ is swallowed,
        /// leaving nothing drawn.
        /// </summary>
        public static void DrawRectangle(this Graphics objGraphics, Pen objPen, in RectangleF rcRectangle)
        {
            try
            {
                objGraphics.DrawRectangle(objPen, rcRectangle.X, rcRectangle.Y, rcRectangle.Width, rcRectangle.Height);
            }
            catch (System.OutOfMemoryException)
            {
            }
        }

        /// <summary>
        /// Draws a focus cue: a faint white fill inset by 1 pixel, then a dark-grey dashed outline.
        /// A rectangle needs to be more than 2 wide and high to draw anything. With (0,0,10,6), the
        /// fill is (1,1,8,4) and the outline (0,0,9,5).
        /// </summary>
        public static void DrawFocusRectangle(this Graphics objGraphics, in RectangleF rcRectangle)
        {
            RectangleF rcRectangle1 = new RectangleF(rcRectangle.Left + 1, rcRectangle.Top + 1, rcRectangle.Width - 2, rcRectangle.Height - 2);
            if (rcRectangle1.Width <= 0 ||
                rcRectangle1.Height <= 0)
            {
                return;
            }
            // Anti-aliasing is turned off so the 1-pixel lines stay sharp. The caller's mode is
            // restored in finally, including on the early return inside the try.
            SmoothingMode intSmoothingMode = objGraphics.SmoothingMode;
            objGraphics.SmoothingMode = SmoothingMode.None;
            try
            {
                // White at alpha 30 lightens the area slightly without hiding what lies under it.
                using (Brush objBrush = new SolidBrush(System.Drawing.Color.FromArgb(30, System.Drawing.Color.White)))
                {
                    objGraphics.FillRectangle(objBrush, rcRectangle1.ToRectangle());
                }
                // Right and bottom are reduced by 1 because DrawRectangle with a 1-pixel pen
                // covers Width+1 by Height+1 pixels, which keeps the outline inside the original
                // bounds.
                RectangleF rcRectangle2 = new RectangleF(rcRectangle.Left, rcRectangle.Top, rcRectangle.Width - 1, rcRectangle.Height - 1);
                if (rcRectangle2.Width == 0 ||
                    rcRectangle2.Height == 0)
                {
                    return;
                }
                using (Pen objPen = new Pen(System.Drawing.Color.FromArgb(64, 64, 64)))
                {
                    objPen.DashStyle = DashStyle.Dash;
                    objGraphics.DrawRectangle(objPen, rcRectangle2.ToRectangle());
                }
            }
            finally
            {
                objGraphics.SmoothingMode = intSmoothingMode;
            }
        }

        /// <summary>
        /// Draws between the pen's Enter and Leave; unlike the path and fill overloads, Leave is
        /// not in a finally block.
        /// </summary>
        public static void DrawRectangle(this Graphics objGraphics, Pen2D objPen, in RectangleF rcRectangle)
        {
            objPen.Enter();
            objPen.DrawRectangle(objGraphics, rcRectangle);
            objPen.Leave();
        }

        public static void FillRectangle(this Graphics objGraphics, Brush2D objBrush, in RectangleF rcRectangle)
        {
            objBrush.Enter();
            try
            {
                objBrush.FillRectangle(objGraphics, rcRectangle);
            }
            finally
            {
                objBrush.Leave();
            }
        }

        #endregion

        #region Measure String

        /// <summary>
        /// Empty or null text gives (0,0) without calling GDI+. Otherwise the layout area is
        /// unlimited in both directions.
        /// </summary>
        public static SizeF MeasureString(this Graphics objGraphics, string strText, Font objFont, StringFormat objFormat)
        {
            if (!string.IsNullOrEmpty(strText))
            {
                return objGraphics.MeasureString(strText, objFont, new SizeF(float.MaxValue, float.MaxValue), objFormat);
            }
            else
            {
                return new SizeF(0, 0);
            }
        }

        /// <summary>
        /// Wraps at fltWidth with unlimited height. Empty text gives (0,0).
        /// </summary>
        public static SizeF MeasureString(this Graphics objGraphics, string strText, Font objFont, float fltWidth, StringFormat objFormat)
        {
            if (!string.IsNullOrEmpty(strText))
            {
                return objGraphics.MeasureString(strText, objFont, new SizeF(fltWidth, float.MaxValue), objFormat);
            }
            else
            {
                return new SizeF(0, 0);
            }
        }

        /// <summary>
        /// Only the layout size is used; the rectangle's location does not affect the result.
        /// </summary>
        public static SizeF MeasureString(this Graphics objGraphics, string strText, Font objFont, in RectangleF rcLayout, StringFormat objFormat)
        {
            return objGraphics.MeasureString(strText, objFont, rcLayout.Size, objFormat);
        }

        /// <summary>
        /// Measures the tight bounds of the whole text using a single character range, and returns
        /// their right and bottom edges, so any offset from the layout origin is included. The
        /// range is set directly on objFormat, replacing any measurable ranges the caller had set.
        /// </summary>
        public static SizeF ExactMeasureString(this Graphics objGraphics, string strText, Font objFont, in SizeF szLayout, StringFormat objFormat)
        {
            if (!string.IsNullOrEmpty(strText))
            {
                CharacterRange charRange = new CharacterRange(0, strText.Length);
                objFormat.SetMeasurableCharacterRanges(new CharacterRange[] { charRange });
                Region[] regions = objGraphics.MeasureCharacterRanges(strText, objFont, new RectangleF(PointF.Empty, szLayout), objFormat);
                if (regions.Length > 0)
                {
                    // Starts from an empty rectangle at the origin; the bounds of every non-null
                    // region are unioned into it, and each region is then disposed.
                    RectangleF rcBounds = new RectangleF();
                    for (int i = 0; i < regions.Length; i++)
                    {
                        Region region = regions[i];
                        if (region != null)
                        {
                            RectangleF rcRectangle = region.GetBounds(objGraphics);
                            RectangleUtility.UnionF(ref rcBounds, rcRectangle);
                            region.Dispose();
                        }
                    }

                    return new SizeF(rcBounds.Right, rcBounds.Bottom);
                }
            }

            return new SizeF(0, 0);
        }

        /// <summary>
        /// Wraps at fltWidth with unlimited height; empty text gives (0,0) without measuring.
        /// </summary>
        public static SizeF ExactMeasureString(this Graphics objGraphics, string strText, Font objFont, float fltWidth, StringFormat objFormat)
        {
            return !string.IsNullOrEmpty(strText) ? objGraphics.ExactMeasureString(strText, objFont, new SizeF(fltWidth, float.MaxValue), objFormat) : new SizeF(0, 0);
        }

        public static SizeF ExactMeasureString(this Graphics objGraphics, string strText, Font objFont, StringFormat objFormat)
        {
            return !string.IsNullOrEmpty(strText) ? objGraphics.ExactMeasureString(strText, objFont, new SizeF(float.MaxValue, float.MaxValue), objFormat) : new SizeF(0, 0);
        }

        #endregion

        #region Utilities

        /// <summary>
        /// Packs the horizontal and vertical DPI of the device into one SizeF.
        /// </summary>
        public static SizeF GetDpi(this Graphics objGraphics)
        {
            return new SizeF(objGraphics.DpiX, objGraphics.DpiY);
        }

        /// <summary>
        /// DefaultDpi is a const, so this static field sees its value even though the const is
        /// declared below it.
        /// </summary>
        public static readonly ValueDpiProvider DefaultDpiProvider = new ValueDpiProvider(DefaultDpi);

        public const float DefaultDpi = 96f;

        /// <summary>
        /// One pixel at the default DPI, which is 1/96, about 0.0104 of an inch.
        /// </summary>
        public const float ThinLineInInches = 1.0f / DefaultDpi;

        #endregion

        #region Image

        /// <summary>
        /// Unit-aware float drawing; GDI+ and overflow errors are swallowed so a bad rectangle
        /// draws nothing.
        /// </summary>
        public static void DrawImage(this Graphics objGraphics, Image objImage, in RectangleF rcDestination, in RectangleF rcSource, GraphicsUnit intGraphicsUnit = GraphicsUnit.Pixel)
        {
            try
            {
                objGraphics.DrawImage(objImage, rcDestination, rcSource, intGraphicsUnit);
            }
            catch (System.Runtime.InteropServices.ExternalException)
            {
            }
            catch (System.OverflowException)
            {
            }
        }

        public static void DrawImage(this Graphics objGraphics, Image objImage, in RectangleF rcDestination, in RectangleF rcSource, GraphicsUnit intGraphicsUnit, ImageAttributes objImageAttributes)
        {
            try
            {
                // The float source rectangle with ImageAttributes is only accepted through the
                // parallelogram overload. Its three points are the destination's top-left,
                // top-right and bottom-left corners, and GDI+ derives the fourth.
                objGraphics.DrawImage(objImage, new PointF[] { rcDestination.GetTopLeft(), rcDestination.GetTopRight(), rcDestination.GetBottomLeft() }, rcSource, intGraphicsUnit, objImageAttributes);
            }
            catch (System.Runtime.InteropServices.ExternalException)
            {
            }
            catch (System.OverflowException)
            {
            }
        }

        /// <summary>
        /// The whole image is drawn in pixel units with the given attributes.
        /// </summary>
        public static void DrawImage(this Graphics objGraphics, Image objImage, in RectangleF rcDestination, ImageAttributes objImageAttributes)
        {
            objGraphics.DrawImage(objImage, rcDestination, GraphicsUnit.Pixel, objImageAttributes);
        }

        public static void DrawImage(this Graphics objGraphics, Image objImage, in RectangleF rcDestination, GraphicsUnit intGraphicsUnit, ImageAttributes objImageAttributes)
        {
            objGraphics.DrawImage(objImage, rcDestination, new RectangleF(0, 0, objImage.Width, objImage.Height), intGraphicsUnit, objImageAttributes);
        }

        /// <summary>
        /// The destination keeps the image's pixel size at the given location.
        /// </summary>
        public static void DrawImage(this Graphics objGraphics, Image objImage, in PointF pntLocation, GraphicsUnit intGraphicsUnit, ImageAttributes objImageAttributes)
        {
            Size szImage = objImage.Size;
            objGraphics.DrawImage(objImage, new RectangleF(pntLocation.X, pntLocation.Y, szImage.Width, szImage.Height), intGraphicsUnit, objImageAttributes);
        }

        /// <summary>
        /// Draws at the location using the image's own physical size, and swallows GDI+ and
        /// overflow errors.
        /// </summary>
        public static void DrawImageUnscaled(this Graphics objGraphics, Image objImage, in PointF pntLocation)
        {
            try
            {
                objGraphics.DrawImage(objImage, pntLocation);
            }
            catch (System.Runtime.InteropServices.ExternalException)
            {
            }
            catch (System.OverflowException)
            {
            }
        }

        #endregion

        #region Transform

        /// <summary>
        /// The matrix is applied before the existing transform.
        /// </summary>
        public static void MultiplyTransform(this Graphics objGraphics, in Matrix2D mxMatrix)
        {
            objGraphics.MultiplyTransform(in mxMatrix, MatrixOrder.Prepend);
        }

        /// <summary>
        /// The product is set as the new transform rather than multiplied in place: libgdiplus
        /// (Mono) keeps the clip right only when the whole transform is set.
        /// </summary>
        public static void MultiplyTransform(this Graphics objGraphics, in Matrix2D mxMatrix, MatrixOrder intOrder)
        {
            // An identity matrix leaves the transform unchanged, so the copy-and-set round trip is
            // skipped.
            if (!mxMatrix.IsIdentity)
            {
                using (Matrix objMatrix = mxMatrix.CreateMatrix())
                using (Matrix objTransform = objGraphics.Transform)
                {
                    objTransform.Multiply(objMatrix, intOrder);
                    objGraphics.Transform = objTransform;
                }
            }
        }

        public static void TranslateTransform(this Graphics objGraphics, in PointF pntOffset)
        {
            objGraphics.TranslateTransform(pntOffset.X, pntOffset.Y);
        }

        public static void TranslateTransform(this Graphics objGraphics, in PointF pntOffset, MatrixOrder intOrder)
        {
            objGraphics.TranslateTransform(pntOffset.X, pntOffset.Y, intOrder);
        }

        public static void ScaleTransform(this Graphics objGraphics, float fltScale)
        {
            objGraphics.ScaleTransform(fltScale, fltScale);
        }

        public static void ScaleTransform(this Graphics objGraphics, float fltScale, MatrixOrder intOrder)
        {
            objGraphics.ScaleTransform(fltScale, fltScale, intOrder);
        }

        public static void ScaleTransform(this Graphics objGraphics, in SizeF szScale, MatrixOrder intOrder)
        {
            objGraphics.ScaleTransform(szScale.Width, szScale.Height, intOrder);
        }

        /// <summary>
        /// Prepends a scale from intPageUnit to intOutputUnit at the device DPI, so later drawing
        /// in intPageUnit comes out in the output unit. When no ratio is available, the transform
        /// is left unchanged.
        /// </summary>
        public static void ApplyPageUnit(this Graphics objGraphics, EScaleUnit intPageUnit, EScaleUnit intOutputUnit = EScaleUnit.Pixel)
        {
            if (ScaleUnitUtility.TryGetConversionRatio(new GraphicsDpiProvider(objGraphics), intPageUnit, intOutputUnit, out SizeF szRatio))
            {
                objGraphics.ScaleTransform(szRatio, MatrixOrder.Prepend);
            }
        }

        /// <summary>
        /// Applies a flip over szSize, but only when the matrix can be built and is not the
        /// identity; otherwise the transform is left as it is. The same order is used to build the
        /// matrix and to apply it.
        /// </summary>
        public static void Flip(this Graphics objGraphics, in SizeF szSize, MatrixOrder intOrder)
        {
            Matrix2D mxMatrix = default;
            if (mxMatrix.Flip(szSize, intOrder) &&
                !mxMatrix.IsIdentity)
            {
                objGraphics.MultiplyTransform(mxMatrix, intOrder);
            }
        }

        /// <summary>
        /// Conditional("DEBUG") removes calls to this method, arguments included, from builds
        /// without DEBUG defined.
        /// </summary>
        [Conditional("DEBUG")]
        public static void ValidateIdentityMatrix(this Graphics objGraphics)
        {
            // Reads a copy of the transform, disposes it afterwards, and throws if it is not the
            // identity.
            using (Matrix objMatrix = objGraphics.Transform)
            {
                if (!objMatrix.IsIdentity)
                {
                    throw new System.ArgumentException("Not idenitity matrix!", "objGraphics");
                }
            }
        }

        #endregion
    }
}
