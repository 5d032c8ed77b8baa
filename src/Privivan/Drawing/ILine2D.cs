/*
 * Read-only contract for a 2D line given by its start and end points.
 */
using System.Drawing;


namespace Privivan.Drawing
{
	public interface ILine2D
	{
		PointF Start { get; }
		PointF End { get; }
	}
}
