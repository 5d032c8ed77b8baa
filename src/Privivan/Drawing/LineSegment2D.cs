/*
 * A single straight segment between two stored endpoints. It draws itself, adds itself to either
 * path type, reports a normalized bounding box and can be shifted in place.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Privivan.Drawing;

public sealed class LineSegment2D : Segment2D
{
	private PointF m_pntStart;
	private PointF m_pntEnd;

	public LineSegment2D(in PointF    pntStart,
	                     in PointF    pntEnd)
	{
		m_pntStart  = pntStart;
		m_pntEnd    = pntEnd;
	}
	
	/// <summary>
	/// Start and End are PointF structs, so the endpoints are copied once and later changes to
	/// objLine do not reach this segment.
	/// </summary>
	public LineSegment2D(ILine2D objLine)
	{
		m_pntStart  = objLine.Start;
		m_pntEnd    = objLine.End;
	}
	
	public PointF Start => m_pntStart;
	public PointF End => m_pntEnd;
	
	public override void Draw(Graphics objGraphics,
	                          Pen objPen)
	{
		objGraphics.DrawLine(objPen,
		                     Start,
		                     End);
	}

	public override void AddToPath(GraphicsPath objPath)
	{
		objPath.AddLine(Start, End);
	}
	
	public override void AddToPath(Path2D objPath)
	{
		objPath.AddLine(Start, End);
	}

	/// <summary>
	/// The smaller coordinates become the origin and the absolute differences become the size, so
	/// direction does not matter: start (5,2) and end (1,8) give (1,2,4,6).
	/// </summary>
	public override RectangleF GetBounds()
	{
		return new RectangleF(System.Math.Min(m_pntStart.X, m_pntEnd.X),
		                      System.Math.Min(m_pntStart.Y, m_pntEnd.Y),
		                      System.Math.Abs(m_pntEnd.X-m_pntStart.X),
		                      System.Math.Abs(m_pntEnd.Y-m_pntStart.Y));
	}

	public override void Offset(in PointF pntOffset)
	{
		PointUtility.OffsetF(ref m_pntStart, in pntOffset);
		PointUtility.OffsetF(ref m_pntEnd, in pntOffset);
	}
}
