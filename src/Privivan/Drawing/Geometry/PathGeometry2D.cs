/*
 * Describes a shape made of a collection of path figures plus a fill mode. CreatePathInstance
 * builds the outline by letting every figure append itself to one Path2D. GetTransformedFigures
 * returns the figures under the geometry's own transform combined with a caller's transform. The
 * figure collection is created lazily on first access, and DrawFill and DrawBorder draw nothing
 * here.
 */
using System;
using System.Drawing;
using Privivan.Drawing.Transform;
using System.Drawing.Drawing2D;

namespace Privivan.Drawing.Geometry
{
	public class PathGeometry2D : ElementGeometry2D
	{
		[Flags]
		[Serializable]
		private enum EPathGeometryFlags : ushort
		{
			None = 0,
			Invalid = 1,
			Dirty = 2,
			BoundsValid = 4
		}

		private PathFigure2DCollection m_objFigures;
		private FillMode m_intFillMode;

		protected PathGeometry2D()
		{

		}

		public PathGeometry2D(IScaleUnitProvider objScaleUnitProvider, ElementTransform2D objTransform)
			: base(objScaleUnitProvider, objTransform)
		{

		}

		public PathFigure2DCollection Figures
		{
			get
			{
				// Created on first read, so IsEmpty and every other reader of Figures allocates an
				// empty collection rather than seeing null.
				if (m_objFigures == null)
				{
					m_objFigures = new PathFigure2DCollection();
				}
				return m_objFigures;
			}
		}

		public bool IsEmpty
		{
			get
			{
				return (Figures.Count <= 0);
			}
		}

		public FillMode FillMode
		{
			get
			{
				return m_intFillMode;
			}
			set
			{
				m_intFillMode = value;
			}
		}

		/// <summary>
		/// The geometry's own transform followed by the given one; a missing transform counts as
		/// identity.
		/// </summary>
		private Matrix2D GetCombinedMatrix(Transform2D objTransform)
		{
			Matrix2D mxResult = this.Transform != null ? this.Transform.GetValue() : Matrix2D.Identity;

			if (objTransform != null)
				mxResult.MultiplyAppend(objTransform.GetValue());

			return mxResult;
		}

		public PathFigure2DCollection GetTransformedFigures(Transform2D objTransform)
		{
			Matrix2D mxTransform;
			mxTransform = GetCombinedMatrix(objTransform);
			PathFigure2DCollection objFigures = null;
			// With no own transform and a null argument the combined matrix is identity, and the
			// live Figures collection itself is returned, so caller edits reach this geometry; any
			// other matrix yields a new collection of transformed copies in the same order.
			if (mxTransform.IsIdentity)
			{
				objFigures = Figures;
			}
			else
			{
				objFigures = new PathFigure2DCollection();
				for (int intIndex = 0; intIndex < Figures.Count; intIndex++)
				{
					PathFigure2D objFigure;
					objFigure = Figures[intIndex];
					objFigures.Add(objFigure.GetTransformedCopy(mxTransform));
				}
			}
			return objFigures;
		}

		protected override Path2D CreatePathInstance(in Matrix2D mxTransform, float fltBorderInScaleUnits)
		{
			Pen objPen = null;
			// Requires some tweaking in order to be able to apply the transformation on 
			// the nested shapes.
			Path2D objPath;
			objPath = new Path2D(FillMode.Alternate);
			for (int intIndex = 0; intIndex < Figures.Count; intIndex++)
			{
				// Each figure gets this geometry's FillMode, no pen, and the border width and
				// matrix unchanged, in collection order.
				Figures[intIndex].AddToPath(objPath, FillMode, objPen, fltBorderInScaleUnits, mxTransform);
			}
			return objPath;
		}

		public override void DrawFill(System.Drawing.Graphics objGraphics, System.Drawing.Brush objBrush)
		{
		}

		public override void DrawBorder(System.Drawing.Graphics objGraphics)
		{
		}

		protected override Geometry2D CloneCore()
		{
			PathGeometry2D objClone = new PathGeometry2D();
			objClone.m_intFillMode = m_intFillMode;
			// An empty source leaves the clone's collection uncreated until its Figures property
			// is first read.
			if (m_objFigures != null && m_objFigures.Count > 0)
			{
				objClone.Figures.AddRange(m_objFigures);
			}
			return objClone;
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if (!this.IsDisposed)
			{
				if (bIsDisposing)
				{
					m_objFigures = null;
				}
			}
			base.Dispose(bIsDisposing);
		}
	}
}
