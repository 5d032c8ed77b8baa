using Privivan.Drawing.Transform;

namespace Privivan.Diagram.Shapes.Design
{
	/// <summary>
	/// Designer of line connector shapes.
	/// </summary>
	public class LineConnectorShapeDesigner : ConnectorShapeDesigner
	{
		/// <summary>
		/// Initializes a new instance of <see cref="LineConnectorShapeDesigner" />.
		/// </summary>
		/// <param name="objShape">The shape designed.</param>
		public LineConnectorShapeDesigner(IShape objShape)
			: base(objShape)
		{
		}
	}
}
