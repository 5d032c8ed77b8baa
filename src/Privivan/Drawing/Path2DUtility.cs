/*
 * Builds Path2D outlines for rounded rectangles, rectangles, polygons, polylines and segment
 * lists. Each builder adds the shape, grows it by the extra border plus the pen width, and last of
 * all applies the given transform. When bFill is set, widening keeps only the outer side and
 * rectangles leave out their inner edge; otherwise the outline is widened on both sides. Inputs
 * too short to form a shape give an empty alternate-fill path.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System;
using Privivan.ComponentModel;
using System.ComponentModel.Design.Serialization;

namespace Privivan.Drawing
{
	public static class Path2DUtility
	{
		public static Path2D CreateEmptyPath()
		{
			// Degenerate input gets this empty path, so callers receive a path rather than null.
			return new Path2D(FillMode.Alternate);
		}
		public static Path2D CreateRoundedRectanglePath(RectangleF rcLocation, SizeF szCornerSize,  ERectangleCorners intCorners, Pen objPen, float fltBorder, in Matrix2D mxTransform, bool bFill, float fltFlatness = Path2D.DefaultFlatness)
		{
			Path2D objPath = new Path2D(FillMode.Alternate);
			objPath.AddRoundedRectangle(rcLocation, szCornerSize, intCorners);
			
			// The border adds to the pen width; for example, a border of 2 with a 3-wide pen
			// widens by 5. A total of zero or less leaves the bare shape.
			fltBorder += PenUtility.GetWidth(objPen);
			if(fltBorder > 0F)
			{
				// Filled shapes widen outward only, while outlines widen to both sides of the
				// edge.
				objPath.Widen(fltBorder, objPen.StartCap, objPen.EndCap, objPen.LineJoin, bFill ? EPath2DWidenOptions.Outside : EPath2DWidenOptions.Both, fltFlatness);
			}
			objPath.Transform(mxTransform);
			return objPath;
		}
		public static Path2D CreateRectanglePath(RectangleF rcLocation, Pen objLeftPen, Pen objTopPen, Pen objRightPen, Pen objBottomPen, float fltBorder, in Matrix2D mxTransform, bool bFill)
		{
			Path2D objPath = new Path2D(FillMode.Alternate);
			
			RectangleF rcOutter = rcLocation;
			RectangleF rcInner= rcLocation;
			// Only one shared pen reference takes this uniform branch; equal widths on separate
			// pens do not. For example, a border of 2 and a pen width of 4 give a total of 6, so
			// the outer rectangle grows by 3 and the inner one shrinks by 3 on every side.
			if(objLeftPen == objTopPen && objTopPen == objRightPen && objRightPen == objBottomPen)
			{
				fltBorder += PenUtility.GetWidth(objLeftPen);
				if(fltBorder > 0F)
				{
					rcOutter.InflateF(fltBorder/2F);
					rcInner.DeflateF(fltBorder/2F);
				}
			}
			else{
				
				// With different pens, each edge moves by half of its own total, so the band stays
				// centered on that edge line.
				float fltLeftBorder = fltBorder + PenUtility.GetWidth(objLeftPen);
				if(fltLeftBorder > 0F)
				{
					rcOutter.InflateF(fltLeftBorder/2F,ERectangleEdges.Left);
					rcInner.DeflateF(fltLeftBorder/2F,ERectangleEdges.Left);
				}
				float fltTopBorder = fltBorder + PenUtility.GetWidth(objTopPen);
				if(fltTopBorder > 0F)
				{
					rcOutter.InflateF(fltTopBorder/2F,ERectangleEdges.Top);
					rcInner.DeflateF(fltTopBorder/2F,ERectangleEdges.Top);
				}
				float fltRightBorder = fltBorder + PenUtility.GetWidth(objRightPen);
				if(fltRightBorder > 0F)
				{
					rcOutter.InflateF(fltRightBorder/2F,ERectangleEdges.Right);
					rcInner.DeflateF(fltRightBorder/2F,ERectangleEdges.Right);
				}
				float fltBottomBorder = fltBorder + PenUtility.GetWidth(objBottomPen);
				if(fltBottomBorder > 0F)
				{
					rcOutter.InflateF(fltBottomBorder/2F,ERectangleEdges.Bottom);
					rcInner.DeflateF(fltBottomBorder/2F,ERectangleEdges.Bottom);
				}
			}
			objPath.AddRectangle(rcOutter);
			// For an outline, the inner rectangle is added as a second figure, and alternate
			// filling turns the area between the two rectangles into the frame.
			if(!bFill)
			{
				objPath.StartFigure();
				objPath.AddRectangle(rcInner);
				objPath.CloseFigure();
			}
			objPath.Transform(mxTransform);
			return objPath;
		}
		
		public static Path2D CreatePolygonPath(IList<PointF> objPoints, Pen objPen, float fltBorder, in Matrix2D mxTransform, bool bFill, float fltFlatness = Path2D.DefaultFlatness)
		{
			return CreatePolygonPath(objPoints,FillMode.Alternate, objPen, fltBorder,mxTransform,bFill, fltFlatness);
		}
		
		public static Path2D CreatePolygonPath(IList<PointF> objPoints, FillMode intFillMode, Pen objPen, float fltBorder, in Matrix2D mxTransform, bool bFill, float fltFlatness = Path2D.DefaultFlatness)
		{
			// A polygon needs at least two points, and fewer give an empty path.
			if(objPoints.Count < 2)
			{
				return CreateEmptyPath();
			}
			Path2D objPath = new Path2D(intFillMode);
			// Closing the figure joins the last point back to the first.
			objPath.StartFigure();
			objPath.AddLines(objPoints);
			objPath.CloseFigure();
			
			fltBorder += PenUtility.GetWidth(objPen);
			if(fltBorder > 0F)
			{
				objPath.Widen(fltBorder, objPen.StartCap, objPen.EndCap, objPen.LineJoin, bFill ? EPath2DWidenOptions.Outside : EPath2DWidenOptions.Both, fltFlatness);
			}
			objPath.Transform(mxTransform);
			return objPath;
		}
		public static Path2D CreatePolyLinePath(IList<PointF> objPoints, Pen objPen, float fltBorder, in Matrix2D mxTransform, float fltFlatness = Path2D.DefaultFlatness)
		{
			if(objPoints.Count < 2)
			{
				return CreateEmptyPath();
			}
			Path2D objPath = new Path2D(FillMode.Alternate);
			// Unlike the polygon, these lines stay open, and widening is always two-sided whatever
			// the fill setting.
			objPath.AddLines(objPoints);
			fltBorder += PenUtility.GetWidth(objPen);
			if(fltBorder > 0F)
			{
				objPath.Widen(fltBorder, objPen.StartCap, objPen.EndCap, objPen.LineJoin, EPath2DWidenOptions.Both, fltFlatness);
			}
			objPath.Transform(mxTransform);
			return objPath;
		}
		
		public static Path2D CreateSegmentsPath(IList<Segment2D> objSegments, Pen objPen, float fltBorder, in Matrix2D mxTransform, bool bFill, float fltFlatness = Path2D.DefaultFlatness)
		{
			// An empty segment list gives an empty path.
			if(objSegments.Count <= 0)
			{
				return CreateEmptyPath();
			}
			Path2D objPath = new Path2D(FillMode.Alternate);
			objPath.AddSegments(objSegments);
			
			fltBorder += PenUtility.GetWidth(objPen);
			if(fltBorder > 0F)
			{
				objPath.Widen(fltBorder, objPen.StartCap, objPen.EndCap, objPen.LineJoin, bFill ? EPath2DWidenOptions.Outside : EPath2DWidenOptions.Both, fltFlatness);
			}
			objPath.Transform(mxTransform);
			return objPath;
		}
	}
}
