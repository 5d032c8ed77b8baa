using System;

using Privivan.Ui;
using Privivan.Diagram.Shapes;

namespace Privivan.Diagram.Shapes.Design
{
	/// <summary>
	/// An anchor on a shape that connectors start from or end at; it tracks attached connectors as
	/// Sources and Sinks.
	/// </summary>
	public interface IConnectionPoint : 
		IDisposable,
		IDisposableObject
	{
		#region Events
		/// <summary>
		/// Raised when the connection is in progress.
		/// </summary>
		event ConnectionPointConnectedEventHandler Connecting;

		/// <summary>
		/// Raised when the connection has been established.
		/// </summary>
		event ConnectionPointConnectedEventHandler Connected;

		/// <summary>
		/// Raised when the disconnection is in progress.
		/// </summary>
		event ConnectionPointDisconnectedEventHandler Disconnecting;
		
		/// <summary>
		/// Raised when the connection has been removed.
		/// </summary>
		event ConnectionPointDisconnectedEventHandler Disconnected;
		
		/// <summary>
		/// Raises the Connecting event.
		/// </summary>
		/// <param name="e">ConnectionPointConnectedEventArgs instance
		/// containing the event data.</param>
		void FireOnConnecting(ConnectionPointConnectedEventArgs e);

		/// <summary>
		/// Raises the Connected event.
		/// </summary>
		/// <param name="e">ConnectionPointConnectedEventArgs instance
		/// containing the event data.</param>
		void FireOnConnected(ConnectionPointConnectedEventArgs e);

		/// <summary>
		/// Raises the Disconnecting event.
		/// </summary>
		/// <param name="e">ConnectionPointDisconnectedEventArgs instance
		/// containing the event data.</param>
		void FireOnDisconnecting(ConnectionPointDisconnectedEventArgs e);
		
		/// <summary>
		/// Raises the Disconnected event.
		/// </summary>
		/// <param name="e">ConnectionPointDisconnectedEventArgs instance
		/// containing the event data.</param>
		void FireOnDisconnected(ConnectionPointDisconnectedEventArgs e);
		#endregion

		#region Properties
		/// <summary>
		/// Gets the Sources.
		/// </summary>
		/// <value>The Sources.</value>
		ConnectorCollection Sources
		{
			// Connectors recorded in this point's Sources collection.
			get;
		}
		
		/// <summary>
		/// Gets the Sinks.
		/// </summary>
		/// <value>The Sinks.</value>
		ConnectorCollection Sinks
		{
			// Connectors recorded in this point's Sinks collection.
			get;
		}
		#endregion
		
		#region Methods
		/// <summary>
		/// Gets a value indicating if the IConnectionPoint can be connected from 
		/// this connection point.
		/// </summary>
		/// <param name="objSource">IConnectionPoint to be evaluated.</param>
		/// <param name="intMode">EConnectionMode.</param>
		/// <returns><c>true</c> if it can be connected; otherwise, <c>false</c>.</returns>
		bool CanConnectFrom(IConnectionPoint objSource, EConnectionMode intMode);

		/// <summary>
		/// Gets the Shape.
		/// </summary>
		/// <value>The Shape.</value>
		IShape Shape
		{
			// The shape this point belongs to.
			get;
		}
		
		/// <summary>
		/// Gets the Id.
		/// </summary>
		/// <value>The Id.</value>
		object Id
		{
			// Key that GetConnectionPointById looks points up by; compare it with Equals, since
			// the type is object.
			get;
		}
		
		/// <summary>
		/// Gets the GroupId.
		/// </summary>
		/// <value>The GroupId.</value>
		object GroupId
		{
			// Group key shared by related points; compare it with Equals, since the type is
			// object.
			get;
		}
		
		/// <summary>
		/// Gets the Direction.
		/// </summary>
		/// <value>The Direction.</value>
		EConnectionPointDirection Direction
		{
			// Flags enum, so Any means both In and Out. For example, In has the value 2 and Any
			// has the value 3.
			get;
		}
		
		/// <summary>
		/// Gets the AllowedPathFinderDirections.
		/// </summary>
		/// <value>The AllowedPathFinderDirections.</value>
		EPathFinderDirections AllowedPathFinderDirections
		{
			// Directions the path finder may use when it routes a connector through this point.
			get;
		}
		#endregion

		#region Notifiers
		/// <summary>
		/// Called when the IConnectorShape index changes.
		/// </summary>
		/// <param name="objConnector">Connector.</param>
		void OnConnectorShapeIndexChanged(IConnector objConnector);
		#endregion
	}
}
