/*
 * A list of segments that can report the union of their bounds and move every segment by the same
 * offset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Privivan.Collections;

namespace Privivan.Drawing;

/// <summary>
/// List of segments.
/// </summary>
public class Segment2DCollection : CollectionBase<Segment2D>
{
	public Segment2DCollection() { }
	
	public Segment2DCollection(Int32 intCapacity)
		: base(intCapacity) { }

	public RectangleF GetNormalizedBounds()
	{
		RectangleF  objBounds = default(RectangleF);
		for (Int32 intI = 0; intI < Count; intI++) {
			Segment2D   objSegment = this[intI];
			
			// The first segment's bounds seed the result and later ones are unioned in. With no
			// segments, the default all-zero rectangle is returned.
			if (intI == 0)
			{
				objBounds = objSegment.GetBounds();
			}
			else
			{
				RectangleF objS = objSegment.GetBounds();
				RectangleUtility.UnionF(ref objBounds,
				                        objS);
			}
		}
		return objBounds;
	}

	public void Offset(in PointF pntOffset)
	{
		for (Int32 intI = 0; intI < Count; intI++) {
			this[intI].Offset(pntOffset);
		}
	}

	/// <summary>
	/// Packs the two components into a PointF and reuses the other overload.
	/// </summary>
	public void Offset(Single fltOffsetX,
	                   Single fltOffsetY)
	{
		PointF pntOffset = new PointF(fltOffsetX, fltOffsetY);
		Offset(in pntOffset);
	}
}
