using Privivan.Drawing.Transform;

namespace Privivan.Diagram.Shapes.Design
{
	/// <summary>
	/// Designer of group shapes; a group is moved and sized as one rectangle.
	/// </summary>
	public class GroupShapeDesigner : ShapeDesigner
	{
		/// <summary>
		/// Initializes a new instance of <see cref="GroupShapeDesigner" />.
		/// </summary>
		/// <param name="objShape">The shape designed.</param>
		public GroupShapeDesigner(IShape objShape)
			: base(objShape)
		{
		}

		/// <summary>
		/// A group has a rectangle geometry, so the preview is a rectangle.
		/// </summary>
		public override PreviewShape CreatePreviewShape(ShapePageView objPageView, ElementTransform2D objTransform)
		{
			return new RectanglePreviewShape(objPageView, objTransform);
		}	}
}
