using System.Collections.Generic;

namespace Privivan.Drawing.Geometry;

/// <summary>
/// Represents the a collection of PathSegment2D.
/// </summary>
public class PathSegment2DCollection : List<PathSegment2D>
{
    public PathSegment2DCollection()
	{
	}
}
