/*
 * A connected polyline segment that keeps its own array of points. It is drawn and added to paths
 * as one line run, and bounds and offsets are handed to PointUtility with that array.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace Privivan.Drawing;

public sealed class LinesSegment2D : Segment2D
{
	public LinesSegment2D(IList<PointF> objPoints)
	{
		// ToArray copies the list, so later changes to objPoints do not alter this segment.
		Points = objPoints.ToArray();
	}
	
	public PointF[] Points { get; private set; }
	
	public override void Draw(Graphics objGraphics,
	                          Pen objPen)
	{
		objGraphics.DrawLines(objPen,
		                      Points);
	}

	public override void AddToPath(GraphicsPath objPath)
	{
		objPath.AddLines(Points);
	}
	
	public override void AddToPath(Path2D objPath)
	{
		objPath.AddLines(Points);
	}

	public override RectangleF GetBounds()
	{
		return PointUtility.GetNormalizedBoundsF(Points);
	}

	public override void Offset(in PointF pntOffset)
	{
		PointUtility.OffsetF(Points, in pntOffset);
	}
}
