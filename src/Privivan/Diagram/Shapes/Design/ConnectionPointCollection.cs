/*
 * Concrete sealed connection point list that holds any IConnectionPoint implementation.
 */
namespace Privivan.Diagram.Shapes.Design
{
	public sealed class ConnectionPointCollection : ConnectionPointBaseCollection<IConnectionPoint>
	{
		#region Constructors

		public ConnectionPointCollection()
		{
		}

		#endregion
	}
}
