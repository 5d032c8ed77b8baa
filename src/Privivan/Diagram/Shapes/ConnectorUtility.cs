/*
 * Static helpers that link and unlink connectors between connection points, measure the vector
 * between a connector's ends and check whether a proposed link is allowed. Connect builds a
 * Connector and registers it in the sink's Sources and the source's Sinks lists. It raises
 * Connecting events before that step and Connected events after it. The connector-level
 * DisconnectWithState undoes this with the matching Disconnecting and Disconnected events. The
 * point-level overload feeds every attached connector to it, and CanConnectFrom rejects
 * self-links, same-shape links and repeated links between two shapes.
 */
using System;
using System.Collections.Generic;
using Privivan.Diagram.Shapes.Design;
using Privivan.Drawing;

namespace Privivan.Diagram.Shapes
{
	public static class ConnectorUtility
	{
		#region Public Extension Methods

		/// <summary>
		/// Subtracts the source's page location from the sink's, so a source at (10,20) and a sink
		/// at (40,60) give (30,40).
		/// </summary>
		public static Vector2D GetSourceSinkVector(this IConnector objConnector, ShapePage objPage)
		{
			IConnectionPoint objSource = objConnector.Source;
			IConnectionPoint objSink = objConnector.Sink;
			IShape objSourceShape = objSource.Shape;
			IShape objSinkShape = objSink.Shape;

			System.Drawing.PointF locSource = objSource.GetPageLocation(objPage, EConnectonPointMode.All);
			System.Drawing.PointF locSink = objSink.GetPageLocation(objPage, EConnectonPointMode.All);

			return new Vector2D(locSink.X - locSource.X, locSink.Y - locSource.Y);
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Both ends hear Disconnecting before either list changes and Disconnected only after both
		/// removals, mirroring Connect; the disposing flag travels in every event and removal.
		/// </summary>
		public static void DisconnectWithState(IConnector objConnector, bool bIsDisposing)
		{
			objConnector.Source.FireOnDisconnecting(new ConnectionPointDisconnectedEventArgs(objConnector.Sink, EConnectionPointType.Sink, bIsDisposing));
			objConnector.Sink.FireOnDisconnecting(new ConnectionPointDisconnectedEventArgs(objConnector.Source, EConnectionPointType.Source, bIsDisposing));

			objConnector.Source.Sinks.RemoveWithState(objConnector, bIsDisposing);
			objConnector.Sink.Sources.RemoveWithState(objConnector, bIsDisposing);

			objConnector.Source.FireOnDisconnected(new ConnectionPointDisconnectedEventArgs(objConnector.Sink, EConnectionPointType.Sink, bIsDisposing));
			objConnector.Sink.FireOnDisconnected(new ConnectionPointDisconnectedEventArgs(objConnector.Source, EConnectionPointType.Source, bIsDisposing));

			objConnector.ConnectorShape.UpdateVisibility(ECanvasElementUpdateVisibility.VisibleChanged);
		}

		/// <summary>
		/// This method will disconnect all connectors of the specified <paramref name="objConnectionPoint"/>.
		/// </summary>
		/// <param name="objConnectionPoint">The <see cref="IConnectionPoint"/> to be disconnected.</param>
		/// <param name="bIsDisposing">True for disconnecting as part of the disposal process, false otherwise.</param>
		public static void DisconnectWithState(IConnectionPoint objConnectionPoint, bool bIsDisposing)
		{
			//Disconnect all connectors
			if (objConnectionPoint.Sources.Count > 0)
			{
				// Walks backwards because each call removes the connector from this very list, so
				// indices not yet visited stay valid as entries disappear.
				for (Int32 i = objConnectionPoint.Sources.Count - 1; i >= 0; i--)
				{
					DisconnectWithState(objConnectionPoint.Sources[i], bIsDisposing);
				}
			}
			if (objConnectionPoint.Sinks.Count > 0)
			{
				// Same backward walk for connectors where this point is the source.
				for (Int32 i = objConnectionPoint.Sinks.Count - 1; i >= 0; i--)
				{
					DisconnectWithState(objConnectionPoint.Sinks[i], bIsDisposing);
				}
			}
		}

		/// <summary>
		/// The sink is notified before the source in both event rounds, and the connector shape's
		/// visibility is refreshed only after both lists hold the new connector.
		/// </summary>
		public static IConnector Connect(IConnectorShape objConnectorShape, IConnectionPoint objSource, IConnectionPoint objSink)
		{
			// Creates a new connector and associates it with the ports of the shapes ... as well as the shape represented by the connector itself!
			Connector objConnector = new Connector(objConnectorShape, objSource, objSink);

			// Notify port object
			objSink.FireOnConnecting(new ConnectionPointConnectedEventArgs(objSource, EConnectionPointType.Source));
			objSource.FireOnConnecting(new ConnectionPointConnectedEventArgs(objSink, EConnectionPointType.Sink));

			// Add the connector to the connected shapes
			objSink.Sources.Add(objConnector);
			objSource.Sinks.Add(objConnector);

			// Notify port objects ...
			objSink.FireOnConnected(new ConnectionPointConnectedEventArgs(objSource, EConnectionPointType.Source));
			objSource.FireOnConnected(new ConnectionPointConnectedEventArgs(objSink, EConnectionPointType.Sink));

			objConnectorShape.UpdateVisibility(ECanvasElementUpdateVisibility.VisibleChanged);

			return objConnector;
		}

		#endregion

		#region Connection Validation

		/// <summary>
		/// The sink comes first, so the question is whether the sink accepts a link from the
		/// source.
		/// </summary>
		public static bool CanConnectFrom(IConnectionPoint objSink, IConnectionPoint objSource, EConnectionMode intMode)
		{
			if (objSource == objSink)
			{
				return false;
			}

			IShape objSinkShape = objSink.Shape;
			IShape objSourceShape = objSource.Shape;

			// No loops allowed
			if (objSourceShape == objSinkShape)
			{
				// Different points on one shape are still refused, so a shape never links to
				// itself.
				return false;
			}

			// No double links allowed
			if (objSinkShape.SupportsDesigner)
			{
				IShapeDesigner objSinkShapeDesigner = objSinkShape.Designer;
				if (objSinkShapeDesigner.SupportsConnectionPoints)
				{
					// Only the sink shape's In points are scanned, but both their Sources and
					// Sinks lists are checked, so a link in either direction between the two
					// shapes blocks a second one.
					IEnumerable<IConnectionPoint> objConnectionPoints = objSinkShapeDesigner.GetConnectionPoints(EConnectionPointDirection.In, EConnectonPointMode.All);
					if (objConnectionPoints != null)
					{
						foreach (IConnectionPoint objConnectionPoint in objConnectionPoints)
						{
							for (Int32 i = 0; i < objConnectionPoint.Sources.Count; i++)
							{
								IConnector objConnector = objConnectionPoint.Sources[i];
								if (objConnector.Source == objSource || objConnector.Source.Shape == objSourceShape)
								{
									return false;
								}
							}
							for (Int32 i = 0; i < objConnectionPoint.Sinks.Count; i++)
							{
								IConnector objConnector = objConnectionPoint.Sinks[i];
								if (objConnector.Sink == objSource || objConnector.Sink.Shape == objSourceShape)
								{
									return false;
								}
							}
						}
					}
					else
					{
						// A null list is an error because the sink itself should be among these
						// points.
						throw new ArgumentOutOfRangeException("Weird, must at least contain one connection point, i.e. the objSink entry!", "objSink");
					}
				}
			}

			// Done
			return true;
		}

		/// <summary>
		/// Runs an existing connector's own ends through CanConnectFrom.
		/// </summary>
		public static bool CanConnect(this IConnector objConnector, EConnectionMode intMode)
		{
			return objConnector.Sink.CanConnectFrom(objConnector.Source, intMode);
		}

		#endregion
	}
}
