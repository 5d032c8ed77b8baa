using System;

using Privivan.Diagram.Shapes.Design;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// Connector interface.
	/// </summary>
	public interface IConnector : 
		IDisposable
	{
		#region Properties
		/// <summary>
		/// Gets the ConnectorShape.
		/// </summary>
		/// <value>The ConnectorShape.</value>
		IConnectorShape ConnectorShape
		{
			// The shape that draws this connector on the page.
			get;
		}
		
		/// <summary>
		/// Gets the Source.
		/// </summary>
		/// <value>The Source.</value>
		IConnectionPoint Source
		{
			// The connection point the connector starts from.
			get;
		}
		
		/// <summary>
		/// Gets the Sink.
		/// </summary>
		/// <value>The Sink.</value>
		IConnectionPoint Sink
		{
			// The connection point the connector ends at.
			get;
		}
		
		/// <summary>
		/// Gets if it is connected.
		/// </summary>
		/// <value>IsConnected.</value>
		bool IsConnected
		{
			// Whether both ends are currently attached to connection points.
			get;
		}
		#endregion
	}
}
