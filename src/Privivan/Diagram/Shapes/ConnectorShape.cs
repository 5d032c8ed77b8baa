/*
 * Base for shapes that draw a link between two connection points and keep their own placement in
 * step with the shapes they join. Connect hooks handlers onto both connection points and their
 * owning shapes, gets the connector object from ConnectorUtility, then recomputes the location.
 * Disconnect and Dispose undo those steps. Nearly every endpoint event (bounds, parent, ancestor,
 * visibility) and every change to this shape's own parent or index ends in PerformUpdateLocation.
 * That method calls the subclass's UpdateLocationCore only when the suspension state allows it,
 * the connector is connected and a page is found.
 */
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;

using Privivan.Diagram.Shapes.Design;
using Privivan.Drawing;
using Privivan.Drawing.Geometry;
using Privivan.Drawing.Transform;
using Privivan.Ui;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// Represents a connector shape.
	/// </summary>
	[System.Serializable()]
	[ShapeDesigner(typeof(ConnectorShapeDesigner))]
	public abstract class ConnectorShape : Shape, IConnectorShape
	{
		#region Fields

		/// <summary>
		/// Set by Connect and cleared by DisconnectWithState; IsConnected needs this to be non-null
		/// and the connector itself to report connected.
		/// </summary>
		private IConnector m_objConnector;
		/// <summary>
		/// Suspension state read by PerformUpdateLocation; SuspendUpdateLocation and
		/// ResumeUpdateLocation pair around batches of changes.
		/// </summary>
		private SuspendEvent m_objUpdateLocationSuspended;

		#endregion

		/// <summary>
		/// Subclasses reposition the connector on the given page here; PerformUpdateLocation calls
		/// it only while connected and only with a non-null page.
		/// </summary>
		protected abstract void UpdateLocationCore(ShapePage objPage);

		#region Initialization

		protected ConnectorShape()
		{
		}

		protected ConnectorShape(System.Runtime.Serialization.SerializationInfo objInfo, System.Runtime.Serialization.StreamingContext objStreamingContext) :
			base(objInfo, objStreamingContext)
		{
		}

		#endregion

		protected override ElementGeometry2D CreateGeometryInstance(ElementTransform2D objTransform)
		{
			// Connectors use path geometry, unlike the rectangle geometry of container shapes.
			return new PathGeometry2D(this, objTransform);
		}

		protected override void OnParentAdding(ParentChangeEventArgs e)
		{
			base.OnParentAdding (e);
		}

		protected override void OnParentAdded(ParentChangeEventArgs e)
		{
			base.OnParentAdded (e);

			// Reparenting can change which page the connector belongs to, so the location is
			// recomputed.
			PerformUpdateLocation();
		}
		
		protected override void OnParentRemoved(ParentRemovedEventArgs e)
		{
			base.OnParentRemoved (e);

			PerformUpdateLocation();
		}

		protected override void OnIndexChanged(IndexChangedEventArgs e)
		{
			base.OnIndexChanged (e);

			// Swap order of connector shape
			if(e.ChangedType == EIndexChangedType.Move)
			{
				// Only a Move of a connected connector needs the endpoints told; other index
				// change types fall through to the base handling alone.
				if(IsConnected)
				{
					IConnector objConnector = this.Connector;

					// Both endpoints hear of the reorder before the location is recomputed and the
					// three shapes are repainted.
					objConnector.Source.OnConnectorShapeIndexChanged(objConnector);
					objConnector.Sink.OnConnectorShapeIndexChanged(objConnector);

					PerformUpdateLocation();

					// After swapping children indexes need to invalidate both shapes and the connector
					objConnector.ConnectorShape.Invalidate();
					objConnector.Source.Shape.Invalidate();
					objConnector.Sink.Shape.Invalidate();
				}
			}
		}

		#region Public

		[Browsable(false)]
		public IConnector Connector
		{
			get { return m_objConnector; }
		}

		/// <summary>
		/// Uses the source shape designer's default outgoing point and the target shape designer's
		/// default incoming point, then delegates to the connection point overload.
		/// </summary>
		public virtual void Connect(IShape objFromShape, IShape objToShape)
		{
			IConnectionPoint objSource = objFromShape.Designer.GetDefaultConnectionPoint(EConnectionPointDirection.Out);
			IConnectionPoint objSink = objToShape.Designer.GetDefaultConnectionPoint(EConnectionPointDirection.In);

			Connect(objSource, objSink);
		}

		public void Connect(IConnectionPoint objSource, IConnectionPoint objSink)
		{
			// An existing connection is torn down first, so no handlers stay attached to the old
			// endpoints.
			if(IsConnected)
			{
				Disconnect();
			}

			// Handlers are attached before the connector object exists, so endpoint changes are
			// tracked from the start.
			Attach(objSource);
			Attach(objSink);

			m_objConnector = ConnectorUtility.Connect(this, objSource, objSink);

			PerformUpdateLocation();
		}

		public void Disconnect()
		{
			DisconnectWithState(false);
		}

		[Browsable(false)]
		public bool IsConnected
		{
			get { return (m_objConnector != null) && m_objConnector.IsConnected; }
		}

		/// <summary>
		/// Does nothing when not connected. Otherwise it detaches the handlers, lets
		/// ConnectorUtility disconnect with the disposing flag, disposes the connector and clears
		/// the field, so IsConnected is false afterwards.
		/// </summary>
		protected void DisconnectWithState(bool bIsDisposing)
		{
			if(IsConnected)
			{
				// Detach must run before the field is cleared because it reads Connector.Source
				// and Connector.Sink.
				Detach();

				ConnectorUtility.DisconnectWithState(m_objConnector, bIsDisposing);
				m_objConnector.Dispose();
				m_objConnector = null;
			}
		}


		/// <summary>
		/// Unhooks both endpoints but keeps m_objConnector; ConnectionPoint_Disconnecting uses it
		/// alone.
		/// </summary>
		protected void Detach()
		{
			if(IsConnected)
			{
				Detach(Connector.Source);
				Detach(Connector.Sink);
			}
		}

		protected void Detach(IConnectionPoint objConnectionPoint)
		{
			// Removes the same handlers Attach added; C# delegate removal matches by target and
			// method, so new delegate instances still unsubscribe.
			objConnectionPoint.Disconnecting -= new ConnectionPointDisconnectedEventHandler(ConnectionPoint_Disconnecting);

			IShape objShape = objConnectionPoint.Shape;

			objShape.BoundsChanged -= new CanvasElementBoundsChangedEventHandler(Shape_BoundsChanged);
			objShape.ParentAdded -= new Ui.UIElement.ParentChangeEventHandler(Shape_ParentAdded);
			objShape.AncestorBoundsChanged -= new CanvasElementParentBoundsChangedEventHandler(Shape_AncestorBoundsChanged);
			objShape.AncestorParentChanged -= new CanvasElementParentChangeEventHandler(Shape_AncestorParentChanged);
			objShape.VisibilityChanged -= new System.EventHandler(Shape_VisibilityChanged);
		}

		/// <summary>
		/// Each call adds one handler per event, so calling it twice for a point subscribes twice;
		/// every Attach needs exactly one matching Detach.
		/// </summary>
		protected void Attach(IConnectionPoint objConnectionPoint)
		{
			objConnectionPoint.Disconnecting += new ConnectionPointDisconnectedEventHandler(ConnectionPoint_Disconnecting);

			IShape objShape = objConnectionPoint.Shape;

			objShape.BoundsChanged += new CanvasElementBoundsChangedEventHandler(Shape_BoundsChanged);
			objShape.ParentAdded += new Ui.UIElement.ParentChangeEventHandler(Shape_ParentAdded);
			objShape.AncestorBoundsChanged += new CanvasElementParentBoundsChangedEventHandler(Shape_AncestorBoundsChanged);
			objShape.AncestorParentChanged += new CanvasElementParentChangeEventHandler(Shape_AncestorParentChanged);
			objShape.VisibilityChanged += new System.EventHandler(Shape_VisibilityChanged);
		}

		/// <summary>
		/// Hidden when unconnected or when either endpoint shape is not Visible; the base result is
		/// used only when both endpoints are visible.
		/// </summary>
		protected override ECanvasElementVisibility GetVisibilityCore()
		{
			if(IsConnected)
			{
				if(Connector.Source.Shape.Visibility != ECanvasElementVisibility.Visible)
				{
					return ECanvasElementVisibility.Hidden;
				}
				if(Connector.Sink.Shape.Visibility != ECanvasElementVisibility.Visible)
				{
					return ECanvasElementVisibility.Hidden;
				}

				return base.GetVisibilityCore();
			}
			return ECanvasElementVisibility.Hidden;
		}

		#endregion

		#region Events

		/// <summary>
		/// Detaches only when the disconnecting pair is this connector's source and sink in
		/// matching roles. Example: if the sink fires with Other being the source and OtherType
		/// Source, it checks Source == Other and Sink == sender. The connector object is kept.
		/// </summary>
		private void ConnectionPoint_Disconnecting(object sender, ConnectionPointDisconnectedEventArgs e)
		{
			IConnectionPoint objChangedConnectionPoint = (IConnectionPoint)sender;
			IConnectionPoint objOtherConnectionPoint = e.Other;

			switch(e.OtherType)
			{
				case EConnectionPointType.Source:
					if(IsConnected && Connector.Source == objOtherConnectionPoint && Connector.Sink == objChangedConnectionPoint)
					{
						Detach();
					}
					break;

				case EConnectionPointType.Sink:
					if(IsConnected && Connector.Source == objChangedConnectionPoint && Connector.Sink == objOtherConnectionPoint)
					{
						Detach();
					}
					break;
			}
		}

		private void Shape_AncestorBoundsChanged(object sender, CanvasElementParentBoundsChangedEventArgs e)
		{
			PerformUpdateLocation();
		}

		private void Shape_AncestorParentChanged(object sender, CanvasElementParentChangeEventArgs e)
		{
			// Only additions to an ancestor's parent chain trigger an update; removals do not.
			if(e.ChangeType == ECanvasElementParentChildChangeType.Added)
			{
				PerformUpdateLocation();
			}
		}

		private void Shape_BoundsChanged(object sender, System.EventArgs e)
		{
			PerformUpdateLocation();
		}

		private void Shape_ParentAdded(object sender, Ui.UIElement.ParentChangeEventArgs e)
		{
			PerformUpdateLocation();
		}

		private void Shape_VisibilityChanged(object sender, System.EventArgs e)
		{
			PerformUpdateLocation();
		}

		#endregion

		#region Public

		/// <summary>
		/// Always false; assigning true throws NotSupportedException and assigning false does
		/// nothing. AllowGroup behaves the same way.
		/// </summary>
		public sealed override bool AllowAlign
		{
			get { return false; }
			set
			{
				if(value) throw new System.NotSupportedException();
			}
		}

		public sealed override bool AllowGroup
		{
			get { return false; }
			set
			{
				if(value) throw new System.NotSupportedException();
			}
		}

		public override bool ShouldPaint(ECanvasElementPaintOptions intPaintOptions)
		{
			// Painted only when the ShowConnectors flag is set in the options; any other flags
			// present do not matter.
			return ((intPaintOptions & ECanvasElementPaintOptions.ShowConnectors) == ECanvasElementPaintOptions.ShowConnectors);
		}

		#endregion

		#region Update Location

		public bool SuspendUpdateLocation()
		{
			return m_objUpdateLocationSuspended.Suspend();
		}

		/// <summary>
		/// When Resume reports true, an update runs at once to catch up on changes skipped while
		/// suspended.
		/// </summary>
		public bool ResumeUpdateLocation()
		{
			if(m_objUpdateLocationSuspended.Resume())
			{
				PerformUpdateLocation();
				return true;
			}

			return false;
		}
		
		public bool PerformUpdateLocation()
		{
			// Returns true whenever the suspension state permits, even if nothing moved because
			// the connector is unconnected or has no page.
			if(m_objUpdateLocationSuspended.Perform())
			{
				if(IsConnected)
				{
					ShapePage objPage = ShapeUtility.GetPage(this);
					if(objPage != null)
					{
						UpdateLocationCore(objPage);
					}
				}
				return true;
			}
			
			return false;
		}

		#endregion

		#region Methods

		public override string ToString()
		{
			if(IsConnected)
			{
				IConnector objConnector = Connector;

				if(objConnector != null)
				{
					IConnectionPoint objSource = objConnector.Source;
					IConnectionPoint objSink = objConnector.Sink;

					return this.GetType().Name + ", Source: [" + objSource + "], Sink: [" + objSink + "]";
				}
			}

			return base.ToString();
		}

		#endregion

		#region Protected

		protected override void Dispose(bool bIsDisposing)
		{
			if(!this.IsDisposed)
			{
				if(bIsDisposing)
				{
					// free other managed objects that implement
					// IDisposable only

					if(IsConnected)
					{
						// Passing true tells ConnectorUtility that the disconnect is part of
						// disposal.
						DisconnectWithState(true);
					}
				}
			}
	
			// The base disposal runs on every call, including repeated ones.
			base.Dispose(bIsDisposing);
		}

		#endregion

		#region IVisualElement Members

		/// <summary>
		/// Explicit interface members forward to the inherited implementations.
		/// </summary>
		bool IVisualElement.IsInside(in RectangleF rcRectangle)
		{
			return IsInside(in rcRectangle);
		}

		event UIElement.ParentChangeEventHandler IVisualElement.ParentAdded
		{
			add { base.ParentAdded += value; }
			remove { base.ParentAdded -= value; }
		}
		#endregion
    }
}
