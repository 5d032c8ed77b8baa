using System;
using System.Drawing;

namespace Privivan.Drawing
{
	/// <summary>
	/// Intersections and distances of straight lines and line segments given by two points.
	/// </summary>
	public static class LineUtility
	{
		#region Intersections

		/// <summary>
		/// The point where the two infinite lines through a1-a2 and b1-b2 cross. False (with an
		/// empty point) when they are parallel or a line has no length.
		/// </summary>
		public static bool TryGetIntersectionF(in PointF pntA1, in PointF pntA2, in PointF pntB1, in PointF pntB2, out PointF pntOutIntersection)
		{
			return TryGetIntersectionInternal(pntA1, pntA2, pntB1, pntB2, out pntOutIntersection, out _, out _);
		}

		/// <summary>
		/// The point where the two segments cross. With bIncludeEndPoints a touch at an end point
		/// counts; without it the crossing must lie strictly inside both segments.
		/// </summary>
		public static bool TryGetSegmentIntersectionF(in PointF pntA1, in PointF pntA2, in PointF pntB1, in PointF pntB2, bool bIncludeEndPoints, out PointF pntOutIntersection)
		{
			if (TryGetIntersectionInternal(pntA1, pntA2, pntB1, pntB2, out pntOutIntersection, out double dblT, out double dblU))
			{
				const double dblEpsilon = 1E-9;

				bool bInside = bIncludeEndPoints
					? dblT >= -dblEpsilon && dblT <= 1 + dblEpsilon && dblU >= -dblEpsilon && dblU <= 1 + dblEpsilon
					: dblT > dblEpsilon && dblT < 1 - dblEpsilon && dblU > dblEpsilon && dblU < 1 - dblEpsilon;

				if (bInside)
					return true;
			}

			pntOutIntersection = PointF.Empty;
			return false;
		}

		/// <summary>
		/// Solves a1 + t (a2 - a1) = b1 + u (b2 - b1); t and u are the positions on the two lines
		/// (0 at the first point, 1 at the second).
		/// </summary>
		private static bool TryGetIntersectionInternal(in PointF pntA1, in PointF pntA2, in PointF pntB1, in PointF pntB2, out PointF pntOutIntersection, out double dblOutT, out double dblOutU)
		{
			double dblAX = (double)pntA2.X - pntA1.X;
			double dblAY = (double)pntA2.Y - pntA1.Y;
			double dblBX = (double)pntB2.X - pntB1.X;
			double dblBY = (double)pntB2.Y - pntB1.Y;
			double dblDenominator = dblAX * dblBY - dblAY * dblBX;

			if (Math.Abs(dblDenominator) < 1E-12)
			{
				pntOutIntersection = PointF.Empty;
				dblOutT = dblOutU = double.NaN;
				return false;
			}

			double dblCX = (double)pntB1.X - pntA1.X;
			double dblCY = (double)pntB1.Y - pntA1.Y;

			dblOutT = (dblCX * dblBY - dblCY * dblBX) / dblDenominator;
			dblOutU = (dblCX * dblAY - dblCY * dblAX) / dblDenominator;
			pntOutIntersection = new PointF((float)(pntA1.X + dblOutT * dblAX), (float)(pntA1.Y + dblOutT * dblAY));
			return true;
		}

		/// <summary>
		/// Whether the segment p1-p2 touches the rectangle: an end point inside it, or a crossing
		/// with one of its edges (bIncludeEndPoints: a touch at a segment or edge end counts).
		/// </summary>
		public static bool SegmentIntersectsWithF(in PointF pntStart, in PointF pntEnd, in RectangleF rcRectangle, bool bIncludeEndPoints)
		{
			if (ContainsInternal(rcRectangle, pntStart) || ContainsInternal(rcRectangle, pntEnd))
				return true;

			PointF pntTopLeft = new PointF(rcRectangle.Left, rcRectangle.Top);
			PointF pntTopRight = new PointF(rcRectangle.Right, rcRectangle.Top);
			PointF pntBottomRight = new PointF(rcRectangle.Right, rcRectangle.Bottom);
			PointF pntBottomLeft = new PointF(rcRectangle.Left, rcRectangle.Bottom);

			return TryGetSegmentIntersectionF(pntStart, pntEnd, pntTopLeft, pntTopRight, bIncludeEndPoints, out _)
				|| TryGetSegmentIntersectionF(pntStart, pntEnd, pntTopRight, pntBottomRight, bIncludeEndPoints, out _)
				|| TryGetSegmentIntersectionF(pntStart, pntEnd, pntBottomRight, pntBottomLeft, bIncludeEndPoints, out _)
				|| TryGetSegmentIntersectionF(pntStart, pntEnd, pntBottomLeft, pntTopLeft, bIncludeEndPoints, out _);
		}

		private static bool ContainsInternal(in RectangleF rcRectangle, in PointF pntLocation)
		{
			return pntLocation.X >= rcRectangle.Left && pntLocation.X <= rcRectangle.Right &&
				pntLocation.Y >= rcRectangle.Top && pntLocation.Y <= rcRectangle.Bottom;
		}

		#endregion

		#region Distance

		/// <summary>
		/// The distance from the point to the nearest point of the segment p1-p2 (to p1 itself
		/// when the segment has no length).
		/// </summary>
		public static float GetDistance(in PointF pntStart, in PointF pntEnd, in PointF pntLocation)
		{
			double dblDX = (double)pntEnd.X - pntStart.X;
			double dblDY = (double)pntEnd.Y - pntStart.Y;
			double dblLengthSquared = dblDX * dblDX + dblDY * dblDY;
			double dblT = 0;

			if (dblLengthSquared > 0)
				dblT = Math.Max(0, Math.Min(1, (((double)pntLocation.X - pntStart.X) * dblDX + ((double)pntLocation.Y - pntStart.Y) * dblDY) / dblLengthSquared));

			double dblX = pntStart.X + dblT * dblDX - pntLocation.X;
			double dblY = pntStart.Y + dblT * dblDY - pntLocation.Y;

			return (float)Math.Sqrt(dblX * dblX + dblY * dblY);
		}

		#endregion
	}
}
