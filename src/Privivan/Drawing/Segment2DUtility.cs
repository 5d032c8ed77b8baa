/*
 * Turns a polyline into segments, breaking edges at line jumps and optionally rounding corners.
 * CreateSegments fills a new collection through AppendSegments, which walks the edges and uses
 * GetJumpPointRangeInternal to measure the gap each jump cuts from an edge. Straight points gather
 * in one list that is carried across edges. Before each jump that list is flushed through
 * AppendLinesInternal, and AppendLineJumpInternal then adds the jump's arcs. Whatever remains
 * after the last edge is flushed too, so corners between edges can also be rounded.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Privivan.Drawing;

public static class Segment2DUtility
{
	public static void Draw(Graphics objGraphics,
	                        Pen objPen,
	                        IList<Segment2D> objSegments)
	{
	}

	public static Segment2DCollection CreateSegments(IList<PointF>                     objPoints,
	                                                 IList<LineStyle2D>                objLineStyles,
	                                                 Single                            fltJumpRadius,
	                                                 Single                            fltCornerRadius)
	{
		Segment2DCollection objResult = new();
		AppendSegments(objResult,
		               objPoints,
		               objLineStyles,
		               fltJumpRadius,
		               fltCornerRadius);
		return objResult;
	}

	/// <summary>
	/// Adds to objResult rather than replacing its contents. objPoints must hold at least one
	/// point, and objLineStyles needs one style per edge, indexed by the edge's starting point.
	/// </summary>
	public static Boolean AppendSegments(Segment2DCollection objResult,
	                                     IList<PointF>       objPoints,
	                                     IList<LineStyle2D>  objLineStyles,
	                                     Single              fltJumpRadius,
	                                     Single              fltCornerRadius)
	{
		// The pending straight run. It begins at the first point and is cleared only when a jump
		// splits it.
		List<PointF> objJumpPoints = new(3) { objPoints[0] };
		
		for (Int32 intI = 1; intI < objPoints.Count; intI++) {
			LineStyle2D objLineStyle  = objLineStyles[intI-1];

			if (objLineStyle.LineJumps.Count > 0) {
				PointF      objP1        = objPoints[intI-1];
				PointF      objP2        = objPoints[intI];
				Line2D      objLine      = new(objP1, objP2);
				// These direction flags drive both the ordering of the jumps and the orientation
				// of each gap below.
				Boolean     bIsLeftToRight   = objLine.Width > 0;
				Boolean     bIsTopToBottom   = objLine.Height > 0;
				objLineStyle.LineJumps.Sort(bIsLeftToRight, bIsTopToBottom);
				Single      fltAngle     = objLine.Angle;
				RectangleF  objBounds    = objLine.NormalizedBounds;
				Int32       intJumpStart = 0;
				Boolean     bIsConnected = false;
				Int32       intJumps     = objLineStyle.LineJumps.Count;
				
				for (Int32 intJ = 0; intJ < intJumps; intJ++) {
					Line2D              objJumpPointRange = GetJumpPointRangeInternal(fltAngle,
					                                                                  objLineStyle.LineJumps[intJ],
					                                                                  fltJumpRadius,
					                                                                  bIsLeftToRight,
					                                                                  bIsTopToBottom);
					// A jump is used only if both gap ends lie inside the edge's bounding box and
					// neither end equals an edge endpoint; otherwise it causes no break.
					if (Line2DUtility.Contains(objBounds,
					                           objJumpPointRange.Start) &&
					    Line2DUtility.Contains(objBounds,
					                           objJumpPointRange.End) &&
					    !PointUtility.EqualsF(objJumpPointRange.Start, objLine.Start) &&
					    !PointUtility.EqualsF(objJumpPointRange.Start, objLine.End) &&
					    !PointUtility.EqualsF(objJumpPointRange.End, objLine.Start) &&
					    !PointUtility.EqualsF(objJumpPointRange.End, objLine.End))
					{
						// Looks one jump ahead: if the next gap is also valid and the two gaps'
						// bounding boxes intersect, both jumps are merged into one arc pair.
						if (intJ < intJumps-1)
						{
							Line2D                 objJumpPointRange2 = GetJumpPointRangeInternal(fltAngle,
							                                                                      objLineStyle.LineJumps[intJ+1],
							                                                                      fltJumpRadius,
							                                                                      bIsLeftToRight,
							                                                                      bIsTopToBottom);
							if (Line2DUtility.Contains(objBounds,
							                           objJumpPointRange2.Start) &&
							    Line2DUtility.Contains(objBounds,
							                           objJumpPointRange2.End) &&
							    !PointUtility.EqualsF(objJumpPointRange2.Start, objLine.Start) &&
							    !PointUtility.EqualsF(objJumpPointRange2.Start, objLine.End) &&
							    !PointUtility.EqualsF(objJumpPointRange2.End, objLine.Start) &&
							    !PointUtility.EqualsF(objJumpPointRange2.End, objLine.End))
							{
								RectangleF objR1 = objJumpPointRange.NormalizedBounds;
								RectangleF objR2 = objJumpPointRange2.NormalizedBounds;
								if (Line2DUtility.IntersectsWithF(objR1,
								                                  objR2))
								{
									// Inside a run nothing is added, and continue also skips the
									// intJumpStart update, so it keeps pointing at the run's first
									// jump.
									if (bIsConnected) continue;

									objJumpPoints.Add(objJumpPointRange.Start);
									intJumpStart  = intJ;
									bIsConnected  = true;
									continue;
								}
							}
						}

						// The current jump now closes a run or stands alone. A closing run already
						// added its gap start when it opened, so only a standalone jump adds its
						// own start here.
						if (bIsConnected)
						{
							bIsConnected = false;
						}
						else
						{
							objJumpPoints.Add(objJumpPointRange.Start);
						}

						// Flushes the straight points up to the gap start before the arcs, so
						// segments stay in travel order.
						if (objJumpPoints.Count >= 2)
						{
							AppendLinesInternal(objResult,
							                    objJumpPoints,
							                    fltCornerRadius);
							objJumpPoints.Clear();
						}
						// The arcs span from the run's first jump to the current one, so merged
						// jumps become a single hop, and the gap end then starts the next run.
						AppendLineJumpInternal(objResult,
						                       fltAngle,
						                       fltJumpRadius,
						                       objLineStyle,
						                       intJumpStart,
						                       intJ,
						                       bIsLeftToRight,
						                       bIsTopToBottom);
						objJumpPoints.Add(objJumpPointRange.End);
					}
				
					// Reached after a skipped or standalone jump, so the next run can only begin
					// after this jump.
					intJumpStart = intJ+1;
				}
			}
			// The edge's end point stays pending, so it becomes an interior corner for
			// AppendLinesInternal when the next edge has no jump before it.
			objJumpPoints.Add(objPoints[intI]);
		}
		// With a single input point, the list holds only that point and nothing is appended.
		if (objJumpPoints.Count >= 2)
		{
			AppendLinesInternal(objResult,
			                    objJumpPoints,
			                    fltCornerRadius);
		}

		return false;
	}
	
	/// <summary>
	/// Finds the gap a jump cuts: two points at distance jump radius plus half width on either side
	/// of the jump's location, along the given angle. Since cos(90-a) equals sin a, the offsets are
	/// X = r·cos a and Y = r·sin a. For example, angle 0, radius 4 and half width 1 give r 5, so
	/// the points lie 5 to the left and right.
	/// </summary>
	private static Line2D GetJumpPointRangeInternal(Single                      fltAngleInDegrees,
	                                                LineJump2D                  objLineJump,
	                                                Single                      fltJumpRadius,
	                                                Boolean                     bIsLeftToRight,
	                                                Boolean                     bIsTopToBottom)
	{
		Single     fltRadiusExt = fltJumpRadius+objLineJump.HalfWidth;
		Double     dblAngleRad  = MathUtility.ConvertDegreesToRadians(90-fltAngleInDegrees);
		Single     fltDeltaY    = (Single)Math.Cos(dblAngleRad)*fltRadiusExt;
		Single     fltDeltaX    = (Single)Math.Sin(dblAngleRad)*fltRadiusExt;
		PointF     objLocation  = objLineJump.Location;
		PointF     objP1        = new(objLocation.X-fltDeltaX, objLocation.Y-fltDeltaY);
		PointF     objP2        = new(objLocation.X+fltDeltaX, objLocation.Y+fltDeltaY);
		
		// Puts the gap ends in travel order. On an edge not running top to bottom, the point with
		// larger Y comes first; otherwise, on a right-to-left edge, the point with larger X comes
		// first.
		if (!bIsTopToBottom && (objP2.Y > objP1.Y)) {
			MathUtility.Swap(ref objP1, ref objP2);
		} else if (!bIsLeftToRight && (objP2.X > objP1.X)) {
			MathUtility.Swap(ref objP1, ref objP2);
		}

		return new Line2D(objP1, objP2);
	}

	/// <summary>
	/// Adds the arcs for one jump or a merged run of jumps, and only the Arc style produces output.
	/// Both arcs use a square twice the extended radius wide, centered on the first and last jump
	/// locations, with the radius taken from the first jump's half width.
	/// </summary>
	private static void AppendLineJumpInternal(Segment2DCollection  objResult,
	                                           Single               fltAngleInDegrees,
	                                           Single               fltJumpRadius,
	                                           LineStyle2D          objLineStyle,
	                                           Int32                intJumpStart,
	                                           Int32                intJumpEnd,
	                                           Boolean              bIsLeftToRight,
	                                           Boolean              bIsTopToBottom)
	{
		// The C# remainder keeps the sign, so the angle lies strictly between -360 and 360, which
		// the branches below cover.
		fltAngleInDegrees %= 360;
		switch (objLineStyle.JumpStyle)
		{
			case ELineJumpType.Arc:
			{
				LineJump2D  objJump1 = objLineStyle.LineJumps[intJumpStart];
				LineJump2D  objJump2 = objLineStyle.LineJumps[intJumpEnd];
				Single      fltRadiusExt = fltJumpRadius+objJump1.HalfWidth;
				Single      fltDiameter = fltRadiusExt*2;
				PointF      objP1 = objJump1.Location;
				PointF      objP2 = objJump2.Location;
				
				Single fltAngleFrom = 0.0f;
				Single fltDegreesFrom = 0.0f;
				Single fltAngleTo = 0.0f;
				Single fltDegreesTo = 0.0f;
				// Each branch picks the two start angles and a shared ±90 value by quadrant. For
				// example, 45 takes the >= 0 branch: the first arc starts at 225 and the second at
				// 315, both with 90.
				if (fltAngleInDegrees > 270) {
					fltAngleFrom = fltAngleInDegrees;
					fltAngleTo = fltAngleInDegrees+90;
					fltDegreesFrom = -90;
					fltDegreesTo = -90;
				} else if (fltAngleInDegrees > 180) {
					fltAngleFrom = fltAngleInDegrees;
					fltAngleTo = fltAngleInDegrees+90;
					fltDegreesFrom = 90;
					fltDegreesTo = 90;
				} else  if (fltAngleInDegrees > 90) {
					fltAngleFrom = fltAngleInDegrees+180;
					fltAngleTo = fltAngleInDegrees+90;
					fltDegreesFrom = -90;
					fltDegreesTo = -90;
				} else if (fltAngleInDegrees >= 0) {
					fltAngleFrom = fltAngleInDegrees+180;
					fltAngleTo = fltAngleInDegrees+90+180;
					fltDegreesFrom = 90;
					fltDegreesTo = 90;
				} else if (fltAngleInDegrees >= -90) {
					fltAngleFrom = fltAngleInDegrees+180;
					fltAngleTo = fltAngleInDegrees+90+180;
					fltDegreesFrom = 90;
					fltDegreesTo = 90;
				} else if (fltAngleInDegrees >= -180) {
					fltAngleFrom = fltAngleInDegrees+180;
					fltAngleTo = fltAngleInDegrees+90;
					fltDegreesFrom = -90;
					fltDegreesTo = -90;
				} else if (fltAngleInDegrees >= -270) {
					fltAngleFrom = fltAngleInDegrees+180;
					fltAngleTo = fltAngleInDegrees+90+180;
					fltDegreesFrom = 90;
					fltDegreesTo = 90;
				} else if (fltAngleInDegrees >= -360) {
					fltAngleFrom = fltAngleInDegrees+180;
					fltAngleTo = fltAngleInDegrees+90+180;
					fltDegreesFrom = -90;
					fltDegreesTo = -90;
				}

				objResult.Add(new ArcSegment2D(new RectangleF(objP1.X-fltRadiusExt, objP1.Y-fltRadiusExt, fltDiameter, fltDiameter),
				                               fltAngleFrom,
				                               fltDegreesFrom));
				
				objResult.Add(new ArcSegment2D(new RectangleF(objP2.X-fltRadiusExt, objP2.Y-fltRadiusExt, fltDiameter, fltDiameter),
				                               fltAngleTo,
				                               fltDegreesTo));
				break;
			}
		}
	}

	/// <summary>
	/// With zero corner radius or only two points, the whole run becomes one LinesSegment2D.
	/// </summary>
	private static void AppendLinesInternal(Segment2DCollection          objResult,
	                                        IList<PointF>                objPoints,
	                                        Single                       fltCornerRadius)
	{
		if (FloatUtility.IsZero(fltCornerRadius) || objPoints.Count == 2)
		{
			objResult.Add(new LinesSegment2D(objPoints));
			return;
		}

		PointF objStart = objPoints[0];
		// Otherwise each interior corner is tried with Arc2DUtility. On success, a line up to the
		// arc start and the arc are added, and the walk continues from the arc end, which shortens
		// the next incoming line. On failure, a line goes straight to the corner. For A, B, C this
		// gives A to arc start, the arc, then arc end to C.
		for (Int32 intI = 1; intI < objPoints.Count-1; intI++) {
			PointF  objCorner = objPoints[intI];
			PointF  objNext   = objPoints[intI+1];
			Line2D  objLine1  = new(objStart, objCorner);
			Line2D  objLine2  = new(objCorner, objNext);
			if (Arc2DUtility.TryGetArc<Arc2D>(objLine1,
			                                  objLine2,
			                                  fltCornerRadius,
			                                  out Arc2D  objArc,
			                                  out PointF objArcStart,
			                                  out PointF objArcEnd))
			{
				objResult.Add(new LineSegment2D(objStart, objArcStart));
				objResult.Add(new ArcSegment2D(objArc));
				objStart = objArcEnd;
			}
			else
			{
				objResult.Add(new LineSegment2D(objStart, objCorner));
				objStart = objCorner;
			}
		}
		PointF objLast = objPoints[objPoints.Count-1];
		objResult.Add(new LineSegment2D(objStart, objLast));
	}
}
