/*
 * Flattens a cubic Bézier curve by recursive midpoint subdivision. It appends only interior
 * points, in order, so the caller must add the start and end points.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Privivan.Drawing.Primitives;

public static class BezierUtility
{
	public static void Flatten(in PointF pntStart, in PointF pntControl1, in PointF pntControl2, in PointF pntEnd, float fltFlatness, IList<PointF> objResultPoints)
	{
		// Split at t = 0.5. For example, with start (0,0), controls (0,10) and (10,10), and end
		// (10,0), the curve midpoint E is (5,7.5).
		PointF pntM = new PointF((pntControl1.X + pntControl2.X) / 2, (pntControl1.Y + pntControl2.Y) / 2);
		PointF pntA = new PointF((pntStart.X + pntControl1.X) / 2, (pntStart.Y + pntControl1.Y) / 2);
		PointF pntB = new PointF((pntA.X + pntM.X) / 2, (pntA.Y + pntM.Y) / 2);
		PointF pntC = new PointF((pntEnd.X + pntControl2.X) / 2, (pntEnd.Y + pntControl2.Y) / 2);
		PointF pntD = new PointF((pntC.X + pntM.X) / 2, (pntC.Y + pntM.Y) / 2);
		PointF pntE = new PointF((pntB.X + pntD.X) / 2, (pntB.Y + pntD.Y) / 2);

		// If pntE lies farther from the chord than half the flatness, both halves are refined,
		// with pntE added between them.
		if (LineUtility.GetDistance(pntStart, pntEnd, pntE) > 0.5f * fltFlatness)
		{
			Flatten(pntStart, pntA, pntB, pntE, fltFlatness, objResultPoints);
			objResultPoints.Add(pntE);
			Flatten(pntE, pntD, pntC, pntEnd, fltFlatness, objResultPoints);
		}
	}
}
