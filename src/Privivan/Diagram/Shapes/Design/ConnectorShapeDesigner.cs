using Privivan.Drawing.Transform;

namespace Privivan.Diagram.Shapes.Design
{
	/// <summary>
	/// Designer of connector shapes. A connector follows the connection points it joins, so it is not previewed.
	/// </summary>
	public class ConnectorShapeDesigner : ShapeDesigner
	{
		/// <summary>
		/// Initializes a new instance of <see cref="ConnectorShapeDesigner" />.
		/// </summary>
		/// <param name="objShape">The shape designed.</param>
		public ConnectorShapeDesigner(IShape objShape)
			: base(objShape)
		{
		}

		/// <summary>
		/// Connectors are never previewed; their path follows the connected shapes.
		/// </summary>
		public override PreviewShape CreatePreviewShape(ShapePageView objPageView, ElementTransform2D objTransform)
		{
			throw new System.NotSupportedException();
		}
	}
}
