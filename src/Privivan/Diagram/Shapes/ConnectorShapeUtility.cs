/*
 * Creates and removes connector shapes between shapes on a connector layer, and computes the
 * polyline points a connector is drawn along. Single links go through the four-argument Link. The
 * batch Link calls it once for each allowed pair, all inside the batch's own transaction. Removal
 * funnels into the view-based Unlink overloads, which share one Remove-mode child view across a
 * batch. The two-shape overload uses IsConnectorOf to keep only connectors that reach the second
 * shape. The GetConnectorLines overloads reduce connection points or bounds to two handle points
 * and build a four-point path from them.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Privivan.Drawing;
using Privivan.Drawing.Geometry;
using Privivan.Diagram;
using Privivan.Diagram.Shapes.Design;
using Privivan.Ui;

namespace Privivan.Diagram.Shapes
{
	public static class ConnectorShapeUtility
	{
		/// <summary>
		/// Batch Link returns 0 below two shapes and opens no transaction. Batch Unlink needs one
		/// shape, and exactly one selects the single-shape path whatever the unlink type.
		/// </summary>
		public const int MinimumLinkShapes    = 2;
		public const int MinimumUnlinkShapes  = 1;
		
		/// <summary>
		/// Builds the connector through the source shape's IConnectorShapeProvider, adds it to the
		/// layer, then connects it. This happens inside a layout suspension of the layer and a
		/// location-update suspension of the connector, and both are disposed before the
		/// transaction is committed. Commit is reached only when no step threw, and the new shape
		/// is returned after it.
		/// </summary>
		public static IConnectorShape Link( UIManager objUIManager, ConnectorShapePageLayer objConnectorLayer, IConnectionPoint objSource, IConnectionPoint objSink )
		{
			IConnectorShapeProvider objSourceConnectorPointProvider = objSource.Shape as IConnectorShapeProvider;

			using (UITransaction objUITransaction = objUIManager.CreateTransaction( "Connect" ))
			{
				IConnectorShape objConnectorShape = null;

				using (UIUndoCanvasElementSuspendLayout.Begin( objUIManager, objConnectorLayer ))
				{
					objConnectorShape = objSourceConnectorPointProvider.CreateConnectorShape( objSource, objSink );

					// Create a dummy undo entry for the connector shape that suspends updating of source and sink
					//
					using (UIUndoConnectorShapeSuspendUpdateLocation.Begin( objUIManager, objConnectorShape ))
					{
						// Create a dummy undo entry for the addition of the new connector shape
						//
						using (UIObject.IChildCollectionView objConnectorLayerShapesView = objConnectorLayer.Shapes.CreateDefaultView( UIObject.EChildCollectionViewMode.Add ))
						{
							// The shape joins the layer before it is connected, and both steps
							// happen while the location-update suspension is still open.
							objConnectorLayerShapesView.Add( objConnectorShape );
						}
					
						// Now connect the connector shape
						//
						ConnectorShapeConnectCommand.Connect( objUIManager, objConnectorShape, objSource, objSink );
					}
				}

				objUITransaction.Commit();
				
				// Return the new connector shape
				//
				return objConnectorShape;
			}
		}
		
		/// <summary>
		/// Connects shapes from the default Out point of one to the default In point of another,
		/// following the pattern in intLinkType, and returns how many connectors were made. A pair
		/// whose sink refuses the source in User mode is skipped without error, so the result can
		/// be lower than the number of pairs. Each connector gets its own nested Connect
		/// transaction inside this Link transaction.
		/// </summary>
		public static int Link<T>( UIManager objUIManager, ConnectorShapePageLayer objConnectorLayer, IList<T> objShapes, EShapeLinkType intLinkType ) where T : IShape
		{
			int intLinkedShapes = 0;
			
			if (objShapes.Count >= MinimumLinkShapes)
			{
				using (UITransaction objUITransaction = objUIManager.CreateTransaction( "Link" ))
				{
					switch (intLinkType)
					{
						case EShapeLinkType.Chain:
							// Chain links neighbours only: with four shapes it tries 0→1, 1→2 and
							// 2→3, at most three connectors.
							for (int i = 0; i < objShapes.Count - 1; i++)
							{
								// Only want connectors between outputs to inputs
								//
								IConnectionPoint	objSource = objShapes[i].Designer.GetDefaultConnectionPoint( EConnectionPointDirection.Out );
								IConnectionPoint	objSink			= objShapes[i+1].Designer.GetDefaultConnectionPoint( EConnectionPointDirection.In );
	                            
								if (objSink.CanConnectFrom( objSource, EConnectionMode.User ))
								{
									// Create shape
									//
									Link( objUIManager, objConnectorLayer, objSource, objSink );
                            					
									// Increment count
									//
									intLinkedShapes++;
								}
							}
							break;
						
						// One-to-many uses the first shape's Out point as the common source: with
						// four shapes it tries 0→1, 0→2 and 0→3.
						case EShapeLinkType.OneToMany:
							{
								// Only want connectors between outputs to inputs
								//
								IConnectionPoint	objSource = objShapes[0].Designer.GetDefaultConnectionPoint( EConnectionPointDirection.Out );

								for (int i = 1; i < objShapes.Count; i++)
								{
									IConnectionPoint	objSink = objShapes[i].Designer.GetDefaultConnectionPoint( EConnectionPointDirection.In );
                            
									if (objSink.CanConnectFrom( objSource, EConnectionMode.User ))
									{
										// Create shape
										//
										Link( objUIManager, objConnectorLayer, objSource, objSink );
                            					
										// Increment count
										//
										intLinkedShapes++;
									}
								}
							}
							break;
							
						// Many-to-one feeds every earlier shape into the last one: with four
						// shapes it tries 0→3, 1→3 and 2→3.
						case EShapeLinkType.ManyToOne:
							{
								// Only want connectors between outputs to inputs
								//
								IShape objSink = objShapes[objShapes.Count - 1];

								for (int i = 0; i < objShapes.Count - 1; i++)
								{
									IConnectionPoint	objSource = objShapes[i].Designer.GetDefaultConnectionPoint( EConnectionPointDirection.Out );
									IConnectionPoint	objSinkCP = objSink.Designer.GetDefaultConnectionPoint( EConnectionPointDirection.In );
                            
									if (objSinkCP.CanConnectFrom( objSource, EConnectionMode.User ))
									{
										// Create shape
										//
										Link( objUIManager, objConnectorLayer, objSource, objSinkCP );
                            					
										// Increment count
										//
										intLinkedShapes++;
									}
								}
							}
							break;
							
						default:
							// An unrecognised link type throws before any connector is created and
							// before Commit is reached.
							throw new System.ApplicationException( "unsupported task linking type!" );
					}
					objUITransaction.Commit();
				}
			}
			return intLinkedShapes;
		}

		/// <summary>
		/// Removes every connector attached to any connection point of the shape, using a
		/// Remove-mode view opened just for this call. Batch callers share one view through the
		/// overload below.
		/// </summary>
		public static int Unlink( ConnectorShapePageLayer objConnectorLayer, IShape objShape )
		{
			using (UIObject.IChildCollectionView objConnectorLayerShapesView = objConnectorLayer.Shapes.CreateDefaultView( UIObject.EChildCollectionViewMode.Remove ))
			{
				return Unlink( objConnectorLayer, objConnectorLayerShapesView, objShape );
			}
		}

		/// <summary>
		/// Returns the number of Remove calls made on the view: one for each source and sink
		/// connector found on the shape's points, in any direction and mode. A shape without a
		/// designer or without connection points yields 0.
		/// </summary>
		public static int Unlink( ConnectorShapePageLayer objConnectorLayer, UIObject.IChildCollectionView objConnectorLayerShapesView, IShape objShape )
		{
			int intDeletedConnectorShapes = 0;
			
			if (objShape.SupportsDesigner)
			{
				// Get interface
				//
				IShapeDesigner objShapeDesigner = objShape.Designer;
			
				if (objShapeDesigner.SupportsConnectionPoints)
				{
					// The points are copied to a list first, so the loop walks a fixed snapshot
					// while connectors are being removed.
					IList<IConnectionPoint>	objConnectionPoints = objShapeDesigner.GetConnectionPoints( EConnectionPointDirection.Any, EConnectonPointMode.All ).ToList();
					
					if (objConnectionPoints != null && objConnectionPoints.Count > 0)
					{
						for (int i = objConnectionPoints.Count - 1; i >= 0; i--)
						{
							IConnectionPoint		objConnectionPoint = objConnectionPoints[i];
							// Counts are read before removing, and indices walk downward. If
							// removing a connector shape drops it from Sources or Sinks, the lower
							// indices still point at entries not yet visited.
							int	intSources = objConnectionPoint.Sources.Count;
							int	intSinks        = objConnectionPoint.Sinks.Count;
							
							// Remove all source connector shapes
							//
							for (int j = intSources - 1; j >= 0; j--)
							{
								IConnectorShape	objConnectorShape = objConnectionPoint.Sources[j].ConnectorShape;
								
								objConnectorLayerShapesView.Remove( objConnectorShape );
								intDeletedConnectorShapes ++;
							}
							
							// Remove all sink connector shapes
							//
							for (int j = intSinks - 1; j >= 0; j--)
							{
								IConnectorShape	objConnectorShape = objConnectionPoint.Sinks[j].ConnectorShape;
								
								objConnectorLayerShapesView.Remove( objConnectorShape );
								intDeletedConnectorShapes ++;
							}
						}
					}
				}
			}
			return intDeletedConnectorShapes;
		}
		
		/// <summary>
		/// Removes connectors among a list of shapes inside one Unlink transaction. A single shape
		/// loses all its connectors whatever intUnlinkType is. With two or more shapes, Chain
		/// removes only connectors running between listed shapes, and All removes every connector
		/// of every listed shape; both use one shared Remove-mode view.
		/// </summary>
		public static int Unlink<T>( UIManager objUIManager, ConnectorShapePageLayer objConnectorLayer, IList<T> objShapes, EShapeUnlinkType intUnlinkType ) where T : IShape
		{
			int intUnLinkedShapes = 0;

			if (objShapes.Count >= MinimumUnlinkShapes)
			{
				using (UITransaction objUITransaction = objUIManager.CreateTransaction( "Unlink" ))
				{
					if (objShapes.Count == MinimumUnlinkShapes)
					{
						// Just unlink all relevant connectors of one shape
						//
						IShape	objShape = objShapes[0];
						
						Unlink( objConnectorLayer, objShape );
					}
					else
					{
						// Unlink multiple connectors
						//
						using (UIObject.IChildCollectionView objConnectorLayerShapesView = objConnectorLayer.Shapes.CreateDefaultView( UIObject.EChildCollectionViewMode.Remove ))
						{
							switch (intUnlinkType)
							{
								case EShapeUnlinkType.Chain:
									// Chain checks every unordered pair, not just neighbours:
									// three shapes give (0,1), (0,2) and (1,2). For each pair,
									// connectors on the first shape's points that also touch the
									// second are removed.
									for (int i = 0; i < objShapes.Count - 1; i++)
									{
										IShape objShape1 = objShapes[i];
									
										for (int j = i + 1; j < objShapes.Count; j++)
										{
											IShape objShape2 = objShapes[j];
											
											intUnLinkedShapes += ConnectorShapeUtility.Unlink( objConnectorLayer, objConnectorLayerShapesView, objShape1, objShape2 );
										}
									}
									break;
									
								case EShapeUnlinkType.All:
									for (int i = 0; i < objShapes.Count; i++)
									{
										IShape objShape1 = objShapes[i];
										
										intUnLinkedShapes += ConnectorShapeUtility.Unlink( objConnectorLayer, objConnectorLayerShapesView, objShape1 );
									}
									break;
									
								default:
									// An unrecognised unlink type throws before any removal and
									// before Commit is reached.
									throw new System.ArgumentOutOfRangeException( "intUnlinkType" );
							}
						}
					}
					
					objUITransaction.Commit();
				}
			}
			return intUnLinkedShapes;
		}

		/// <summary>
		/// Removes connectors on objShape1's points whose connector shape is also attached to a
		/// point of objShape2. Iterates from the
		/// end for the same reason as the single-shape overload.
		/// </summary>
		public static int Unlink( ConnectorShapePageLayer objConnectorLayer, UIObject.IChildCollectionView objConnectorLayerShapesView, IShape objShape1, IShape objShape2 )
		{
			int intDeletedConnectorShapes = 0;
			
			if (objShape1.SupportsDesigner)
			{
				// Get interface
				//
				IShapeDesigner objShapeDesigner = objShape1.Designer;
			
				if (objShapeDesigner.SupportsConnectionPoints)
				{
					IConnectionPoint[]	objConnectionPoints = objShapeDesigner.GetConnectionPoints( EConnectionPointDirection.Any, EConnectonPointMode.All ).ToArray();
					
					if (objConnectionPoints != null && objConnectionPoints.Length > 0)
					{
						for (int i = objConnectionPoints.Length - 1; i >= 0; i--)
						{
							IConnectionPoint		objConnectionPoint = objConnectionPoints[i];
							int	intSources = objConnectionPoint.Sources.Count;
							int	intSinks        = objConnectionPoint.Sinks.Count;
							
							// Remove all source connector shapes
							//
							for (int j = intSources - 1; j >= 0; j--)
							{
								IConnector	objConnector = objConnectionPoint.Sources[j];

								// IsConnectorOf scans all of objShape2's points, so each connector
								// checked here costs a full pass over that shape's sources and
								// sinks.
								if (IsConnectorOf( objShape2, objConnector.ConnectorShape ))
								{
									IConnectorShape	objConnectorShape = objConnector.ConnectorShape;
								
									objConnectorLayerShapesView.Remove( objConnectorShape );
									intDeletedConnectorShapes ++;
								}
							}
							
							// Remove all sink connector shapes
							//
							for (int j = intSinks - 1; j >= 0; j--)
							{
								IConnector	objConnector = objConnectionPoint.Sinks[j];
								
								if (IsConnectorOf( objShape2, objConnector.ConnectorShape ))
								{
									IConnectorShape	objConnectorShape = objConnector.ConnectorShape;

									objConnectorLayerShapesView.Remove( objConnectorShape );
									intDeletedConnectorShapes ++;
								}
							}
						}
					}
				}
			}
			return intDeletedConnectorShapes;
		}
		
		/// <summary>
		/// Reports whether the connector shape appears, by reference, among the sources or sinks of
		/// any connection point of the shape. A shape without a designer or without connection
		/// points never matches.
		/// </summary>
		private static bool IsConnectorOf( IShape objShape, IConnectorShape objConnectorShape )
		{
			if (objShape.SupportsDesigner && objShape.Designer.SupportsConnectionPoints)
			{
				foreach (IConnectionPoint objConnectionPoint in objShape.Designer.GetConnectionPoints( EConnectionPointDirection.Any, EConnectonPointMode.All ))
				{
					for (int k = 0; k < objConnectionPoint.Sources.Count; k++)
					{
						if (objConnectionPoint.Sources[k].ConnectorShape == objConnectorShape)
							return true;
					}
					for (int k = 0; k < objConnectionPoint.Sinks.Count; k++)
					{
						if (objConnectionPoint.Sinks[k].ConnectorShape == objConnectorShape)
							return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns an empty collection when either point has no shape or either shape has no
		/// parent. Otherwise both points are located on the given page and passed to the point
		/// overload.
		/// </summary>
		public static PointFCollection GetConnectorLines( ShapePage objPage, IConnectionPoint objSource, IConnectionPoint objSink )
		{
			IShape objSourceShape = objSource.Shape;
			IShape objSinkShape   = objSink.Shape;
			
			if (objSourceShape != null && objSinkShape != null)
			{
				IShapeContainer 	objSourceShapeParent = objSourceShape.Parent;
				ICanvasElement			objSinkShapeParent   = objSinkShape.Parent;
				
				if (objSourceShapeParent != null && objSinkShapeParent != null)
				{
					PointF	pntSource = objSource.GetPageLocation( objPage, EConnectonPointMode.All );
					PointF        pntSink   = objSink.GetPageLocation( objPage, EConnectonPointMode.All );
						
					return GetConnectorLines( pntSource, pntSink );
				}
			}
			return new PointFCollection();
		}
		
		/// <summary>
		/// Routes from the bottom centre of the source bounds to the top centre of the sink bounds,
		/// so the path starts below the source and ends above the sink.
		/// </summary>
		public static PointFCollection GetConnectorLines( in RectangleF rcSourceBounds, in RectangleF rcSinkBounds )
		{
			PointF	pntSource = rcSourceBounds.GetBottomCenter();
			PointF	pntSink   = rcSinkBounds.GetTopCenter();
			
			return GetConnectorLines( pntSource, pntSink );
		}
		
		public static PointFCollection GetConnectorLines( in PointF pntSourceHandle, in PointF pntSinkHandle )
		{
			// The rectangle spans from the source handle to the sink handle: source (10,20) and
			// sink (50,80) give X 10, Y 20, width 40 and height 60. Width or height is negative
			// when the sink lies left of or above the source.
			RectangleF	rcConnector = new RectangleF( pntSourceHandle.X, pntSourceHandle.Y, pntSinkHandle.X - pntSourceHandle.X, pntSinkHandle.Y - pntSourceHandle.Y );

			// Two points come from the left side, where the source X lies, and two from the right,
			// where the sink X lies. The capacity of 4 matches the point count.
			PointFCollection objLines = new PointFCollection( 4 )
			{ // Source
				rcConnector.GetTopLeft(),
				rcConnector.GetMiddleLeft(),

				// Sink
				rcConnector.GetMiddleRight(),
				rcConnector.GetBottomRight()
			};
			return objLines;
		}
	}
}
