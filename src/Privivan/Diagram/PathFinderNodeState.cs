/*
 * Models a grid graph for path finding and the per-search state laid over it. PathFinderNode holds
 * a grid index, a location and two-way neighbour links. TryConnectTo creates those links,
 * rejecting one whose midpoint lies inside an Obstacle-type rectangle and counting other enclosing
 * rectangles into ContainerCounter. PathFinderNodeState wraps a node with search data (previous
 * node, cost, visited flag, cached distance to the end) and builds its neighbour states lazily
 * through the state manager. TryGetMoveCost prices a step from grid distance plus penalties for
 * turning, entering containers and LineCounter, and Reset clears the search data so a state can
 * serve another run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Privivan.Collections;
using Privivan.Diagram.Shapes;
using Privivan.Drawing;
using Privivan.Text;

namespace Privivan.Diagram {
	
	#region PathFinderNodeState
	
	public sealed class PathFinderNodeState {
		public PathFinderNodeState(PathFinderNodeStateManager objStateManager, PathFinderNode objNode) {
			StateManager = objStateManager;
			Node = objNode;
		} //PathFinderNodeState
		
		#region Properties

		/// <summary>
		/// Starts at int.MaxValue, and Reset puts it back there.
		/// </summary>
		public int PreviousNodeCost { get; set; } = int.MaxValue;
		
		public PathFinderNodeStateManager StateManager { get; }

		public PathFinderNode Node { get; }

		public Point Index => Node.Index;

		[TypeConverter(typeof(PointFConverter))]
		public PointF Location => Node.Location;

		public PathFinderNodeState PreviousNode {
			get => m_objPreviousNode;
			set => m_objPreviousNode = value;
		} //PreviousNode
		
		/// <summary>
		/// Setting true on an already built list empties it. Setting false discards the list so the
		/// next Neighbours read rebuilds it from Node.Neighbours. If no list exists yet, only the
		/// flag changes.
		/// </summary>
		public bool IgnoreNodeNeighbours {
			get => m_bIgnoreNodeNeighbours;
			set {
				m_bIgnoreNodeNeighbours = value;
				
				if (m_objNeighbours != null) {
					if (m_bIgnoreNodeNeighbours) {
						m_objNeighbours.Clear();
					} else {
						m_objNeighbours = null;
					}
				}
			}
		} //IgnoreNodeNeighbours
		
		/// <summary>
		/// Built on first read by mapping each underlying node neighbour through
		/// StateManager.GetNodeState, or left empty while IgnoreNodeNeighbours is set. The list is
		/// then cached, so states added later by Connect stay in it.
		/// </summary>
		public PathFinderNodeStateCollection Neighbours {
			get {
				if (m_objNeighbours == null) {
					m_objNeighbours = new PathFinderNodeStateCollection(this);
					
					if (!m_bIgnoreNodeNeighbours) {
						for (int i = 0; i < Node.Neighbours.Count; i++) {
							PathFinderNode objNeighbour = Node.Neighbours[i];
							PathFinderNodeState objNeighbourState = StateManager.GetNodeState(objNeighbour);
							m_objNeighbours.Add(objNeighbourState);
						}
					}
				}

				return m_objNeighbours;
			}
		} //Neighbours
		
		public int LineCounter { get; set; }

		#endregion //Properties

		/// <summary>
		/// Resets the path finder data of this node state.
		/// </summary>
		public void Reset() {
			m_intDistanceToEndNode = null;
			PreviousNodeCost = int.MaxValue;
			m_objPreviousNode = null;
			
			// The list is dropped only when it was suppressed, so a normally built list survives
			// Reset. That includes any links added by Connect.
			if (m_bIgnoreNodeNeighbours) {
				m_objNeighbours = null;
			}
			
			m_bIgnoreNodeNeighbours = false;
			IsVisited = false;
		} //Reset
		
		public bool IsVisited { get; set; }

		/// <summary>
		/// Gets the distance from the Current Node to the Destination Node.
		/// </summary>
		/// <param name="objEndNodeState">Path Finder Destination Node State.</param>
		public int GetDistanceToEndNode(PathFinderNodeState objEndNodeState) {
			// The first result is cached regardless of the argument. A later call with a different
			// end node returns the old value until Reset clears it.
			if (!m_intDistanceToEndNode.HasValue) {
				m_intDistanceToEndNode = Node.GetDistanceToEndNodeCore(objEndNodeState.Node);
			}

			return m_intDistanceToEndNode.Value;
		} //GetDistanceToEndNode
		
		public string PathString {
			get {
				StringList lstPath = new StringList();
				
				// Follows PreviousNode links back to the state with none, then reverses the list.
				// For example, a start at index (0,0) followed by (1,0) yields "[0,0] [0,1]",
				// since each entry is written row (Y) first.
				for (var objNodeState = this; objNodeState != null; objNodeState = objNodeState.PreviousNode) {
					lstPath.Add($"[{objNodeState.Index.Y},{objNodeState.Index.X}]");					
				}
				
				lstPath.Reverse();
				return StringUtility.Join(lstPath, " ");
			}
		} //PathString
		
		public override string ToString() {
			// The separator comes from the current UI culture, so the text differs between
			// cultures.
			string strSeparator = System.Globalization.CultureInfo.CurrentUICulture.TextInfo.ListSeparator;
			System.Text.StringBuilder stbNeighbours = new System.Text.StringBuilder();
			
			stbNeighbours.Append($"[{Index.Y}{strSeparator}{Index.X}] => ");
			stbNeighbours.Append($"X: {Location.X}{strSeparator} Y: {Location.Y}");
			stbNeighbours.Append($"{strSeparator} Neighbours ({Neighbours.Count}): ");
			for (int i = 0; i < Neighbours.Count; i++) {
				PathFinderNodeState objNeighbour = Neighbours[i];
				
				if (i > 0) {
					stbNeighbours.Append(" ");
				} 
				
				stbNeighbours.Append($"[{objNeighbour.Index.Y}{strSeparator}{objNeighbour.Index.X}]");
			}

			stbNeighbours.Append("");

			return stbNeighbours.ToString();
		} //ToString
		
		public bool Connect(PathFinderNodeState objNeighbour) {
			// The non-short-circuit & makes both TryAdd calls run even when the first returns
			// false. The result is true only when both return true.
			return CollectionUtility.TryAdd(Neighbours, objNeighbour) & CollectionUtility.TryAdd(objNeighbour.Neighbours, this);
		} //Connect
		
		/* Fields */
		private int? m_intDistanceToEndNode;
		private PathFinderNodeState m_objPreviousNode;
		private PathFinderNodeStateCollection m_objNeighbours;
		private bool m_bIgnoreNodeNeighbours;
	} //PathFinderNodeState
	
	#endregion //PathFinderNodeState
	
	#region PathFinderCore
	
	public class PathFinderNodeCollection : List<PathFinderNode> {
		public PathFinderNodeCollection(PathFinderNode objOwner) {
			Owner = objOwner;
		} //PathFinderNodeCollection
		
		public PathFinderNode Owner { get; }

		/// <summary>
		/// Walks backwards so RemoveAt never shifts an entry not yet visited. Each neighbour loses
		/// its link to Owner before being removed here, so no one-sided links remain.
		/// </summary>
		public void Disconnect() {
			for (int i = Count - 1; i >= 0; i--) {
				ListUtility.TryRemove(this[i].Neighbours, Owner);
				RemoveAt(i);
			}
		} //Disconnect
	} //PathFinderNodeCollection
	
	public class PathFinderNode {
		public PathFinderNode(in Point pntIndex, in PointF pntLocation) {
			Index = pntIndex;
			Location = pntLocation;
		} //PathFinderNode

		public Point Index { get; }

		[TypeConverter(typeof(PointFConverter))]
		public PointF Location { get; }

		public PathFinderNodeCollection Neighbours {
			get {
				if (m_objNeighbours == null) {
					m_objNeighbours = new PathFinderNodeCollection(this);
				}

				return m_objNeighbours;
			} //get
		} //Neighbours

		/// <summary>
		/// Set by TryConnectTo to the number of non-blocking rectangles around the midpoint of a
		/// link.
		/// </summary>
		public int ContainerCounter { get; set; }
		
		public int GetDistanceToEndNodeCore(PathFinderNode objEndNode) {
			return GetDistanceToEndNode(this, objEndNode);
		} //GetDistanceToEndNodeCore
		
		/// <summary>
		/// Manhattan distance on grid indexes only, ignoring Location. For example, (1,2) to (4,0)
		/// gives 3 + 2 = 5.
		/// </summary>
		public static int GetDistanceToEndNode(PathFinderNode objFromNode, PathFinderNode objToNode) {
			int intDistanceToEndNode = (
				Math.Abs(objFromNode.Index.X - objToNode.Index.X) + Math.Abs(objFromNode.Index.Y - objToNode.Index.Y)
			);

			return intDistanceToEndNode;
		} //GetDistanceToEndNode
		
		/// <summary>
		/// The step starts at its grid distance. If the previous step kept the same Y, it counts as
		/// horizontal and a change of Y adds 10; otherwise a change of X adds 10. Example: previous
		/// (0,0), from (1,0), to (1,1) costs 1 + 10 = 11. Always returns true.
		/// </summary>
		public static bool TryGetMoveCost(PathFinderNodeState objFromNodeState, PathFinderNodeState objToNodeState, out int intOutMoveCost) {
			intOutMoveCost = GetDistanceToEndNode(objFromNodeState.Node, objToNodeState.Node);
			
			if (objFromNodeState.PreviousNode != null) {
				bool bBondChanged = false;
			
				if (objFromNodeState.Index.Y == objFromNodeState.PreviousNode.Index.Y) {
					bBondChanged = objFromNodeState.Index.Y != objToNodeState.Index.Y;
				} else {
					bBondChanged = objFromNodeState.Index.X != objToNodeState.Index.X;
				}
				
				if (bBondChanged) {
					intOutMoveCost += 10;
				}
			}

			// Only moving into more containers is charged, at 100 per level. Going from 0 to 2
			// adds 200, while moving to fewer adds nothing.
			if (objToNodeState.Node.ContainerCounter > objFromNodeState.Node.ContainerCounter) {
				intOutMoveCost += ((objToNodeState.Node.ContainerCounter - objFromNodeState.Node.ContainerCounter) * 100);
			}
			
			// Each LineCounter unit on the origin adds 100, for example 1 adds 100.
			if (objFromNodeState.LineCounter > 0) {
				intOutMoveCost += (objFromNodeState.LineCounter * 100);
			}

			return true;
		} //TryGetMoveCost

		public override string ToString() {
			string strSeparator = System.Globalization.CultureInfo.CurrentUICulture.TextInfo.ListSeparator;
			System.Text.StringBuilder stbNeighbours = new System.Text.StringBuilder();
			
			stbNeighbours.Append($"[{Index.Y}{strSeparator}{Index.X}] => ");
			stbNeighbours.Append($"X: {Location.X}{strSeparator} Y: {Location.Y}");
			stbNeighbours.Append($"{strSeparator} Neighbours ({Neighbours.Count}): ");
			for (int i = 0; i < Neighbours.Count; i++) {
				PathFinderNode objNeighbour = Neighbours[i];
				
				if (i > 0) {
					stbNeighbours.Append(" ");
				} 
				
				stbNeighbours.Append($"[{objNeighbour.Index.Y}{strSeparator}{objNeighbour.Index.X}]");
			}

			stbNeighbours.Append("");

			return stbNeighbours.ToString();
		} //ToString

		public bool TryConnectTo(PathFinderNode objNeighbour, IList<PathFinderObstacle> objObstacles) {
			int intContainerCounter = 0;

			if (objObstacles.Count > 0) {
				// The test point is the midpoint of the two locations on each axis that differs.
				// Linking (0,0) to (10,0) tests (5,0).
				float sngLeft   = Location.X;
				float sngRight  = objNeighbour.Location.X;
				float sngTop    = Location.Y;
				float sngBottom = objNeighbour.Location.Y;
				
				if (sngLeft != sngRight) {
					sngLeft = (sngLeft + sngRight) / 2;
				}
				
				if (sngTop != sngBottom) {
					sngTop = (sngTop + sngBottom) / 2;
				}
				
				for (int i = 0; i < objObstacles.Count; i++) {
					PathFinderObstacle objObstacle = objObstacles[i];
					RectangleF rcObstacle = objObstacle.Bounds;
					
					// Containment is strict, so a point lying exactly on a rectangle edge does not
					// count.
					if (rcObstacle.Left < sngLeft && rcObstacle.Right > sngLeft &&
						rcObstacle.Top < sngTop && rcObstacle.Bottom > sngTop)
					{
						// A single Obstacle-type hit rejects the link at once and adds no
						// neighbours. Any other type only raises the counter.
						if (objObstacle.ObstacleType == EObstacleType.Obstacle) {
							return false;
						} else {
							intContainerCounter++;
						}
					}
				}
			}

			// Both ends take this link's count only when it is above zero. A later link overwrites
			// it, and a zero-count link leaves earlier values unchanged.
			if (intContainerCounter > 0) {
				this.ContainerCounter       = intContainerCounter;
				objNeighbour.ContainerCounter = intContainerCounter;
			}
			
			// Links are added in both directions, keeping the graph undirected.
			CollectionUtility.TryAdd(Neighbours, objNeighbour);
			CollectionUtility.TryAdd(objNeighbour.Neighbours, this);
			
			return true;
		} //TryConnectTo
		
		/* Fields */
		private PathFinderNodeCollection m_objNeighbours;
	} //PathFinderNode
	
	#endregion //PathFinderCore
	
	#region PathFinderObstacle

	/// <summary>
	/// Pairs a shape with its bounds and obstacle type. TryConnectTo reads only Bounds and
	/// ObstacleType.
	/// </summary>
	public class PathFinderObstacle {
		public PathFinderObstacle(IShape objShape, in RectangleF rcBounds, EObstacleType intObstacleType) {
			Shape        = objShape;
			Bounds       = rcBounds;
			ObstacleType = intObstacleType;
		} //PathFinderObstacle

		public IShape Shape { get; }

		public RectangleF Bounds { get; }

		public EObstacleType ObstacleType { get; }

	} //PathFinderObstacle
	
	#endregion //PathFinderObstacle
} //Privivan.Diagram
