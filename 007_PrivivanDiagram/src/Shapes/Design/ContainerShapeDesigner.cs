using Privivan.Drawing.Transform;

namespace Privivan.Diagram.Shapes.Design
{
	/// <summary>
	/// Designer of container shapes.
	/// </summary>
	public class ContainerShapeDesigner : ControlShapeDesigner
	{
		/// <summary>
		/// Initializes a new instance of <see cref="ContainerShapeDesigner" />.
		/// </summary>
		/// <param name="objShape">The shape designed.</param>
		public ContainerShapeDesigner(IShape objShape)
			: base(objShape)
		{
		}

		/// <summary>
		/// Dragging or resizing a container shows a container preview.
		/// </summary>
		public override PreviewShape CreatePreviewShape(ShapePageView objPageView, ElementTransform2D objTransform)
		{
			return new ContainerPreviewShape(objPageView, objTransform);
		}	}
}
