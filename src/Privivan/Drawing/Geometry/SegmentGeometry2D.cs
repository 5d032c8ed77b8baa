/*
 * Represents a set of segments drawn as one outline with either a normal or a selected pen. Bounds
 * follow the segments whenever they are replaced, and moving the geometry offsets the segments
 * themselves. CreatePathInstance builds a path relative to the bounds with the selected pen.
 * Drawing uses a cached GraphicsPath that UpdateGeometry and Dispose discard.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using Privivan.Drawing.Transform;

namespace Privivan.Drawing.Geometry
{
	[Serializable]
	public class SegmentGeometry2D : ElementGeometry2D
	{
		private ReadOnlySegment2DCollection m_objSegments;
		private Pen2D m_objPen;
		private Pen2D m_objSelectedPen;
		/// <summary>
		/// Cached untransformed path for DrawBorder, built by OutputPath on demand.
		/// </summary>
		private GraphicsPath m_objOutputPath;

		/// <summary>
		/// Required for deserialisation
		/// </summary>
		protected SegmentGeometry2D()
		{
		}

		public SegmentGeometry2D(IScaleUnitProvider objScaleUnitProvider, ElementTransform2D objTransform)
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
				if (value != m_objPen)
				{
					m_objPen = value;
					UpdateGeometry();
				}
			}
		}
		public Pen2D SelectedPen
		{
			get
			{
				return m_objSelectedPen;
			}
			set
			{
				if (value != m_objSelectedPen)
				{
					m_objSelectedPen = value;
					UpdateGeometry();
				}
			}
		}

		public Segment2DCollection Segments
		{
			get
			{
				if (m_objSegments == null)
				{
					m_objSegments = new ReadOnlySegment2DCollection();
				}
				return m_objSegments;
			}
			set
			{
				// The given collection is wrapped in a new read-only collection, and the bounds
				// are recomputed from it.
				m_objSegments = new ReadOnlySegment2DCollection(value);
				var rcBounds = Segments.GetNormalizedBounds();
				SetBoundsCore(rcBounds);
			}
		}

		protected override void SetLocation(PointF pntLocation)
		{
			var rcBounds = NormalizedBounds;
			if (m_objSegments != null)
			{
				// The segments move by the distance between the new location and the current
				// bounds origin: bounds at (10,10) and location (15,8) give an offset of (5,-2),
				// applied before the base class handles the location.
				m_objSegments.Offset(pntLocation.X - rcBounds.X, pntLocation.Y - rcBounds.Y);
			}
			base.SetLocation(pntLocation);
		}

		protected override Path2D CreatePathInstance(in Matrix2D mxTransform, float fltBorderInScaleUnits)
		{
			var rcBounds = NormalizedBounds;
			Matrix2D objTransform;
			objTransform = new Matrix2D();
			// A translation by the negative bounds origin is combined with mxTransform so the path
			// is built relative to the bounds.
			objTransform.TranslatePrepend(-rcBounds.X, -rcBounds.Y);
			objTransform.MultiplyPrepend(mxTransform);
			Pen2D objSelectedPen = this.SelectedPen;
			if (objSelectedPen != null)
			{
				objSelectedPen.Enter();
			}
			// The selected pen, not the normal pen, shapes this path, with its Enter and Leave
			// around the call.
			var objPath = Path2DUtility.CreateSegmentsPath(Segments,
				objSelectedPen != null ? objSelectedPen.GetPen() : null,
				fltBorderInScaleUnits, objTransform, false, this.GetFlatness());
			if (objSelectedPen != null)
			{
				objSelectedPen.Leave();
			}
			return objPath;
		}

		protected override void UpdateGeometry()
		{
			if (m_objOutputPath != null)
			{
				// Disposing the cached path here makes the next OutputPath read rebuild it from
				// the current segments.
				m_objOutputPath.Dispose();
				m_objOutputPath = null;
			}
			base.UpdateGeometry();
		}
		protected GraphicsPath OutputPath
		{
			get
			{
				if (m_objOutputPath == null)
				{
					Path2D objPath;
					objPath = new Path2D(FillMode.Alternate);
					objPath.AddSegments(Segments);
					m_objOutputPath = objPath.ToGraphicsPath();
				}
				return m_objOutputPath;
			}
		}

		public override void DrawFill(System.Drawing.Graphics objGraphics, System.Drawing.Brush objBrush)
		{
		}

		public override void DrawBorder(System.Drawing.Graphics objGraphics)
		{
			DrawBorder(objGraphics, Pen);
		}	
		public void DrawBorder(System.Drawing.Graphics objGraphics, Pen2D objPen)
		{
			if (objPen != null)
			{
				if (m_objSegments != null && m_objSegments.Count > 0)
				{
					GraphicsPath objPath;
					objPath = OutputPath;
					if (objPath != null)
					{
						// Locking on the path serialises use of the shared cached instance with
						// any other code that locks the same object.
						lock (objPath)
						{
							objGraphics.DrawPath(objPen, objPath);
						}
					}
				}
			}
		}
		public void DrawSelectedBorder(System.Drawing.Graphics objGraphics)
		{
			DrawBorder(objGraphics, SelectedPen);
		}

		protected override Geometry2D CloneCore()
		{
			SegmentGeometry2D objClone;
			objClone = new SegmentGeometry2D();
			if (m_objSegments != null && m_objSegments.Count > 0)
			{
				objClone.Segments.AddRange(m_objSegments);
			}
			if (m_objPen != null)
			{
				// Both pens are cloned because Dispose disposes each of them; the cached path is
				// not copied, and the clone builds its own on first draw.
				objClone.m_objPen = m_objPen.Clone();
			}
			if (m_objSelectedPen != null)
			{
				objClone.m_objSelectedPen = m_objSelectedPen.Clone();
			}
			return objClone;
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if (!this.IsDisposed)
			{
				if (bIsDisposing)
				{
					if (m_objOutputPath != null)
					{
						m_objOutputPath.Dispose();
						m_objOutputPath = null;
					}
					if (m_objPen != null)
					{
						m_objPen.Dispose();
						m_objPen = null;
					}

					if (m_objSelectedPen != null)
					{
						m_objSelectedPen.Dispose();
						m_objSelectedPen = null;
					}
					m_objSegments = null;
				}
			}
			base.Dispose(bIsDisposing);
		}
	}
}
