/*
 * Builds point sets for drawing shapes (a diamond, a jagged torn-paper outline and a triangle),
 * hands out a shared reusable GraphicsCanvas, computes shrink-to-fit scale factors and does
 * per-side arithmetic on PaddingF values. GraphicsCanvasManager keeps one cached canvas and a busy
 * flag; a caller that finds the flag taken gets a fresh canvas it must dispose itself. The
 * ScaleUtility overloads all route through TryScaleToMaximumF. Each by-value PaddingUtility
 * extension calls its ref form on its own parameter and returns that parameter.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using Privivan.Drawing.Geometry;
using Privivan.Io;
using Privivan.Resource;
using Privivan.Runtime;

namespace Privivan.Drawing;

public static class PolygonFactory
{
    /// <summary>
    /// Multiplies half the scaled extent to get the triangle's height along its pointing axis.
    /// </summary>
    private const float TRIANGLE_HEIGHT_RATIO = 2.5f;
    /// <summary>
    /// Fraction of the bounds taken by the triangle's base; it is applied to both width and height.
    /// </summary>
    private const float TRIANGLE_WIDTH_RATIO = .8f;
    /// <summary>
    /// Points run top, right, bottom, left, so they trace the bounds' edge midpoints in order
    /// around the rectangle.
    /// </summary>
    public static PointF[] GetDiamondPoints(in RectangleF rcBounds)
    {
        return new[] { rcBounds.GetTopCenter(), rcBounds.GetMiddleRight(), rcBounds.GetBottomCenter(), rcBounds.GetMiddleLeft() };
    }
    /// <summary>
    /// Walks the edges clockwise from the top-left corner: top, right, bottom, then left. Each edge
    /// flagged in intEdges becomes a row of jittered points pushed inward by up to
    /// fltDepthDistance. An unflagged edge adds only the corner at its end. bClosedPolygon matters
    /// only when Left is not flagged, where it re-adds the top-left corner.
    /// </summary>
    public static PointFCollection GetTornPaperPoints(in RectangleF rcPaperBounds, ERectangleEdges intEdges, int intHorizontalRegions = 96, int intVerticalRegions = 48, float fltDepthDistance = 12f, bool bClosedPolygon = false)
    {
        // The capacity is only a size hint: 96 and 48 regions give 2*96 + 2*48 = 288. i always
        // equals the number of points added, so objPolyLine[i - 1] is the last point.
        int intPointsCount = (intHorizontalRegions * 2) + (intVerticalRegions * 2), i = 1;
        // For a 960-wide bounds and 96 regions, each step moves 10 along X; Y steps come from the
        // height divided by the vertical regions.
        float fltRegionWidth = rcPaperBounds.Width / intHorizontalRegions;
        float fltRegionHeight = rcPaperBounds.Height / intVerticalRegions;
        Random objRandom = new Random();
        PointFCollection objPolyLine = new PointFCollection(intPointsCount);
        // Every outline starts at the top-left corner, which the first edge loop uses as its
        // previous point.
        objPolyLine.Add(rcPaperBounds.GetTopLeft());
        // The loop adds intHorizontalRegions - 1 points, each one region right of the previous and
        // up to fltDepthDistance below Top. If Top is not flagged, the top-right corner is added
        // and i is advanced to stay in step.
        if ((intEdges & ERectangleEdges.Top) == ERectangleEdges.Top)
        {
            for (int j = 1; j < intHorizontalRegions; j++, i++)
                objPolyLine.Add(new PointF(objPolyLine[i - 1].X + fltRegionWidth, rcPaperBounds.Top + objRandom.NextF(0f, fltDepthDistance)));
        }
        else { objPolyLine.Add(rcPaperBounds.GetTopRight()); i++; }
        // Right-edge points sit up to fltDepthDistance inside Right, and each is one region height
        // below the previous point's Y.
        if ((intEdges & ERectangleEdges.Right) == ERectangleEdges.Right)
        {
            for (int j = 1; j < intVerticalRegions; j++, i++)
                objPolyLine.Add(new PointF(rcPaperBounds.Right - objRandom.NextF(0f, fltDepthDistance), objPolyLine[i - 1].Y + fltRegionHeight));
        }
        else { objPolyLine.Add(rcPaperBounds.GetBottomRight()); i++; }
        // Bottom-edge points step leftward by one region width and sit up to fltDepthDistance
        // above Bottom.
        if ((intEdges & ERectangleEdges.Bottom) == ERectangleEdges.Bottom)
        {
            for (int j = 1; j < intHorizontalRegions; j++, i++)
                objPolyLine.Add(new PointF(objPolyLine[i - 1].X - fltRegionWidth, rcPaperBounds.Bottom - objRandom.NextF(0f, fltDepthDistance)));
        }
        else { objPolyLine.Add(rcPaperBounds.GetBottomLeft()); i++; }
        // Left-edge points step upward by one region height and sit up to fltDepthDistance right
        // of Left.
        if ((intEdges & ERectangleEdges.Left) == ERectangleEdges.Left)
        {
            for (int j = 1; j < intVerticalRegions; j++, i++)
                objPolyLine.Add(new PointF(rcPaperBounds.Left + objRandom.NextF(0f, fltDepthDistance), objPolyLine[i - 1].Y - fltRegionHeight));
        }
        else if (bClosedPolygon)
        {
            objPolyLine.Add(rcPaperBounds.GetTopLeft());
        }
        return objPolyLine;
    }
    /// <summary>
    /// Builds the triangle at the origin first, then shifts all three points into rcTriangleBounds.
    /// </summary>
    public static PointF[] GetTrianglePoints(ETriangleDirection intTriangleDirection, in RectangleF rcTriangleBounds)
    {
        PointF[] aptPoints = new PointF[3];
        // For 10x10 bounds: fltWidth and fltHeight are 8, and fltHeightHeight is (8 / 2) * 2.5 =
        // 10.
        float fltWidth = rcTriangleBounds.Width * TRIANGLE_WIDTH_RATIO, fltHeight = rcTriangleBounds.Height * TRIANGLE_WIDTH_RATIO,
            fltHeightWidth = (fltWidth / 2) * TRIANGLE_HEIGHT_RATIO, fltHeightHeight = (fltHeight / 2) * TRIANGLE_HEIGHT_RATIO;
        // With the 10x10 example, Up gives (0,10), (8,10), (4,0). Left uses fltHeight as its base
        // X: (8,0), (8,10), (0,5). Any other direction value leaves all three points at (0,0).
        switch (intTriangleDirection)
        {
            case ETriangleDirection.Up:
                aptPoints[0] = new PointF(0f, fltHeightHeight);
                aptPoints[1] = new PointF(fltWidth, fltHeightHeight);
                aptPoints[2] = new PointF(fltWidth / 2f, 0f);
                break;
            case ETriangleDirection.Down:
                aptPoints[0] = new PointF(0f, 0f);
                aptPoints[1] = new PointF(fltWidth, 0f);
                aptPoints[2] = new PointF(fltWidth / 2f, fltHeightHeight);
                break;
            case ETriangleDirection.Left:
                aptPoints[0] = new PointF(fltHeight, 0f);
                aptPoints[1] = new PointF(fltHeight, fltHeightHeight);
                aptPoints[2] = new PointF(0f, fltHeightHeight / 2f);
                break;
            case ETriangleDirection.Right:
                aptPoints[0] = new PointF(0f, 0f);
                aptPoints[1] = new PointF(0f, fltHeightHeight);
                aptPoints[2] = new PointF(fltWidth, fltHeightHeight / 2f);
                break;
        }
        // The offset centres the shape's width (fltWidth) and its height (fltHeightHeight) in the
        // bounds. For 10x10 at (0,0) it is (1, 0), so Up becomes (1,10), (9,10), (5,0).
        switch (intTriangleDirection)
        {
            case ETriangleDirection.Up:
            case ETriangleDirection.Down:
                TransformationUtility.OffsetPoints(aptPoints, rcTriangleBounds.X + ((rcTriangleBounds.Width - fltWidth) / 2),
                    rcTriangleBounds.Y + ((rcTriangleBounds.Height - fltHeightHeight) / 2));
                break;
            case ETriangleDirection.Left:
            case ETriangleDirection.Right:
                TransformationUtility.OffsetPoints(aptPoints, rcTriangleBounds.X + ((rcTriangleBounds.Width - fltWidth) / 2),
                    rcTriangleBounds.Y + ((rcTriangleBounds.Height - fltHeightHeight) / 2));
                break;
        }
        return aptPoints;
    }
}
/// <summary>
/// Callers should wrap the returned IDisposable in a using block: it is null when the shared canvas
/// was used and the new canvas otherwise, and using accepts null.
/// </summary>
public static class GraphicsCanvasManager
{
    private static GraphicsCanvas s_objCurrent = null;//To save allocation time keep a single instance of graphics canvas
    /// <summary>
    /// Busy flag for s_objCurrent, set and cleared through SafeSignal as an int.
    /// </summary>
    private static int s_bIsBusy = 0;
    /// <summary>
    /// At application shutdown, if the flag can be taken, the cached canvas is disposed and the
    /// field cleared.
    /// </summary>
    static GraphicsCanvasManager()
    {
        ApplicationUtility.RegisterShutdown(delegate
        {
            if (SafeSignal.TrySet(ref s_bIsBusy, true))
            {
                if (null != s_objCurrent)
                {
                    s_objCurrent.Dispose();
                    s_objCurrent = null;
                    SafeSignal.Set(ref s_bIsBusy, false);
                }
            }
        });
    }
    /// <summary>
    /// Forwards the paint event's Graphics to the Graphics overload.
    /// </summary>
    public static IDisposable Allocate(PaintEventArgs e, in Size szTargetSize, out GraphicsCanvas objOutCanvas) => Allocate(e.Graphics, in szTargetSize, out objOutCanvas);
    /// <summary>
    /// Sets objOutCanvas in both branches, so a caller always gets a canvas.
    /// </summary>
    public static IDisposable Allocate(Graphics objTarget, in Size szTargetSize, out GraphicsCanvas objOutCanvas)
    {
        if (SafeSignal.TrySet(ref s_bIsBusy, true))
        {
            // Reallocate refreshes s_objCurrent for this target and size; its own return value is
            // disposed here. Null is returned because the caller does not own the shared canvas.
            // The finally block clears the flag on every exit, including when an exception is
            // thrown.
            try { using (GraphicsCanvas.Reallocate(objTarget, ref s_objCurrent, szTargetSize)) { objOutCanvas = s_objCurrent; return null; } }
            finally { SafeSignal.Set(ref s_bIsBusy, false); }
        }
        else
        {
            // When the flag is already set, a separate canvas is created and returned, so the
            // caller's using block disposes it.
            objOutCanvas = new GraphicsCanvas(objTarget, szTargetSize);
            return objOutCanvas;
        }
    }
    /// <summary>
    /// Same flow as the Graphics overload, but it targets a raw device-context handle.
    /// </summary>
    public static IDisposable Allocate(nint hTargetDC, in Size szTargetSize, out GraphicsCanvas objOutCanvas)
    {
        if (SafeSignal.TrySet(ref s_bIsBusy, true))
        {
            try { using (GraphicsCanvas.Reallocate(hTargetDC, ref s_objCurrent, szTargetSize)) { objOutCanvas = s_objCurrent; return null; } }
            finally { SafeSignal.Set(ref s_bIsBusy, false); }
        }
        else
        {
            objOutCanvas = new GraphicsCanvas(hTargetDC, szTargetSize);
            return objOutCanvas;
        }
    }
}
/// <summary>
/// Scale factors only shrink a size to fit a maximum and never enlarge it.
/// </summary>
public static class ScaleUtility
{
    public const float NoScale = 1f;
    public static bool TryScaleToMaximumF(in SizeF szValue, in SizeF szMaximum, out float fltOutScale)
    {
        // Only a value that exceeds the maximum in some dimension is scaled. For 200x100 into
        // 100x100 the ratios are 0.5 and 1.0, and the smaller, 0.5, keeps the aspect ratio. In
        // every other case it returns NoScale and false.
        if (szValue.Width > szMaximum.Width || szValue.Height > szMaximum.Height)
        {
            float fltScaleX = szMaximum.Width / szValue.Width, fltScaleY = szMaximum.Height / szValue.Height;
            fltOutScale = Math.Min(fltScaleX, fltScaleY);
            return true;
        }
        else { fltOutScale = NoScale; return false; }
    }
    public static bool TryScaleToMaximum(in Size szValue, in Size szMaximum, out float fltOutScale)
    {
        return TryScaleToMaximumF(szValue.ToSizeF(), szMaximum.ToSizeF(), out fltOutScale);
    }
    /// <summary>
    /// Returns the factor rather than a flag, giving 1 when no shrink is needed.
    /// </summary>
    public static float ScaleToMaximumF(this SizeF szValue, in SizeF szMaximum)
    {
        if (TryScaleToMaximumF(in szValue, in szMaximum, out float fltScale))
        {
            return fltScale;
        }
        return NoScale;
    }
    /// <summary>
    /// Leaves szValue unchanged when it already fits.
    /// </summary>
    public static void ScaleToMaximumF(ref SizeF szValue, in SizeF szMaximum)
    {
        if (TryScaleToMaximumF(in szValue, in szMaximum, out float fltScale))
        {
            SizeUtility.ScaleF(ref szValue, fltScale);
        }
    }
    /// <summary>
    /// Converts both sizes to SizeF and uses the float extension overload.
    /// </summary>
    public static float ScaleToMaximum(this Size szValue, in Size szMaximum)
    {
        return ScaleToMaximumF(szValue.ToSizeF(), szMaximum.ToSizeF());
    }
    /// <summary>
    /// Computes the factor in floats, then scales the integer size through SizeUtility.Scale.
    /// </summary>
    public static void ScaleToMaximum(ref Size szValue, in Size szMaximum)
    {
        if (TryScaleToMaximum(in szValue, in szMaximum, out float fltScale))
        {
            SizeUtility.Scale(ref szValue, fltScale);
        }
    }
}
public static class PaddingUtility
{
    /// <summary>
    /// The X factor scales Left and Right and the Y factor scales Top and Bottom. For example,
    /// (2,4,2,4) scaled by (0.5, 2) gives Left 1, Top 8, Right 1, Bottom 8.
    /// </summary>
    public static void ScaleF(ref PaddingF objPadding, float fltScaleX, float fltScaleY)
    {
        objPadding.Left = objPadding.Left * fltScaleX;
        objPadding.Right = objPadding.Right * fltScaleX;
        objPadding.Top = objPadding.Top * fltScaleY;
        objPadding.Bottom = objPadding.Bottom * fltScaleY;
    }
    public static PaddingF ScaleF(this PaddingF objPadding, float fltScaleX, float fltScaleY)
    {
        ScaleF(ref objPadding, fltScaleX, fltScaleY);
        return objPadding;
    }
    public static void ScaleF(ref PaddingF objPadding, float fltScale)
    {
        ScaleF(ref objPadding, fltScale, fltScale);
    }
    public static PaddingF ScaleF(this PaddingF objPadding, float fltScale)
    {
        ScaleF(ref objPadding, fltScale);
        return objPadding;
    }
    public static void ScaleF(ref PaddingF objPadding, SizeF szScale)
    {
        ScaleF(ref objPadding, szScale.Width, szScale.Height);
    }
    public static PaddingF ScaleF(this PaddingF objPadding, SizeF szScale)
    {
        ScaleF(ref objPadding, szScale);
        return objPadding;
    }

    /// <summary>
    /// The amount is added to each side separately, so the total horizontal padding grows by 2 *
    /// fltWidth.
    /// </summary>
    public static void InflateF(ref PaddingF objPadding, float fltWidth, float fltHeight)
    {
        objPadding.Left += fltWidth;
        objPadding.Right += fltWidth;
        objPadding.Top += fltHeight;
        objPadding.Bottom += fltHeight;
    }
    public static PaddingF InflateF(this PaddingF objPadding, float fltWidth, float fltHeight)
    {
        InflateF(ref objPadding, fltWidth, fltHeight);
        return objPadding;
    }
    public static void InflateF(ref PaddingF objPadding, float fltSize)
    {
        InflateF(ref objPadding, fltSize, fltSize);
    }
    public static PaddingF InflateF(this PaddingF objPadding, float fltSize)
    {
        InflateF(ref objPadding, fltSize);
        return objPadding;
    }
    public static void InflateF(ref PaddingF objPadding, SizeF szInflate)
    {
        InflateF(ref objPadding, szInflate.Width, szInflate.Height);
    }
    public static PaddingF InflateF(this PaddingF objPadding, SizeF szInflate)
    {
        InflateF(ref objPadding, szInflate);
        return objPadding;
    }
    /// <summary>
    /// Deflating inflates by the negated amounts. Nothing clamps the result, so sides can become
    /// negative.
    /// </summary>
    public static void DeflateF(ref PaddingF objPadding, float fltWidth, float fltHeight)
    {
        InflateF(ref objPadding, -fltWidth, -fltHeight);
    }
    public static PaddingF DeflateF(this PaddingF objPadding, float fltWidth, float fltHeight)
    {
        DeflateF(ref objPadding, fltWidth, fltHeight);
        return objPadding;
    }
    public static void DeflateF(ref PaddingF objPadding, float fltSize)
    {
        DeflateF(ref objPadding, fltSize, fltSize);
    }
    public static PaddingF DeflateF(this PaddingF objPadding, float fltSize)
    {
        DeflateF(ref objPadding, fltSize);
        return objPadding;
    }
    public static void DeflateF(ref PaddingF objPadding, SizeF szDeflate)
    {
        DeflateF(ref objPadding, szDeflate.Width, szDeflate.Height);
    }
    public static PaddingF DeflateF(this PaddingF objPadding, SizeF szDeflate)
    {
        DeflateF(ref objPadding, szDeflate);
        return objPadding;
    }
    /// <summary>
    /// Compares each side independently; the constructor takes Left, Top, Right, Bottom in that
    /// order.
    /// </summary>
    public static PaddingF MaxF(PaddingF objValue1, PaddingF objValue2)
    {
        return new PaddingF(Math.Max(objValue1.Left, objValue2.Left), Math.Max(objValue1.Top, objValue2.Top), Math.Max(objValue1.Right, objValue2.Right), Math.Max(objValue1.Bottom, objValue2.Bottom));
    }
    public static PaddingF MinF(PaddingF objValue1, PaddingF objValue2)
    {
        return new PaddingF(Math.Min(objValue1.Left, objValue2.Left), Math.Min(objValue1.Top, objValue2.Top), Math.Min(objValue1.Right, objValue2.Right), Math.Min(objValue1.Bottom, objValue2.Bottom));
    }
    /// <summary>
    /// Rounds each side down separately; CeilingF below rounds each side up the same way.
    /// </summary>
    public static void FloorF(ref PaddingF objPadding)
    {
        objPadding.Left = (float)Math.Floor(objPadding.Left);
        objPadding.Top = (float)Math.Floor(objPadding.Top);
        objPadding.Right = (float)Math.Floor(objPadding.Right);
        objPadding.Bottom = (float)Math.Floor(objPadding.Bottom);
    }
    public static PaddingF FloorF(this PaddingF objPadding)
    {
        FloorF(ref objPadding);
        return objPadding;
    }
    public static void CeilingF(ref PaddingF objPadding)
    {
        objPadding.Left = (float)Math.Ceiling(objPadding.Left);
        objPadding.Top = (float)Math.Ceiling(objPadding.Top);
        objPadding.Right = (float)Math.Ceiling(objPadding.Right);
        objPadding.Bottom = (float)Math.Ceiling(objPadding.Bottom);
    }
    public static PaddingF CeilingF(this PaddingF objPadding)
    {
        CeilingF(ref objPadding);
        return objPadding;
    }
    public static void ValidateF(this PaddingF objPadding)
    {
    }
}
