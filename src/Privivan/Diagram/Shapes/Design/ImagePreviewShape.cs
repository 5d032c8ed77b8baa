using System.Drawing;
using Privivan.Drawing.Transform;

namespace Privivan.Diagram.Shapes.Design
{
	/// <summary>
	/// Preview shown while an image shape is dragged, resized or rotated: the image of the source
	/// shape is drawn into the preview bounds under the preview tint.
	/// </summary>
	public class ImagePreviewShape : RectanglePreviewShape
	{
		/// <summary>
		/// Initializes a new instance of <see cref="ImagePreviewShape" />.
		/// </summary>
		public ImagePreviewShape(ShapePageView objPageView, ElementTransform2D objTransform)
			: base(objPageView, objTransform)
		{
		}

		/// <summary>
		/// Draws the source image into the preview's bounds, then the tint of the base preview.
		/// </summary>
		protected override void OnPaint(ShapePaintEventArgs e)
		{
			if (e.Drawing.ShouldRenderPreviewShapes == true && this.SourceShape is IImageShape objImageShape)
			{
				Image objImage = objImageShape.Image;
				RectangleF rcBounds = this.RelativeNormalizedBounds;
				if (objImage != null && rcBounds.Width > 0f && rcBounds.Height > 0f)
				{
					// The same Image instance may be drawn by the source shape on another thread.
					lock (objImage)
					{
						e.Graphics.DrawImage(objImage, rcBounds);
					}
				}
			}

			base.OnPaint(e);
		}
	}
}
