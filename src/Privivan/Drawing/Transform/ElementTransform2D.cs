/*
 * Places a drawn element by location, size and rotation, and exposes the resulting matrix through
 * the cached base. Setters invalidate the cache only on a real change. GetTransformCore rebuilds
 * from the normalized bounds, rotating about the element's centre and then translating. DrawImage
 * applies this matrix to a Graphics for one draw and restores the original transform.
 * AdjustByShapeSize produces a new transform when the containing shape is resized or mirrored.
 * Cloning goes through the copy constructor, and TryGetInstanceDescriptor lets designers recreate
 * an instance from location, size and rotation.
 */
using Privivan.ComponentModel;
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Reflection;

using Privivan.Ui.Serialization;

namespace Privivan.Drawing.Transform
{
	[Serializable]
	[System.Diagnostics.DebuggerDisplay("{GetType().Name}, X = {Location.X}, Y = {Location.Y}, Width = {Size.Width}, Height = {Size.Height}, Rotation = {Rotation}")]
	public class ElementTransform2D : CachedTransform2D
	{
		#region Constants

		public const float DefaultRotation = 0;

		#endregion
		#region Fields

		private PointF m_pntLocation;
		private SizeF m_szSize;
		private float m_fltRotation;

		#endregion


		#region Methods

		/// <summary>
		/// Draws nothing when the relative normalized bounds are empty. The original Graphics
		/// transform is read first and written back afterwards, so the element's matrix only
		/// affects this one image.
		/// </summary>
		public void DrawImage(Graphics objGraphics, Image objImage, ImageAttributes objImageAttributes)
		{
			RectangleF rcTransformedRelativeNormalizedBounds = RelativeNormalizedBounds;

			if (rcTransformedRelativeNormalizedBounds.Width > 0 && rcTransformedRelativeNormalizedBounds.Height > 0)
			{
				using (System.Drawing.Drawing2D.Matrix objMatrix = objGraphics.Transform)
				{
					Matrix2D matShapeTransform = this.GetValue();

					// Prepended, so the Size-based Flip adjustment acts in the element's own space
					// before the rotation and translation.
					matShapeTransform.Flip(this.Size, System.Drawing.Drawing2D.MatrixOrder.Prepend);

					// Skipping identity avoids an unneeded matrix multiply on the Graphics.
					if (!matShapeTransform.IsIdentity)
						GraphicsExtension.MultiplyTransform(objGraphics, in matShapeTransform, System.Drawing.Drawing2D.MatrixOrder.Prepend);

					ElementTransform2D.DrawImage(objGraphics, objImage, objImageAttributes, rcTransformedRelativeNormalizedBounds);

					objGraphics.Transform = objMatrix;
				}
			}
		}
		/// <summary>
		/// Lock on the ImageAttributes instance so that concurrent draws sharing the same
		/// attributes object run one at a time. GDI+ and drawing exceptions are caught and dropped,
		/// so a failed draw just leaves the image out instead of aborting the caller's paint.
		/// </summary>
		public static void DrawImage(Graphics objGraphics, Image objImage, ImageAttributes objImageAttributes, in RectangleF rcBounds)
		{
			if (rcBounds.Width > 0 && rcBounds.Height > 0)
			{
				try
				{
					if (objImageAttributes != null)
					{
						lock (objImageAttributes)
							objGraphics.DrawImage(objImage, rcBounds, objImageAttributes);
					}
					else
						objGraphics.DrawImage(objImage, rcBounds);
				}
				catch (System.Runtime.InteropServices.ExternalException) { }
				catch (OverflowException) { }
				catch (System.InvalidOperationException) { }
				catch (OutOfMemoryException) { }
			}
		}

		#endregion

		#region ElementTransform2D()

		public ElementTransform2D()
		{
		}

		#endregion

		#region ElementTransform2D(PointF, SizeF, float)

		/// <summary>
		/// This signature is the one TryGetInstanceDescriptor points to, so changing its parameters
		/// breaks designer serialization.
		/// </summary>
		public ElementTransform2D(PointF pntLocation, SizeF szSize, float fltRotation = DefaultRotation)
		{
			m_pntLocation = pntLocation;
			m_szSize = szSize;
			m_fltRotation = fltRotation;
		}

		#endregion
		#region ElementTransform2D(RectangleF, float)

		public ElementTransform2D(in RectangleF rcBounds, float fltRotation = 0)
		{
			m_pntLocation = rcBounds.Location;
			m_szSize = rcBounds.Size;
			m_fltRotation = fltRotation;
		}

		#endregion
		#region ElementTransform2D(ElementTransform2D)

		/// <summary>
		/// Copies only the three inputs; the new instance starts with no cached matrices and builds
		/// its own on first use.
		/// </summary>
		protected ElementTransform2D(ElementTransform2D objOther)
		{
			m_pntLocation = objOther.m_pntLocation;
			m_szSize = objOther.m_szSize;
			m_fltRotation = objOther.m_fltRotation;
		}

		#endregion


		#region Properties

		[TypeConverter(typeof(PointFConverter))]
		public PointF Location
		{
			get { return m_pntLocation; }
			// The equality check keeps reassigning the same value from discarding the cached
			// matrices.
			set
			{
				if (value != m_pntLocation)
				{
					m_pntLocation = value;
					UpdateTransform();
				}
			}
		}

		public SizeF Size
		{
			get { return m_szSize; }
			set
			{
				if (value != m_szSize)
				{
					m_szSize = value;
					UpdateTransform();
				}
			}
		}

		[System.ComponentModel.DefaultValue(DefaultRotation)]
		public float Rotation
		{
			get { return m_fltRotation; }
			set
			{
				if (value != m_fltRotation)
				{
					m_fltRotation = value;
					UpdateTransform();
				}
			}
		}

		[TypeConverter(typeof(RectangleFConverter))]
		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		public RectangleF Bounds
		{
			get { return new RectangleF(this.Location, this.Size); }
			// Sets Location and Size separately, each of which may clear the cache.
			set
			{
				this.Location = value.Location;
				this.Size = value.Size;
			}
		}

		[TypeConverter(typeof(RectangleFConverter))]
		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		public RectangleF NormalizedBounds
		{
			get { return RectangleUtility.NormalizeRectangleF(this.Bounds); }
		}

		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		public RectangleF RelativeBounds
		{
			get { return RectangleUtility.GetRelativeRectangleF(this.Bounds); }
		}

		[TypeConverter(typeof(RectangleFConverter))]
		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		public RectangleF RelativeNormalizedBounds
		{
			get { return RectangleUtility.GetRelativeNormalizedRectangleF(this.Bounds); }
		}

		[TypeConverter(typeof(RectangleFConverter))]
		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		public RectangleF TransformedRelativeNormalizedBounds
		{
			get
			{
				Matrix2D matValue = GetValue();
				RectangleF rcOutVal = this.RelativeNormalizedBounds;

				// Identity matrices leave the rectangle unchanged, so the transform call is
				// skipped.
				if (!matValue.IsIdentity)
					matValue.TransformRectangleF(ref rcOutVal);

				return rcOutVal;
			}
		}

		[TypeConverter(typeof(PointFConverter))]
		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		public PointF NormalizedLocation
		{
			get { return this.NormalizedBounds.Location; }
		}

		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		public SizeF NormalizedSize
		{
			get { return this.NormalizedBounds.Size; }
		}

		#endregion

		#region GetTransformCore()

		/// <summary>
		/// Example: bounds (10, 20, 40, 30) with rotation 90 rotate by 90 about (20, 15), the
		/// centre of the local box, and then translate by (10, 20). The rotation centre uses only
		/// half the width and height because the translation is appended after it. With zero
		/// rotation the result is a pure translation.
		/// </summary>
		protected override Matrix2D GetTransformCore()
		{
			Matrix2D objMatrix = new Matrix2D();

			RectangleF rcNormalizedBounds = this.NormalizedBounds;

			if (Rotation != 0)
			{
				PointF pntCenterOfRotation = new PointF(
					rcNormalizedBounds.Width / 2,
					rcNormalizedBounds.Height / 2);


				objMatrix.RotateAtAppend(Rotation, pntCenterOfRotation);
			}

			objMatrix.TranslateAppend(rcNormalizedBounds.Location);

			return objMatrix;
		}

		#endregion

		#region Clone()

		/// <summary>
		/// Hides the base Clone to return the concrete type; it still goes through the virtual
		/// CloneCore.
		/// </summary>
		new public ElementTransform2D Clone()
		{
			return (ElementTransform2D)base.Clone();
		}

		#endregion
		#region CloneCore()

		public override Transform.Transform2D CloneCore()
		{
			return new ElementTransform2D(this);
		}

		#endregion

		#region TryGetInstanceDescriptor()

		protected override bool TryGetInstanceDescriptor(out InstanceDescriptor objOutInstanceDescriptor)
		{
			// The final true marks the descriptor as complete, so no further properties need to be
			// set after construction.
			objOutInstanceDescriptor = new InstanceDescriptor(typeof(ElementTransform2D).GetConstructor(new Type[] { typeof(PointF), typeof(SizeF), typeof(float) }),
				new object[] { Location, Size, Rotation }
				, true);
			return true;
		}

		#endregion

		#region AdjustByShapeSize()

		/// <summary>
		/// Returns null when either the old or new size has a zero width or height, because the
		/// ratio would be undefined. Callers must handle that null. A negative ratio on an axis
		/// means the shape was mirrored on that axis.
		/// </summary>
		public ElementTransform2D AdjustByShapeSize(SizeF szOldShapeSize, SizeF szNewShapeSize)
		{
			if (!FloatUtility.IsZero(szOldShapeSize.Width) && !FloatUtility.IsZero(szOldShapeSize.Height) &&
				!FloatUtility.IsZero(szNewShapeSize.Width) && !FloatUtility.IsZero(szNewShapeSize.Height))
			{
				SizeF szShapeSizeRatio = new SizeF(szNewShapeSize.Width / szOldShapeSize.Width, szNewShapeSize.Height / szOldShapeSize.Height);
				RectangleF rcOldBounds = this.Bounds;
				float fltRotation = this.Rotation;
				SizeF szAbsShapeSizeRatio = SizeUtility.AbsF(szShapeSizeRatio);


				// Bounds are scaled by the absolute ratio; any mirroring is applied separately
				// below.
				RectangleF rcNewBounds = RectangleUtility.ScaleF(rcOldBounds, szAbsShapeSizeRatio);

				if (szShapeSizeRatio.Width < 0)
				{
					rcNewBounds.FlipX();
					// Moves the box to the mirrored side of the shape's horizontal centre.
					// Example: old width 100 and new width -200 give an absolute ratio of 2. With
					// an old bounds centre X of 20, X grows by (50 - 20) * 2 * 2 = 120.
					rcNewBounds.X += ((Math.Abs(szOldShapeSize.Width / 2) - rcOldBounds.GetCenterX()) * szAbsShapeSizeRatio.Width) * 2;
					// Mirroring reverses the turning direction. When both axes flip, the two
					// negations cancel and the original rotation is kept.
					fltRotation = -fltRotation;
				}

				if (szShapeSizeRatio.Height < 0)
				{
					rcNewBounds.FlipY();
					rcNewBounds.Y += ((Math.Abs(szOldShapeSize.Height / 2) - rcOldBounds.GetCenterY()) * szAbsShapeSizeRatio.Height) * 2;
					fltRotation = -fltRotation;
				}

				return new ElementTransform2D(rcNewBounds, fltRotation);
			}

			return null;
		}

		#endregion
	}
}
