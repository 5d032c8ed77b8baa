using System;
using System.Drawing;
using System.Collections.Generic;
using Privivan.Drawing.Transform;

namespace Privivan.Drawing.Geometry
{
	/// <summary>
	/// Open line through the vertices. Each vertex is stored in the parent's coordinates, as the
	/// bounds are, and this geometry owns and disposes its pen.
	/// </summary>
	[Serializable]
	public class PolyLineGeometry2D : ElementGeometry2D
	{
		private PointFCollection m_objPoints;
		private Pen2D m_objPen;

		/// <summary>
		/// Required for deserialisation
		/// </summary>
		protected PolyLineGeometry2D()
		{
		}

		public PolyLineGeometry2D(IScaleUnitProvider objScaleUnitProvider, ElementTransform2D objTransform)
			: base(objScaleUnitProvider, objTransform)
		{
		}

		public Pen2D Pen
		{
			get
			{
				return m_objPen;
			}
			set
			{
				// Assigning the current pen again does not rebuild the geometry.
				if (value != m_objPen)
				{
					m_objPen = value;
					UpdateGeometry();
				}
			}
		}

		public System.Drawing.Pen GetPen()
		{
			if (Pen != null)
			{
				return Pen.GetPen();
			}
			return null;
		}

		protected PointFCollection Points
		{
			get
			{
				if (m_objPoints == null)
				{
					m_objPoints = new PointFCollection();
				}
				return m_objPoints;
			}
		}

		public PointFCollection Vertices
		{
			get
			{
				return Points;
			}
			set
			{
				// Clear runs before AddRange. Assigning this geometry's own Vertices collection
				// therefore leaves it empty.
				Points.Clear();
				Points.AddRange(value);
				RectangleF objBounds = PointUtility.GetNormalizedBoundsF(Points);
				SetBoundsCore(in objBounds);
			}
		}

		[System.ComponentModel.TypeConverterAttribute(typeof(PointFConverter))]
		public PointF this[int intIndex]
		{
			get
			{
				return Points[intIndex];
			}
			set
			{
				Points[intIndex] = value;
				RectangleF objBounds = PointUtility.GetNormalizedBoundsF(Points);
				SetBoundsCore(in objBounds);
			}
		}

		public int VertexCount
		{
			get
			{
				return Points.Count;
			}
		}

		public void AppendVertex(in PointF pntVertex)
		{
			InsertVertex(pntVertex, Points.Count);
		}

		public void InsertVertex(PointF pntVertex, int intIndex)
		{
			// The bounds grow to take in the new vertex, which is stored as given, like the other
			// vertices. With bounds (10,10,5,5) and vertex (8,12), the bounds become (8,10,7,5)
			// and the stored point is (8,12); the other vertices do not move.
			RectangleF objBounds = this.NormalizedBounds;
			RectangleUtility.UnionF(ref objBounds, in pntVertex);
			// A vertex equal to the one before its insert position is dropped, and then the bounds
			// stay unchanged.
			if (Points.Count == 0 || intIndex <= 0 || Points[intIndex - 1] != pntVertex)
			{
				Points.Insert(intIndex, pntVertex);
				SetBoundsCore(in objBounds);
			}
		}

		/// <summary>
		/// Sets the location of the geometry inside its parent.
		/// </summary>
		protected override void SetLocation(PointF pntLocation)
		{
			RectangleF objBounds = NormalizedBounds;
			var objPoints = Points;
			var intCount = Points.Count;
			// Each point moves by the new location minus the old origin. With the origin at
			// (10,10) and a new location of (15,12), every point shifts by (5,2). This must run
			// before base.SetLocation while NormalizedBounds still holds the old origin.
			PointF pnt = new PointF(pntLocation.X - objBounds.X, pntLocation.Y - objBounds.Y);
			TransformationUtility.OffsetPoints(objPoints, intCount, pnt);
			base.SetLocation(pntLocation);
		}

		protected override Path2D CreatePathInstance(in Matrix2D mxTransform, float fltBorderInScaleUnits)
		{
			var objBounds = NormalizedBounds;
			var arrPoints = Points.ToArray();
			var pOffset = new PointF(-objBounds.X, -objBounds.Y);
			TransformationUtility.OffsetPoints(arrPoints, arrPoints.Length, pOffset);
			return Path2DUtility.CreatePolyLinePath(arrPoints, GetPen(), fltBorderInScaleUnits, mxTransform, Path2D.DefaultFlatness);
		}

		public override void DrawFill(System.Drawing.Graphics objGraphics, System.Drawing.Brush objBrush)
		{
		}

		public override void DrawBorder(System.Drawing.Graphics objGraphics)
		{
			PointF[] arrPoints;
			arrPoints = Points.ToArray();
			// DrawLines needs at least two points.
			if (arrPoints.Length != 0 && arrPoints.Length > 1)
			{
				System.Drawing.Pen objPen;
				objPen = GetPen();
				if (objPen != null)
				{
					try
					{
						objGraphics.DrawLines(objPen, arrPoints);
					}
					catch (System.OutOfMemoryException)
					{
					}
				}
			}
		}

		protected override Geometry2D CloneCore()
		{
			PolyLineGeometry2D objClone;
			objClone = new PolyLineGeometry2D();
			// The pen is cloned, because each geometry disposes its own pen.
			objClone.m_objPen = m_objPen != null ? m_objPen.Clone() : null;
			if (m_objPoints != null && m_objPoints.Count > 0)
			{
				objClone.Points.AddRange(m_objPoints);
			}
			return objClone;
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if (!this.IsDisposed)
			{
				if (bIsDisposing)
				{
					if (m_objPen != null)
					{
						// The pen belongs to this geometry and is disposed with it.
						m_objPen.Dispose();
						m_objPen = null;
					}
					m_objPoints = null;
				}
			}
			base.Dispose(bIsDisposing);
		}
	}
}
