using Privivan.Drawing.Transform;

namespace Privivan.Diagram.Shapes.Design
{
	/// <summary>
	/// Preview shown while a swim lane shape is dragged, resized or rotated.
	/// </summary>
	public class SwimLanePreviewShape : ContainerPreviewShape
	{
		/// <summary>
		/// Initializes a new instance of <see cref="SwimLanePreviewShape" />.
		/// </summary>
		public SwimLanePreviewShape(ShapePageView objPageView, ElementTransform2D objTransform)
			: base(objPageView, objTransform)
		{
		}
	}
}
