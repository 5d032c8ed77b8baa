using Privivan.Drawing.Geometry;
using Privivan.Drawing.Transform;

namespace Privivan.Diagram.Shapes.Design
{
	/// <summary>
	/// Preview shown while a rectangular shape is dragged, resized or rotated.
	/// </summary>
	public class RectanglePreviewShape : PreviewShape
	{
		/// <summary>
		/// Initializes a new instance of <see cref="RectanglePreviewShape" />.
		/// </summary>
		public RectanglePreviewShape(ShapePageView objPageView, ElementTransform2D objTransform)
			: base(objPageView, objTransform)
		{
		}

		/// <summary>
		/// The preview has a rectangle geometry, like the shape it stands for.
		/// </summary>
		protected override ElementGeometry2D CreatePreviewGeometryInstance(ElementTransform2D objTransform)
		{
			return new RectangleGeometry2D(this, objTransform);
		}
	}
}
