using System;
using System.Drawing;
using Privivan.Diagram.Shapes.Design;
using Privivan.Drawing;
using Privivan.Drawing.Transform;
using static Privivan.Diagram.Shapes.Design.EShapeMoveHandleToOptions;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// Represents an <see cref="IShapeDesigner"/> for an <see cref="ImageShape"/>.
	/// </summary>
	public class ImageShapeDesigner : RectangleShapeDesigner, IImageShapeDesigner
	{
		#region Construction

		/// <summary>
		/// Inititalizes a new instance of the <see cref="ImageShapeDesigner"/> class.
		/// </summary>
		/// <param name="objShape">Target <see cref="IShape"/> object.</param>
		/// <exception cref="ArgumentNullException"><c>objShape</c> is null.</exception>
		public ImageShapeDesigner(IShape objShape)
			: base(objShape)
		{
			// Do nothing else.
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the target <see cref="ImageShape"/> object.
		/// </summary>
		protected new ImageShape Shape
		{
			get { return (ImageShape)base.Shape; }
		}

		#endregion

		#region ShapeDesigner Implementation

		/// <summary>
		/// Determines whether the aspect ratio should be locked.
		/// </summary>
		/// <param name="intOptions">Options used to resize element.</param>
		/// <returns>true to enforce adding new element, otherwise false.</returns>
		/// <remarks>
		/// <para>If <c>intOptions</c> has the specified element, 
		/// this method returns based on element source format, otherwise
		/// this method behaves like <see cref="ShapeDesigner.ShouldLockAspectRatio"/>.
		/// </para>
		/// </remarks>
		public override bool ShouldLockAspectRatio(EShapeMoveHandleToOptions intOptions)
		{
			IShape objShape = Shape;
			// Only while a new shape is being drawn with an image present does the picture force
			// the aspect ratio. Resizing an existing shape follows the base rule.
			return (((IImageShape)GetSourceShape(objShape)).Image != null && (intOptions & New) == New) ||
				   base.ShouldLockAspectRatio(intOptions);
		}

		/// <summary>
		/// Gets size of the element in 100% coordinate space to lock aspect ratio with.
		/// </summary>
		/// <param name="intOptions">Target <see cref="EShapeMoveHandleToOptions"/>.</param>
		/// <returns>A <see cref="SizeF"/> that contains the ratio of the element.</returns> 
		/// <exception cref="InvalidOperationException"><see cref="ShouldLockAspectRatio"/> does not return true.</exception>
		/// <remarks>
		/// <para>If <c>intOptions</c> has the specified element, 
		/// this method returns image ratio, otherwise this method behaves 
		/// like <see cref="ShapeDesigner.GetAspectRatioSize"/>.
		/// </para>
		/// </remarks>
		public override SizeF GetAspectRatioSize(EShapeMoveHandleToOptions intOptions)
		{
			SizeF szResult;
			// The branch matches ShouldLockAspectRatio, so an imageless or existing shape uses the
			// base size. Example: a 640 by 480 image locks the ratio at 4:3.
			if ((intOptions & New) == New)
			{
				Image objImage = Shape.Image;
				if (objImage != null)
				{
					// The image is locked while its size is read, because the same Image instance
					// may be in use by drawing on another thread.
					lock (objImage)
					{
						Size szImage = objImage.Size;
						szResult = szImage.ToSizeF();
					}

					return szResult;
				}
			}

			szResult = base.GetAspectRatioSize(intOptions);
			return szResult;
		}
		#endregion

		#region RectangleShapeDesigner Overriden Methods

		/// <summary>
		/// Gets whether this object allows negative size and flip.
		/// </summary>
		/// <remarks>
		/// <para>If <see cref="AllowNegativeSize"/> is set to true, <see cref="IsNegativeWidth"/> determines whether <see cref="PointF.X"/>
		/// and <see cref="SizeF.Width"/> needs to be switched, otherwise swtiches when the width and height are negative.</para>
		/// <para>
		/// For example, <b>TriangleShape</b> derived class doesn't support negative size.
		/// <b>RectangleF</b> support negative size.
		/// </para>
		/// </remarks>
		public override bool AllowNegativeSize
		{
			get { return true; }
		}

		/// <summary>
		/// Draws drag handles.
		/// </summary>
		/// <param name="objGraphics">A <see cref="Graphics"/> object.</param>
		/// <param name="objPageView">A <see cref="ShapePageView"/> objects to draw drag handles onto.</param>
		/// <param name="intState">A <see cref="ETrackerState"/> to draw shape in.</param>
		protected override void DrawDragHandles(Graphics objGraphics, ShapePageView objPageView, ETrackerState intState)
		{
			// A shape without a border has no visible outline, so a selection rectangle is drawn
			// to show where the shape is.
			if (Shape.Border == null)
			{
				DrawSelectedBorderRectangle(objGraphics, objPageView);
			}

			base.DrawDragHandles(objGraphics, objPageView, intState);
		}

		/// <summary>
		/// Creates a new <see cref="PreviewShape"/> object.
		/// </summary>
		/// <param name="objPageView">A <see cref="ShapePageView"/> to draw preview shape onto.</param>
		/// <param name="objTransform">A <see cref="ElementTransform2D"/> that specifies transform.</param>
		/// <returns>A new instance of the <see cref="PreviewShape"/> object for this shape.</returns>
		public override PreviewShape CreatePreviewShape(ShapePageView objPageView, ElementTransform2D objTransform)
		{
			return new ImagePreviewShape(objPageView, objTransform);
		}
		#endregion
	}
}
