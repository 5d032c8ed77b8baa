using System.Drawing;
using System.Drawing.Drawing2D;

namespace Privivan.Drawing;

/// <summary>
/// Base class for segments which can be part of a ILine2D
/// </summary>
public abstract class Segment2D
{
	/// <summary>
	/// Every segment can draw itself, be added to either kind of path, report its bounds and be
	/// moved. The collection relies on these members.
	/// </summary>
	public abstract void Draw(Graphics objGraphics,
	                          Pen objPen);

	public abstract void AddToPath(GraphicsPath objPath);
	public abstract void AddToPath(Path2D objPath);
	public abstract RectangleF GetBounds();
	public abstract void Offset(in PointF pntOffset);
}
