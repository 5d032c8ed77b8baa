using System;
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
    /// Otherwise a transformed copy is added: the end point and the arc's ellipse go through the
    /// matrix, and a mirroring matrix reverses the sweep. The current point moves to the
    /// untransformed end point either way.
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
            mxTransform.TransformPointF(ref pntPoint);

            // The ellipse's two semi-axes, (dblA, dblC) and (dblB, dblD) after the matrix. The
            // transformed ellipse's radii and rotation are the singular values and the left
            // singular vector of the matrix [[dblA, dblB], [dblC, dblD]].
            double dblRotation = MathUtility.ConvertDegreesToRadians(RotationAngle);
            double dblAxisX = Size.Width * Math.Cos(dblRotation), dblAxisY = Size.Width * Math.Sin(dblRotation);
            double dblOtherX = -Size.Height * Math.Sin(dblRotation), dblOtherY = Size.Height * Math.Cos(dblRotation);
            double dblA = dblAxisX * mxTransform.M11 + dblAxisY * mxTransform.M21, dblC = dblAxisX * mxTransform.M12 + dblAxisY * mxTransform.M22;
            double dblB = dblOtherX * mxTransform.M11 + dblOtherY * mxTransform.M21, dblD = dblOtherX * mxTransform.M12 + dblOtherY * mxTransform.M22;
            double dblE = (dblA + dblD) / 2, dblF = (dblA - dblD) / 2, dblG = (dblC + dblB) / 2, dblH = (dblC - dblB) / 2;
            double dblQ = Math.Sqrt(dblE * dblE + dblH * dblH), dblR = Math.Sqrt(dblF * dblF + dblG * dblG);
            float fltRotationAngle = (float)MathUtility.ConvertRadiansToDegrees((Math.Atan2(dblG, dblF) + Math.Atan2(dblH, dblE)) / 2);
            ESweepDirection intSweepDirection = (mxTransform.Determinant < 0) ? (SweepDirection == ESweepDirection.Clockwise ? ESweepDirection.Counterclockwise : ESweepDirection.Clockwise) : SweepDirection;

            objFigure.Segments.Add(new ArcSegment2D(pntPoint, new SizeF((float)(dblQ + dblR), (float)Math.Abs(dblQ - dblR)), fltRotationAngle, IsLargeArc, intSweepDirection, IsStroked) { IsSmoothJoin = IsSmoothJoin });
        }
        pntInOutCurrent = EndPoint;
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
