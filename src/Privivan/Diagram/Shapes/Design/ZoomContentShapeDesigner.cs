using Privivan.Drawing.Transform;

namespace Privivan.Diagram.Shapes.Design
{
	/// <summary>
	/// Designer of zoom content shapes.
	/// </summary>
	public class ZoomContentShapeDesigner : ShapeDesigner
	{
		/// <summary>
		/// Initializes a new instance of <see cref="ZoomContentShapeDesigner" />.
		/// </summary>
		/// <param name="objShape">The shape designed.</param>
		public ZoomContentShapeDesigner(IShape objShape)
			: base(objShape)
		{
		}

		/// <summary>
		/// A zoom content shape has a rectangle geometry, so the preview is a rectangle.
		/// </summary>
		public override PreviewShape CreatePreviewShape(ShapePageView objPageView, ElementTransform2D objTransform)
		{
			return new RectanglePreviewShape(objPageView, objTransform);
		}	}
}
