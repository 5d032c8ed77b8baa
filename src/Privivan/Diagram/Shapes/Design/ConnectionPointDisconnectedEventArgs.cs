namespace Privivan.Diagram.Shapes.Design
{
	/// <summary>
	/// Data of the Disconnecting and Disconnected events of a connection point.
	/// </summary>
	public class ConnectionPointDisconnectedEventArgs : ConnectionPointConnectedEventArgs
	{
		/// <summary>
		/// Initializes a new instance of <see cref="ConnectionPointDisconnectedEventArgs" />.
		/// </summary>
		/// <param name="objOther">Connection point at the other end.</param>
		/// <param name="intOtherType">Role of the other connection point (source or sink).</param>
		/// <param name="bIsDisposing">True when the connection is dropped because the connector is disposed.</param>
		public ConnectionPointDisconnectedEventArgs(IConnectionPoint objOther, EConnectionPointType intOtherType, bool bIsDisposing)
			: base(objOther, intOtherType)
		{
			this.IsDisposing = bIsDisposing;
		}

		/// <summary>
		/// Gets a value indicating whether the connection is dropped because the connector is disposed.
		/// </summary>
		public bool IsDisposing { get; private set; }
	}
}
