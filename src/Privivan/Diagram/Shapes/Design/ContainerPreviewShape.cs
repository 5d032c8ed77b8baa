using Privivan.Drawing.Transform;

namespace Privivan.Diagram.Shapes.Design
{
	/// <summary>
	/// Preview shown while a container shape is dragged, resized or rotated.
	/// </summary>
	public class ContainerPreviewShape : RectanglePreviewShape
	{
		/// <summary>
		/// Initializes a new instance of <see cref="ContainerPreviewShape" />.
		/// </summary>
		public ContainerPreviewShape(ShapePageView objPageView, ElementTransform2D objTransform)
			: base(objPageView, objTransform)
		{
		}
	}
}
