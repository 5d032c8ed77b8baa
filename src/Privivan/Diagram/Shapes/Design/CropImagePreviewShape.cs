using Privivan.Drawing.Transform;

namespace Privivan.Diagram.Shapes.Design
{
	/// <summary>
	/// Preview shown while a crop image is dragged or resized: the image is painted through the
	/// preview's bounds and darkened outside the crop view, as the crop image paints itself.
	/// </summary>
	public class CropImagePreviewShape : RectanglePreviewShape
	{
		/// <summary>
		/// Initializes a new instance of <see cref="CropImagePreviewShape" />.
		/// </summary>
		public CropImagePreviewShape(ShapePageView objPageView, ElementTransform2D objTransform)
			: base(objPageView, objTransform)
		{
		}

		/// <summary>
		/// Paints the source crop image with this preview's bounds.
		/// </summary>
		protected override void OnPaint(ShapePaintEventArgs e)
		{
			if (e.Drawing.ShouldRenderPreviewShapes == true && this.SourceShape is CropImageShape objCropImageShape)
			{
				CropImageShape.OnPaint(e, objCropImageShape, this, objCropImageShape.HasFormat ? objCropImageShape.Format.Transform : null);
			}
			else
			{
				base.OnPaint(e);
			}
		}
	}
}
