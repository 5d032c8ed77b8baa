/*
 * Extension methods over a connection point's attached connectors and over lists of points. They
 * cover page location, the lowest z-order of the connector shapes, enumeration and location
 * updates of those shapes, direction filtering, shape lookup and connection tests. Every method
 * that touches connectors walks Sources first and then Sinks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Privivan.Ui;
using Privivan.Ui.EntityModel.Forms;

namespace Privivan.Diagram.Shapes.Design
{
	public static class ConnectionPointUtility
	{
		#region PageLocation

		/// <summary>
		/// Asks the shape's designer for the point's location, then maps it in place from element
		/// space to page coordinates.
		/// </summary>
		public static PointF GetPageLocation(this IConnectionPoint objConnectionPoint, ShapePage objPage, EConnectonPointMode intMode)
		{
			IShape objShape = objConnectionPoint.Shape;
			PointF ptConnectionPointLocation = objShape.Designer.GetConnectionPointLocation(objPage, objConnectionPoint, EConnectonPointMode.All);
			objPage.ElementToPage(objShape, ETransformOptions.None, ref ptConnectionPointLocation);
			return ptConnectionPointLocation;
		}

		#endregion
		#region MinimumZOrder

		/// <summary>
		/// Returns false with -1 when no connector is attached. Otherwise it returns the smallest
		/// ConnectorShape.Index over sources and sinks: sources at 5 and 3 with a sink at 7 give 3.
		/// </summary>
		public static bool TryGetMinimumZOrder(this IConnectionPoint objConnectionPoint, out int intOutZOrder)
		{
			intOutZOrder = -1;
			int intSourceCount = objConnectionPoint.Sources.Count;
			int intTargetCount = objConnectionPoint.Sinks.Count;

			if (intSourceCount > 0 || intTargetCount > 0)
			{
				intOutZOrder = int.MaxValue;
				for (int i = 0; i < intSourceCount; i++)
				{
					int intZOrder = objConnectionPoint.Sources[i].ConnectorShape.Index;
					if (intZOrder < intOutZOrder)
					{
						intOutZOrder = intZOrder;
					}
				}

				for (int i = 0; i < intTargetCount; i++)
				{
					int intZOrder = objConnectionPoint.Sinks[i].ConnectorShape.Index;
					if (intZOrder < intOutZOrder)
					{
						intOutZOrder = intZOrder;
					}
				}

				return true;
			}

			return false;
		}
		#endregion
		#region Connector Shape

		/// <summary>
		/// Lazy iterator that rereads Count at each step, so changes to the lists during
		/// enumeration change what is yielded.
		/// </summary>
		public static IEnumerable<IConnectorShape> GetConnectorShapes(this IConnectionPoint objConnectionPoint)
		{
			int i;
			for (i = 0; i < objConnectionPoint.Sources.Count; i++)
			{
				IConnector objConnector = objConnectionPoint.Sources[i];
				yield return objConnector.ConnectorShape;
			}

			for (i = 0; i < objConnectionPoint.Sinks.Count; i++)
			{
				IConnector objConnector = objConnectionPoint.Sinks[i];
				yield return objConnector.ConnectorShape;
			}
		}

		#endregion
		#region PerformUpdateLocation

		/// <summary>
		/// Asks every connector shape attached to the point, on either side, to recompute its
		/// location.
		/// </summary>
		public static void PerformUpdateLocation(this IConnectionPoint objConnectionPoint)
		{
			for (int i = 0; i < objConnectionPoint.Sources.Count; i++)
			{
				objConnectionPoint.Sources[i].ConnectorShape.PerformUpdateLocation();
			}

			for (int i = 0; i < objConnectionPoint.Sinks.Count; i++)
			{
				objConnectionPoint.Sinks[i].ConnectorShape.PerformUpdateLocation();
			}
		}

		#endregion
		#region Filters

		/// <summary>
		/// Direction is a flag set: a point is yielded when it shares any bit with the requested
		/// direction, not only when all bits match. The result is evaluated lazily.
		/// </summary>
		public static IEnumerable<IConnectionPoint> Filter<T>(this IList<T> objConnectionPoints, EConnectionPointDirection intDirection)
			where T : IConnectionPoint
		{
			for (int i = 0; i < objConnectionPoints.Count; i++)
			{
				IConnectionPoint objConnectionPoint = objConnectionPoints[i];

				if ((objConnectionPoint.Direction & intDirection) != 0)
				{
					yield return objConnectionPoint;
				}
			}
		}

		/// <summary>
		/// Compares each point's Shape by reference, not by equality.
		/// </summary>
		public static bool Contains(this IList<IConnectionPoint> objConnectionPoints, IShape objShape)
		{
			for (int i = 0; i < objConnectionPoints.Count; i++)
			{
				if (object.ReferenceEquals(objConnectionPoints[i].Shape, objShape))
				{
					return true;
				}
			}

			return false;
		}

		#endregion
		#region IsConnected

		public static bool IsConnected(this IConnectionPoint objConnectionPoint)
		{
			return objConnectionPoint.Sources.Count > 0 || objConnectionPoint.Sinks.Count > 0;
		}

		#endregion
	}
}
