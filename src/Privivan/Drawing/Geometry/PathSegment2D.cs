using System.Drawing;
using System.Drawing.Drawing2D;

namespace Privivan.Drawing.Geometry;

/// <summary>
/// Base class for path segment.
/// </summary>
public abstract class PathSegment2D
{
    public PathSegment2D()
	{
	}

    public bool IsStroked { get; set; }

    public bool IsSmoothJoin { get; set; }

    /// <summary>
    /// Segments are non-empty unless a subclass overrides this.
    /// </summary>
    public virtual bool IsEmpty => false;

    /// <summary>
    /// Gets whether the segment is a curve or straight line.
    /// </summary>
    public abstract bool IsCurved { get; }

    /// <summary>
    /// Adds this segment, transformed by the matrix, to the figure, and moves the current point to
    /// where the segment ends.
    /// </summary>
    public abstract void AddToFigure(in Matrix2D mxTransform, PathFigure2D objFigure, ref PointF pntInOutCurrent);

    public abstract void AddToPath(GraphicsPath objPath);

    public abstract void AddToPath(Path2D objPath);
}
