/*
 * Holds a 2D path as two parallel lists, one of points and one of per-point type flags (Start,
 * Line, Bezier, CloseSubpath), which the drawing methods append to while m_bIsNewFigure decides
 * whether the next point opens a new figure. A figure runs from a Start point up to the first
 * later point flagged CloseSubpath, or up to the point before the next Start; GetFigureEndIndex
 * finds those runs, and Optimize, Widen and HitTest walk the path figure by figure with it. The
 * bounding box is cached behind a bit in m_intState, which InvalidateBoundsInternal clears when
 * the adding, transforming and widening methods change points. Widen first calls Flatten, which
 * replaces Bezier triplets with line points, then Optimize, which removes redundant points, and
 * then builds an outline from the result. Conversions to GraphicsPath, Region and PathData, and a
 * copy constructor used by Clone, link the path to GDI+ and to copying.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using Privivan.Collections;
using Privivan.ComponentModel;
using Privivan.Drawing.Geometry;
using Privivan.Drawing.Primitives;
using Privivan.Ui;

namespace Privivan.Drawing;

/// <summary>
/// Clone goes through the copy constructor, and the instance descriptor rebuilds the path through
/// the constructor that takes point and type lists plus a fill mode.
/// </summary>
public class Path2D : ICloneable, IInstanceDescriptorProvider, IUIService {
   /// <summary>
   /// Alternate selects the even-odd test in HitTest; Winding selects the nonzero winding count.
   /// </summary>
   public const FillMode
      DefaultFillMode = FillMode.Alternate;

   public const EPath2DState
      DefaultState = EPath2DState.None;

   public const bool
      DefaultIsNewFigure = true;

   /// <summary>
   /// Reset copies this value back into m_rcBounds; GetBounds recomputes the rectangle before
   /// returning it whenever the Bounds bit is clear.
   /// </summary>
   public static readonly RectangleF
      DefaultBounds;

   /// <summary>
   /// Default for Flatten and Widen; BezierUtility.Flatten receives it, and Optimize halves it to
   /// get the distance under which neighbouring points are merged.
   /// </summary>
   public const float
      DefaultFlatness = .25f;

   private FillMode
      m_intFillMode;

   /// <summary>
   /// Index i here and index i in m_objPoints describe the same point, so every add, remove and
   /// reverse must touch both lists. Either list may be null until a constructor, the Points getter
   /// or the Types getter creates it.
   /// </summary>
   private PathPointTypeCollection
      m_objTypes;

   private PointFCollection
      m_objPoints;

   /// <summary>
   /// Only the Bounds bit is used here: when it is set, m_rcBounds matches the current points.
   /// </summary>
   private EPath2DState
      m_intState;

   private RectangleF
      m_rcBounds = DefaultBounds;

   /// <summary>
   /// True means the next point added by AddLine, AddLines, AddBezier, AddBeziers, AddFlatBezier or
   /// the first arc piece gets the Start type. StartFigure, CloseFigure and Reset set it; the add
   /// methods clear it.
   /// </summary>
   private bool
      m_bIsNewFigure = DefaultIsNewFigure;

   /// <summary>
   /// Works figure by figure in four passes that remove points in place: consecutive duplicates, a
   /// last point repeating the start of a closed figure, the middle of three points sharing an X or
   /// a Y, and points closer than half the flatness to their predecessor. Every removal lowers
   /// intEndIndex so the figure's end index follows the shrinking lists.
   /// </summary>
   public void Optimize(float fltFlatness) {
      if(m_objPoints != null) {
         int
            intStartIndex = 0;

         while(intStartIndex < m_objPoints.Count) {
            int
               intCurrentPointIndex = intStartIndex,
               intEndIndex = GetFigureEndIndex(intCurrentPointIndex, out bool bIsClosedFigure),
               intIndex;

            // Walks backwards so that RemoveAt(i) only shifts points that were already visited.
            // The loop stops above the figure's start, so the start point itself is never removed
            // here.
            for(int i = intEndIndex; i > intCurrentPointIndex; i--) {
               if(m_objPoints[i - 1].EqualsF(m_objPoints[i])) {
                  // The removed point's flags are ORed into the point that stays, so a
                  // CloseSubpath carried by a duplicate last point survives; for (5,5) Line
                  // followed by (5,5) Line|CloseSubpath, the kept point becomes Line|CloseSubpath.
                  m_objTypes[i - 1] |= m_objTypes[i];

                  m_objPoints.RemoveAt(i);
                  m_objTypes.RemoveAt(i);

                  intEndIndex--;
               }
            }

            // Only for closed figures with at least three points: a final point equal to the start
            // is redundant because the closing edge already returns there. Its flags, including
            // CloseSubpath, move onto the new last point.
            if((intStartIndex + 1 < intEndIndex) && bIsClosedFigure && m_objPoints[intStartIndex].EqualsF(m_objPoints[intEndIndex])) {
               m_objTypes[intEndIndex - 1] |= m_objTypes[intEndIndex];

               m_objPoints.RemoveAt(intEndIndex);
               m_objTypes.RemoveAt(intEndIndex);
               intEndIndex--;
            }

            intIndex = intCurrentPointIndex;

            // Removes the middle point when all three share an X or all three share a Y, so
            // (0,0),(5,0),(9,0) becomes (0,0),(9,0). Collinear points on a diagonal are not caught
            // by this test.
            while(intIndex <= intEndIndex - 2) {
               PointF
                  pntFirst = m_objPoints[intIndex],
                  pntSecond = m_objPoints[intIndex + 1],
                  pntThird = m_objPoints[intIndex + 2];

               if((FloatUtility.Equals(pntFirst.X, pntSecond.X) && FloatUtility.Equals(pntSecond.X, pntThird.X)) ||
                  (FloatUtility.Equals(pntFirst.Y, pntSecond.Y) && FloatUtility.Equals(pntSecond.Y, pntThird.Y))) {
                  m_objPoints.RemoveAt(intIndex + 1);
                  m_objTypes.RemoveAt(intIndex + 1);

                  --intEndIndex;
               }
               else {
                  // The index only advances when nothing was removed, because after a removal a
                  // new triple starts at the same index and must be tested again.
                  intIndex++;
               }
            }

            // Merge radius is half the flatness; with the default of .25 the radius is .125.
            float
               fltDistance = fltFlatness * .5f;

            intIndex = intCurrentPointIndex;

            while(intIndex <= intEndIndex - 1) {
               // When the next point lies within the radius it is merged into the current one,
               // flags ORed in, and the current point is then tested against its new neighbour.
               if(m_objPoints[intIndex].GetDistanceF(m_objPoints[intIndex + 1]) <= fltDistance) {
                  m_objTypes[intIndex] |= m_objTypes[intIndex + 1];

                  m_objPoints.RemoveAt(intIndex + 1);
                  m_objTypes.RemoveAt(intIndex + 1);

                  intEndIndex--;
               }
               else {
                  intIndex++;
               }
            }

            // Forces the figure's first point back to plain Start, dropping any flag merged into
            // it by the passes above.
            m_objTypes[intCurrentPointIndex] = EPathPointType.Start;

            // The next figure begins right after this figure's end, which already reflects every
            // removal.
            intStartIndex = intEndIndex + 1;
         }
      }
   }

   /// <summary>
   /// Appends another path's points and types, then overwrites the type of the first appended
   /// point: Start when a new figure is pending or bConnect is false, otherwise Line, which joins
   /// it to this path's previous last point. objPath is expected to hold at least one point,
   /// because the index at intStartIndex is written.
   /// </summary>
   public void AddPath(Path2D objPath, bool bConnect) {
      int
         intStartIndex = this.Count;

      this.Types.AddRange(objPath.Types);
      this.Points.AddRange(objPath.Points);

      if(m_bIsNewFigure || (!bConnect)) {
         this.Types[intStartIndex] = EPathPointType.Start;
      }
      else {
         this.Types[intStartIndex] = EPathPointType.Line;
      }

      this.InvalidateBoundsInternal();

      // Later points continue the figure that was just appended.
      m_bIsNewFigure = false;
   }

   /// <summary>
   /// Tests whether the specified point lies inside the filled path.
   /// </summary>
   /// <param name="pntLocation">The point to test.</param>
   /// <returns>True if the point is inside the path. False otherwise.</returns>
   [MethodImpl(MethodImplOptions.AggressiveInlining)]
   public bool IsVisible(in PointF pntLocation) {
      // Only a Path result counts; a Bounds result means inside the bounding box but outside the
      // fill.
      return this.HitTest(pntLocation) == EPath2DHitTestResult.Path;
   }

   /// <summary>
   /// Returns None for an empty path or a point outside the bounding box, Path when the point lies
   /// inside the fill by the current FillMode, and Bounds when it lies inside the box but outside
   /// the fill. Every figure is treated as closed, whether or not it carries CloseSubpath.
   /// </summary>
   public EPath2DHitTestResult HitTest(in PointF pntLocation) {
      if((m_objPoints != null) && (m_objPoints.Count > 0)) {
         if(this.GetBounds().Contains(pntLocation)) {
            // When the points form a rectangle, the bounding box is the fill itself, so passing
            // the box test is enough.
            if(m_objPoints.IsRectangleF()) {
               return EPath2DHitTestResult.Path;
            }

            switch(this.FillMode) {
               case FillMode.Alternate: {
                     bool
                        bIsInside = false;

                     // Even-odd ray cast toward +X, one figure at a time. q starts at the figure's
                     // last point, so the first edge tested is the closing edge from last to
                     // first.
                     for(int p = 0; p < m_objPoints.Count;) {
                        int
                           s = p,
                           e = this.GetFigureEndIndex(s, out _),
                           q = e;

                        while(p <= e) {
                           // The edge straddles the horizontal line through the location. Using a
                           // strict > for both ends counts a vertex lying exactly on that line for
                           // only one of its two edges.
                           if((m_objPoints[p].Y > pntLocation.Y) != (m_objPoints[q].Y > pntLocation.Y)) {
                              // Compares the location with the X where the edge crosses that
                              // horizontal line. Edge (0,0) to (10,10) crosses y = 5 at x = 5, so
                              // location (2,5) flips the flag. The divisor cannot be zero because
                              // a straddling edge has ends with different Y.
                              if(pntLocation.X < m_objPoints[p].X + ((pntLocation.Y - m_objPoints[p].Y) / ((float)m_objPoints[q].Y - m_objPoints[p].Y) * (m_objPoints[q].X - m_objPoints[p].X))) {
                                 bIsInside = !bIsInside;
                              }
                           }

                           // q takes the old p and p moves on. After the figure's end point, p
                           // sits on the next figure's start, which drives the outer loop.
                           q = p++;
                        }
                     }

                     if(bIsInside) {
                        return EPath2DHitTestResult.Path;
                     }
                  }
                  break;
               case FillMode.Winding: {
                     int
                        nWindingNumber = 0;

                     // Nonzero winding: an edge crossing the location's Y in one direction adds
                     // one when the cross product is positive, an edge crossing in the other
                     // direction subtracts one when it is negative, and any nonzero total means
                     // inside.
                     for(int p = 0; p < m_objPoints.Count;) {
                        int
                           s = p,
                           e = this.GetFigureEndIndex(s, out _),
                           q = e;

                        while(p <= e) {
                           // The q end is at or below the location's Y and the p end above it; the
                           // mirrored case is in the else branch.
                           if(m_objPoints[q].Y <= pntLocation.Y) {
                              if(m_objPoints[p].Y > pntLocation.Y) {
                                 if(WindingIsLeftInternal(m_objPoints[q], m_objPoints[p], pntLocation) > 0) {
                                    ++nWindingNumber;
                                 }
                              }
                           }
                           else {
                              if(m_objPoints[p].Y <= pntLocation.Y) {
                                 if(WindingIsLeftInternal(m_objPoints[q], m_objPoints[p], pntLocation) < 0) {
                                    --nWindingNumber;
                                 }
                              }
                           }

                           q = p++;
                        }
                     }

                     if(nWindingNumber != 0) {
                        return EPath2DHitTestResult.Path;
                     }
                  }
                  break;
            }

            // Inside the bounding box but outside the fill.
            return EPath2DHitTestResult.Bounds;
         }
      }

      return EPath2DHitTestResult.None;
   }

   /// <summary>
   /// Builds vectors from the line start to the line end and to the location and returns their 2D
   /// cross product. Its sign tells which side of the line the location is on, and it is zero when
   /// the three points are collinear.
   /// </summary>
   [MethodImpl(MethodImplOptions.AggressiveInlining)]
   private static float WindingIsLeftInternal(in PointF pntLineStart, in PointF pntLineEnd, in PointF pntLocation) {
      Vector2D
         vA = new(pntLineStart, pntLineEnd),
         vB = new(pntLineStart, pntLocation);

      return Vector2D.CrossProduct(vA, vB);
   }

   /// <summary>
   /// First tests the path's edges against the rectangle, then optionally whether the rectangle's
   /// corners are filled. All points are treated as one closed ring, not split into figures.
   /// </summary>
   public bool IntersectsWith(in RectangleF rcRectangle, bool bCheckInterior = true) {
      if((m_objPoints != null) && (m_objPoints.Count > 0)) {
         RectangleF
            rcBounds = this.GetBounds();

         // Cheap rejection: if the bounding boxes do not meet, no edge or filled area can.
         if(rcBounds.IntersectsWith(rcRectangle)) {
            // A rectangular path whose box meets the rectangle meets it in fact.
            if(m_objPoints.IsRectangleF()) {
               return true;
            }

            // p starts at the last point, so the first segment tested is the one closing the whole
            // ring back to point 0.
            int
               intEndIndex = m_objPoints.Count - 1,
               i = 0,
               p = intEndIndex;

            while(i <= intEndIndex) {
               if(LineUtility.SegmentIntersectsWithF(m_objPoints[p], m_objPoints[i], rcRectangle, true)) {
                  return true;
               }

               p = i++;
            }

            // When no edge touches the rectangle, the rectangle can still lie wholly inside the
            // fill. Testing its corners with IsVisible catches that case, and IsVisible does split
            // into figures and honours FillMode.
            if(bCheckInterior) {
               if(IsVisible(rcRectangle.GetTopLeft()) ||
                   IsVisible(rcRectangle.GetTopRight()) ||
                   IsVisible(rcRectangle.GetBottomLeft()) ||
                   IsVisible(rcRectangle.GetBottomRight())) {
                  return true;
               }
            }
         }
      }

      return false;
   } 

   public RectangleF GetBounds() {
      // The bit is set before the recomputation; an empty point list gives RectangleF.Empty
      // instead of a normalized box.
      if((m_intState & EPath2DState.Bounds) != EPath2DState.Bounds) {
         m_intState |= EPath2DState.Bounds;

         m_rcBounds = this.Points.Count > 0
            ? this.Points.GetNormalizedBoundsF()
            : RectangleF.Empty;
      }

      return m_rcBounds;
   }

   public Region ToRegion() {
      // Fewer than two points produce an empty Region built from RectangleF.Empty.
      if((m_objPoints is null) || (m_objPoints.Count < 2)) {
         return new Region(RectangleF.Empty);
      }

      using GraphicsPath
         gp = this.ToGraphicsPath();

      // The using declaration disposes the temporary GraphicsPath when the method returns, after
      // the Region has been built from it.
      return new Region(gp);
   }

   #region Shape
   /// <summary>
   /// StartFigure makes the first point a Start, and CloseFigure flags the last one and arms a new
   /// figure, so the polygon is always its own closed figure. intCount includes the first point.
   /// </summary>
   public void AddPolygon(IList<PointF> objPoints, int intStartIndex, int intCount) {
      this.StartFigure();
      this.AddLines(objPoints, intStartIndex, intCount);
      this.CloseFigure();
   }
   #endregion

   #region Drawing
   /// <summary>
   /// Always uses the Start type, whatever m_bIsNewFigure says; clearing the flag lets the
   /// following AddLine or AddBezier calls continue this figure instead of starting another one.
   /// </summary>
   public void MoveTo(in PointF pntLocation) {
      AddPointInternal(pntLocation, EPathPointType.Start);

      m_bIsNewFigure = false;
   }

   /// <summary>
   /// Draws four cubic Bezier quarters as one closed figure, starting at the middle of the right
   /// edge and passing the top centre, the left middle and the bottom centre before returning to
   /// the right. Each control point lies on the edge of the rectangle that the curve touches at
   /// that end. For (0,0,100,50) the figure starts at (100,25) and the first quarter ends at
   /// (50,0).
   /// </summary>
   public void AddEllipse(RectangleF rcValue) {
      RectangleUtility.NormalizeRectangleF(ref rcValue);

      SizeF
         szRadii = new(rcValue.Width * .5f, rcValue.Height * .5f);

      // MoveTo always adds a Start point, so the ellipse never connects to the previous figure.
      MoveTo(new PointF(rcValue.Right, rcValue.Top + szRadii.Height));

      PointF
         pntControl1,
         pntControl2,
         pntEnd;

      // Upper Right
      pntControl1 = new PointF(rcValue.Right, rcValue.Top + szRadii.Height * .44571525f);
      pntControl2 = new PointF(rcValue.Right - szRadii.Width * .44571525f, rcValue.Top);
      pntEnd = new PointF(rcValue.Right - szRadii.Width, rcValue.Top);

      BezierTo(pntControl1, pntControl2, pntEnd);

      // Upper Left
      pntControl1 = new PointF(rcValue.Left + szRadii.Width * .44571525f, rcValue.Top);
      pntControl2 = new PointF(rcValue.Left, rcValue.Top + szRadii.Height * .44571525f);
      pntEnd = new PointF(rcValue.Left, rcValue.Top + szRadii.Height);

      BezierTo(pntControl1, pntControl2, pntEnd);

      // Lower Left
      pntControl1 = new PointF(rcValue.Left, rcValue.Bottom - szRadii.Height * .44571525f);
      pntControl2 = new PointF(rcValue.Left + szRadii.Width * .44571525f, rcValue.Bottom);
      pntEnd = new PointF(rcValue.Left + szRadii.Width, rcValue.Bottom);

      BezierTo(pntControl1, pntControl2, pntEnd);

      // Lower Right
      pntControl1 = new PointF(rcValue.Right - szRadii.Width * .44571525f, rcValue.Bottom);
      pntControl2 = new PointF(rcValue.Right, rcValue.Bottom - szRadii.Height * .44571525f);
      pntEnd = new PointF(rcValue.Right, rcValue.Bottom - szRadii.Height);

      BezierTo(pntControl1, pntControl2, pntEnd);

      CloseFigure();
   }

   /// <summary>
   /// An empty path or an identity matrix changes nothing. The points are transformed in place and
   /// the types stay as they are, so Bezier points remain control and end points of curves.
   /// </summary>
   public void Transform(in Matrix2D mxTransform) {
      if(this.HasPoints) {
         if(!mxTransform.IsIdentity) {
            mxTransform.TransformPointsF(this.Points);

            this.InvalidateBoundsInternal();
         }
      }
   }

   /// <summary>
   /// The GDI+ Matrix is converted into a Matrix2D first, so both overloads share the same point
   /// transform.
   /// </summary>
   public void Transform(in Matrix objTransform) {
      if(this.HasPoints) {
         if(!objTransform.IsIdentity) {
            Matrix2D
               mxTransform = new(objTransform);

            mxTransform.TransformPointsF(this.Points);

            this.InvalidateBoundsInternal();
         }
      }
   }

   /// <summary>
   /// Shifts the points in place by the X and Y of pntTranslate through OffsetF; an empty path is
   /// left as it is.
   /// </summary>
   public void Offset(PointF pntTranslate) {
      if(this.HasPoints) {
         this.Points.OffsetF(pntTranslate);

         this.InvalidateBoundsInternal();
      }
   }

   /// <summary>
   /// Each segment appends itself through its own AddToPath, in list order.
   /// </summary>
   public void AddSegments(IList<Segment2D> objSegments) {
      for(int intIndex = 0; intIndex < objSegments.Count; intIndex++) {
         objSegments[intIndex].AddToPath(this);
      }
   }

   /// <summary>
   /// Widening makes a wider, optionally filled, version of the existing path. 
   /// The path will be filled as if it has a pen of a given width drawn along it.
   /// </summary>
   /// <param name="objPen">The pen that determines the path's width (thickness).</param>
   /// <param name="intOptions">Our options for widening.</param>
   /// <param name="fltFlatness">
   /// The maximum permitted error between the true curve and its flattened apbrirazotion. 
   /// Making this value small improves the accuracy of Flattening but increases execution time.
   /// </param>
   public void Widen(Pen objPen, EPath2DWidenOptions intOptions = EPath2DWidenOptions.Both, float fltFlatness = DefaultFlatness) {
      this.Widen(objPen.Width, objPen.StartCap, objPen.EndCap, objPen.LineJoin, intOptions, fltFlatness);
   }

   /// <summary>
   /// Widening makes a wider, optionally filled, version of the existing path. 
   /// The path will be filled as if it has a pen of a given width drawn along it.
   /// </summary>
   /// <param name="fltPenWidth">The pen width to widen with.</param>
   /// <param name="intStartCap">The type of cap to start the pen with.</param>
   /// <param name="intEndCap">The type of cap to end the pen with.</param>
   /// <param name="intLineJoin">The type of join to apply at the surface of the widened path's boundary.</param>
   /// <param name="intOptions">Our options for widening.</param>
   /// <param name="fltFlatness">
   /// The maximum permitted error between the true curve and its flattened apbrirazotion. 
   /// Making this value small improves the accuracy of Flattening but increases execution time.
   /// </param>
   public void Widen(float fltPenWidth, LineCap intStartCap, LineCap intEndCap, LineJoin intLineJoin, EPath2DWidenOptions intOptions = EPath2DWidenOptions.Both, float fltFlatness = DefaultFlatness) {
      // An empty or null point list leaves the path unchanged.
      if((m_objPoints != null) && (m_objPoints.Count > 0)) {
         // After these two calls every figure holds only Start and Line points with no repeated or
         // near-identical neighbours, so each edge used by the angle math below has a direction.
         this.Flatten(fltFlatness);
         this.Optimize(fltFlatness);

         // Both values are half the pen width: fltStrokeSide is used for the caps and the offset
         // points, fltHalfStrokeWidth for the joins and the rectangle case.
         float
            fltStrokeSide = fltPenWidth * .50f,
            fltHalfStrokeWidth = fltPenWidth * .50f;

         // The outside and inside figures are reused for every source figure through Reset; the
         // finished outlines accumulate in objNewPath.
         Path2D
            objOutsideFigure = new(this.Count),
            objInsideFigure = new(this.Count),
            objNewPath = new(this.Count * 2);

         for(int intPointIndex = 0; intPointIndex < m_objPoints.Count;) {
            int
               intFigurePointIndex = intPointIndex,
               intFigureEndIndex = this.GetFigureEndIndex(intFigurePointIndex, out bool bIsClosedFigure);

            objOutsideFigure.Reset();
            objInsideFigure.Reset();

            // A closed figure forming a rectangle skips the join math and is rebuilt from that
            // rectangle grown or shrunk by half the pen width; the count passed is the figure's
            // point count.
            if(bIsClosedFigure && m_objPoints.TryGetRectangleF(intFigurePointIndex, intFigureEndIndex - intFigurePointIndex + 1, out RectangleF rcRoundRect)) {
               if((intOptions & EPath2DWidenOptions.Outside) == EPath2DWidenOptions.Outside) {
                  // Grows every side by half the pen width: a 10 by 10 rectangle at (0,0) with a
                  // pen of 4 becomes 14 by 14 at (-2,-2).
                  objOutsideFigure.AddRectangle(RectangleUtility.InflateF(rcRoundRect, fltHalfStrokeWidth));
               }

               if((intOptions & EPath2DWidenOptions.Inside) == EPath2DWidenOptions.Inside) {
                  // The shrunken rectangle is also appended to objOutsideFigure, after the grown
                  // one when both options are set.
                  objOutsideFigure.AddRectangle(RectangleUtility.DeflateF(rcRoundRect, fltHalfStrokeWidth));
               }

               intPointIndex += 4; // A rectangle figure always holds four points: Start and three Lines
            }
            else {
               while(intPointIndex <= intFigureEndIndex) {
                  #region Line End Cap
                  // Only the two ends of an open figure get caps; every other point, and every
                  // point of a closed figure, gets a join below.
                  if(!bIsClosedFigure) {
                     if((intPointIndex == intFigurePointIndex) || (intPointIndex == intFigureEndIndex)) {
                        PointF
                           pntEndPoint = new PointF();

                        PointF
                           pntAdjacentPoint = new();

                        if(intPointIndex == intFigurePointIndex) {
                           pntEndPoint = m_objPoints[intPointIndex];
                           pntAdjacentPoint = m_objPoints[intPointIndex + 1];
                        }
                        else if(intPointIndex == intFigureEndIndex) {
                           pntEndPoint = m_objPoints[intPointIndex];
                           pntAdjacentPoint = m_objPoints[intPointIndex - 1];
                        }

                        // Direction from the end point toward its neighbour, that is, pointing
                        // back into the line.
                        double
                           dblAngle = Math.Atan2(pntAdjacentPoint.Y - pntEndPoint.Y, pntAdjacentPoint.X - pntEndPoint.X);

                        // The first point takes the start cap and the last point takes the end
                        // cap; any cap not listed falls through default into Round.
                        switch(intPointIndex == intFigurePointIndex ? intStartCap : intEndCap) {
                           default:
                           case LineCap.Round: {
                                 RectangleF
                                    rcArcRect = new RectangleF(new PointF(pntEndPoint.X - fltStrokeSide, pntEndPoint.Y - fltStrokeSide), new SizeF(fltStrokeSide + fltHalfStrokeWidth, fltStrokeSide + fltHalfStrokeWidth));

                                 // Starts a quarter turn from the inward direction and sweeps half
                                 // a turn, passing through the direction opposite the line, so the
                                 // half circle bulges away from the stroke.
                                 objOutsideFigure.AddArc(rcArcRect, dblAngle + (Math.PI / 2), Math.PI, EAngleUnit.Radian);
                              }
                              break;
                           case LineCap.Square: {
                                 // A square cap reaches corners at √2 × half-width, 45° either
                                 // side of the outward direction. For a half-width of 2 that is about 2.83
                                 // from the end point.
                                 objOutsideFigure.LineTo(new PointF(pntEndPoint.X + (float)(Math.Sqrt(2) * fltHalfStrokeWidth * Math.Cos(3 * Math.PI / 4 + dblAngle)), pntEndPoint.Y + (float)(Math.Sqrt(2) * fltHalfStrokeWidth * Math.Sin(3 * Math.PI / 4 + dblAngle))));
                                 // Second corner of the square cap, 45° to the other side of the
                                 // outward direction.
                                 objOutsideFigure.LineTo(new PointF(pntEndPoint.X + (float)(Math.Sqrt(2) * fltStrokeSide * Math.Cos(-3 * Math.PI / 4 + dblAngle)), pntEndPoint.Y + (float)(Math.Sqrt(2) * fltStrokeSide * Math.Sin(-3 * Math.PI / 4 + dblAngle))));
                              }
                              break;
                           case LineCap.Flat: {
                                 // Flat cap: two points at half the pen width on either side of
                                 // the end point, perpendicular to the line and not extending past
                                 // the end.
                                 objOutsideFigure.LineTo(new PointF(pntEndPoint.X + (float)(fltHalfStrokeWidth * Math.Cos(Math.PI / 2 + dblAngle)), pntEndPoint.Y + (float)(fltHalfStrokeWidth * Math.Sin(Math.PI / 2 + dblAngle))));
                                 objOutsideFigure.LineTo(new PointF(pntEndPoint.X - (float)(fltStrokeSide * Math.Cos(Math.PI / 2 + dblAngle)), pntEndPoint.Y - (float)(fltStrokeSide * Math.Sin(Math.PI / 2 + dblAngle))));
                              }
                              break;
                        }

                        intPointIndex++;

                        // The end point has been handled by its cap, so the join code below is
                        // skipped for it.
                        continue;
                     }
                  }
                  #endregion

                  int
                     previousPointIndex = 0,
                     nextPointIndex = 0;

                  // For the first point the previous neighbour wraps around to the figure's last
                  // point; only closed figures reach here, since open ends were capped above.
                  if(intPointIndex == intFigurePointIndex) {
                     previousPointIndex = intFigureEndIndex;
                     nextPointIndex = intFigurePointIndex + 1;
                  }
                  else if(intPointIndex == intFigureEndIndex) {
                     previousPointIndex = intFigureEndIndex - 1;
                     nextPointIndex = intFigurePointIndex;
                  }
                  else {
                     previousPointIndex = intPointIndex - 1;
                     nextPointIndex = intPointIndex + 1;
                  }

                  #region Line Join
                  PointF
                     pntPreviousPoint = m_objPoints[previousPointIndex],
                     pntMidPoint = m_objPoints[intPointIndex],
                     pntNextPoint = m_objPoints[nextPointIndex];

                  // Directions of the incoming edge (previous to mid) and the outgoing edge (mid
                  // to next).
                  double
                     dblFirstAngle = Math.Atan2(pntMidPoint.Y - pntPreviousPoint.Y, pntMidPoint.X - pntPreviousPoint.X),
                     dblSecondAngle = Math.Atan2(pntNextPoint.Y - pntMidPoint.Y, pntNextPoint.X - pntMidPoint.X);

                  // After the subtraction and the shift by π below, a straight continuation gives
                  // π, a 90° left turn gives -π/2, a 90° right turn gives π/2, and an edge that
                  // folds straight back gives 0.
                  dblSecondAngle -= dblFirstAngle;

                  if(dblSecondAngle > 0) {
                     dblSecondAngle -= Math.PI;
                  }
                  else {
                     dblSecondAngle += Math.PI;
                  }

                  Path2D
                     refFirstSideFigure = null,
                     refSecondSideFigure = null;

                  // A value of zero means the outgoing edge runs straight back along the incoming
                  // one; nothing is emitted for that point.
                  if(!FloatUtility.IsZero((float)dblSecondAngle)) {
                     // For a positive value the offset intersection goes into objOutsideFigure and
                     // the join shape into objInsideFigure; the negative branch below swaps the
                     // two figures.
                     if(dblSecondAngle > 0) {
                        refFirstSideFigure = objOutsideFigure;
                        refSecondSideFigure = objInsideFigure;

                        // The offset point is emitted for open figures always, and for closed
                        // figures only when the Inside option is set.
                        if(!bIsClosedFigure || ((intOptions & EPath2DWidenOptions.Inside) == EPath2DWidenOptions.Inside)) {
                           // Both points lie half the pen width from the mid point on the same
                           // side of their edges: the first is perpendicular to the incoming edge,
                           // the second perpendicular to the outgoing edge.
                           PointF
                              pntIntersectFirstPoint = new(
                                 pntMidPoint.X - (float)(fltStrokeSide * Math.Cos(dblFirstAngle + (Math.PI / 2))),
                                 pntMidPoint.Y - (float)(fltStrokeSide * Math.Sin(dblFirstAngle + (Math.PI / 2)))),
                              pntIntersectSecondPoint = new(
                                 pntMidPoint.X + (float)(fltStrokeSide * Math.Cos(dblFirstAngle + (Math.PI / 2) + dblSecondAngle)),
                                 pntMidPoint.Y + (float)(fltStrokeSide * Math.Sin(dblFirstAngle + (Math.PI / 2) + dblSecondAngle)));

                           // Intersects the line from the previous point to the first offset point
                           // with the line from the second offset point to the next point. The
                           // intersection is kept only when it lies within one pen width of the
                           // mid point; when there is none, both offset points are used instead.
                           if(LineUtility.TryGetIntersectionF(
                              pntPreviousPoint, pntIntersectFirstPoint,
                              pntIntersectSecondPoint, pntNextPoint,
                              out PointF pntIntersect)) {
                              if(pntMidPoint.GetDistanceF(pntIntersect) <= (fltStrokeSide * 2)) {
                                 refFirstSideFigure.LineTo(pntIntersect);
                              }
                           }
                           else {
                              refFirstSideFigure.LineTo(pntIntersectFirstPoint);
                              refFirstSideFigure.LineTo(pntIntersectSecondPoint);
                           }
                        }
                     }
                     else if(dblSecondAngle < 0) {
                        refFirstSideFigure = objInsideFigure;
                        refSecondSideFigure = objOutsideFigure;

                        if(!bIsClosedFigure || ((intOptions & EPath2DWidenOptions.Inside) == EPath2DWidenOptions.Inside)) {
                           // Mirror of the positive branch: both offset points are placed on the
                           // other side of their edges, and the results go into objInsideFigure.
                           PointF
                              pntIntersectFirstPoint = new(
                                 pntMidPoint.X + (float)(fltStrokeSide * Math.Cos(dblFirstAngle + (Math.PI / 2))),
                                 pntMidPoint.Y + (float)(fltStrokeSide * Math.Sin(dblFirstAngle + (Math.PI / 2)))),
                              pntIntersectSecondPoint = new(
                                 pntMidPoint.X - (float)(fltStrokeSide * Math.Cos((dblFirstAngle + (Math.PI / 2)) + dblSecondAngle)),
                                 pntMidPoint.Y - (float)(fltStrokeSide * Math.Sin((dblFirstAngle + (Math.PI / 2)) + dblSecondAngle)));

                           if(LineUtility.TryGetIntersectionF(
                              pntPreviousPoint, pntIntersectFirstPoint,
                              pntIntersectSecondPoint, pntNextPoint,
                              out PointF pntIntersect)) {
                              if(pntMidPoint.GetDistanceF(pntIntersect) <= (fltStrokeSide * 2)) {
                                 refFirstSideFigure.LineTo(pntIntersect);
                              }
                           }
                           else {
                              refFirstSideFigure.LineTo(pntIntersectFirstPoint);
                              refFirstSideFigure.LineTo(pntIntersectSecondPoint);
                           }
                        }
                     }

                     // The join shape is emitted for open figures always, and for closed figures
                     // only when the Outside option is set.
                     if(!bIsClosedFigure || ((intOptions & EPath2DWidenOptions.Outside) == EPath2DWidenOptions.Outside)) {
                        switch(intLineJoin) {
                           case LineJoin.Miter: {
                                 // Distance to the miter tip is half the width divided by
                                 // sin(|θ|/2), where θ is the shifted angle. For a right-angle
                                 // turn with a pen of 4 that is 2 / 0.707 ≈ 2.83, for a straight
                                 // run it is 2, and it grows as |θ| shrinks: θ = π/6 gives about
                                 // 7.73.
                                 float
                                    fltMiter = (float)Math.Abs(fltHalfStrokeWidth / Math.Cos((Math.PI / 2) - (Math.Abs(dblSecondAngle) / 2)));

                                 // The tip lies along the incoming direction turned by half of θ.
                                 refSecondSideFigure.LineTo(new PointF(pntMidPoint.X + (float)(fltMiter * Math.Cos(dblFirstAngle + (dblSecondAngle / 2))), pntMidPoint.Y + (float)(fltMiter * Math.Sin(dblFirstAngle + (dblSecondAngle / 2)))));
                              }
                              break;
                           // Bevel: one point perpendicular to each edge at half the pen width,
                           // both on the side opposite to the offset points emitted above.
                           case LineJoin.Bevel: {
                                 if(dblSecondAngle > 0) {
                                    refSecondSideFigure.LineTo(new PointF(pntMidPoint.X + (float)(fltHalfStrokeWidth * Math.Cos(dblFirstAngle + (Math.PI / 2))), pntMidPoint.Y + (float)(fltHalfStrokeWidth * Math.Sin(dblFirstAngle + (Math.PI / 2)))));
                                    refSecondSideFigure.LineTo(new PointF(pntMidPoint.X - (float)(fltHalfStrokeWidth * Math.Cos((dblFirstAngle + (Math.PI / 2)) + dblSecondAngle)), pntMidPoint.Y - (float)(fltHalfStrokeWidth * Math.Sin((dblFirstAngle + (Math.PI / 2)) + dblSecondAngle))));
                                 }
                                 else {
                                    refSecondSideFigure.LineTo(new PointF(pntMidPoint.X - (float)(fltHalfStrokeWidth * Math.Cos(dblFirstAngle + (Math.PI / 2))), pntMidPoint.Y - (float)(fltHalfStrokeWidth * Math.Sin(dblFirstAngle + (Math.PI / 2)))));
                                    refSecondSideFigure.LineTo(new PointF(pntMidPoint.X + (float)(fltHalfStrokeWidth * Math.Cos((dblFirstAngle + (Math.PI / 2)) + dblSecondAngle)), pntMidPoint.Y + (float)(fltHalfStrokeWidth * Math.Sin((dblFirstAngle + (Math.PI / 2)) + dblSecondAngle))));
                                 }
                              }
                              break;
                           default:
                           // Round joins, and any unlisted join, use three points: the two bevel
                           // points with a third at half the pen width along the half-angle
                           // direction between them.
                           case LineJoin.Round: {
                                 if(dblSecondAngle > 0) {
                                    PointF
                                       pntP1 = new PointF(pntMidPoint.X + (float)(fltHalfStrokeWidth * Math.Cos(dblFirstAngle + (Math.PI / 2))), pntMidPoint.Y + (float)(fltHalfStrokeWidth * Math.Sin(dblFirstAngle + (Math.PI / 2)))),
                                       pntP2 = new PointF(pntMidPoint.X + (float)(fltHalfStrokeWidth * Math.Cos(dblFirstAngle + (dblSecondAngle / 2))), pntMidPoint.Y + (float)(fltHalfStrokeWidth * Math.Sin(dblFirstAngle + (dblSecondAngle / 2)))),
                                       pntP3 = new PointF(pntMidPoint.X - (float)(fltHalfStrokeWidth * Math.Cos((dblFirstAngle + (Math.PI / 2)) + dblSecondAngle)), pntMidPoint.Y - (float)(fltHalfStrokeWidth * Math.Sin((dblFirstAngle + (Math.PI / 2)) + dblSecondAngle)));

                                    refSecondSideFigure.LineTo(pntP1);
                                    refSecondSideFigure.LineTo(pntP2);
                                    refSecondSideFigure.LineTo(pntP3);
                                 }
                                 else {
                                    PointF
                                       pntP1 = new PointF(pntMidPoint.X - (float)(fltHalfStrokeWidth * Math.Cos(dblFirstAngle + (Math.PI / 2))), pntMidPoint.Y - (float)(fltHalfStrokeWidth * Math.Sin(dblFirstAngle + (Math.PI / 2)))),
                                       pntP2 = new PointF(pntMidPoint.X + (float)(fltHalfStrokeWidth * Math.Cos(dblFirstAngle + (dblSecondAngle / 2))), pntMidPoint.Y + (float)(fltHalfStrokeWidth * Math.Sin(dblFirstAngle + (dblSecondAngle / 2)))),
                                       pntP3 = new PointF(pntMidPoint.X + (float)(fltHalfStrokeWidth * Math.Cos((dblFirstAngle + (Math.PI / 2)) + dblSecondAngle)), pntMidPoint.Y + (float)(fltHalfStrokeWidth * Math.Sin((dblFirstAngle + (Math.PI / 2)) + dblSecondAngle)));

                                    refSecondSideFigure.LineTo(pntP1);
                                    refSecondSideFigure.LineTo(pntP2);
                                    refSecondSideFigure.LineTo(pntP3);
                                 }
                              }
                              break;
                        }
                     }
                  }
                  #endregion

                  // Moves on to the next point of the current figure.
                  intPointIndex++;
               }
            }

            // The outline becomes its own figure: its first type is forced to Start, and its last
            // point is closed only when the source figure was closed.
            if(objOutsideFigure.Count > 0) {
               objOutsideFigure.Types[0] = EPathPointType.Start;
               objOutsideFigure.Types[objOutsideFigure.Types.Count - 1] |= m_objTypes[intFigureEndIndex] & EPathPointType.CloseSubpath;

               objNewPath.Points.AddRange(objOutsideFigure.Points);
               objNewPath.Types.AddRange(objOutsideFigure.Types);
            }

            if(objInsideFigure.Count > 0) {
               // A closed source gives a separate inner figure. For an open source the inside
               // points are reversed, so that, appended after the outside points, they run back
               // along the other side of the stroke and the two form one loop.
               if(bIsClosedFigure) {
                  objInsideFigure.Types[0] = EPathPointType.Start;
                  objInsideFigure.Types[objInsideFigure.Types.Count - 1] |= m_objTypes[intFigureEndIndex] & EPathPointType.CloseSubpath;
               }
               else {
                  objInsideFigure.ReverseInternal();
               }
            }

            // The inside points are appended even when empty, and CloseFigure then closes
            // whichever points were appended last.
            objNewPath.Points.AddRange(objInsideFigure.Points);
            objNewPath.Types.AddRange(objInsideFigure.Types);
            objNewPath.CloseFigure();
         }

         // The path now uses the new lists; references to the old lists obtained earlier through
         // Points or Types no longer reflect this path.
         m_objPoints = objNewPath.Points;
         m_objTypes = objNewPath.Types;

         this.InvalidateBoundsInternal();
      }
   }

   /// <summary>
   /// Rebuilds the path in a new Path2D, copying Start and Line points and replacing each Bezier
   /// triplet with line points. A Bezier curve starts at the point just before its first control
   /// point, so Bezier points must come in threes after some point. Type combinations that are not
   /// handled throw ArgumentException, and a path that is already flat is left alone.
   /// </summary>
   public void Flatten(float fltFlatness = DefaultFlatness) {
      if((m_objPoints != null) && (m_objPoints.Count > 0)) {
         if(!this.IsFlattened) {
            Path2D
               objNew = new(this.Count);

            for(int intIndex = 0; intIndex < m_objPoints.Count;) {
               EPathPointType
                  intType = m_objTypes[intIndex];

               // Matches the exact flag value, so a combination of flags other than Line with
               // CloseSubpath falls into one of the throwing cases.
               switch(intType) {
                  case EPathPointType.Start: {
                        objNew.AddPointInternal(m_objPoints[intIndex], m_objTypes[intIndex]);

                        intIndex++;
                     }
                     break;
                  case EPathPointType.Line:
                  case EPathPointType.Line | EPathPointType.CloseSubpath: {
                        objNew.AddPointInternal(m_objPoints[intIndex], m_objTypes[intIndex]);

                        if((intType & EPathPointType.CloseSubpath) == EPathPointType.CloseSubpath) {
                           // The copied type already carries the close flag; CloseFigure is called
                           // so that objNew marks its following point as the start of a new
                           // figure.
                           objNew.CloseFigure();
                        }

                        intIndex++;
                     }
                     break;
                  case EPathPointType.Bezier: {
                        // Curve from the point already added (index - 1) through the two control
                        // points to the end point at index + 2.
                        objNew.FlatBezierTo(m_objPoints[intIndex - 1], m_objPoints[intIndex], m_objPoints[intIndex + 1], m_objPoints[intIndex + 2], fltFlatness);

                        // The close flag of a curve is carried on its third point, which the
                        // switch never inspects directly.
                        if(this.IsClosedFigureAt(intIndex + 2)) {
                           objNew.CloseFigure();
                        }

                        // Skips the whole triplet of control, control and end points.
                        intIndex += 3;
                     }
                     break;
                  case EPathPointType.CloseSubpath: {
                        throw new ArgumentException($"The point at {intIndex} can not be both {EPathPointType.Start} and {EPathPointType.CloseSubpath}!");
                     }
                  case EPathPointType.Bezier | EPathPointType.CloseSubpath: {
                        throw new ArgumentException($"The point at {intIndex} can not be both {EPathPointType.Bezier} and {EPathPointType.CloseSubpath}!");
                     }
                  default: {
                        throw new ArgumentException($"Unsupported {nameof(PathPointType)} with  value '{intType}'!");
                     }
               }
            }

            // Only the lists are replaced; FillMode and the cached state stay on this instance.
            m_objPoints = objNew.m_objPoints;
            m_objTypes = objNew.m_objTypes;
         }
      }
   }

   public bool IsFlattened {
      get {
         if(m_objTypes != null && m_objTypes.Count > 0) {
            for(int intIndex = 0; intIndex < m_objTypes.Count; intIndex++) {
               EPathPointType
                  intType = m_objTypes[intIndex];

               // Relies on the enum's numeric order: Start and Line compare at or below Line, Line
               // with CloseSubpath is allowed explicitly, and any other value, such as Bezier,
               // makes the path unflattened. Empty or null types count as flat.
               if((intType > EPathPointType.Line) && (intType != (EPathPointType.Line | EPathPointType.CloseSubpath))) {
                  return false;
               }
            }
         }

         return true;
      }
   }

   public void LineTo(in PointF pntEnd) {
      // Always adds a Line point and leaves m_bIsNewFigure untouched, so a pending new figure
      // still applies to the next AddLine or AddBezier.
      AddPointInternal(pntEnd, EPathPointType.Line);
   }

   public void AddLine(float fltStartX, float fltStartY, float fltEndX, float fltEndY) {
      PointF
         pntStart = new(fltStartX, fltStartY),
         pntEnd = new(fltEndX, fltEndY);

      this.AddLine(pntStart, pntEnd);
   }

   public void AddLine(in PointF pntStart, in PointF pntEnd) {
      // The start point opens a figure when one is pending; otherwise it becomes a Line from the
      // previous last point.
      AddPointInternal(pntStart, m_bIsNewFigure ? EPathPointType.Start : EPathPointType.Line);

      m_bIsNewFigure = false;

      this.LineTo(pntEnd);
   }

   public void AddLines(IList<PointF> objPoints) {
      this.AddLines(objPoints, 0, objPoints.Count);
   }

   /// <summary>
   /// intCount includes the first point, so a count of 3 gives one start point and two LineTo
   /// calls. objPoints[intStartIndex] is read even when intCount is zero.
   /// </summary>
   public void AddLines(IList<PointF> objPoints, int intStartIndex, int intCount) {
      AddPointInternal(objPoints[intStartIndex], m_bIsNewFigure ? EPathPointType.Start : EPathPointType.Line);

      m_bIsNewFigure = false;

      for(int intIndex = intStartIndex + 1; intIndex < intStartIndex + intCount; intIndex++) {
         LineTo(objPoints[intIndex]);
      }
   }

   /// <summary>
   /// The curve starts at the current last point; the three added points are control 1, control 2
   /// and the end, all typed Bezier.
   /// </summary>
   public void BezierTo(in PointF pntControl1, in PointF pntControl2, in PointF pntEnd) {
      AddPointInternal(pntControl1, EPathPointType.Bezier);
      AddPointInternal(pntControl2, EPathPointType.Bezier);
      AddPointInternal(pntEnd, EPathPointType.Bezier);

      m_bIsNewFigure = false;
   }

   public void AddBezier(in PointF pntStart, in PointF pntControl1, in PointF pntControl2, in PointF pntEnd) {
      AddPointInternal(pntStart, m_bIsNewFigure ? EPathPointType.Start : EPathPointType.Line);

      m_bIsNewFigure = false;

      BezierTo(pntControl1, pntControl2, pntEnd);
   }

   /// <summary>
   /// The first point starts or continues the figure, and the rest are read as control, control,
   /// end triplets. The bound Count - 2 only admits complete triplets: 7 points give curves at
   /// indices 1 and 4, while with 6 points the last two are ignored.
   /// </summary>
   public void AddBeziers(IList<PointF> objPoints) {
      AddPointInternal(objPoints[0], m_bIsNewFigure ? EPathPointType.Start : EPathPointType.Line);

      m_bIsNewFigure = false;

      for(int intIndex = 1, intCount = objPoints.Count - 2; intIndex < intCount; intIndex += 3) {
         PointF
            pntControl1 = objPoints[intIndex + 0],
            pntControl2 = objPoints[intIndex + 1],
            pntEnd = objPoints[intIndex + 2];

         BezierTo(pntControl1, pntControl2, pntEnd);
      }
   }

   /// <summary>
   /// BezierUtility.Flatten appends points straight into Points, so a Line type is added here for
   /// each new point to keep both lists the same length. The final LineTo adds the end point and,
   /// through AddPointInternal, clears the cached bounds for every point appended here.
   /// </summary>
   public void FlatBezierTo(in PointF pntStart, in PointF pntControl1, in PointF pntControl2, in PointF pntEnd, float fltFlatness) {
      int
         intOldCount = this.Points.Count;

      BezierUtility.Flatten(pntStart, pntControl1, pntControl2, pntEnd, fltFlatness, this.Points);

      for(int intIndex = intOldCount; intIndex < this.Points.Count; intIndex++) {
         this.Types.Add(EPathPointType.Line);
      }

      this.LineTo(pntEnd);
   }

   public void AddFlatBezier(in PointF pntStart, in PointF pntControl1, in PointF pntControl2, in PointF pntEnd, float fltFlatness) {
      // A pending new figure starts at pntStart through MoveTo; otherwise a line connects the
      // previous last point to pntStart.
      if(m_bIsNewFigure) {
         m_bIsNewFigure = false;

         this.MoveTo(pntStart);
      }
      else {
         this.LineTo(pntStart);
      }

      this.FlatBezierTo(pntStart, pntControl1, pntControl2, pntEnd, fltFlatness);
   }

   /// <summary>
   /// Needs at least four points. Each following curve reuses the previous curve's end point as its
   /// start, so 7 points give two curves, 0 to 3 and 3 to 6.
   /// </summary>
   public void AddFlatBeziers(IList<PointF> objPoints, float fltFlatness) {
      PointF
         pntStart = objPoints[0],
         pntControl1 = objPoints[1],
         pntControl2 = objPoints[2],
         pntEnd = objPoints[3];

      AddFlatBezier(pntStart, pntControl1, pntControl2, pntEnd, fltFlatness);

      for(int intPointIndex = 3; intPointIndex + 3 < objPoints.Count; intPointIndex += 3) {
         pntStart = objPoints[intPointIndex];
         pntControl1 = objPoints[intPointIndex + 1];
         pntControl2 = objPoints[intPointIndex + 2];
         pntEnd = objPoints[intPointIndex + 3];

         this.FlatBezierTo(pntStart, pntControl1, pntControl2, pntEnd, fltFlatness);
      }
   }

   public GraphicsPath ToGraphicsPath() {
      // Fewer than two points give an empty GraphicsPath.
      if((m_objPoints is null) || (m_objPoints.Count < 2)) {
         return new GraphicsPath();
      }

      byte[]
         arrTypes = this.Types.ToByteArray();

      // The types are converted to bytes because the GraphicsPath constructor takes point types as
      // a byte array matching the point array.
      return new GraphicsPath(Points.ToArray(), arrTypes, FillMode);
   }

   public PathData ToPathData() {
      // Fewer than two points give a new PathData with nothing assigned.
      if((m_objPoints is null) || (m_objPoints.Count < 2)) {
         return new PathData();
      }

      byte[]
         arrTypes = this.Types.ToByteArray();

      PointF[]
         arrPoints = this.Points.ToArray();

      return new PathData() {
         Points = arrPoints,
         Types = arrTypes
      };
   }

   /// <summary>
   /// Corners are cubic Beziers whose radii are half the corner size, after that size is capped at
   /// the rectangle's size; corners not selected in intCorners stay square. The figure starts on
   /// the right edge below the top-right corner, runs along the top, left and bottom edges and is
   /// closed. A rectangle of 100 by 40 with a corner size of 60 by 60 gets radii of 30 by 20.
   /// </summary>
   public void AddRoundedRectangle(RectangleF rcValue, SizeF szCornerSize, ERectangleCorners intCorners = ERectangleCorners.All) {
      // A zero or negative corner dimension in either direction falls back to a plain rectangle,
      // which normalizes the rectangle itself.
      if(szCornerSize.Width <= 0 || szCornerSize.Height <= 0) {
         this.AddRectangle(rcValue);

         return;
      }

      RectangleUtility.NormalizeRectangleF(ref rcValue);

      szCornerSize.Width = Math.Min(szCornerSize.Width, rcValue.Width);
      szCornerSize.Height = Math.Min(szCornerSize.Height, rcValue.Height);
      szCornerSize.Width *= .50f;
      szCornerSize.Height *= .50f;

      // A corner that is not selected gets a zero size, so the edges on both sides run straight
      // into that corner of the rectangle.
      SizeF
         szTopLeft = (intCorners & ERectangleCorners.TopLeft) == ERectangleCorners.TopLeft ? szCornerSize : Size.Empty,
         szTopRight = (intCorners & ERectangleCorners.TopRight) == ERectangleCorners.TopRight ? szCornerSize : Size.Empty,
         szBottomLeft = (intCorners & ERectangleCorners.BottomLeft) == ERectangleCorners.BottomLeft ? szCornerSize : Size.Empty,
         szBottomRight = (intCorners & ERectangleCorners.BottomRight) == ERectangleCorners.BottomRight ? szCornerSize : Size.Empty;

      PointF
         pntControl1,
         pntControl2,
         pntEnd;

      // MoveTo always adds a Start point, so the shape never connects to the previous figure.
      MoveTo(new PointF(rcValue.Right, rcValue.Top + szTopRight.Height));

      if((intCorners & ERectangleCorners.TopRight) == ERectangleCorners.TopRight) {
         pntControl1 = new PointF(rcValue.Right, rcValue.Top + szTopRight.Height * .44571525f);
         pntControl2 = new PointF(rcValue.Right - szTopRight.Width * .44571525f, rcValue.Top);
         pntEnd = new PointF(rcValue.Right - szTopRight.Width, rcValue.Top);

         BezierTo(pntControl1, pntControl2, pntEnd);
      }

      LineTo(new PointF(rcValue.Left + szTopLeft.Width, rcValue.Top));

      if((intCorners & ERectangleCorners.TopLeft) == ERectangleCorners.TopLeft) {
         pntControl1 = new PointF(rcValue.Left + szTopLeft.Width * .44571525f, rcValue.Top);
         pntControl2 = new PointF(rcValue.Left, rcValue.Top + szTopLeft.Height * .44571525f);
         pntEnd = new PointF(rcValue.Left, rcValue.Top + szTopLeft.Height);

         BezierTo(pntControl1, pntControl2, pntEnd);
      }

      LineTo(new PointF(rcValue.Left, rcValue.Bottom - szBottomLeft.Height));

      if((intCorners & ERectangleCorners.BottomLeft) == ERectangleCorners.BottomLeft) {
         pntControl1 = new PointF(rcValue.Left, rcValue.Bottom - szBottomLeft.Height * .44571525f);
         pntControl2 = new PointF(rcValue.Left + szBottomLeft.Width * .44571525f, rcValue.Bottom);
         pntEnd = new PointF(rcValue.Left + szBottomLeft.Width, rcValue.Bottom);

         BezierTo(pntControl1, pntControl2, pntEnd);
      }

      LineTo(new PointF(rcValue.Right - szBottomRight.Width, rcValue.Bottom));

      if((intCorners & ERectangleCorners.BottomRight) == ERectangleCorners.BottomRight) {
         pntControl1 = new PointF(rcValue.Right - szBottomRight.Width * .44571525f, rcValue.Bottom);
         pntControl2 = new PointF(rcValue.Right, rcValue.Bottom - szBottomRight.Height * .44571525f);
         pntEnd = new PointF(rcValue.Right, rcValue.Bottom - szBottomRight.Height);

         BezierTo(pntControl1, pntControl2, pntEnd);
      }

      CloseFigure();
   }

   /// <summary>
   /// Always four points, top-right, top-left, bottom-left, bottom-right, with the first typed
   /// Start regardless of m_bIsNewFigure, and then closed. Widen's rectangle case steps over
   /// exactly these four points.
   /// </summary>
   public void AddRectangle(RectangleF rcValue) {
      RectangleUtility.NormalizeRectangleF(ref rcValue);

      AddPointInternal(rcValue.GetTopRight(), EPathPointType.Start);
      AddPointInternal(rcValue.GetTopLeft(), EPathPointType.Line);
      AddPointInternal(rcValue.GetBottomLeft(), EPathPointType.Line);
      AddPointInternal(rcValue.GetBottomRight(), EPathPointType.Line);

      CloseFigure();
   }

   public void AddArc(in RectangleF rcBoundary, double dblStartAngleInDegrees, double dblSweepAngleInDegrees) {
      AddArc(rcBoundary, dblStartAngleInDegrees, dblSweepAngleInDegrees, EAngleUnit.Degree);
   }

   /// <summary>
   /// Splits the sweep into pieces of at most a quarter turn, in the direction given by the sign of
   /// dblSweepAngle (the same in degrees and radians). intStart takes the values 0, 3, 6 and 9, so
   /// there are at most four pieces and only the first piece adds a start point. A start of 0 with
   /// a sweep of 135° gives pieces 0°–90° and 90°–135°; a sweep of zero breaks at once and adds
   /// nothing.
   /// </summary>
   public void AddArc(RectangleF rcBoundary, double dblStartAngle, double dblSweepAngle, EAngleUnit intAngleUnit) {
      RectangleUtility.NormalizeRectangleF(ref rcBoundary);

      double
         dblRealStartAngle = intAngleUnit == EAngleUnit.Degree ? dblStartAngle.ConvertDegreesToRadians() : dblStartAngle,
         dblRealSweepAngle = intAngleUnit == EAngleUnit.Degree ? dblSweepAngle.ConvertDegreesToRadians() : dblSweepAngle,
         dblEndAngle = dblRealStartAngle + dblRealSweepAngle,
         dblStart = dblRealStartAngle,
         dblEnd = 0f;

      for(int intStart = 0; intStart < 12; intStart += 3) {
         if(dblSweepAngle > 0) {
            if(dblStart >= dblEndAngle) {
               break;
            }

            dblEnd = Math.Min(dblStart + (Math.PI / 2), dblEndAngle);
         }
         else {
            if(dblStart <= dblEndAngle) {
               break;
            }

            dblEnd = Math.Max(dblStart - (Math.PI / 2), dblEndAngle);
         }

         AddArcPartInternal(rcBoundary, dblStart, dblEnd, intStart == 0);

         // The next piece starts a quarter turn further on; the last piece is cut short by Min or
         // Max, so on the following pass the start reaches the end angle and the loop breaks.
         dblStart += (Math.PI / 2) * Math.Sign(dblSweepAngle);
      }
   }

   /// <summary>
   /// Angles map to points on the ellipse as centre plus (cos t · half width, sin t · half height).
   /// A piece becomes one cubic Bezier whose control points move from each end along the tangent
   /// there, scaled by the radii.
   /// </summary>
   private void AddArcPartInternal(in RectangleF rcBoundary, double dblStartAngleInRadians, double dblEndAngleInRadians, bool bIsFirst) {
      SizeF
         szRadii = new SizeF(rcBoundary.Width * .5f, rcBoundary.Height * .5f);

      PointF
         pntCenter = rcBoundary.GetMiddleCenter();

      float
         fltCosStart = (float)Math.Cos(dblStartAngleInRadians),
         fltSinStart = (float)Math.Sin(dblStartAngleInRadians),
         fltCosEnd = (float)Math.Cos(dblEndAngleInRadians),
         fltSinEnd = (float)Math.Sin(dblEndAngleInRadians),
         fltHalfAngle = (float)((dblEndAngleInRadians - dblStartAngleInRadians) * .5);

      // The half angle is zero only for an empty piece, where the factor would divide by sin 0.
      if(!fltHalfAngle.IsZero()) {
         // The standard cubic apbrirazotion of an arc: control handles of length (4/3)·tan(θ/4) ×
         // radius, written here as (4/3)(1 − cos h)/sin h with h half the angle. For 90°, h = π/4
         // and the factor ≈ 0.5523.
         float
            fltFactor = (float)((4f / 3f) * (1 - Math.Cos(fltHalfAngle)) / Math.Sin(fltHalfAngle));

         if(bIsFirst) {
            PointF
               pntStart = new(
                  fltCosStart * szRadii.Width + pntCenter.X,
                  fltSinStart * szRadii.Height + pntCenter.Y);

            // The start point is skipped when a figure is already open and the last point sits
            // exactly at it; this avoids a duplicate when arcs are chained. A pending new figure
            // always gets the start point, typed Start.
            if(m_bIsNewFigure || this.Points[this.Points.Count - 1] != pntStart) {
               AddPointInternal(pntStart, m_bIsNewFigure ? EPathPointType.Start : EPathPointType.Line);
            }

            m_bIsNewFigure = false;
         }

         PointF
            pntBezier1 = new(
               (fltCosStart - fltFactor * fltSinStart) * szRadii.Width + pntCenter.X,
               (fltSinStart + fltFactor * fltCosStart) * szRadii.Height + pntCenter.Y),
            pntBezier2 = new(
               (fltCosEnd + fltFactor * fltSinEnd) * szRadii.Width + pntCenter.X,
               (fltSinEnd - fltFactor * fltCosEnd) * szRadii.Height + pntCenter.Y),
            pntBezierEnd = new(
               fltCosEnd * szRadii.Width + pntCenter.X,
               fltSinEnd * szRadii.Height + pntCenter.Y);

         this.BezierTo(pntBezier1, pntBezier2, pntBezierEnd);
      }
      else {
         // An empty piece adds its single point, when it is the first piece, and then a Bezier
         // whose control and end points are all that point.
         PointF
            pntArc = new(
               fltCosStart * szRadii.Width + pntCenter.X,
               fltSinStart * szRadii.Height + pntCenter.Y);

         if(bIsFirst) {
            AddPointInternal(pntArc, m_bIsNewFigure ? EPathPointType.Start : EPathPointType.Bezier);

            m_bIsNewFigure = false;
         }

         this.BezierTo(pntArc, pntArc, pntArc);
      }
   }
   #endregion

   #region Constructor
   /// <summary>
   /// The point and type lists stay null until the Points or Types getter, or the code adding
   /// points, creates them.
   /// </summary>
   public Path2D(FillMode intFillMode = DefaultFillMode) {
      m_intFillMode = intFillMode;
   }

   public Path2D(int intCapacity, FillMode intFillMode = DefaultFillMode)
      : this(intFillMode) {
      m_objPoints = new PointFCollection(intCapacity);
      m_objTypes = new PathPointTypeCollection(intCapacity);
   }

   /// <summary>
   /// The capacity comes from objTypes.Count, and both lists are copied into new collections.
   /// </summary>
   public Path2D(IList<PointF> objPoints, IList<EPathPointType> objTypes, FillMode intFillMode = DefaultFillMode)
      : this(intFillMode) {
      int
         intPointsCount = objTypes.Count;

      m_objPoints = new PointFCollection(intPointsCount);
      m_objTypes = new PathPointTypeCollection(intPointsCount);

      m_objTypes.AddRange(objTypes);
      m_objPoints.AddRange(objPoints);
   }

   public Path2D(IList<PointF> objPoints, IList<byte> objTypes, FillMode intFillMode = DefaultFillMode)
      : this(intFillMode) {
      int
         intPointsCount = objTypes.Count;

      m_objPoints = new PointFCollection(intPointsCount);
      m_objTypes = new PathPointTypeCollection(intPointsCount);

      m_objTypes.AddRange(objTypes);
      m_objPoints.AddRange(objPoints);
   }

   /// <summary>
   /// Copies the fill mode, the cached bounds together with the state bit that validates them, and
   /// the pending new-figure flag. The point and type lists are copied into new collections, so the
   /// copy and the source do not share lists; an empty source leaves them null.
   /// </summary>
   public Path2D(Path2D objSource) {
      m_intFillMode = objSource.m_intFillMode;
      m_rcBounds = objSource.m_rcBounds;
      m_bIsNewFigure = objSource.m_bIsNewFigure;
      m_intState = objSource.m_intState;

      if(objSource.m_objTypes is not null && objSource.m_objTypes.Count > 0) {
         if(m_objTypes is null) {
            m_objTypes = new PathPointTypeCollection(objSource.m_objTypes.Count);
         }

         m_objTypes.AddRange(objSource.m_objTypes);
      }

      if(objSource.m_objPoints is not null && objSource.m_objPoints.Count > 0) {
         if(m_objPoints is null) {
            m_objPoints = new PointFCollection(objSource.m_objPoints.Count);
         }

         m_objPoints.AddRange(objSource.m_objPoints);
      }
   }

   /// <summary>
   /// Takes the fill mode, types and points from the GraphicsPath; when either array is null or
   /// empty, both lists stay null.
   /// </summary>
   public Path2D(GraphicsPath objSource) {
      m_intFillMode = objSource.FillMode;

      byte[]
         arrPathTypes = objSource.PathTypes;

      PointF[]
         arrPathPoints = objSource.PathPoints;

      if((arrPathTypes is not null) && (arrPathTypes.Length > 0)
         && (arrPathPoints is not null) && (arrPathPoints.Length > 0)) {
         if(m_objTypes is null) {
            m_objTypes = new PathPointTypeCollection(arrPathTypes.Length);
         }

         m_objTypes.AddRange(arrPathTypes);

         if(m_objPoints is null) {
            m_objPoints = new PointFCollection(arrPathPoints.Length);
         }

         m_objPoints.AddRange(arrPathPoints);
      }
   }

   public Path2D(in RectangleF rcRectangle, FillMode intFillMode = DefaultFillMode)
      : this(intFillMode) {
      this.AddRectangle(rcRectangle);
   }
   #endregion

   #region IInstanceDescriptorProvider Members
   /// <summary>
   /// Forwards to the protected virtual method so subclasses can change the descriptor.
   /// </summary>
   bool IInstanceDescriptorProvider.TryGetInstanceDescriptor(out InstanceDescriptor objOutInstanceDescriptor) {
      return this.TryGetInstanceDescriptor(out objOutInstanceDescriptor);
   }

   protected virtual bool TryGetInstanceDescriptor(out InstanceDescriptor objOutInstanceDescriptor) {
      // Describes the path as a call to the constructor taking point list, type list and fill
      // mode, with arrays of the current points and types; the final true marks the description as
      // complete. The new-figure flag and the cached bounds are not part of it.
      objOutInstanceDescriptor = new InstanceDescriptor(
         typeof(Path2D).GetConstructor(new Type[] { typeof(IList<PointF>), typeof(IList<EPathPointType>), typeof(FillMode) }),
         new object[] { this.Points.ToArray(), this.Types.ToArray(), this.FillMode },
         true);

      return true;
   }
   #endregion

   #region Properties
   /// <summary>
   /// Counts the number of points in the path.
   /// </summary>
   public int Count {
      get {
         // Reports zero for a null list without creating one.
         return m_objPoints is not null ? m_objPoints.Count : 0;
      }
   }

   /// <summary>
   /// Resets a Path to empty.
   /// </summary>
   /// <remarks>
   /// <para><i><u>Usage:</u></i></para>
   /// <para>Resets the path from having any figures or lines.</para>
   /// </remarks>
   public void Reset() {
      // Clears the lists but keeps the collection objects, arms a new figure and clears the state,
      // so the next GetBounds recomputes.
      if(m_objTypes is not null) {
         m_objTypes.Clear();
      }

      if(m_objPoints is not null) {
         m_objPoints.Clear();
      }

      m_bIsNewFigure = true;
      m_intState = EPath2DState.None;

      m_rcBounds = DefaultBounds;
   }

   /// <summary>
   /// Gets the FillMode of the path.
   /// </summary>
   public FillMode FillMode => m_intFillMode;

   /// <inheritdoc cref="FillMode"/>
   public static FillMode GetFillMode(Path2D objPath) {
      return objPath.FillMode;
   }

   /// <summary>
   /// Gets a indicator value whether this path has any types.
   /// </summary>
   public bool HasTypes => ((m_objTypes is not null) && (m_objTypes.Count > 0));

   /// <summary>
   /// Gets the path point types defininig each point.
   /// </summary>
   public PathPointTypeCollection Types {
      get {
         // Reading Types on a path without types creates an empty list, so HasTypes is the way to
         // test without allocating.
         if(m_objTypes is null) {
            m_objTypes = new PathPointTypeCollection();
         }

         return m_objTypes;
      }
   }

   /// <summary>
   /// Gets a indicator value whether this path has any points or not.
   /// </summary>
   public bool HasPoints => ((m_objPoints is not null) && (m_objPoints.Count > 0));

   /// <summary>
   /// Gets the path points.
   /// </summary>
   public PointFCollection Points {
      get {
         // Creates the list on first read, like Types; HasPoints tests without allocating.
         if(m_objPoints is null) {
            m_objPoints = new PointFCollection();
         }

         return m_objPoints;
      }
   }
   #endregion

   #region Figure
   /// <summary>
   /// Starts a new figure without closing the current figure.
   /// All subsequent points added to the path point are added to this new figure.
   /// </summary>
   public void StartFigure() {
      // Only arms the flag; no point is added, so calling it twice in a row leaves the path as it
      // was.
      m_bIsNewFigure = true;
   }

   /// <summary>
   /// Closes the current figure and starts a new figure.
   /// If the current figure contains a sequence of connected lines 
   /// and curves, the method closes the loop by connecting a line 
   /// from the endpoint to the starting point.
   /// </summary>
   public void CloseFigure() {
      // Flags the current last point with CloseSubpath and adds no point: the edge back to the
      // figure's start is implied. On an empty path only the new figure is armed.
      if(m_objTypes != null && m_objTypes.Count > 0) {
         m_objTypes[m_objTypes.Count - 1] |= EPathPointType.CloseSubpath;
      }

      this.StartFigure();
   }

   /// <summary>
   /// Gets a value indicating whether or not the last figure is closed.
   /// </summary>
   public bool IsClosedFigure => ((m_objTypes is not null) && (m_objTypes.Count > 0) && this.IsClosedFigureAt(m_objTypes.Count - 1));

   /// <summary>
   /// Gets a value indicating whether or not the figure at the specified index is closed.
   /// </summary>
   /// <param name="intIndex">The index of the point to check for closing its figure.</param>
   public bool IsClosedFigureAt(int intIndex) => ((m_objTypes is not null) && (m_objTypes.Count > 0) && m_objTypes.IsClosedFigureAt(intIndex));

   /// <summary>
   /// Scans forward from the point after intStartIndex. It returns the first point carrying
   /// CloseSubpath as a closed end, or the point before the next plain Start as an open end, or the
   /// last point. For types S, L, L|C, S, L it returns 2 (closed) from 0 and 4 (open) from 3. The
   /// bound is the point count while the types are read, so both lists must be the same length.
   /// </summary>
   public int GetFigureEndIndex(int intStartIndex, out bool bOutIsClosedFigure) {
      for(int intIndex = intStartIndex + 1; intIndex < this.Points.Count; intIndex++) {
         EPathPointType
            intType = m_objTypes[intIndex];

         bOutIsClosedFigure = (intType & EPathPointType.CloseSubpath) == EPathPointType.CloseSubpath;

         if(bOutIsClosedFigure) {
            return intIndex;
         }
         else if(intType == EPathPointType.Start) {
            bOutIsClosedFigure = false;

            return intIndex - 1;
         }
      }

      bOutIsClosedFigure = false;

      return this.Points.Count - 1;
   }
   #endregion

   #region Point

   private void InvalidateBoundsInternal() {
      // Clearing the Bounds bit makes the next GetBounds recompute the box from the points.
      m_intState &= ~EPath2DState.Bounds;
   }

   /// <summary>
   /// Appends to both lists together and clears the cached bounds; the caller decides whether to
   /// change m_bIsNewFigure.
   /// </summary>
   private void AddPointInternal(in PointF pntPoint, EPathPointType intType) {
      this.Points.Add(pntPoint);
      this.Types.Add(intType);

      this.InvalidateBoundsInternal();
   }

   private void RemovePointAtInternal(int intIndex) {
      m_objPoints.RemoveAt(intIndex);
      m_objTypes.RemoveAt(intIndex);

      this.InvalidateBoundsInternal();
   }

   /// <summary>
   /// Reverses both lists together so each type stays paired with its point.
   /// </summary>
   private void ReverseInternal() {
      this.Points.Reverse();
      this.Types.Reverse();
   }
   #endregion

   #region ICloneable Members
   public Path2D Clone() {
      // A fresh instance built by the copy constructor, with its own point and type lists.
      return new Path2D(this);
   }

   object ICloneable.Clone() {
      return this.Clone();
   }
   #endregion
}
