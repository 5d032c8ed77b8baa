using Privivan.Drawing.Transform;

namespace Privivan.Diagram.Shapes.Design
{
	/// <summary>
	/// Designer of swim lane shapes.
	/// </summary>
	public class SwimLaneShapeDesigner : ContainerShapeDesigner
	{
		/// <summary>
		/// Initializes a new instance of <see cref="SwimLaneShapeDesigner" />.
		/// </summary>
		/// <param name="objShape">The shape designed.</param>
		public SwimLaneShapeDesigner(IShape objShape)
			: base(objShape)
		{
		}

		/// <summary>
		/// Dragging or resizing a swim lane shows a swim lane preview.
		/// </summary>
		public override PreviewShape CreatePreviewShape(ShapePageView objPageView, ElementTransform2D objTransform)
		{
			return new SwimLanePreviewShape(objPageView, objTransform);
		}	}
}
