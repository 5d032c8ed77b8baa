using System;

namespace Privivan.Diagram.Shapes.Design
{
	/// <summary>
	/// Data of the Connecting and Connected events of a connection point: the connection point at
	/// the other end of the connector and the role it plays there.
	/// </summary>
	public class ConnectionPointConnectedEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of <see cref="ConnectionPointConnectedEventArgs" />.
		/// </summary>
		/// <param name="objOther">Connection point at the other end.</param>
		/// <param name="intOtherType">Role of the other connection point (source or sink).</param>
		public ConnectionPointConnectedEventArgs(IConnectionPoint objOther, EConnectionPointType intOtherType)
		{
			this.Other = objOther;
			this.OtherType = intOtherType;
		}

		/// <summary>
		/// Gets the connection point at the other end.
		/// </summary>
		public IConnectionPoint Other { get; private set; }

		/// <summary>
		/// Gets the role of the other connection point.
		/// </summary>
		public EConnectionPointType OtherType { get; private set; }
	}
}
