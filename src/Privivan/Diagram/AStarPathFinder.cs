/*
 * Routes every connected orthogonal line connector on a page around the shapes of the items layer,
 * using a rectilinear search grid and a best-first search over it. Calculate takes the lock and
 * builds the grid once from obstacle edges and connection-point coordinates. ExecuteInternal then
 * orders the connectors and routes each one through GetConnectorLinesInternal on that same grid.
 * Per-route search data lives in a PathFinderNodeStateManager that is reset before each route,
 * while the grid nodes and their edges are shared by all routes of one calculation. Results go to
 * the connectors directly, or are posted to the caller's synchronization context when an async
 * context is present, and ToString renders a grid as text.
 */
using Privivan.Collections;
using Privivan.Drawing;
using Privivan.Drawing.Geometry;
using Privivan.Diagram.Shapes;
using Privivan.Diagram.Shapes.Design;
using Privivan.Runtime;
using Privivan.Text;
using System.ComponentModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Text;
using System.Drawing;
using Privivan.Calculation;

namespace Privivan.Diagram
{
   /*
    * https://www.codeproject.com/articles/15307/a-algorithm-implementation-in-c-path-finding-for
    * https://www.codeproject.com/Articles/134403/AStar-Algorithm-Plus-Plus-Avoiding-Collision-with
    * 
    * Alle Shapes sind Hindernisse.
    * 
    * Ablauf:
    * 1) Koordinaten der Hindernisse bestimmen (Bereich mit gegebenem Abstand bzgl. Literatur)
    * 2) x und y Werte der Hindernisse sammeln + Abstandswert hinzufügen
    * 3) Gitternetz bilden
    * 4) Hindernisse markieren
    * 5) A* Algorithmus ausführen
    * 
    * https://www.gamedev.net/forums/topic/659720-3d-a-extended-to-n-dimensions/
    * https://www.research-collection.ethz.ch/bitstream/handle/20.500.11850/169135/SDA_Final_Report_19_Measuring_A_star_Oriented_Graph-Search_V2019.03.21.pdf?sequence=3
    * 
    * https://stackoverflow.com/questions/12367071/how-do-i-initialize-a-3d-array-of-bytes-in-c-sharp
    */

   /// <summary>
   /// Provides support for calculating a shortest path through obstacles using the A* path finding algorithm.
   /// </summary>
   public class AStarPathFinder : PathFinder
   {
      #region private fields

      /// <summary>
      /// Bounds kind requested for each shape in GetObstaclesInternal when its obstacle rectangle
      /// is read relative to the page.
      /// </summary>
      private const EElementBoundType2D DefaultShapeBoundType = EElementBoundType2D.TransformedPathBounds;
      private const EConnectonPointMode DefaultConnectonPointMode = EConnectonPointMode.All;
      private const int DefaultWaitTimeoutInMilliseconds = 2000;

      /// <summary>
      /// Keeps grid building and routing on one instance from interleaving. ExecuteInternal takes
      /// this lock again while Calculate already holds it, which Monitor allows on the same thread
      /// without blocking.
      /// </summary>
      private readonly object m_objLock = new object();

      #endregion

      #region public constructors and destructor

      public AStarPathFinder(ShapePage objPage, ItemsShapePageLayer objItemsLayer, ConnectorShapePageLayer objConnectorLayer)
         : base(objPage, objItemsLayer, objConnectorLayer)
      {
      }
      #endregion

      #region public properties

      /// <summary>
      /// Index of the row dimension.
      /// </summary>
      public const int RowDimensionIndex = 0;

      /// <summary>
      /// Index of the column dimension.
      /// </summary>
      public const int ColumnDimensionIndex = 1;

      #endregion

      #region private properties

      /// <summary>
      /// A connector layer with 10 or more shapes counts as large. Only then may the calculation be
      /// delayed; below that ShouldRunSync is always true, whatever the base decides. For example,
      /// 9 connectors give ShouldRunSync true and ShouldRunDelayed false.
      /// </summary>
      private bool IsLargeOperationInternal
         => this.ConnectorLayer.Shapes.Count >= 10;

      #endregion

      #region protected methods

      /// <inheritdoc />
      protected override bool ShouldRunDelayed(EAsyncCalculationOptions intOptions)
         => base.ShouldRunDelayed(intOptions) && this.IsLargeOperationInternal;

      /// <inheritdoc />
      protected override bool ShouldRunSync(EAsyncCalculationOptions intOptions)
         => base.ShouldRunSync(intOptions) || !this.IsLargeOperationInternal;

      /// <inheritdoc />
      protected override void Calculate(AsyncInvokeContext objContext, EAsyncCalculationOptions intOptions)
      {
         ShapeCollection objConnectors = this.ConnectorLayer.Shapes;

         // Without connectors there is nothing to route, and this check skips grid building, which
         // visits every shape of the items layer.
         if (objConnectors.Count > 0)
         {
            lock (this.m_objLock)
            {
               PathFinderNode[,]? objSearchGrid;
               Dictionary<IConnectionPoint, PointF>? objConnectionPointLookup;

               // The count is checked again once the lock is held. If the items layer yields no
               // usable obstacle area, no grid is built and the connectors keep the lines they
               // already have.
               if (objConnectors.Count > 0 && this.TryGetSearchGridInternal(out objSearchGrid, out objConnectionPointLookup))
               {
                  // Cross-thread calls are allowed only while an async context is supplied, and
                  // the scope ends when ExecuteInternal returns.
                  using (new AllowCrossThreadCallScope(objContext is not null))
                  {
                     this.ExecuteInternal(objContext, objSearchGrid, objConnectionPointLookup);
                  }
               }
            }
         }
      }

      /// <summary>
      /// Routes the connectors one after another on the grid built by TryGetSearchGridInternal,
      /// using the connection-point lookup built together with it. The grid is passed in rather
      /// than rebuilt, so every route of one pass sees the same nodes and edges.
      /// </summary>
      private void ExecuteInternal(AsyncInvokeContext? objContext, PathFinderNode[,] arrSearchGrid, Dictionary<IConnectionPoint, PointF> objConnectionPointLookup)
      {
         lock (this.m_objLock)
         {
            ShapeCollection objConnectorShapes = this.ConnectorLayer.Shapes;

            if (objConnectorShapes.Count > 0)
            {
               List<IOrthogonalLineConnectorShape> objOrthogonalLineShapes = new List<IOrthogonalLineConnectorShape>(objConnectorShapes.Count);

               // Only IOrthogonalLineConnectorShape instances whose IsConnected is true take part;
               // other connector shape types and unconnected lines are left as they are.
               for (int i = 0; i < objConnectorShapes.Count; i++)
               {
                  if (objConnectorShapes[i] is IOrthogonalLineConnectorShape objOrthogonalLineShape)
                  {
                     if (objOrthogonalLineShape.IsConnected)
                     {
                        objOrthogonalLineShapes.Add(objOrthogonalLineShape);
                     }
                  }
               }

               ShapePage? objPage = CanvasElementUtility.GetPage<ShapePage>(this.ConnectorLayer);
               OrthogonalLineConnectorShapeComparer objComparer1 = new OrthogonalLineConnectorShapeComparer(objPage, ListSortDirection.Ascending);
               OrthogonalLineConnectorShapeComparer objComparer2 = new OrthogonalLineConnectorShapeComparer(objPage, ListSortDirection.Descending);

               // The overall order is ascending by the page-aware comparer, and connectors that
               // end at the same sink shape are reordered in the loop below.
               objOrthogonalLineShapes.Sort(objComparer1);

               List<IOrthogonalLineConnectorShape> objRelatedOrthogonalLineShapes = new List<IOrthogonalLineConnectorShape>();
               List<int> objShapeIndices = new List<int>();

               // For each connector, every connector sharing its sink shape is gathered together
               // with its list position. A group of two or more is sorted descending and written
               // back into those same positions, so connectors of other sinks keep their slots.
               // Example: [A→X, B→Y, C→X] gives the group [A, C] at positions 0 and 2; sorted
               // descending to [C, A], the list becomes [C, B, A]. Later members of the group sort
               // the same set again.
               for (int i = 0; i < objOrthogonalLineShapes.Count; i++)
               {
                  // Entries passed the IsConnected filter above, and the code takes Connector and
                  // Sink as set for them.
                  IShape? objIdenticalCurrentShape = objOrthogonalLineShapes[i].Connector!.Sink!.Shape;

                  objRelatedOrthogonalLineShapes.Clear();
                  objShapeIndices.Clear();

                  for (int j = 0; j < objOrthogonalLineShapes.Count; j++)
                  {
                     IOrthogonalLineConnectorShape objOrthogonalLineShape = objOrthogonalLineShapes[j];

                     if (objOrthogonalLineShape.Connector!.Sink!.Shape == objIdenticalCurrentShape)
                     {
                        objRelatedOrthogonalLineShapes.Add(objOrthogonalLineShape);
                        objShapeIndices.Add(j);
                     }
                  }

                  // A connector that is alone at its sink needs no reordering.
                  if (objRelatedOrthogonalLineShapes.Count > 1)
                  {
                     objRelatedOrthogonalLineShapes.Sort(objComparer2);

                     for (int j = 0; j < objRelatedOrthogonalLineShapes.Count; j++)
                     {
                        IOrthogonalLineConnectorShape objCurrentValue = objRelatedOrthogonalLineShapes[j];
                        int intCurrentValueIndex = objShapeIndices[j];

                        objOrthogonalLineShapes[intCurrentValueIndex] = objCurrentValue;
                     }
                  }
               }

               // One manager serves every route of this pass. It wraps the shared grid, so costs,
               // visited marks and predecessors live in state objects apart from the nodes.
               PathFinderNodeStateManager objStateManager = new PathFinderNodeStateManager(arrSearchGrid);

               for (int i = 0; i < objOrthogonalLineShapes.Count; i++)
               {
                  // Checked before each connector, so an abort request stops the pass between
                  // routes; the search loop in GetConnectorLinesInternal checks as well.
                  if (objContext is not null)
                  {
                     objContext.ValidateNotAborted();
                  }

                  IOrthogonalLineConnectorShape objOrthogonalLineShape = objOrthogonalLineShapes[i];

                  if (objOrthogonalLineShape.IsConnected)
                  {
                     IConnector? objConnector = objOrthogonalLineShape.Connector;

                     if (objConnector is not null)
                     {
                        // Reset is needed before each route because the search reads the costs,
                        // visited marks and predecessors that the previous route left in the
                        // states.
                        objStateManager.Reset();

                        PointFCollection objConnectorLines = this.GetConnectorLinesInternal(objContext, objConnector.Source!, objConnector.Sink!, arrSearchGrid, objConnectionPointLookup, objStateManager);

                        // With an async context the lines are handed over through
                        // SynchronizationContext.Post, passing the collection as the state
                        // argument, so SetConnectorLines runs on that context. The disposed check
                        // is repeated inside the callback because the shape may be disposed before
                        // the callback runs.
                        if (objContext is not null)
                        {
                           objContext.SynchronizationContext.Post(objState =>
                           {
                              if (!DisposeUtility.IsDisposingOrDisposed(objOrthogonalLineShape))
                              {
                                 objOrthogonalLineShape.SetConnectorLines((PointFCollection)objState!);
                              }
                           }, objConnectorLines);
                        }
                        else if (!DisposeUtility.IsDisposingOrDisposed(objOrthogonalLineShape))
                        {
                           // Without a context the lines are applied at once on the current
                           // thread.
                           objOrthogonalLineShape.SetConnectorLines(objConnectorLines);
                        }
                     }
                  }
               }
            }
         }
      }

      /// <summary>
      /// Builds the search grid and fills the lookup with the page location of every connected
      /// connection point on an obstacle shape. It returns false with both outputs null when the
      /// items layer has no children, yields no obstacles, or the union of obstacle bounds has no
      /// area. Once that area check passes, both outputs are set.
      /// </summary>
      private bool TryGetSearchGridInternal(out PathFinderNode[,]? arrOutSearchGrid, out Dictionary<IConnectionPoint, PointF>? objOutConnectionPointLookup)
      {
         arrOutSearchGrid = null;
         objOutConnectionPointLookup = null;

         ShapePageLayer objShapesLayer = this.ItemsLayer;

         if (objShapesLayer.HasChildren)
         {
            ShapePage? objCurrentPage = this.Page;
            // The same distance inflates each obstacle in GetObstaclesInternal and widens the
            // overall area below, so routes can pass around the outermost shapes.
            SizeF szDistanceToObstacles = this.GetDistanceToObstacles(objCurrentPage);
            List<PathFinderObstacle> objObstacles = this.GetObstaclesInternal(objShapesLayer.Shapes, szDistanceToObstacles);

            if (objObstacles.Count > 0)
            {
               List<RectangleF> objRectangles = new List<RectangleF>(objObstacles.Count);

               for (int i = 0; i < objObstacles.Count; i++)
               {
                  PathFinderObstacle objObstacle = objObstacles[i];

                  objRectangles.Add(objObstacle.Bounds);
               }

               // The union of the inflated obstacle rectangles becomes the routing area. Apart
               // from the rings added for connection points further down, no grid line lies
               // outside it.
               RectangleF bounds = RectangleUtility.UnionF(objRectangles);

               if (bounds.Width > 0 && bounds.Height > 0)
               {
                  objOutConnectionPointLookup = new Dictionary<IConnectionPoint, PointF>();

                  // Bereich vergrößern
                  bounds.InflateF(szDistanceToObstacles);

                  // Begrenzung auf Raster ausrichten, um unnötige Obstacles zu entfernen
                  objCurrentPage.SnapToGrid(ref bounds);

                  // The comparer is given 2 mm converted into the page unit. The duplicate removal
                  // below uses its Equals, so lines it treats as equal collapse into one.
                  FloatComparer objComparer = new FloatComparer(ScaleUnitUtility.Convert(2f, EScaleUnit.Millimeter, objCurrentPage.Unit), ListSortDirection.Ascending);
                  // objLines1 gathers Y values that become grid rows, and objLines2 gathers X
                  // values that become columns. The capacity is only a starting size, since
                  // connection points add more values.
                  List<float> objLines1 = new List<float>(objShapesLayer.Shapes.Count * 2);
                  List<float> objLines2 = new List<float>(objShapesLayer.Shapes.Count * 2);

                  // Begrenzung zur Liste der Hindernisse hinzufügen
                  objLines1.Add(bounds.Top);
                  objLines1.Add(bounds.Bottom);

                  objLines2.Add(bounds.Left);
                  objLines2.Add(bounds.Right);

                  SizeF gridSize = objCurrentPage.GridSize;

                  for (int i = 0; i < objObstacles.Count; i++)
                  {
                     PathFinderObstacle objObstacle = objObstacles[i];
                     RectangleF objObstacleBounds = objObstacle.Bounds;

                     objLines1.Add(objObstacleBounds.Top);
                     objLines1.Add(objObstacleBounds.Bottom);
                     objLines2.Add(objObstacleBounds.Left);
                     objLines2.Add(objObstacleBounds.Right);

                     IShape? objShape = objObstacle.Shape;

                     // Only shapes whose designer supports connection points contribute pin
                     // coordinates and rings; other obstacles add just their four edges.
                     if (objShape.SupportsDesigner)
                     {
                        IShapeDesigner objDesigner = objShape.Designer!;

                        if (objDesigner.SupportsConnectionPoints)
                        {
                           List<IConnectionPoint> connectionPoints = objDesigner.GetConnectionPoints(EConnectionPointDirection.Any, EConnectonPointMode.All).ToList();

                           foreach (IConnectionPoint objConnectionPoint in connectionPoints)
                           {
                              // Unconnected points add nothing, so they never get grid lines of
                              // their own.
                              if (ConnectionPointUtility.IsConnected(objConnectionPoint))
                              {
                                 PointF objLocation = ConnectionPointUtility.GetPageLocation(objConnectionPoint, objCurrentPage, EConnectonPointMode.All);

                                 // The point's X and Y become grid lines, giving a row and a
                                 // column through it, subject to the merging below. Dictionary.Add
                                 // throws if the same connection point is met twice.
                                 objLines2.Add(objLocation.X);
                                 objLines1.Add(objLocation.Y);
                                 objOutConnectionPointLookup.Add(objConnectionPoint, objLocation);

                                 // Adds rings of extra lines around the obstacle, one more ring
                                 // than the point has sources plus sinks. Each ring is one
                                 // InflateF by the page grid size wider than the last, so a point
                                 // with 2 sources and 1 sink adds 4 rings. objObstacleBounds is
                                 // not reset between points, so a second connected point on the
                                 // same shape continues outward from where the first stopped.
                                 for (int intNeighbourSpacingIndex = objConnectionPoint.Sources.Count + objConnectionPoint.Sinks.Count; intNeighbourSpacingIndex >= 0; intNeighbourSpacingIndex--)
                                 {
                                    objObstacleBounds.InflateF(gridSize);
                                    objLines1.Add(objObstacleBounds.Top);
                                    objLines1.Add(objObstacleBounds.Bottom);
                                    objLines2.Add(objObstacleBounds.Left);
                                    objLines2.Add(objObstacleBounds.Right);
                                 }
                              }
                           }
                        }
                     }
                  }

                  // Ascending order puts rows top to bottom and columns left to right. The binary
                  // searches in GetNodeStateFromConnectionPointInternal depend on this order.
                  objLines1.Sort(objComparer);
                  objLines2.Sort(objComparer);

                  List<float> objUniqueLines1 = new List<float>(objLines1.Count);
                  List<float> objUniqueLines2 = new List<float>(objLines2.Count);

                  // A value is kept only if the comparer does not call it equal to the last kept
                  // value. A run of values equal to the kept one therefore collapses into its
                  // first, smallest member, and a connection point's own coordinate may be
                  // replaced by a nearby kept line.
                  if (objLines1.Count > 0)
                  {
                     objUniqueLines1.Add(objLines1[0]);

                     for (int i = 1; i < objLines1.Count; i++)
                     {
                        float fltValue = objLines1[i];

                        if (!objComparer.Equals(fltValue, objUniqueLines1[objUniqueLines1.Count - 1]))
                        {
                           objUniqueLines1.Add(fltValue);
                        }
                     }
                  }

                  // Column values are merged the same way as the rows above.
                  if (objLines2.Count > 0)
                  {
                     objUniqueLines2.Add(objLines2[0]);

                     for (int i = 1; i < objLines2.Count; i++)
                     {
                        float fltValue = objLines2[i];

                        if (!objComparer.Equals(fltValue, objUniqueLines2[objUniqueLines2.Count - 1]))
                        {
                           objUniqueLines2.Add(fltValue);
                        }
                     }
                  }

                  // The first array index is the row (Y) and the second the column (X), matching
                  // RowDimensionIndex and ColumnDimensionIndex, while each node's Index is stored
                  // as Point(column, row). With 3 unique Y and 4 unique X values the grid is 3×4,
                  // and node [2,1] has Index (1,2) and Location (x1, y2).
                  int intRowCount = objUniqueLines1.Count;
                  int intColumnCount = objUniqueLines2.Count;
                  PathFinderNode[,] objLocalGridData = new PathFinderNode[intRowCount, intColumnCount];

                  for (int intRowIndex = 0; intRowIndex < intRowCount; intRowIndex++)
                  {
                     for (int intColumnIndex = 0; intColumnIndex < intColumnCount; intColumnIndex++)
                     {
                        Point intLocalIndex = new Point(intColumnIndex, intRowIndex);
                        PointF pntLocalLocation = new PointF(objUniqueLines2[intColumnIndex], objUniqueLines1[intRowIndex]);
                        PathFinderNode objLocalPathFinderNode = new PathFinderNode(intLocalIndex, pntLocalLocation);

                        objLocalGridData[intRowIndex, intColumnIndex] = objLocalPathFinderNode;
                     }
                  }

                  // Edges are offered only between horizontally or vertically adjacent nodes, each
                  // pair once from its left or upper node. TryConnectTo receives the obstacle list
                  // and decides whether the edge is made.
                  for (int intRowIndex = 0; intRowIndex < intRowCount; intRowIndex++)
                  {
                     for (int intColumnIndex = 0; intColumnIndex < intColumnCount; intColumnIndex++)
                     {
                        PathFinderNode objLocalPathFinderNode = objLocalGridData[intRowIndex, intColumnIndex];

                        if (intColumnIndex + 1 < intColumnCount)
                        {
                           PathFinderNode objNeighbourPathFinderNode = objLocalGridData[intRowIndex, intColumnIndex + 1];

                           objLocalPathFinderNode.TryConnectTo(objNeighbourPathFinderNode, objObstacles);
                        }

                        if (intRowIndex + 1 < intRowCount)
                        {
                           PathFinderNode objNeighbourPathFinderNode = objLocalGridData[intRowIndex + 1, intColumnIndex];

                           objLocalPathFinderNode.TryConnectTo(objNeighbourPathFinderNode, objObstacles);
                        }
                     }
                  }

                  arrOutSearchGrid = objLocalGridData;
               }
            }
         }

         return arrOutSearchGrid is not null;
      }

      /// <summary>
      /// Finds a route for one connector between its source and sink pins. Both pin locations must
      /// be in the lookup and both must map onto grid nodes. Otherwise, or when the open list
      /// empties before the sink is reached, the result is a straight two-point line between the
      /// pins' current page locations.
      /// </summary>
      private PointFCollection GetConnectorLinesInternal(AsyncInvokeContext? objContext, IConnectionPoint objSource, IConnectionPoint objSink, PathFinderNode[,] arrSearchGrid, Dictionary<IConnectionPoint, PointF> objConnectionPointLookup, PathFinderNodeStateManager objStateManager)
      {
         ShapePage? objPage = this.Page!;
         IShape objFromShape = objSource.Shape;
         IShape objToShape = objSink.Shape;

         // Vergleich des Start- und Endpunktes
         if (objConnectionPointLookup.TryGetValue(objSource, out PointF objSourceLocation) && objConnectionPointLookup.TryGetValue(objSink, out PointF objSinkLocation))
         {
            int rowCount = arrSearchGrid.GetLength(RowDimensionIndex);
            int columnCount = arrSearchGrid.GetLength(ColumnDimensionIndex);

            // An empty grid cannot hold either pin, so the search is skipped and the straight
            // fallback is used.
            if (rowCount > 0 && columnCount > 0)
            {
               SizeF gridSizeVector = this.GetDistanceToObstacles(objPage);
               // Mapping the source and the sink also links each of them to the first usable node
               // in every allowed pin direction, so routes leave and enter shapes only along those
               // directions.
               PathFinderNodeState objSourceNodeState = GetNodeStateFromConnectionPointInternal(arrSearchGrid, objFromShape, objSource, objSourceLocation, objStateManager);
               PathFinderNodeState objSinkNodeState = GetNodeStateFromConnectionPointInternal(arrSearchGrid, objToShape, objSink, objSinkLocation, objStateManager);

               if (objSourceNodeState is not null && objSinkNodeState is not null)
               {
                  // Only the source starts at cost 0. A neighbour is updated only when the new
                  // total is below its stored cost, so every other state must hold a higher cost
                  // after Reset for a path into it to be accepted.
                  objSourceNodeState.PreviousNodeCost = 0;

                  List<PathFinderNodeState> objUnvisitedNodes = new List<PathFinderNodeState>();
                  // The open list is kept ordered by a comparer that is given the sink state, and
                  // its first element is expanded next.
                  PathFinderComparer objComparer = new PathFinderComparer(objSinkNodeState, ListSortDirection.Ascending);

                  objUnvisitedNodes.Add(objSourceNodeState);

                  while (objUnvisitedNodes.Count > 0)
                  {
                     if (objContext is not null)
                     {
                        objContext.ValidateNotAborted();
                     }

                     PathFinderNodeState objCurrentNodeState = objUnvisitedNodes.PopFirst();

                     // The search ends when the sink itself is taken from the open list, compared
                     // by reference, not when it is first discovered as a neighbour.
                     if (ReferenceEquals(objCurrentNodeState, objSinkNodeState))
                     {
                        PointFCollection objPoints = ReconstructPathInternal(objSinkNodeState);

                        // A single point means the source and the sink mapped onto the same node;
                        // the else branch then returns just the two exact pin locations.
                        if (objPoints.Count >= 2)
                        {
                           // Preserve the first and last points. As we use integer arithmetic ranging from 0 to columns-1 and
                           // for performance we use doubles we may get some rounding errors because of the different number formats.
                           // Check first two points.
                           SetSourceSinkLocationInternal(objPoints, 0, 1, objSourceLocation);
                           // For the end, the last point is replaced and the one before it
                           // follows, mirroring the call for the start.
                           SetSourceSinkLocationInternal(objPoints, objPoints.Count - 1, objPoints.Count - 2, objSinkLocation);

                           return objPoints;
                        }
                        else
                        {
                           PointFCollection objResult = new PointFCollection();

                           objResult.Add(objSourceLocation);
                           objResult.Add(objSinkLocation);

                           return objResult;
                        }
                     }

                     // Control each node until the tail is found
                     for (int neighbourIndex = 0; neighbourIndex < objCurrentNodeState.Neighbours.Count; neighbourIndex++)
                     {
                        PathFinderNodeState objNeighbourNodeState = objCurrentNodeState.Neighbours[neighbourIndex];

                        // Visited states were already expanded and are not reopened.
                        if (!objNeighbourNodeState.IsVisited)
                        {
                           // TryGetMoveCost may refuse a step, and the neighbour is then skipped
                           // for this expansion. Otherwise the step cost is added to the cost so
                           // far: a current cost of 30 and a step of 10 give 40, which replaces a
                           // neighbour's stored 55 and makes the current state its predecessor.
                           if (PathFinderNode.TryGetMoveCost(objCurrentNodeState, objNeighbourNodeState, out int intMoveCost))
                           {
                              intMoveCost += objCurrentNodeState.PreviousNodeCost;

                              if (intMoveCost < objNeighbourNodeState.PreviousNodeCost)
                              {
                                 objNeighbourNodeState.PreviousNode = objCurrentNodeState;
                                 objNeighbourNodeState.PreviousNodeCost = intMoveCost;

                                 // A state already in the open list keeps its entry; only states
                                 // not yet listed are inserted at their sorted place.
                                 if (!objUnvisitedNodes.Contains(objNeighbourNodeState))
                                 {
                                    objUnvisitedNodes.AddSorted(objNeighbourNodeState, objComparer);
                                 }
                              }
                           }
                        }
                     }

                     // Mark current node to visited
                     objCurrentNodeState.IsVisited = true;
                  }
               }
            }
         }

         // Keine Route.
         objSourceLocation = ConnectionPointUtility.GetPageLocation(objSource, objPage, EConnectonPointMode.All);
         objSinkLocation = ConnectionPointUtility.GetPageLocation(objSink, objPage, EConnectonPointMode.All);

         // The fallback reads the pin locations again from the page, since the lookup may not have
         // held them.
         PointFCollection objError = new PointFCollection();

         objError.Add(objSourceLocation);
         objError.Add(objSinkLocation);

         return objError;
      }

      /// <summary>
      /// Puts the exact pin location at intFirstIndex and moves the neighbouring point at
      /// intLastIndex along, so the joining segment stays axis-parallel. Example: points (10,20)
      /// and (10,50) with pin (10.4,19.8) share X, so the neighbour becomes (10.4,50); Y differs,
      /// so it keeps 50, and the first point becomes (10.4,19.8). If the two points share neither
      /// coordinate, only the end point moves.
      /// </summary>
      private static void SetSourceSinkLocationInternal(PointFCollection objPoints, int intFirstIndex, int intLastIndex, PointF pntLocation)
      {
         PointF pntFirstLocation = objPoints[intFirstIndex];
         PointF pntLastLocation = objPoints[intLastIndex];

         // Check if continuous
         if (pntFirstLocation.X == pntLastLocation.X)
         {
            pntLastLocation.X = pntLocation.X;
         }

         // Check if continuous
         if (pntFirstLocation.Y == pntLastLocation.Y)
         {
            pntLastLocation.Y = pntLocation.Y;
         }

         objPoints[intFirstIndex] = pntLocation;
         objPoints[intLastIndex] = pntLastLocation;
      }

      /// <summary>
      /// Walks predecessor links from the sink back to a state without a predecessor, adding one to
      /// each state's LineCounter. It then drops the middle points of straight runs and returns the
      /// locations in source-to-sink order.
      /// </summary>
      private static PointFCollection ReconstructPathInternal(PathFinderNodeState objSinkNodeState)
      {
         List<PathFinderNodeState> objNodeStates = new List<PathFinderNodeState>();

         // Reconstruct the found path
         for (PathFinderNodeState objCurrentNodeState = objSinkNodeState; objCurrentNodeState is not null; objCurrentNodeState = objCurrentNodeState.PreviousNode)
         {
            objCurrentNodeState.LineCounter++;
            objNodeStates.Add(objCurrentNodeState);
         }

         // Shorten the route object a little bit making a straight path
         for (int i = 0; i < objNodeStates.Count - 2;)
         {
            Point objPoint1 = objNodeStates[i].Index;
            Point objPoint2 = objNodeStates[i + 2].Index;

            if (objPoint1.X == objPoint2.X || objPoint1.Y == objPoint2.Y)
            {
               // the points are on same line
               objNodeStates.RemoveAt(i + 1);
            }
            else
            {
               i++;
            }
         }

         // The walk started at the sink, so the list is reversed to begin at the source.
         objNodeStates.Reverse();

         PointFCollection objPoints = new PointFCollection(objNodeStates.Count);

         for (int i = 0; i < objNodeStates.Count; i++)
         {
            objPoints.Add(objNodeStates[i].Location);
         }

         return objPoints;
      }

      /// <summary>
      /// Maps a pin location onto a grid node and links that node's state in the pin's allowed
      /// directions. It returns null when either coordinate lies above the last grid line in its
      /// dimension.
      /// </summary>
      private static PathFinderNodeState GetNodeStateFromConnectionPointInternal(PathFinderNode[,] arrSearchGrid, IShape objShape, IConnectionPoint objConnectionPoint, PointF pntConnectionPointLocation, PathFinderNodeStateManager objStateManager)
      {
         int intRowCount = arrSearchGrid.GetLength(RowDimensionIndex);
         int intColumnCount = arrSearchGrid.GetLength(ColumnDimensionIndex);
         // Rows are searched in column 0 by Y and columns in row 0 by X. This works because every
         // row shares one Y, every column shares one X, and both ascend.
         int intRowLocalIndex = ArrayUtility.BinarySearch(0, intRowCount, y => CompareUtility.Compare(arrSearchGrid[y, 0].Location.Y, pntConnectionPointLocation.Y));
         int intColumnLocalIndex = ArrayUtility.BinarySearch(0, intColumnCount, x => CompareUtility.Compare(arrSearchGrid[0, x].Location.X, pntConnectionPointLocation.X));

         // A negative result is read as the bitwise complement of the insertion point, the first
         // line above the searched value. Past the end, the index stays negative and null is
         // returned. Example: row Ys 0, 10, 20 and pin Y 12 give ~2, so row 2 at Y 20 is used; pin
         // Y 25 gives ~3, which is out of range.
         if (intRowLocalIndex < 0)
         {
            int intCandidateRowLocalIndex = ~intRowLocalIndex;

            if (intCandidateRowLocalIndex >= 0 && intCandidateRowLocalIndex < intRowCount)
            {
               intRowLocalIndex = intCandidateRowLocalIndex;
            }
         }

         if (intColumnLocalIndex < 0)
         {
            int intCandidateColumnLocalIndex = ~intColumnLocalIndex;

            if (intCandidateColumnLocalIndex >= 0 && intCandidateColumnLocalIndex < intColumnCount)
            {
               intColumnLocalIndex = intCandidateColumnLocalIndex;
            }
         }

         if (intRowLocalIndex >= 0 && intColumnLocalIndex >= 0)
         {
            // Get closest candidate
            PathFinderNode objNode = arrSearchGrid[intRowLocalIndex, intColumnLocalIndex];
            PathFinderNodeState objStartNodeState = objStateManager.GetNodeState(objNode);

            // The next two operations need a bit of time for f.e. larger data sets. So stop all further connections
            objStartNodeState.IgnoreNodeNeighbours = true;

            // Now add the pin paths as further neighbour paths
            EPathFinderDirections intPinPaths = objConnectionPoint.AllowedPathFinderDirections;

            if ((intPinPaths & EPathFinderDirections.North) == EPathFinderDirections.North)
            {
               if (TryGetNextNodeStateInternal(arrSearchGrid, objNode.Index, new Point(0, -1), objStateManager, out PathFinderNodeState objEndNodeState))
               {
                  objStartNodeState.Connect(objEndNodeState);
               }
            }

            if ((intPinPaths & EPathFinderDirections.West) == EPathFinderDirections.West)
            {
               if (TryGetNextNodeStateInternal(arrSearchGrid, objNode.Index, new Point(-1, 0), objStateManager, out PathFinderNodeState objEndNodeState))
               {
                  objStartNodeState.Connect(objEndNodeState);
               }
            }

            if ((intPinPaths & EPathFinderDirections.East) == EPathFinderDirections.East)
            {
               if (TryGetNextNodeStateInternal(arrSearchGrid, objNode.Index, new Point(1, 0), objStateManager, out PathFinderNodeState objEndNodeState))
               {
                  objStartNodeState.Connect(objEndNodeState);
               }
            }

            if ((intPinPaths & EPathFinderDirections.South) == EPathFinderDirections.South)
            {
               if (TryGetNextNodeStateInternal(arrSearchGrid, objNode.Index, new Point(0, 1), objStateManager, out PathFinderNodeState objEndNodeState))
               {
                  objStartNodeState.Connect(objEndNodeState);
               }
            }

            return objStartNodeState;
         }

         return null!;
      }

      /// <summary>
      /// Steps from the given index in the increment's direction, skips nodes without neighbours,
      /// and returns the state of the first node that has some; it returns false once the walk
      /// leaves the grid. pntCurrentIndex is a struct copy, so Offset leaves the caller's node
      /// Index unchanged. Increments are given as (column, row) to match the node Index.
      /// </summary>
      private static bool TryGetNextNodeStateInternal(PathFinderNode[,] arrSearchGrid, Point pntCurrentIndex, in Point pntIncrement, PathFinderNodeStateManager objStateManager, out PathFinderNodeState objOutNodeState)
      {
         int intRowCount = arrSearchGrid.GetLength(RowDimensionIndex);
         int intColumnCount = arrSearchGrid.GetLength(ColumnDimensionIndex);

         pntCurrentIndex.Offset(pntIncrement);

         while (pntCurrentIndex.X >= 0 && pntCurrentIndex.X < intColumnCount && pntCurrentIndex.Y >= 0 && pntCurrentIndex.Y < intRowCount)
         {
            PathFinderNode objNode = arrSearchGrid[pntCurrentIndex.Y, pntCurrentIndex.X];

            if (objNode is not null)
            {
               if (objNode.Neighbours.Count > 0)
               {
                  objOutNodeState = objStateManager.GetNodeState(objNode);

                  return true;
               }
            }

            pntCurrentIndex.Offset(pntIncrement);
         }

         objOutNodeState = null!;

         return false;
      }

      /// <summary>
      /// Collects an obstacle for every selectable shape in the collection and, through a stack,
      /// for those inside nested containers that support children. Non-selectable shapes are
      /// skipped together with their children. A container is an obstacle itself, typed Container,
      /// in addition to its children, and every rectangle is normalized and then inflated by the
      /// given distance.
      /// </summary>
      private List<PathFinderObstacle> GetObstaclesInternal(ShapeCollection objContainer, in SizeF szDistanceToObstacles)
      {
         ShapePage? objPage = this.Page!;
         List<PathFinderObstacle> objReturn = new List<PathFinderObstacle>();
         Stack<ShapeCollection> objStack = new Stack<ShapeCollection>();

         objStack.Push(objContainer);

         while (objStack.Count > 0)
         {
            ShapeCollection objAreaShapes = objStack.Pop();

            for (int i = 0; i < objAreaShapes.Count; i++)
            {
               IShape objAreaShape = objAreaShapes[i];

               if (objAreaShape.IsSelectable)
               {
                  bool isContainer = false;
                  IShapeContainer? objAreaContainer = objAreaShape as IShapeContainer;

                  if (objAreaContainer is not null && objAreaContainer.SupportsChildren)
                  {
                     if (objAreaContainer.HasChildren)
                     {
                        objStack.Push(objAreaContainer.Shapes);
                     }

                     isContainer = true;
                  }

                  RectangleF bounds = objAreaShape.GetParentBounds(objPage, DefaultShapeBoundType, ETransformOptions.None);

                  bounds.NormalizeRectangleF();
                  bounds.InflateF(szDistanceToObstacles);

                  PathFinderObstacle objObstacle = new PathFinderObstacle(objAreaShape, bounds, isContainer ? EObstacleType.Container : EObstacleType.Shape);

                  objReturn.Add(objObstacle);
               }
            }
         }

         return objReturn;
      }

      /// <summary>
      /// Renders a grid as text: a row of column indices, a row of column X values, then per grid
      /// row its index, its Y value and one cell per node. A line of '|' marks between rows shows
      /// linked vertical neighbours. Cells show 'o'; when a path list is given, 'S' marks its first
      /// entry, 'E' its last, 'N' any other member when it has more than two entries, and 'V' any
      /// other visited state. A cell linked to its right neighbour is padded with '-' toward it.
      /// </summary>
      public string ToString(PathFinderNode[,] arrSearchGrid, PathFinderNodeStateManager objStateManager, IList<PathFinderNodeState> objShortestPathNodes)
      {
         int intRowCount = arrSearchGrid.GetLength(RowDimensionIndex);
         int intColumnCount = arrSearchGrid.GetLength(ColumnDimensionIndex);

         if (intRowCount > 0 && intColumnCount > 0)
         {
            CultureInfo objFormatProvider = CultureInfo.InvariantCulture;
            StringBuilder objResult = new StringBuilder();
            // Column width fits the wider of the last column's index and its formatted location,
            // plus 4, using the last column because X values ascend. With 12 columns and a last X
            // of 150 it is max(2, 8 for "(150.00)") + 4 = 12.
            int intMaxColumnWidth = Math.Max((intColumnCount - 1).ToString().Length, ("(" + arrSearchGrid[0, intColumnCount - 1].Location.X.ToString("0.00", objFormatProvider) + ")").Length) + 4;
            // Row header width is the last row's digit count plus 2, and location width is the
            // formatted last Y plus 2. Their sum is the indent for the two header lines.
            int intMaxRowHeaderWidth = (intRowCount - 1).ToString().Length + 2;
            int intMaxRowLocationWidth = ("(" + arrSearchGrid[intRowCount - 1, 0].Location.Y.ToString("0.00", objFormatProvider) + ")").Length + 2;
            int intMaxWidth = intMaxRowHeaderWidth + intMaxRowLocationWidth;

            // First add the column headers
            objResult.AppendSpace(intMaxWidth);

            for (int intColumnIndex = 0; intColumnIndex < intColumnCount; intColumnIndex++)
            {
               objResult.AppendAligned(intColumnIndex.ToString(), intMaxColumnWidth, StringAlignment.Far);
            }

            objResult.Append("\r\n");

            // First add the column locations
            objResult.AppendSpace(intMaxWidth);

            for (int intColumnIndex = 0; intColumnIndex < intColumnCount; intColumnIndex++)
            {
               objResult.AppendAligned("(" + arrSearchGrid[0, intColumnIndex].Location.X.ToString("0.00", objFormatProvider) + ")", intMaxColumnWidth, StringAlignment.Far);
            }

            objResult.Append("\r\n");

            for (int intRowIndex = 0; intRowIndex < intRowCount; intRowIndex++)
            {
               // Add row header, aligned right
               objResult.AppendAligned(intRowIndex.ToString(), intMaxRowHeaderWidth, StringAlignment.Far);
               // Add row location, aligned right
               objResult.AppendAligned("(" + arrSearchGrid[intRowIndex, 0].Location.Y.ToString("0.00", objFormatProvider) + ")", intMaxRowLocationWidth, StringAlignment.Far);

               for (int intColumnIndex = 0; intColumnIndex < intColumnCount; intColumnIndex++)
               {
                  // States come from the manager, so the marks reflect whatever search data it
                  // currently holds.
                  PathFinderNodeState objCurrentStateWithPrevious = objStateManager.GetNodeState(arrSearchGrid[intRowIndex, intColumnIndex]);
                  string strValue = "o";

                  // If optimized path created
                  if (objShortestPathNodes is not null && objShortestPathNodes.Count > 0)
                  {
                     if (ReferenceEquals(objCurrentStateWithPrevious, objShortestPathNodes[0]))
                     {
                        strValue = "S";
                     }
                     else if (ReferenceEquals(objCurrentStateWithPrevious, objShortestPathNodes[objShortestPathNodes.Count - 1]))
                     {
                        strValue = "E";
                     }
                     else if (objShortestPathNodes is not null && objShortestPathNodes.Count > 2 && objShortestPathNodes.Contains(objCurrentStateWithPrevious))
                     {
                        strValue = "N";
                     }
                     else if (objCurrentStateWithPrevious.IsVisited)
                     {
                        strValue = "V";
                     }
                  }

                  if (intColumnIndex < intColumnCount - 1)
                  {
                     PathFinderNodeState objCurrentStateWithNext = objStateManager.GetNodeState(arrSearchGrid[intRowIndex, intColumnIndex + 1]);

                     if (objCurrentStateWithPrevious.Neighbours.Contains(objCurrentStateWithNext))
                     {
                        objResult.AppendAligned(strValue, intMaxColumnWidth, StringAlignment.Near, '-');
                     }
                     else
                     {
                        objResult.AppendAligned(strValue, intMaxColumnWidth, StringAlignment.Far);
                     }
                  }
                  else
                  {
                     objResult.AppendAligned(strValue, intMaxColumnWidth, StringAlignment.Far);
                  }
               }

               // The line of vertical link marks is written only when another row follows.
               if (intRowIndex + 1 < intRowCount)
               {
                  objResult.Append("\r\n");
                  objResult.AppendSpace(intMaxWidth);

                  for (int intColumnIndex = 0; intColumnIndex < intColumnCount; intColumnIndex++)
                  {
                     PathFinderNodeState objCurrentStateWithPrevious = objStateManager.GetNodeState(arrSearchGrid[intRowIndex, intColumnIndex]);

                     if (intRowIndex < intRowCount - 1)
                     {
                        PathFinderNodeState objCurrentStateWithNext = objStateManager.GetNodeState(arrSearchGrid[intRowIndex + 1, intColumnIndex]);

                        if (objCurrentStateWithPrevious.Neighbours.Contains(objCurrentStateWithNext))
                        {
                           objResult.AppendAligned("|", intMaxColumnWidth, StringAlignment.Far);
                        }
                        else
                        {
                           objResult.AppendAligned("", intMaxColumnWidth, StringAlignment.Far);
                        }
                     }
                     else
                     {
                        objResult.AppendAligned("", intMaxColumnWidth, StringAlignment.Far);
                     }
                  }

                  objResult.Append("\r\n");
               }
            }

            return objResult.ToString();
         }

         // An empty grid yields this fixed text instead of a table.
         return "Grid[0][0]";
      }

      /// <summary>
      /// The lock object is the only field, so nothing is released here and disposal is left to the
      /// base.
      /// </summary>
      protected override void Dispose(bool bIsDisposing)
      {
         if (!base.IsDisposed)
         {
         }

         base.Dispose(bIsDisposing);
      }

      #endregion
   }
}
