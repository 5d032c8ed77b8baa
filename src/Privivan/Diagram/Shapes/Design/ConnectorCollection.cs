using Privivan.Collections;
using Privivan.Diagram.Shapes;

namespace Privivan.Diagram.Shapes.Design
{
	/// <summary>
	/// Handler for the Connecting and Connected events of a connection point.
	/// </summary>
	public delegate void ConnectionPointConnectedEventHandler(object sender, ConnectionPointConnectedEventArgs e);
	/// <summary>
	/// Handler for the Disconnecting and Disconnected events of a connection point.
	/// </summary>
	public delegate void ConnectionPointDisconnectedEventHandler(object sender, ConnectionPointDisconnectedEventArgs e);

	/// <summary>
	/// The connectors that end at (Sources) or start from (Sinks) a connection point. The list
	/// does not own the connectors: their connector shapes do.
	/// </summary>
	public class ConnectorCollection : ListBase<IConnector>
	{
		public ConnectorCollection()
		{
		}

		protected override bool AllowNull
		{
			get { return false; }
		}
	}
}
