using Privivan.Drawing.Transform;

namespace Privivan.Diagram.Shapes.Design
{
	/// <summary>
	/// Designer of control shapes (shapes with a rectangle geometry, fill, border and text style): eight resize handles and a rotation handle.
	/// </summary>
	public class ControlShapeDesigner : ShapeDesigner
	{
		/// <summary>
		/// Initializes a new instance of <see cref="ControlShapeDesigner" />.
		/// </summary>
		/// <param name="objShape">The shape designed.</param>
		public ControlShapeDesigner(IShape objShape)
			: base(objShape)
		{
		}

		/// <summary>
		/// Control shapes are rectangles, so the preview is a rectangle.
		/// </summary>
		public override PreviewShape CreatePreviewShape(ShapePageView objPageView, ElementTransform2D objTransform)
		{
			return new RectanglePreviewShape(objPageView, objTransform);
		}	}
}
