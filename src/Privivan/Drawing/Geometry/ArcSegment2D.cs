using System.Drawing;
using System.ComponentModel;

namespace Privivan.Drawing.Geometry;

public class ArcSegment2D : PathSegment2D
{
    public ArcSegment2D()
    {
    }

    public ArcSegment2D(PointF pntPoint, SizeF szSize, float fltRotationAngle, bool bIsLargeArc, ESweepDirection intSweepDirection, bool bIsStroked)
    {
        Size = szSize;
        RotationAngle = fltRotationAngle;
        IsLargeArc = bIsLargeArc;
        SweepDirection = intSweepDirection;
        EndPoint = pntPoint;
        IsStroked = bIsStroked;
    }

    [TypeConverter(typeof(PointFConverter))]
    public PointF EndPoint { get; set; }


    public SizeF Size { get; set; }

    public float RotationAngle { get; set; }

    public bool IsLargeArc { get; set; }

    public ESweepDirection SweepDirection { get; set; }

    /// <summary>
    /// An arc always counts as curved, whatever its size.
    /// </summary>
    public override bool IsCurved => true;

    #region PathSegment2D 成员

    /// <summary>
    /// With an identity transform the segment itself is shared into the figure, not copied.
    /// Otherwise only the end point is reported and nothing is added to the figure.
    /// </summary>
    public override void AddToFigure(in Matrix2D mxTransform, PathFigure2D objFigure, ref PointF pntInOutCurrent)
    {
        if (mxTransform.IsIdentity)
        {
            objFigure.Segments.Add(this);
        }
        else
        {
            PointF pntPoint = EndPoint;

            pntInOutCurrent = pntPoint;
        }
    }

    /// <summary>
    /// The arc adds nothing to a GDI+ path.
    /// </summary>
    public override void AddToPath(System.Drawing.Drawing2D.GraphicsPath objPath)
    {
    }

    public override void AddToPath(Path2D objPath)
    {
    }

    #endregion
}
