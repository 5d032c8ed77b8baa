using Privivan.Diagram.Shapes.Design;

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
}
