/*
 * Closes the polyline into a fillable polygon. Vertices, pen and bounds handling come from the
 * base class, and this class adds a fill mode used both for the path and for direct filling.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Privivan.Drawing.Transform;

namespace Privivan.Drawing.Geometry
{
	[Serializable]
	public class PolygonGeometry2D : PolyLineGeometry2D
	{
		private FillMode m_intFillMode;

		public PolygonGeometry2D(IScaleUnitProvider objScaleUnitProvider, ElementTransform2D objTransform)
			: base(objScaleUnitProvider, objTransform)
		{
		}

		public FillMode FillMode
		{
			get
			{
				return m_intFillMode;
			}
			set
			{
				// Setting the same mode again skips UpdateGeometry.
				if (value != m_intFillMode)
				{
					m_intFillMode = value;
					UpdateGeometry();
				}
			}
		}

		protected override Path2D CreatePathInstance(in Matrix2D mxTransform, float fltBorderInScaleUnits)
		{
			var objBounds = NormalizedBounds;
			var arrPoints = Points.ToArray();
			// Vertices are stored in parent coordinates, so they are shifted to be relative to the
			// bounds: with bounds (10,10,5,5), vertex (12,13) becomes (2,3).
			var pOffset = new PointF(-objBounds.X, -objBounds.Y);
			TransformationUtility.OffsetPoints(arrPoints, arrPoints.Length, pOffset);
			return Path2DUtility.CreatePolygonPath(arrPoints, FillMode, GetPen(), fltBorderInScaleUnits, mxTransform, true, Path2D.DefaultFlatness);
		}

		public override void DrawFill(System.Drawing.Graphics objGraphics, System.Drawing.Brush objBrush)
		{
			PointF[] arrPoints;
			arrPoints = Points.ToArray();
			if (arrPoints.Length != 0 && objBrush != null)
			{
				objGraphics.FillPolygon(objBrush, arrPoints, this.FillMode);
			}
		}

		public override void DrawBorder(System.Drawing.Graphics objGraphics)
		{
			PointF[] arrPoints;
			arrPoints = Points.ToArray();
			// An outline needs at least two vertices, while DrawFill runs with one or more.
			if (arrPoints.Length > 1)
			{
				System.Drawing.Pen objPen;
				objPen = GetPen();
				if (objPen != null)
				{
					objGraphics.DrawPolygon(objPen, arrPoints);
				}
			}
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if (!this.IsDisposed)
			{
			}
			base.Dispose(bIsDisposing);
		}
	}
}
