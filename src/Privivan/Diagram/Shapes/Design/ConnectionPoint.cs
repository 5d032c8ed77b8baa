using System;
using Privivan.Diagram.Shapes;

namespace Privivan.Diagram.Shapes.Design
{
	/// <summary>
	/// A point of a shape that connectors start from (as source) or end at (as sink). It keeps
	/// the connectors that end at it (Sources) and start from it (Sinks) and tells its listeners
	/// when it is connected or disconnected.
	/// </summary>
	public abstract class ConnectionPoint : DisposableObject, IConnectionPoint
	{
		/// <summary>
		/// An empty array of connection points, for designers without any.
		/// </summary>
		public static readonly IConnectionPoint[] EmptyArray = new IConnectionPoint[0];

		private ConnectorCollection m_objSources;
		private ConnectorCollection m_objSinks;

		protected ConnectionPoint(EConnectionPointDirection intDirection, object objId, object objGroupId, EPathFinderDirections intAllowedPathFinderDirections)
		{
			this.Direction = intDirection;
			this.Id = objId;
			this.GroupId = objGroupId;
			this.AllowedPathFinderDirections = intAllowedPathFinderDirections;
		}

		#region Events
		[field: NonSerialized]
		public event ConnectionPointConnectedEventHandler Connecting;

		[field: NonSerialized]
		public event ConnectionPointConnectedEventHandler Connected;

		[field: NonSerialized]
		public event ConnectionPointDisconnectedEventHandler Disconnecting;

		[field: NonSerialized]
		public event ConnectionPointDisconnectedEventHandler Disconnected;

		protected virtual void OnConnecting(ConnectionPointConnectedEventArgs e)
		{
			this.Connecting?.Invoke(this, e);
		}

		protected virtual void OnConnected(ConnectionPointConnectedEventArgs e)
		{
			this.Connected?.Invoke(this, e);
		}

		protected virtual void OnDisconnecting(ConnectionPointDisconnectedEventArgs e)
		{
			this.Disconnecting?.Invoke(this, e);
		}

		protected virtual void OnDisconnected(ConnectionPointDisconnectedEventArgs e)
		{
			this.Disconnected?.Invoke(this, e);
		}

		public void FireOnConnecting(ConnectionPointConnectedEventArgs e)
		{
			this.OnConnecting(e);
		}

		public void FireOnConnected(ConnectionPointConnectedEventArgs e)
		{
			this.OnConnected(e);
		}

		public void FireOnDisconnecting(ConnectionPointDisconnectedEventArgs e)
		{
			this.OnDisconnecting(e);
		}

		public void FireOnDisconnected(ConnectionPointDisconnectedEventArgs e)
		{
			this.OnDisconnected(e);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the connectors that end at this point.
		/// </summary>
		public ConnectorCollection Sources
		{
			get { return m_objSources ?? (m_objSources = new ConnectorCollection()); }
		}

		/// <summary>
		/// Gets the connectors that start from this point.
		/// </summary>
		public ConnectorCollection Sinks
		{
			get { return m_objSinks ?? (m_objSinks = new ConnectorCollection()); }
		}

		/// <summary>
		/// Gets the shape this point belongs to.
		/// </summary>
		public abstract IShape Shape { get; }

		public object Id { get; private set; }

		public object GroupId { get; private set; }

		public EConnectionPointDirection Direction { get; private set; }

		public EPathFinderDirections AllowedPathFinderDirections { get; private set; }
		#endregion

		#region Methods
		/// <summary>
		/// Gets a value indicating whether a connector may run from objSource to this point: the
		/// point must take incoming connectors and the general rules (no loops, no double links)
		/// must allow it.
		/// </summary>
		public virtual bool CanConnectFrom(IConnectionPoint objSource, EConnectionMode intMode)
		{
			if ((this.Direction & EConnectionPointDirection.In) != EConnectionPointDirection.In)
				return false;
			return ConnectorUtility.CanConnectFrom(this, objSource, intMode);
		}

		/// <summary>
		/// Called when the paint order of a connector at this point changed.
		/// </summary>
		protected virtual void OnConnectorShapeIndexChanged(IConnector objConnector)
		{
		}

		void IConnectionPoint.OnConnectorShapeIndexChanged(IConnector objConnector)
		{
			this.OnConnectorShapeIndexChanged(objConnector);
		}
		#endregion

		protected override void Dispose(bool bIsDisposing)
		{
			if (this.IsDisposed == false && bIsDisposing)
			{
				// The connectors belong to their connector shapes; only the lists are dropped.
				m_objSources = null;
				m_objSinks = null;
				Connecting = null;
				Connected = null;
				Disconnecting = null;
				Disconnected = null;
			}

			base.Dispose(bIsDisposing);
		}
	}
}
