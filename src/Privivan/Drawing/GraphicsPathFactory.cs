using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Privivan.Drawing
{
	/// <summary>
	/// Builds GDI+ paths: rounded rectangles, rectangles with bowed sides, speech balloons, and
	/// widened outlines. Every path returned is new; the caller disposes it.
	/// </summary>
	public static class GraphicsPathFactory
	{
		/// <summary>
		/// The room a balloon with a shadow leaves for it, in pixels, on the right and bottom.
		/// </summary>
		public const int SpeechBalloonShadowSize = 5;

		#region Rounded rectangles

		public static GraphicsPath CreateRoundedRectanglePath(in RectangleF rcBounds, float fltRadius)
		{
			return CreateRoundedRectanglePath(rcBounds, fltRadius, fltRadius, fltRadius, fltRadius);
		}

		/// <summary>
		/// A rectangle with its own radius for each corner; a radius of 0 or less gives a sharp
		/// corner, and no radius exceeds half the shorter side.
		/// </summary>
		public static GraphicsPath CreateRoundedRectanglePath(in RectangleF rcBounds, float fltTopLeftRadius, float fltTopRightRadius, float fltBottomRightRadius, float fltBottomLeftRadius)
		{
			RectangleF rcValue = RectangleUtility.NormalizeRectangleF(rcBounds);
			float fltMaximum = Math.Min(rcValue.Width, rcValue.Height) / 2;

			float fltTopLeft = ClampRadius(fltTopLeftRadius, fltMaximum);
			float fltTopRight = ClampRadius(fltTopRightRadius, fltMaximum);
			float fltBottomRight = ClampRadius(fltBottomRightRadius, fltMaximum);
			float fltBottomLeft = ClampRadius(fltBottomLeftRadius, fltMaximum);

			var objPath = new GraphicsPath();
			objPath.StartFigure();

			AddCornerInternal(objPath, rcValue.Left, rcValue.Top, fltTopLeft, 180);
			AddCornerInternal(objPath, rcValue.Right - 2 * fltTopRight, rcValue.Top, fltTopRight, 270);
			AddCornerInternal(objPath, rcValue.Right - 2 * fltBottomRight, rcValue.Bottom - 2 * fltBottomRight, fltBottomRight, 0);
			AddCornerInternal(objPath, rcValue.Left, rcValue.Bottom - 2 * fltBottomLeft, fltBottomLeft, 90);

			objPath.CloseFigure();
			return objPath;
		}

		private static float ClampRadius(float fltRadius, float fltMaximum)
		{
			return Math.Max(0, Math.Min(fltRadius, fltMaximum));
		}

		/// <summary>
		/// Adds a quarter circle whose bounding square starts at x, y; a zero radius adds the
		/// corner point itself. The path joins each corner to the one before with a line.
		/// </summary>
		private static void AddCornerInternal(GraphicsPath objPath, float fltX, float fltY, float fltRadius, float fltStartAngle)
		{
			if (fltRadius > 0)
			{
				objPath.AddArc(fltX, fltY, 2 * fltRadius, 2 * fltRadius, fltStartAngle, 90);
			}
			else
			{
				PointF pntCorner = new PointF(fltX, fltY);
				objPath.AddLine(pntCorner, pntCorner);
			}
		}

		/// <summary>
		/// A rectangle with rounded corners whose four sides bow outwards by fltSideBulge in their
		/// middle; the whole shape stays inside the bounds.
		/// </summary>
		public static GraphicsPath CreateRoundedSidesRectanglePath(in RectangleF rcBounds, float fltCornerRadius, float fltSideBulge)
		{
			RectangleF rcValue = RectangleUtility.NormalizeRectangleF(rcBounds);
			float fltBulge = Math.Max(0, Math.Min(fltSideBulge, Math.Min(rcValue.Width, rcValue.Height) / 4));
			// The corners sit on the rectangle deflated by the bulge; the sides reach out to the
			// bounds.
			RectangleF rcInner = RectangleF.Inflate(rcValue, -fltBulge, -fltBulge);
			float fltRadius = ClampRadius(fltCornerRadius, Math.Min(rcInner.Width, rcInner.Height) / 2);
			// A cubic Bezier reaches 3/4 of its control points' offset at its middle.
			float fltControl = fltBulge * 4 / 3;

			var objPath = new GraphicsPath();
			objPath.StartFigure();

			AddCornerInternal(objPath, rcInner.Left, rcInner.Top, fltRadius, 180);
			AddSideInternal(objPath, new PointF(rcInner.Left + fltRadius, rcInner.Top), new PointF(rcInner.Right - fltRadius, rcInner.Top), 0, -fltControl);
			AddCornerInternal(objPath, rcInner.Right - 2 * fltRadius, rcInner.Top, fltRadius, 270);
			AddSideInternal(objPath, new PointF(rcInner.Right, rcInner.Top + fltRadius), new PointF(rcInner.Right, rcInner.Bottom - fltRadius), fltControl, 0);
			AddCornerInternal(objPath, rcInner.Right - 2 * fltRadius, rcInner.Bottom - 2 * fltRadius, fltRadius, 0);
			AddSideInternal(objPath, new PointF(rcInner.Right - fltRadius, rcInner.Bottom), new PointF(rcInner.Left + fltRadius, rcInner.Bottom), 0, fltControl);
			AddCornerInternal(objPath, rcInner.Left, rcInner.Bottom - 2 * fltRadius, fltRadius, 90);
			AddSideInternal(objPath, new PointF(rcInner.Left, rcInner.Bottom - fltRadius), new PointF(rcInner.Left, rcInner.Top + fltRadius), -fltControl, 0);

			objPath.CloseFigure();
			return objPath;
		}

		private static void AddSideInternal(GraphicsPath objPath, PointF pntStart, PointF pntEnd, float fltOffsetX, float fltOffsetY)
		{
			PointF pntControl1 = new PointF(pntStart.X + (pntEnd.X - pntStart.X) / 3 + fltOffsetX, pntStart.Y + (pntEnd.Y - pntStart.Y) / 3 + fltOffsetY);
			PointF pntControl2 = new PointF(pntStart.X + (pntEnd.X - pntStart.X) * 2 / 3 + fltOffsetX, pntStart.Y + (pntEnd.Y - pntStart.Y) * 2 / 3 + fltOffsetY);

			objPath.AddBezier(pntStart, pntControl1, pntControl2, pntEnd);
		}

		#endregion

		#region Speech balloons

		private static bool IsTopTail(ESpeechBalloonTailLocation intLocation) => intLocation <= ESpeechBalloonTailLocation.TopFar;
		private static bool IsLeftTail(ESpeechBalloonTailLocation intLocation) => intLocation >= ESpeechBalloonTailLocation.LeftNear && intLocation <= ESpeechBalloonTailLocation.LeftFar;
		private static bool IsRightTail(ESpeechBalloonTailLocation intLocation) => intLocation >= ESpeechBalloonTailLocation.RightNear && intLocation <= ESpeechBalloonTailLocation.RightFar;
		private static bool IsBottomTail(ESpeechBalloonTailLocation intLocation) => intLocation >= ESpeechBalloonTailLocation.BottomNear;

		/// <summary>
		/// The balloon body without the tail: the bounds less the tail's reach on its side (the
		/// tail's width on the left or right, its height on the top or bottom).
		/// </summary>
		public static RectangleF GetSpeechBalloonInnerBounds(in RectangleF rcBounds, ESpeechBalloonTailLocation intTailLocation, SizeF szTailSize)
		{
			RectangleF rcResult = rcBounds;

			if (IsTopTail(intTailLocation))
			{
				rcResult.Y += szTailSize.Height;
				rcResult.Height -= szTailSize.Height;
			}
			else if (IsBottomTail(intTailLocation))
			{
				rcResult.Height -= szTailSize.Height;
			}
			else if (IsLeftTail(intTailLocation))
			{
				rcResult.X += szTailSize.Width;
				rcResult.Width -= szTailSize.Width;
			}
			else if (IsRightTail(intTailLocation))
			{
				rcResult.Width -= szTailSize.Width;
			}

			return rcResult;
		}

		/// <summary>
		/// The bounds less a border of the given width on every side.
		/// </summary>
		public static RectangleF GetSpeechBalloonInnerBounds(in RectangleF rcBounds, ESpeechBalloonTailLocation intTailLocation, int intBorderSize)
		{
			return RectangleF.Inflate(rcBounds, -intBorderSize, -intBorderSize);
		}

		/// <summary>
		/// The outline of a speech balloon in the bounds: a rounded body with a triangular tail on
		/// the given side, its base tailSize wide (along the edge) and reaching to the bounds. The
		/// tail sits at the near end, centre or far end of its edge, moved along the edge by
		/// fltTailEdgeOffset times the edge's length. Room is left for a border of the given width
		/// (drawn by the caller half a border inwards) and for the shadow.
		/// </summary>
		public static GraphicsPath CreateRoundedSpeechBalloon(in Rectangle rcBounds, float fltBalloonCornerSize, ESpeechBalloonTailLocation intTailLocation, SizeF szTailSize, float fltTailEdgeOffset, ESpeechBalloonShadow intShadow, int intBorderSize)
		{
			RectangleF rcOuter = new RectangleF(rcBounds.X, rcBounds.Y, rcBounds.Width - intBorderSize, rcBounds.Height - intBorderSize);

			if (intShadow != ESpeechBalloonShadow.None)
			{
				rcOuter.Width -= SpeechBalloonShadowSize;
				rcOuter.Height -= SpeechBalloonShadowSize;
			}

			RectangleF rcBody = GetSpeechBalloonInnerBounds(rcOuter, intTailLocation, szTailSize);
			var objPath = new GraphicsPath();

			if (rcBody.Width <= 0 || rcBody.Height <= 0)
				return objPath;

			float fltRadius = ClampRadius(fltBalloonCornerSize, Math.Min(rcBody.Width, rcBody.Height) / 2);
			bool bHorizontalEdge = IsTopTail(intTailLocation) || IsBottomTail(intTailLocation);
			float fltEdgeLength = bHorizontalEdge ? rcBody.Width : rcBody.Height;
			float fltBase = bHorizontalEdge ? szTailSize.Width : szTailSize.Height;
			float fltReach = bHorizontalEdge ? szTailSize.Height : szTailSize.Width;
			float fltFree = Math.Max(0, fltEdgeLength - 2 * fltRadius - fltBase);

			// The tail's start, measured along its edge from the left or top end.
			float fltPosition;
			switch ((int)intTailLocation % 3)
			{
				case 0:
					fltPosition = fltRadius + fltTailEdgeOffset * fltEdgeLength;
					break;
				case 1:
					fltPosition = (fltEdgeLength - fltBase) / 2 + fltTailEdgeOffset * fltEdgeLength;
					break;
				default:
					fltPosition = fltEdgeLength - fltRadius - fltBase - fltTailEdgeOffset * fltEdgeLength;
					break;
			}
			fltPosition = Math.Max(fltRadius, Math.Min(fltRadius + fltFree, fltPosition));
			fltBase = Math.Min(fltBase, fltEdgeLength - 2 * fltRadius);

			float fltLeft = rcBody.Left, fltTop = rcBody.Top, fltRight = rcBody.Right, fltBottom = rcBody.Bottom;

			objPath.StartFigure();

			// Clockwise from the top left corner; each edge adds its tail when it has one.
			AddCornerInternal(objPath, fltLeft, fltTop, fltRadius, 180);
			if (IsTopTail(intTailLocation) && fltBase > 0)
			{
				objPath.AddLine(fltLeft + fltPosition, fltTop, fltLeft + fltPosition + fltBase / 2, fltTop - fltReach);
				objPath.AddLine(fltLeft + fltPosition + fltBase / 2, fltTop - fltReach, fltLeft + fltPosition + fltBase, fltTop);
			}
			AddCornerInternal(objPath, fltRight - 2 * fltRadius, fltTop, fltRadius, 270);
			if (IsRightTail(intTailLocation) && fltBase > 0)
			{
				objPath.AddLine(fltRight, fltTop + fltPosition, fltRight + fltReach, fltTop + fltPosition + fltBase / 2);
				objPath.AddLine(fltRight + fltReach, fltTop + fltPosition + fltBase / 2, fltRight, fltTop + fltPosition + fltBase);
			}
			AddCornerInternal(objPath, fltRight - 2 * fltRadius, fltBottom - 2 * fltRadius, fltRadius, 0);
			if (IsBottomTail(intTailLocation) && fltBase > 0)
			{
				objPath.AddLine(fltLeft + fltPosition + fltBase, fltBottom, fltLeft + fltPosition + fltBase / 2, fltBottom + fltReach);
				objPath.AddLine(fltLeft + fltPosition + fltBase / 2, fltBottom + fltReach, fltLeft + fltPosition, fltBottom);
			}
			AddCornerInternal(objPath, fltLeft, fltBottom - 2 * fltRadius, fltRadius, 90);
			if (IsLeftTail(intTailLocation) && fltBase > 0)
			{
				objPath.AddLine(fltLeft, fltTop + fltPosition + fltBase, fltLeft - fltReach, fltTop + fltPosition + fltBase / 2);
				objPath.AddLine(fltLeft - fltReach, fltTop + fltPosition + fltBase / 2, fltLeft, fltTop + fltPosition);
			}

			objPath.CloseFigure();
			return objPath;
		}

		#endregion

		#region WidenAndFill()

		/// <summary>
		/// Turns the path into the outline a pen of the pen's width plus fltBorder draws along it.
		/// With bFill the area inside the path is kept as well, so filling the result covers the
		/// shape and the outer half of its outline. The matrix (may be null) is applied to the
		/// result. No pen and no border leave the path as it is, only transformed.
		/// </summary>
		public static void WidenAndFill(GraphicsPath objPath, in RectangleF rcBounds, Pen objPen, float fltBorder, Matrix mxTransform, bool bFill, float fltFlatness)
		{
			float fltWidth = PenUtility.GetWidth(objPen) + fltBorder;

			if (fltWidth > 0 && objPath.PointCount > 0 && rcBounds.Width >= 0 && rcBounds.Height >= 0)
			{
				using (Pen objWidenPen = objPen != null ? (Pen)objPen.Clone() : new Pen(Color.Black))
				{
					objWidenPen.Width = fltWidth;

					if (bFill)
					{
						using (var objOutline = (GraphicsPath)objPath.Clone())
						{
							objOutline.Widen(objWidenPen, null, fltFlatness);
							objPath.FillMode = FillMode.Winding;
							objPath.AddPath(objOutline, false);
						}
					}
					else
					{
						objPath.Widen(objWidenPen, null, fltFlatness);
					}
				}
			}

			if (mxTransform != null && !mxTransform.IsIdentity)
				objPath.Transform(mxTransform);
		}

		#endregion
	}
}
