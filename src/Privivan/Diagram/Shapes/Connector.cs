using System;
using Privivan.Diagram.Shapes.Design;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// The link a connector shape makes between a source and a sink connection point (see
	/// ConnectorUtility.Connect).
	/// </summary>
	public class Connector : DisposableObject, IConnector
	{
		private IConnectorShape m_objConnectorShape;
		private IConnectionPoint m_objSource;
		private IConnectionPoint m_objSink;

		public Connector(IConnectorShape objConnectorShape, IConnectionPoint objSource, IConnectionPoint objSink)
		{
			if (objConnectorShape == null)
				throw new ArgumentNullException(nameof(objConnectorShape));
			if (objSource == null)
				throw new ArgumentNullException(nameof(objSource));
			if (objSink == null)
				throw new ArgumentNullException(nameof(objSink));

			m_objConnectorShape = objConnectorShape;
			m_objSource = objSource;
			m_objSink = objSink;
		}

		public IConnectorShape ConnectorShape
		{
			get { return m_objConnectorShape; }
		}

		public IConnectionPoint Source
		{
			get { return m_objSource; }
		}

		public IConnectionPoint Sink
		{
			get { return m_objSink; }
		}

		/// <summary>
		/// Gets a value indicating whether both ends are attached (until the connector is disposed).
		/// </summary>
		public bool IsConnected
		{
			get { return this.IsDisposed == false && m_objSource != null && m_objSink != null; }
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if (this.IsDisposed == false && bIsDisposing)
			{
				m_objConnectorShape = null;
				m_objSource = null;
				m_objSink = null;
			}

			base.Dispose(bIsDisposing);
		}
	}
}
