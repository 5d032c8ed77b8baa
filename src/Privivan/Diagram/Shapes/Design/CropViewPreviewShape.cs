using Privivan.Drawing.Transform;

namespace Privivan.Diagram.Shapes.Design
{
	/// <summary>
	/// Preview shown while a crop view is dragged or resized. It attaches itself to the crop image,
	/// so the darkened area follows the frame while it moves, and paints the crop frame with its
	/// own bounds.
	/// </summary>
	public class CropViewPreviewShape : RectanglePreviewShape, ICropViewShape
	{
		/// <summary>
		/// Initializes a new instance of <see cref="CropViewPreviewShape" />.
		/// </summary>
		public CropViewPreviewShape(ShapePageView objPageView, ElementTransform2D objTransform)
			: base(objPageView, objTransform)
		{
		}

		/// <summary>
		/// Gets the crop outline of the crop view this preview stands for.
		/// </summary>
		public EImageCropShapeType CropShapeType
		{
			get
			{
				CropViewShape objViewShape = this.SourceShape as CropViewShape;
				return objViewShape != null ? objViewShape.CropShapeType : EImageCropShapeType.Rectangle;
			}
		}

		/// <summary>
		/// Attaches the preview to the source crop view and to its crop image.
		/// </summary>
		public override void Attach(IShape objSourceShape)
		{
			base.Attach(objSourceShape);

			CropViewShape objViewShape = objSourceShape as CropViewShape;
			if (objViewShape != null && objViewShape.CropImageShape != null)
			{
				objViewShape.CropImageShape.AttachPreviewShape(this);
				CanvasElementUtility.Invalidate(objViewShape.CropImageShape);
			}
		}

		/// <summary>
		/// Paints the crop frame of the source crop view with this preview's bounds.
		/// </summary>
		protected override void OnPaint(ShapePaintEventArgs e)
		{
			CropViewShape objViewShape = this.SourceShape as CropViewShape;
			if (e.Drawing.ShouldRenderPreviewShapes == true && objViewShape != null)
			{
				CropViewShape.OnPaint(e, objViewShape, this);
			}
			else
			{
				base.OnPaint(e);
			}
		}

		/// <summary>
		/// Detaches the preview from the crop image.
		/// </summary>
		protected override void Dispose(bool bIsDisposing)
		{
			if (this.IsDisposed == false && bIsDisposing == true)
			{
				CropViewShape objViewShape = this.SourceShape as CropViewShape;
				if (objViewShape != null && objViewShape.CropImageShape != null && ReferenceEquals(objViewShape.CropImageShape.ViewPreviewShape, this))
				{
					objViewShape.CropImageShape.DetachPreviewShape(this);
					CanvasElementUtility.Invalidate(objViewShape.CropImageShape);
				}
			}

			base.Dispose(bIsDisposing);
		}
	}
}
