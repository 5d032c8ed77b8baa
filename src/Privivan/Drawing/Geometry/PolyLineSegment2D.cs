/*
 * Holds an ordered list of points that form one run of straight lines in a path figure.
 * AddToFigure either shares the segment or adds a matrix-transformed copy, then moves the caller's
 * current point. The AddToPath overloads emit the same points as connected lines into a
 * GraphicsPath or a Path2D.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Privivan.Drawing.Geometry;

/// <summary>
/// Represents a simple poly line segment.
/// </summary>
public class PolyLineSegment2D : PathSegment2D
{
	#region Fields

	private PointFCollection m_objPoints;

	#endregion


	#region Constructors

	public PolyLineSegment2D()
	{
	}

	public PolyLineSegment2D(IEnumerable<PointF> objPoints, bool bIsStroked)
        : this(objPoints, bIsStroked, false)
	{
	}

    public PolyLineSegment2D(IEnumerable<PointF> objPoints, bool bIsStroked, bool bIsSmoothJoin)
	{
		// Points creates its list on first access, so AddRange always has a target, but a null
		// sequence makes AddRange throw.
		Points.AddRange(objPoints);
		IsStroked = bIsStroked;
		IsSmoothJoin = bIsSmoothJoin;
	}

	#endregion


	#region Properties

    /// <summary>
    /// Gets the points.
    /// </summary>
    public PointFCollection Points => m_objPoints ?? (m_objPoints = new PointFCollection());

    #endregion


    #region PathSegment2D Members

    public override bool IsEmpty => Points.Count <= 0;

    public override bool IsCurved => false;

    public override void AddToFigure(in Matrix2D mxTransform, PathFigure2D objFigure, ref PointF pntInOutCurrent)
    {
        // An empty segment adds nothing and leaves the current point unchanged.
        if (Points.Count >= 1)
        {
            if (mxTransform.IsIdentity)
            {
                // The segment is shared, not copied, so later edits to Points also change the
                // figure.
                objFigure.Segments.Add(this);
            }
            else
            {
                PointFCollection objPoints = new(Points.Count);
                for (int x = 0; x < Points.Count; x++)
                {
                    PointF pntPoint = Points[x];
                    mxTransform.TransformPointF(ref pntPoint);
                    objPoints.Add(pntPoint);
                }

                objFigure.Segments.Add(new PolyLineSegment2D(objPoints, IsStroked, IsSmoothJoin));
            }

            // The current point becomes the last untransformed point, even when a transformed copy
            // was added.
            pntInOutCurrent = Points[Points.Count - 1];
        }
    }

    public override void AddToPath(GraphicsPath objPath)
    {
        // An empty list is skipped, so AddLines is never called with no points.
        if (Points.Count > 0)
            objPath.AddLines(Points.ToArray());
    }

    public override void AddToPath(Path2D objPath)
    {
        if (Points.Count > 0)
            objPath.AddLines(Points.ToArray());
    }

    #endregion
}
