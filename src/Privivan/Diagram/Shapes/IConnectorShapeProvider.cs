using Privivan.Diagram.Shapes.Design;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// IConnectorShapeProvider.
	/// </summary>
	public interface IConnectorShapeProvider
	{
		#region Methods
		/// <summary>
		/// Creates a new ConnectorShape instance.
		/// </summary>
		/// <param name="objSource">Source connection point.</param>
		/// <param name="objSink">Sink connection point.</param>
		/// <returns>New ConnectorShape instance.</returns>
		IConnectorShape CreateConnectorShape(IConnectionPoint objSource, IConnectionPoint objSink);
		#endregion
	}
}
