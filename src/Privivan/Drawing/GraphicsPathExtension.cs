using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using Privivan.Windows.Win32;
namespace Privivan.Drawing
{
    public static partial class GraphicsPathExtension
    {
        /// <summary>
        /// Builds a new path with every point moved by fltOffset along the bisector of its
        /// neighbours, keeping the original point types so figures, curves and closings stay the
        /// same.
        /// </summary>
        public static GraphicsPath Offset(this GraphicsPath objPath, float fltOffset)
        {
            var arrPoints = new PointF[objPath.PointCount];

            // PathPoints returns a fresh array on each access, so this loop copies the point array
            // several times per point; the result is still correct but costs grow with path size.
            for (int i = 0; i < objPath.PointCount; i++)
            {
                var pntCurrent = objPath.PathPoints[i];

                var pntPrevious = GetPreviousPointInternal(objPath, i);
                var pntNext = GetNextPointInternal(objPath, i);

                var pntOffset = OffsetPointInternal(pntPrevious, pntCurrent, pntNext, fltOffset);

                arrPoints[i] = pntOffset;
            }

            // PathTypes is reused unchanged, so the new path has exactly as many points as the
            // source and the same figure layout.
            return new GraphicsPath(arrPoints, objPath.PathTypes);
        }

        /// <summary>
        /// On success intIndex is moved to the closing point of the current figure, which callers
        /// then use as a connecting index.
        /// </summary>
        private static bool TryGetClosingPointInternal(GraphicsPath objPath, ref int intIndex, out PointF pntOutClosingPoint)
        {
            pntOutClosingPoint = default;

            // Iterate over the rest of the points to find the closing point.
            for (var i = intIndex + 1; i < objPath.PointCount; i++)
            {
                // A new figure starts here, so the current figure is open.
                if (IsStartingPoint(objPath, i))
                {
                    break;
                }

                if (IsClosingPointInternal(objPath, i))
                {
                    intIndex = i;
                    pntOutClosingPoint = objPath.PathPoints[i];

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Walks backwards to the nearest point with type Start; on success intIndex is moved to
        /// that figure's first point.
        /// </summary>
        private static bool TryGetStartingPointInternal(GraphicsPath objPath, ref int intIndex, out PointF pntOutStartingPoint)
        {
            pntOutStartingPoint = default;

            // Iterate backwards over the points to find the start of the current figure 
            // if necessary.
            for (var i = intIndex - 1; i >= 0; i--)
            {
                if (IsStartingPoint(objPath, i))
                {
                    intIndex = i;
                    pntOutStartingPoint = objPath.PathPoints[i];

                    return true;
                }
            }

            return false;
        }

        private static PointF GetPreviousPointInternal(GraphicsPath objPath, int intIndex)
        {
            // Connecting points?
            if (IsStartingPoint(objPath, intIndex))
            {
                // Try to get the closing connecting point.
                var intConnectingIndex = intIndex;

                // The previous point of a figure's first point is taken from that figure's closing
                // point, so a closed outline is offset as one loop.
                if (TryGetClosingPointInternal(objPath, ref intConnectingIndex, out var pntConnectingPoint))
                {
                    // The new previous point is on the other segment so we can return it.
                    if (pntConnectingPoint != objPath.PathPoints[intIndex])
                    {
                        return pntConnectingPoint;
                    }

                    // Both connecting points are on the same segment, so we need to get
                    // the previous one from the closing point.
                    return GetPreviousPointInternal(objPath, intConnectingIndex);
                }
            }
            // Regular lines or curvers.
            else
            {
                // Not a start point, so the point before it in the same figure is the neighbour.
                return objPath.PathPoints[intIndex - 1];
            }

            // Otherwise extend the line before this.
            {
                // Open figure start: a virtual previous point is mirrored through the current
                // point, e.g. current (0,0) and next (2,0) give (-2,0), so the first segment
                // continues straight.
                var pnt1 = objPath.PathPoints[intIndex];
                var pnt2 = objPath.PathPoints[intIndex + 1];
                var vecDirecton = Vector2D.Subtract(pnt1, pnt2);

                return Vector2D.Add(pnt1, vecDirecton);
            }
        }

        /// <summary>
        /// Moves the point along the bisector of the corner its neighbours make, into the corner,
        /// so far that it lies fltOffset away from both adjoining edges (a negative offset moves
        /// it out of the corner). Between collinear neighbours it moves square to the line, to the
        /// left of the way from the previous to the next point.
        /// </summary>
        private static PointF OffsetPointInternal(PointF pntPrevious, PointF pntCurrent, PointF pntNext, float fltOffset)
        {
            var vecToPrevious = new Vector2D(pntCurrent, pntPrevious);
            var vecToNext = new Vector2D(pntCurrent, pntNext);
            float fltPreviousLength = vecToPrevious.Length;
            float fltNextLength = vecToNext.Length;

            if (FloatUtility.IsZero(fltPreviousLength) && FloatUtility.IsZero(fltNextLength))
            {
                return pntCurrent;
            }

            // A missing neighbour is mirrored from the other one, so the corner is straight.
            if (FloatUtility.IsZero(fltPreviousLength))
            {
                vecToPrevious = new Vector2D(-vecToNext.X, -vecToNext.Y);
                fltPreviousLength = fltNextLength;
            }
            else if (FloatUtility.IsZero(fltNextLength))
            {
                vecToNext = new Vector2D(-vecToPrevious.X, -vecToPrevious.Y);
                fltNextLength = fltPreviousLength;
            }

            var vecUnitPrevious = new Vector2D(vecToPrevious.X / fltPreviousLength, vecToPrevious.Y / fltPreviousLength);
            var vecUnitNext = new Vector2D(vecToNext.X / fltNextLength, vecToNext.Y / fltNextLength);
            var vecBisector = new Vector2D(vecUnitPrevious.X + vecUnitNext.X, vecUnitPrevious.Y + vecUnitNext.Y);
            float fltBisectorLength = vecBisector.Length;

            if (fltBisectorLength < 1E-4f)
            {
                // Collinear: square to the direction of travel (from previous to next).
                return new PointF(pntCurrent.X + vecUnitNext.Y * fltOffset, pntCurrent.Y - vecUnitNext.X * fltOffset);
            }

            // The sine of half the corner's angle is the part of the unit bisector square to
            // either edge.
            float fltSinHalfAngle = Math.Abs(Vector2D.CrossProduct(vecUnitNext, vecBisector)) / fltBisectorLength;
            float fltDistance = fltOffset / Math.Max(fltSinHalfAngle, 1E-4f);

            return new PointF(pntCurrent.X + vecBisector.X / fltBisectorLength * fltDistance, pntCurrent.Y + vecBisector.Y / fltBisectorLength * fltDistance);
        }

        private static PointF GetNextPointInternal(GraphicsPath objPath, int intIndex)
        {
            // Connecting points?
            if (IsClosingPointInternal(objPath, intIndex))
            {
                // Try to get the opening connecting point.
                var intConnectingIndex = intIndex;

                // A closing point takes the figure's starting point as its next neighbour.
                if (TryGetStartingPointInternal(objPath, ref intConnectingIndex, out var pntConnectingPoint))
                {
                    // The new next point is on the other segment so we can return it.
                    if (pntConnectingPoint != objPath.PathPoints[intIndex])
                    {
                        return pntConnectingPoint;
                    }

                    // Both connecting points are on the same segment, so we need to get
                    // the next one from the opening point.
                    return GetNextPointInternal(objPath, intConnectingIndex);
                }
            }
            // Regular lines or curvers.
            else if ((intIndex != objPath.PointCount - 1) && (!IsStartingPoint(objPath, intIndex + 1)))
            {
                // Return the next point because the current point is not a closing point of an curve, but rather a regular point
                // that needs to be offset because the previous or the next point were offset.
                return objPath.PathPoints[intIndex + 1];
            }

            // Otherwise extend the line before this.
            {
                // Open figure end: mirror the previous point through the current one, e.g.
                // previous (1,1) and current (2,1) give (3,1).
                var pnt1 = objPath.PathPoints[intIndex];
                var pnt2 = objPath.PathPoints[intIndex - 1];
                var vecDirecton = Vector2D.Subtract(pnt1, pnt2);

                return Vector2D.Add(pnt1, vecDirecton);
            }
        }

        /// <summary>
        /// CloseSubpath is the 0x80 flag; it is tested by mask because it is combined with the Line
        /// or Bezier type bits.
        /// </summary>
        private static bool IsClosingPointInternal(GraphicsPath objPath, int intIndex)
        {
            // In case the point at the given index is a closing point, it will have 
            // the byte value 128 which is the bit 7 is set.
            return (objPath.PathTypes[intIndex] & (byte)PathPointType.CloseSubpath) == (byte)PathPointType.CloseSubpath;
        }

        /// <summary>
        /// Compares the whole type byte to Start (0), so a start point carrying extra flags is not
        /// recognised here.
        /// </summary>
        private static bool IsStartingPoint(GraphicsPath objPath, int index)
        {
            var intCurrentPointType = objPath.PathTypes[index];

            // PointType is 0 in case this is a starting point.
            return intCurrentPointType == (byte)PathPointType.Start;
        }

        [Obsolete("The C# generated code doesn't support all available PathPointType flags nor FigureMarkers.")]
        public static string ToCode(this GraphicsPath objPath, string strParameterName)
        {
            var codeBuilder = new StringBuilder();
            objPath.ToCode(codeBuilder, strParameterName);

            return codeBuilder.ToString();
        }
        [Obsolete("The C# generated code doesn't support all available PathPointType flags nor FigureMarkers.")]
        public static void ToCode(this GraphicsPath objPath, StringBuilder objCode, string strParameterName)
        {
            // Emits the declaration with the source path's fill mode so the rebuilt path fills the
            // same way.
            objCode.AppendFormat("GraphicsPath {0} = new GraphicsPath({1}.{2});\r\n", strParameterName, typeof(FillMode).Name, objPath.FillMode.ToString());

            using (var objIterator = new GraphicsPathIterator(objPath))
            {
                // Each subpath is copied into its own temporary path, and its code starts with
                // StartFigure so figures are not merged.
                objIterator.Rewind();

                var intCount = objIterator.SubpathCount;

                if (intCount > 0)
                {
                    var blnIsClosed = false;

                    for (var i = 0; i < intCount; i++)
                    {
                        var objPathX = new GraphicsPath();
                        var intNextSegment = objIterator.NextSubpath(objPathX, out blnIsClosed);

                        // NextSubpath returns 0 once no figures remain, which ends the loop even
                        // if SubpathCount was larger.
                        if (intNextSegment <= 0)
                        {
                            break;
                        }
                        else
                        {
                            objCode.AppendFormat("{0}.StartFigure();\r\n", strParameterName);
                            FigureToCodeInternal(objPathX, objCode, strParameterName);

                            if (blnIsClosed)
                            {
                                // Closed figures get CloseFigure so the rebuilt path keeps the
                                // closing flag.
                                objCode.AppendFormat("{0}.CloseFigure();\r\n", strParameterName);
                            }
                        }
                    }
                }
            }
        }

        [Obsolete("The C# generated code doesn't support all available PathPointType flags nor FigureMarkers.")]
        private static void FigureToCodeInternal(GraphicsPath objPath, StringBuilder objCode, string strParameterName)
        {
            if (objPath.PointCount > 0)
            {
                var objPathData = objPath.PathData;

                var arrPoints = objPathData.Points;
                var arrTypes = objPathData.Types;

                if (arrTypes.Length > 0)
                {
                    var intCurrentPoint = 0;

                    while (intCurrentPoint < arrTypes.Length)
                    {
                        var intType = (PathPointType)arrTypes[intCurrentPoint];
                        // Flags such as CloseSubpath are masked off so only the segment type
                        // decides the generated call.
                        intType &= PathPointType.PathTypeMask;

                        switch (intType)
                        {
                            case PathPointType.Start:
                                // The start point is emitted as the first point of the following
                                // line or Bezier call, which reads from one index back.
                                intCurrentPoint++;
                                break;
                            case PathPointType.Bezier:
                                {
                                    // A single Bezier needs the start point plus three points,
                                    // hence 4.
                                    var intPointCount = GetLineOrBezierStartAndEnd(arrTypes, PathPointType.Bezier, 4, ref intCurrentPoint, out var intOutStart, out var intOutEnd);

                                    if (intPointCount == 4)
                                    {
                                        var pnt1 = arrPoints[intOutStart];
                                        var pnt2 = arrPoints[intOutStart + 1];
                                        var pnt3 = arrPoints[intOutStart + 2];
                                        var pnt4 = arrPoints[intOutStart + 3];

                                        // Invariant culture keeps a decimal point in the generated
                                        // literals on any locale.
                                        objCode.AppendFormat(NumberFormatInfo.InvariantInfo, "{0}.AddBezier(\r\n\tnew PointF({1}f, {2}f), \r\n\tnew PointF({3}f, {4}f), \r\n\tnew PointF({5}f, {6}f), \r\n\tnew PointF({7}f, {8}f))\r\n;\r\n", strParameterName,
                                            pnt1.X, pnt1.Y,
                                            pnt2.X, pnt2.Y,
                                            pnt3.X, pnt3.Y,
                                            pnt4.X, pnt4.Y);
                                    }
                                    else if (intPointCount > 4)
                                    {
                                        AppendMultiplePoints(objCode, strParameterName, "AddBeziers", arrPoints, intOutStart, intOutEnd);
                                    }
                                    else
                                    {
                                        throw new ApplicationException("Invalid number of bezier points!");
                                    }
                                }
                                break;
                            case PathPointType.Line:
                                {
                                    // A line needs the previous point plus one, hence 2.
                                    var intPointCount = GetLineOrBezierStartAndEnd(arrTypes, PathPointType.Line, 2, ref intCurrentPoint, out var intOutStart, out var intOutEnd);

                                    if (intPointCount == 2)
                                    {
                                        var pnt1 = arrPoints[intOutStart];
                                        var pnt2 = arrPoints[intOutStart + 1];

                                        objCode.AppendFormat(NumberFormatInfo.InvariantInfo, "{0}.AddLine(\r\n\tnew PointF({1}f, {2}f), \r\n\tnew PointF({3}f, {4}f)\r\n);\r\n", strParameterName,
                                            pnt1.X, pnt1.Y,
                                            pnt2.X, pnt2.Y);
                                    }
                                    // No need to use AddLines in case there is just one point.
                                    else if (intPointCount > 2)
                                    {
                                        AppendMultiplePoints(objCode, strParameterName, "AddLines", arrPoints, intOutStart, intOutEnd);
                                    }
                                }
                                break;
                            default:
                                throw new ApplicationException(string.Format("Unknown PathPointType: '{0}'", intType.ToString()));
                        }
                    }
                }
            }
        }

        [Obsolete("The C# generated code doesn't support all available PathPointType flags nor FigureMarkers.")]
        private static int GetLineOrBezierStartAndEnd(byte[] arrTypes, PathPointType intExpectedType, int intRequiredPoints, ref int intOutCurrentIndex, out int intOutStart, out int intOutEnd)
        {
            // Segments share their first point with the point before, so the run starts one index
            // back.
            intOutStart = intOutCurrentIndex - 1;
            intOutEnd = intOutStart + intRequiredPoints;

            // Each further segment of the same type adds intRequiredPoints - 1 points, e.g. two
            // Beziers span 1 + 3 + 3 = 7 points.
            intOutCurrentIndex = intOutCurrentIndex + intRequiredPoints;

            while (intOutEnd < arrTypes.Length)
            {
                // The low three bits hold the segment type; any other type ends the run.
                if ((arrTypes[intOutEnd] & (byte)PathPointType.PathTypeMask) != (int)intExpectedType)
                {
                    break;
                }

                intOutEnd = intOutEnd + (intRequiredPoints - 1);

                intOutCurrentIndex = intOutCurrentIndex + (intRequiredPoints - 1);
            }

            // Steps back by one so the loop in the caller lands on the point right after the run.
            intOutCurrentIndex = intOutCurrentIndex - 1;

            return intOutEnd - intOutStart;
        }
        [Obsolete("The C# generated code doesn't support all available PathPointType flags nor FigureMarkers.")]
        private static void AppendMultiplePoints(StringBuilder objCode, string strParameterName, string strMethodName, PointF[] arrPoints, int intStart, int intEnd)
        {
            objCode.AppendFormat("{0}.{1}(new PointF[]\r\n", strParameterName, strMethodName);
            objCode.Append("{\r\n");

            for (var i = intStart; i < intEnd; i++)
            {
                var pnt = arrPoints[i];

                objCode.AppendFormat(NumberFormatInfo.InvariantInfo, "\tnew PointF({0}f, {1}f)", pnt.X, pnt.Y);

                if (i < intEnd)
                {
                    objCode.Append(",");
                }

                objCode.Append("\r\n");
            }

            objCode.Append("}\r\n");
            objCode.AppendFormat(");\r\n");
        }

        public static Bitmap ToBitmap(this GraphicsPath objPath, Brush objBrush, Pen objPen, bool bIsSmooth)
        {
            // This constant is used to add some padding to the image to 
            // prevent overflows at the outline.
            const int PADDING = 1;

            // Depending on the brush and pen type we need to start at 0/0 to make
            // sure everything fits into the bitmap.
            var rcPathBounds = (objPen != null) ? objPath.GetBounds(objPen) : objPath.GetBounds();

            // Necessary because using the exact size could crop the bitmap by a few pixels since using
            // TranslateTransform has no effect on the size of the bitmap.
            var rcbds = RectangleUtility.Ceiling(rcPathBounds);
            // Ceiling keeps fractional bounds from cropping, and PADDING is added on both sides,
            // e.g. bounds 10.2 x 5 give a 13 x 7 bitmap.
            var objBitmap = new Bitmap(rcbds.Width + (2 * PADDING), rcbds.Height + (2 * PADDING), PixelFormat.Format32bppPArgb);

            try
            {
                lock (objBitmap)
                {
                    ToImageInternal(objPath, rcPathBounds, PADDING, objBitmap, objBrush, objPen, bIsSmooth);

                    return objBitmap;
                }
            }
            catch (Exception ex)
            {
                // The bitmap is only returned on success; on failure it is disposed here so the
                // caller never owns a half drawn image.
                if (objBitmap != null)
                {
                    objBitmap.Dispose();
                    objBitmap = null;
                }

                throw ExceptionUtility.PreserveStackTrace(ex);
            }
        }
        public static Metafile ToMetafile(this GraphicsPath objPath, Brush objBrush, Pen objPen, bool bIsSmooth)
        {
            // This constant is used to add some padding to the image to 
            // prevent overflows at the outline.
            const float PADDING = 1f;

            // Depending on the brush and pen type we need to start at 0/0 to make
            // sure everything fits into the bitmap.
            var rcPathBounds = (objPen != null) ? objPath.GetBounds(objPen) : objPath.GetBounds();

            // The metafile uses the float bounds directly, as vector output needs no pixel
            // rounding.
            var objMetafile = MetafileFactory.CreateMetafile(rcPathBounds.Width + (2 * PADDING), rcPathBounds.Height + (2 * PADDING));

            try
            {
                ToImageInternal(objPath, rcPathBounds, PADDING, objMetafile, objBrush, objPen, bIsSmooth);

                return objMetafile;
            }
            catch (Exception ex)
            {
                if (objMetafile != null)
                {
                    objMetafile.Dispose();
                    objMetafile = null;
                }

                throw ExceptionUtility.PreserveStackTrace(ex);
            }
        }

        private static void ToImageInternal(GraphicsPath objPath, RectangleF rcPathBounds, float fltPadding, Image objImage, Brush objBrush, Pen objPen, bool bIsSmooth)
        {
            using (var objGraphics = Graphics.FromImage(objImage))
            {
                var intCurrentSmoothingMode = objGraphics.SmoothingMode;

                if (bIsSmooth)
                {
                    objGraphics.SmoothingMode = SmoothingMode.AntiAlias;
                }

                // Moves the bounds' top left to (padding, padding) so shapes at negative
                // coordinates still land inside the image.
                objGraphics.TranslateTransform(-rcPathBounds.Left + fltPadding, -rcPathBounds.Top + fltPadding);

                if (objBrush != null)
                {
                    // Fill is drawn before the outline so the pen stays on top of the fill.
                    objGraphics.FillPath(objBrush, objPath);
                }

                if (objPen != null)
                {
                    objGraphics.DrawPath(objPen, objPath);
                }

                // Restores the smoothing mode before the Graphics is disposed.
                objGraphics.SmoothingMode = intCurrentSmoothingMode;
            }
        }

        /// <summary>
        /// Reads the private nativePath field of the GDI+ wrapper by reflection; the HandleRef
        /// keeps the path alive while the handle is in use.
        /// </summary>
        public static HandleRef GetHandle(this GraphicsPath objPath)
        {
            // used to unwrap the internal Win32 handler.
            var objFieldInfo = objPath.GetType().GetField("nativePath", BindingFlags.NonPublic | BindingFlags.Instance);

            if (objFieldInfo == null)
            {
                // Thrown when the runtime's GraphicsPath has no field of that name.
                throw new ArgumentException("Unable to get the nativePath field of the GraphicsPath!", "objPath");
            }

            var hPath = (IntPtr)objFieldInfo.GetValue(objPath);

            return new HandleRef(objPath, hPath);
        }
        // Allows to flatten the path - converting curves to lines with the given flatness for the current world transformation
        public static void Outline(this GraphicsPath objPath)
        {
            var hndPath = GetHandle(objPath);
            const float DEFAULT_FLATNESS = .25f; // .25 is default for GDI+

            // Replaces the path in place with its flattened outline; a null matrix means no
            // transform is applied.
            NativeMethods.GdipWindingModeOutline(hndPath, IntPtr.Zero, DEFAULT_FLATNESS);
        }

        // Fixes: Before you call AddString(), you should set the page unit of the
        // Graphics object that will be drawing the text to Point by INT this-gfx.PageUnit=GraphicsUnit.Point;
        // GraphicsUnit.Point is 1/72 of an inch, whereas GraphicsUnit::World is what you get with your world transform, by default, no transform at all means it's the same as GraphicsUnit::Pixel.
        public static void AddString(this GraphicsPath objPath, Graphics objGraphics, string strValue, Font objFont, in PointF pntOrigin, StringFormat objFormat)
        {
            // The em size is derived from the font and the target Graphics' DPI, so the glyph
            // outline matches the size the font would draw at on that surface.
            var fltEmSize = FontUtility.GetEmSize(objFont, new GraphicsDpiProvider(objGraphics));

            // The font style is passed as its integer flags, as AddString expects.
            objPath.AddString(strValue, objFont.FontFamily, (int)objFont.Style, fltEmSize, pntOrigin, objFormat);
        }
        public static void AddString(this GraphicsPath objPath, Graphics objGraphics, string strValue, Font objFont, in Rectangle rcLayout, StringFormat objFormat)
        {
            var fltEmSize = FontUtility.GetEmSize(objFont, new GraphicsDpiProvider(objGraphics));

            objPath.AddString(strValue, objFont.FontFamily, (int)objFont.Style, fltEmSize, rcLayout, objFormat);
        }
        public static void AddString(this GraphicsPath objPath, Graphics objGraphics, string strValue, Font objFont, in Point pntOrigin, StringFormat objFormat)
        {
            var fltEmSize = FontUtility.GetEmSize(objFont, new GraphicsDpiProvider(objGraphics));

            objPath.AddString(strValue, objFont.FontFamily, (int)objFont.Style, fltEmSize, pntOrigin, objFormat);
        }
        public static void AddString(this GraphicsPath objPath, Graphics objGraphics, string strValue, Font objFont, in RectangleF rcLayout, StringFormat objFormat)
        {
            var fltEmSize = FontUtility.GetEmSize(objFont, new GraphicsDpiProvider(objGraphics));

            objPath.AddString(strValue, objFont.FontFamily, (int)objFont.Style, fltEmSize, rcLayout, objFormat);
        }

        /// <summary>
        /// An identity matrix measures the bounds in path coordinates while still widening them by
        /// the pen.
        /// </summary>
        public static RectangleF GetBounds(this GraphicsPath objPath, Pen objPen)
        {
            using (var objMatrix = new Matrix())
            {
                return objPath.GetBounds(objMatrix, objPen);
            }
        }
    }
}
