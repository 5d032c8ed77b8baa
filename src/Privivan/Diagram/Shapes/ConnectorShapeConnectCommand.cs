/*
 * Wraps the connection of a connector shape to a source and a sink point as an undoable command:
 * ExecuteCore connects and RollbackCore disconnects. Only each point's owning shape and id are
 * stored. The points are looked up again through the shape's designer each time the command runs.
 * Both directions suspend connector-bound updates on the page around the change and resume them in
 * a finally block, so an exception during connect or layout still resumes them. The static Connect
 * and Disconnect helpers each build a fresh command and run one direction.
 */
using System;
using System.Collections;
using System.ComponentModel;

using Privivan.ComponentModel;
using Privivan.Diagram.Shapes;
using Privivan.Diagram.Shapes.Design;
using Privivan.Ui;
using Privivan.Undo;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// Indicates a command that can be used to connect a connector shape to connection points.
	/// EN: Indicates a command that can be used to connect a connector shape to connection points.
	/// </summary>
	public sealed class ConnectorShapeConnectCommand : UICommand
	{
		private IConnectorShape m_objConnectorShape;
		/// <summary>
		/// The source point is stored as its shape plus id, not as the point object, and
		/// GetSourceConnectionPoint resolves it in the Out direction.
		/// </summary>
		private IShape m_objSourceShape;
		private object m_objSourceId;
		/// <summary>
		/// The sink is stored the same way and resolved in the In direction.
		/// </summary>
		private IShape m_objSinkShape;
		private object m_objSinkId;

		/// <summary>
		/// Initializes a ConnectorShapeConnectCommand instance.
		/// EN: Initializes a ConnectorShapeConnectCommand instance.
		/// </summary>
		/// <param name="objConnectorShape">Indicates the connector shape.</param>
		private ConnectorShapeConnectCommand(IServiceProvider objServiceProvider, IConnectorShape objConnectorShape, IConnectionPoint objSource, IConnectionPoint objSink)
			: base(objServiceProvider)
		{
			m_objConnectorShape = objConnectorShape;

			// Both objSource and objSink are dereferenced here, so neither may be null.
			m_objSourceShape = objSource.Shape;
			m_objSourceId = objSource.Id;

			m_objSinkShape = objSink.Shape;
			m_objSinkId = objSink.Id;
		}

		/// <summary>
		/// EN: Gets the connector shape that is being processed.
		/// </summary>
		public IConnectorShape ConnectorShape
		{
			get
			{
				return m_objConnectorShape;
			}
		}

		public IConnectionPoint GetSourceConnectionPoint()
		{
			return
				m_objSourceShape.Designer.GetConnectionPointById(EConnectionPointDirection.Out, m_objSourceId);
		}

		public IConnectionPoint GetSinkConnectionPoint()
		{
			return
				m_objSinkShape.Designer.GetConnectionPointById(EConnectionPointDirection.In, m_objSinkId);
		}

		/// <summary>
		/// Does nothing when GetPage returns null, that is, when the connector is not on a page.
		/// </summary>
		private void SuspendUpdateConnectorBounds()
		{
			ShapePage objPage = this.ConnectorShape.GetPage();

			if (objPage != null)
			{
				objPage.SuspendUpdateConnectorBounds();
			}
		}

		private void ResumeUpdateConnectorBounds(Calculation.EAsyncCalculationOptions intOptions)
		{
			ShapePage objPage = this.ConnectorShape.GetPage();

			if (objPage != null)
			{
				objPage.ResumeUpdateConnectorBounds(true, intOptions);
			}
		}

		protected override void ExecuteCore(UICommandExecuteEventArgs e)
		{
			// Source and sink are resolved from the stored shape and id before updates are
			// suspended.
			IConnectionPoint objSource = this.GetSourceConnectionPoint();
			IConnectionPoint objSink = this.GetSinkConnectionPoint();

			this.SuspendUpdateConnectorBounds();

			try
			{
				this.ConnectorShape.Connect(objSource, objSink);
				this.ConnectorShape.PerformLayout();
			}
			finally
			{
				// When undoing, only location and size are updated. Otherwise MoveToPageView is
				// added as well, for example on the first execute or on a redo.
				this.ResumeUpdateConnectorBounds(((e.UndoState == EUndoRedoMode.Undo) ? (Calculation.EAsyncCalculationOptions.UpdateLocationAndSize) : (Calculation.EAsyncCalculationOptions.UpdateLocationAndSize | Calculation.EAsyncCalculationOptions.MoveToPageView)));
			}
		}

		protected override void RollbackCore(UICommandExecuteEventArgs e)
		{
			this.SuspendUpdateConnectorBounds();

			try
			{
				this.ConnectorShape.Disconnect();
				this.ConnectorShape.PerformLayout();
			}
			finally
			{
				// Uses the same choice of options as ExecuteCore, based on the undo state.
				this.ResumeUpdateConnectorBounds(((e.UndoState == EUndoRedoMode.Undo) ? (Calculation.EAsyncCalculationOptions.UpdateLocationAndSize) : (Calculation.EAsyncCalculationOptions.UpdateLocationAndSize | Calculation.EAsyncCalculationOptions.MoveToPageView)));
			}
		}

		protected override string DescriptionCore
		{
			get
			{
				return "Connect";
			}
		}

		protected override object GetComponentCore(UndoEngine objUndoEngine)
		{
			return this.ConnectorShape;
		}

		protected override IList GetListCore(UndoEngine objUndoEngine)
		{
			return null;
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if (!base.IsDisposed)
			{
				if (bIsDisposing)
				{
					if (m_objConnectorShape != null)
					{
						m_objConnectorShape = null;
					}

					m_objSinkId = null;
					m_objSinkShape = null;
					m_objSourceId = null;
					m_objSourceShape = null;
				}
			}

			base.Dispose(bIsDisposing);
		}

		public static void Connect(IServiceProvider objServiceProvider, IConnectorShape objConnectorShape, IConnectionPoint objSource, IConnectionPoint objSink)
		{
			ConnectorShapeConnectCommand objCommand = new ConnectorShapeConnectCommand(objServiceProvider, objConnectorShape, objSource, objSink);

			objCommand.Execute();
		}

		/// <summary>
		/// Disconnects using the connector's own connector shape, source and sink.
		/// </summary>
		public static void Disconnect(IServiceProvider objServiceProvider, IConnector objConnector)
		{
			Disconnect(objServiceProvider, objConnector.ConnectorShape, objConnector.Source, objConnector.Sink);
		}

		public static void Disconnect(IServiceProvider objServiceProvider, IConnectorShape objConnectorShape, IConnectionPoint objSource, IConnectionPoint objSink)
		{
			ConnectorShapeConnectCommand objCommand = new ConnectorShapeConnectCommand(objServiceProvider, objConnectorShape, objSource, objSink);

			// Runs Rollback directly on a new command, so it disconnects without a prior Execute.
			objCommand.Rollback();
		}
	}
}
