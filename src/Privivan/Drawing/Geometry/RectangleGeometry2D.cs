/*
 * Defines a per-corner radius value with value equality, and a rectangle geometry whose outline
 * and drawing depend on a border object that supplies separate left, top, right and bottom pens.
 * The geometry owns its border: it clones the border for copies and disposes it with itself. Paths
 * are built from RelativeNormalizedBounds, while direct drawing uses NormalizedBounds.
 */
using System;
using System.Drawing;
using Privivan.Drawing.Transform;

namespace Privivan.Drawing.Geometry
{
	/// <summary>
	/// Four independent radii; the one-argument constructor gives all corners the same value.
	/// </summary>
	public struct RoundedRectangleCornerRadius2D
	{
		public RoundedRectangleCornerRadius2D(float fltRadius)
			: this()
		{
			TopLeft = fltRadius;
			TopRight = fltRadius;
			BottomLeft = fltRadius;
			BottomRight = fltRadius;
		}

		public float TopLeft { get; set; }
		public float TopRight { get; set; }
		public float BottomLeft { get; set; }
		public float BottomRight { get; set; }
		public override int GetHashCode()
		{
			// XOR of the four hashes, so equal values hash alike. Radii moved between corners also
			// give the same hash, for example TopLeft 1 and TopRight 2 against TopLeft 2 and
			// TopRight 1.
			return (TopLeft.GetHashCode() ^ TopRight.GetHashCode()) ^ (BottomLeft.GetHashCode() ^ BottomRight.GetHashCode());
		}
		public static bool operator ==(RoundedRectangleCornerRadius2D objItem1, RoundedRectangleCornerRadius2D objItem2)
		{
			// Exact float comparison per corner; a NaN radius makes a value unequal even to
			// itself.
			return objItem1.TopLeft == objItem2.TopLeft &&
				objItem1.TopRight == objItem2.TopRight &&
				objItem1.BottomLeft == objItem2.BottomLeft &&
				objItem1.BottomRight == objItem2.BottomRight;
		}
		public static bool operator !=(RoundedRectangleCornerRadius2D objItem1, RoundedRectangleCornerRadius2D objItem2)
		{
			return !(objItem1 == objItem2);
		}
		public static bool Equals(RoundedRectangleCornerRadius2D objItem1, RoundedRectangleCornerRadius2D objItem2)
		{
			return objItem1 == objItem2;
		}
		public override bool Equals(object objItem)
		{
			if (objItem is RoundedRectangleCornerRadius2D)
			{
				RoundedRectangleCornerRadius2D objRadius = (RoundedRectangleCornerRadius2D)objItem;
				return Equals(this, objRadius);
			}
			return false;
		}
		public bool Equals(RoundedRectangleCornerRadius2D objItem)
		{
			return Equals(this, objItem);
		}
	}

	[Serializable]
	public class RectangleGeometry2D : ElementGeometry2D
	{
		private RectangleBorder2D m_objBorder;

		/// <summary>
		/// Required for deserialisation
		/// </summary>
		protected RectangleGeometry2D()
		{
		}

		public RectangleGeometry2D(IScaleUnitProvider objScaleUnitProvider, ElementTransform2D objTransform)
			: base(objScaleUnitProvider, objTransform)
		{
		}

		public new RectangleF Bounds
		{
			get
			{
				return base.Bounds;
			}
			set
			{
				base.Bounds = value;
			}
		}
		public RectangleBorder2D Border
		{
			get
			{
				return m_objBorder;
			}
			set
			{
				// Only a different object reference counts as a change and triggers
				// UpdateGeometry.
				if (!object.ReferenceEquals(value, m_objBorder))
				{
					m_objBorder = value;
					UpdateGeometry();
				}
			}
		}

		public System.Drawing.Pen GetLeftPen()
		{
			// Each side pen getter returns null when no border is set.
			if (Border != null)
			{
				return Border.GetLeftPen();
			}
			return null;
		}
		public System.Drawing.Pen GetTopPen()
		{
			if (Border != null)
			{
				return Border.GetTopPen();
			}
			return null;
		}
		public System.Drawing.Pen GetRightPen()
		{
			if (Border != null)
			{
				return Border.GetRightPen();
			}
			return null;
		}
		public System.Drawing.Pen GetBottomPen()
		{
			if (Border != null)
			{
				return Border.GetBottomPen();
			}
			return null;
		}

		protected override Path2D CreatePathInstance(in Matrix2D mxTransform, float fltBorderInScaleUnits)
		{
			var objBounds = RelativeNormalizedBounds;

			var objBorder = Border;
			System.Drawing.Pen objLeftPen = null;
			System.Drawing.Pen objTopPen = null;
			System.Drawing.Pen objRightPen = null;
			System.Drawing.Pen objBottomPen = null;

			if (objBorder != null)
			{
				// Enter is called before the four pens are read and Leave runs in finally, so the
				// pair stays balanced even when CreateRectanglePath throws; without a border all
				// four pens are null.
				objBorder.Enter();
				objLeftPen = Border.GetLeftPen();
				objTopPen = Border.GetTopPen();
				objRightPen = Border.GetRightPen();
				objBottomPen = Border.GetBottomPen();
			}
			try
			{
				return Path2DUtility.CreateRectanglePath(objBounds,
					objLeftPen, objTopPen, objRightPen, objBottomPen, fltBorderInScaleUnits, mxTransform, true);
			}
			finally
			{
				if (objBorder != null)
				{
					objBorder.Leave();
				}
			}
		}

		public override void DrawFill(System.Drawing.Graphics objGraphics, System.Drawing.Brush objBrush)
		{
			var rcBounds = NormalizedBounds;
			if (objBrush != null)
			{
				objGraphics.FillRectangle(objBrush, rcBounds);
			}
		}

		public override void DrawBorder(System.Drawing.Graphics objGraphics)
		{
			var rcBounds = NormalizedBounds;
			if (Border != null)
			{
				// Drawing the border is left entirely to the border object, which is given the
				// absolute bounds.
				Border.Draw(objGraphics, rcBounds);
			}
		}

		protected override Geometry2D CloneCore()
		{
			RectangleGeometry2D objClone;
			objClone = new RectangleGeometry2D();
			if (m_objBorder != null)
			{
				// The border is cloned rather than shared because Dispose disposes m_objBorder, so
				// each geometry needs its own.
				objClone.m_objBorder = m_objBorder.Clone();
			}
			return objClone;
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if (!this.IsDisposed)
			{
				if (bIsDisposing)
				{
					if (m_objBorder != null)
					{
						m_objBorder.Dispose();
						m_objBorder = null;
					}
				}
			}
			base.Dispose(bIsDisposing);
		}
	}
}
