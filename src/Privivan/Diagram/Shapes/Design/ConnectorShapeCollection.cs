/*
 * Collection type for the child shapes of a connector page layer.
 */
using Privivan.Ui;

namespace Privivan.Diagram.Shapes.Design
{
	public sealed class ConnectorShapeCollection : ShapeCollection
	{
		public ConnectorShapeCollection(ConnectorShapePageLayer objOwner)
		: base(objOwner)
		{
		}
	}
}
