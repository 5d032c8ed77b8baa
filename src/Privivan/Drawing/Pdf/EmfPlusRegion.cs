/*
 * Represents an EMF+ region as a tree of nodes. Leaves hold rectangles, paths, empty areas or
 * infinite areas, and combine nodes join two subtrees with a GDI+ CombineMode. EmfPlusRegion holds
 * the root and reads the tree from a record in prefix order. It builds a GDI+ Region by having
 * each node build its own and combining the results upward. Offset and Transform change nodes in
 * place, except that a transformed rectangle becomes a path node, so parents store whatever
 * Transform returns. Each node owns its children and disposes them with itself, and Clone copies
 * whole subtrees.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

namespace Privivan.Drawing.Pdf
{
	#region EmfPlusCombineRegionNode

	[DebuggerDisplay( "{GetType().Name}, DataType = {DataType}, CombineMode = {CombineMode}, LeftNode.Type = {LeftNode.GetType().Name}, RightNode.Type = {RightNode.GetType().Name}" )]
	public sealed class EmfPlusCombineRegionNode : EmfPlusRegionNode
	{
		#region Private Fields

		private EmfPlusRegionNode m_objLeftNode;
		private EmfPlusRegionNode m_objRightNode;

		#endregion

		/// <summary>
		/// Initializes a new <see cref="EmfPlusCombineRegionNode"/> class.
		/// </summary>
		public EmfPlusCombineRegionNode( CombineMode intCombineMode, EmfPlusRegionNode objLeftNode, EmfPlusRegionNode objRightNode )
			: base( ( EmfPlusRegionNodeDataType )intCombineMode )
		{
			// From here on the node owns both children and disposes them when it is disposed.
			m_objLeftNode = objLeftNode;
			m_objRightNode = objRightNode;
		}

		/// <summary>
		/// Empty only when both sides are empty, whatever the combine mode.
		/// </summary>
		public override bool IsEmpty
		{
			get { return LeftNode.IsEmpty && RightNode.IsEmpty; }
		}

		/// <summary>
		/// Infinite only when both sides are infinite.
		/// </summary>
		public override bool IsInfinite
		{
			get { return LeftNode.IsInfinite && RightNode.IsInfinite; }
		}

		/// <summary>
		/// Read back from DataType, so CombineMode values and the matching
		/// EmfPlusRegionNodeDataType values must be numerically equal. The loader relies on the
		/// same cast.
		/// </summary>
		public CombineMode CombineMode
		{
			get { return ( CombineMode )DataType; }
		}

		/// <summary>
		/// Gets the left node.
		/// </summary>
		public EmfPlusRegionNode LeftNode
		{
			get { return m_objLeftNode; }
		}

		/// <summary>
		/// Gets the right node.
		/// </summary>
		public EmfPlusRegionNode RightNode
		{
			get { return m_objRightNode; }
		}

		#region Public Methods

		public override void Offset( PointF pntTranslate )
		{
			LeftNode.Offset( pntTranslate );
			RightNode.Offset( pntTranslate );
		}

		public override EmfPlusRegionNode Transform( in Matrix2D mxTransform )
		{
			// Children are replaced with what Transform returns, because a rectangle child
			// disposes itself and returns a new path node.
			m_objLeftNode = LeftNode.Transform( in mxTransform );
			m_objRightNode = RightNode.Transform( in mxTransform );

			return this;
		}

		public override bool TryGetBounds( out RectangleF rcOutBounds )
		{
			RectangleF rcLeft;
			bool bolLeft = m_objLeftNode.TryGetBounds( out rcLeft );

			RectangleF rcRight;
			bool bolRight = m_objRightNode.TryGetBounds( out rcRight );

			// When both bounds are known, Intersect narrows them; for example, (0,0,10,10) and
			// (5,5,10,10) give (5,5,5,5). Union widens them through UnionF, and any other mode
			// reports no bounds.
			if( bolLeft && bolRight )
			{
				// NOTE: according to GDI
				switch( CombineMode )
				{
					case CombineMode.Intersect:
						rcLeft.Intersect( rcRight );
						rcOutBounds = rcLeft;
						return true;

					case CombineMode.Union:
						rcLeft.UnionF( rcRight );
						rcOutBounds = rcLeft;
						return true;

					default:
						rcOutBounds = RectangleF.Empty;
						return false;
				}
			}

			// When only one side has bounds, that side's bounds are reported unchanged.
			if( bolLeft )
			{
				rcOutBounds = rcLeft;
				return true;
			}

			if( bolRight )
			{
				rcOutBounds = rcRight;
				return true;
			}

			rcOutBounds = RectangleF.Empty;
			return false;
		}

		public override EmfPlusRegionNode Clone()
		{
			EmfPlusRegionNode objLeftNode = LeftNode.Clone();
			EmfPlusRegionNode objRightNode = RightNode.Clone();
			return new EmfPlusCombineRegionNode( CombineMode, objLeftNode, objRightNode );
		}

		#region CreateRegion

		public override Region CreateRegion()
		{
			// The left region becomes the result and goes to the caller. The right region is
			// disposed once it has been combined.
			Region objRegion = LeftNode.CreateRegion();

			using( Region objRightRegion = RightNode.CreateRegion() )
			{
				switch( CombineMode )
				{
					case CombineMode.Intersect:
						objRegion.Intersect( objRightRegion );
						break;

					case CombineMode.Union:
						objRegion.Union( objRightRegion );
						break;

					case CombineMode.Xor:
						objRegion.Xor( objRightRegion );
						break;

					case CombineMode.Exclude:
						objRegion.Exclude( objRightRegion );
						break;

					case CombineMode.Complement:
						objRegion.Complement( objRightRegion );
						break;

					// CombineMode.Replace, which has no case above, and any out-of-range value end
					// here.
					default:
						throw new InvalidOperationException( string.Format( "Unknown {0}: {1}!", "CombineMode", CombineMode ) );
				}
			}

			return objRegion;
		}

		#endregion

		#endregion

		#region Protected Methods

		protected override void Dispose( bool bIsDisposing )
		{
			if( !IsDisposed )
			{
				if( bIsDisposing )
				{
					if( m_objLeftNode != null )
					{
						m_objLeftNode.Dispose();
						m_objLeftNode = null;
					}

					if( m_objRightNode != null )
					{
						m_objRightNode.Dispose();
						m_objRightNode = null;
					}
				}
			}

			base.Dispose( bIsDisposing );
		}

		#endregion
	}

	#endregion

	#region EmfPlusInfiniteRegionNode

	/// <summary>
	/// Leaf for an unbounded region. It keeps the base no-op Offset and Transform and the base
	/// TryGetBounds, which reports no bounds.
	/// </summary>
	public sealed class EmfPlusInfiniteRegionNode : EmfPlusRegionNode
	{
		public EmfPlusInfiniteRegionNode()
			: base( EmfPlusRegionNodeDataType.Infinite )
		{
		}

		public override EmfPlusRegionNode Clone()
		{
			return new EmfPlusInfiniteRegionNode();
		}

		#region CreateRegion

		public override Region CreateRegion()
		{
			Region objRegion = new Region();
			objRegion.MakeInfinite();
			return objRegion;
		}

		#endregion
	}

	#endregion

	#region EmfPlusPathRegionNode

	/// <summary>
	/// Leaf that owns an EmfPlusPath. Offset and Transform change that path in place, and Transform
	/// returns this same node.
	/// </summary>
	public sealed class EmfPlusPathRegionNode : EmfPlusRegionNode
	{
		#region Private Fields

		private EmfPlusPath m_objPath;

		#endregion

		/// <summary>
		/// Initializes a new <see cref="EmfPlusPathRegionNode"/> class.
		/// </summary>
		public EmfPlusPathRegionNode( EmfPlusPath objPath )
			: base( EmfPlusRegionNodeDataType.Path )
		{
			m_objPath = objPath;
		}

		/// <summary>
		/// Initializes a new <see cref="EmfPlusPathRegionNode"/> class.
		/// </summary>
		public EmfPlusPathRegionNode( Path2D objPath )
			: this( new EmfPlusPath( objPath ) )
		{
		}

		/// <summary>
		/// Initializes a new <see cref="EmfPlusPathRegionNode"/> class.
		/// </summary>
		public EmfPlusPathRegionNode( in RectangleF rcRectangle )
			: this( new Path2D( in rcRectangle, FillMode.Winding ) )
		{
		}

		/// <summary>
		/// Gets the <see cref="EmfPlusPath"/>.
		/// </summary>
		public EmfPlusPath Path
		{
			get { return m_objPath; }
		}

		#region Public Methods

		public override void Offset( PointF pntTranslate )
		{
			Path.Offset( pntTranslate );
		}

		public override EmfPlusRegionNode Transform( in Matrix2D mxTransform )
		{
			Path.Transform( in mxTransform );
			return this;
		}

		public override bool TryGetBounds( out RectangleF rcOutBounds )
		{
			return Path.TryGetBounds( out rcOutBounds );
		}

		public override EmfPlusRegionNode Clone()
		{
			return new EmfPlusPathRegionNode( Path.Clone() );
		}

		#region CreateRegion

		public override Region CreateRegion()
		{
			// The temporary GraphicsPath is disposed once the Region has been built from it. The
			// Region belongs to the caller.
			using( GraphicsPath objGraphicsPath = Path.CreateGraphicsPath() )
			{
				return new Region( objGraphicsPath );
			}
		}

		#endregion

		#endregion

		#region Protected Methods

		protected override void Dispose( bool bIsDisposing )
		{
			if( !IsDisposed )
			{
				if( bIsDisposing )
				{
					if( m_objPath != null )
					{
						m_objPath.Dispose();
						m_objPath = null;
					}
				}
			}

			base.Dispose( bIsDisposing );
		}

		#endregion
	}

	#endregion

	#region EmfPlusEmptyRegionNode

	/// <summary>
	/// Leaf for a region with no area. Like the infinite leaf, it has no bounds and ignores offset
	/// and transform.
	/// </summary>
	public sealed class EmfPlusEmptyRegionNode : EmfPlusRegionNode
	{
		public EmfPlusEmptyRegionNode()
			: base( EmfPlusRegionNodeDataType.Empty )
		{
		}

		public override EmfPlusRegionNode Clone()
		{
			return new EmfPlusEmptyRegionNode();
		}

		#region CreateRegion

		public override Region CreateRegion()
		{
			Region objRegion = new Region();
			objRegion.MakeEmpty();
			return objRegion;
		}

		#endregion
	}

	#endregion

	#region EmfPlusRectRegionNode

	/// <summary>
	/// Leaf for an axis-aligned rectangle. It is offset in place but turns into a path node when
	/// transformed.
	/// </summary>
	public sealed class EmfPlusRectRegionNode : EmfPlusRegionNode
	{
		#region Private Fields

		private RectangleF m_rcRectangle = RectangleF.Empty;

		#endregion

		/// <summary>
		/// Initializes a new <see cref="EmfPlusRectRegionNode"/> class.
		/// </summary>
		public EmfPlusRectRegionNode( in RectangleF rcRectanlge )
			: base( EmfPlusRegionNodeDataType.Rect )
		{
			m_rcRectangle = rcRectanlge;
		}

		/// <summary>
		/// Gets the <see cref="RectangleF"/>.
		/// </summary>
		public RectangleF Rectangle
		{
			get { return m_rcRectangle; }
		}

		#region Public Methods

		public override void Offset( PointF pntTranslate )
		{
			m_rcRectangle.Offset( pntTranslate );
		}

		/// <summary>
		/// A transform can rotate or shear, so the rectangle becomes a winding-fill path, and the
		/// path is transformed instead. This node then disposes itself, so callers must keep only
		/// the returned node.
		/// </summary>
		public override EmfPlusRegionNode Transform( in Matrix2D mxTransform )
		{
			EmfPlusPathRegionNode objNode = new EmfPlusPathRegionNode( Rectangle );
			objNode.Transform( in mxTransform );
			Dispose();
			return objNode;
		}

		public override bool TryGetBounds( out RectangleF rcOutBounds )
		{
			// The bounds are the rectangle itself and are always available.
			rcOutBounds = m_rcRectangle;
			return true;
		}

		public override EmfPlusRegionNode Clone()
		{
			return new EmfPlusRectRegionNode( Rectangle );
		}

		#region CreateRegion

		public override Region CreateRegion()
		{
			return new Region( Rectangle );
		}

		#endregion

		#endregion
	}

	#endregion

	#region EmfPlusRegionNode

	/// <summary>
	/// Encapsulates a EMF+ region node.
	/// </summary>
	[DebuggerDisplay( "{GetType().Name}, DataType = {DataType}" )]
	public abstract class EmfPlusRegionNode : EmfPlusObject
	{
		/// <summary>
		/// Clone returns an independent copy of the subtree. CreateRegion returns a new GDI+ Region
		/// that the caller must dispose.
		/// </summary>
		public abstract EmfPlusRegionNode Clone();
		public abstract Region CreateRegion();

		protected EmfPlusRegionNode( EmfPlusRegionNodeDataType intDataType )
		{
			DataType = intDataType;
		}

		/// <summary>
		/// Gets the <see cref="EmfPlusRegionNodeDataType"/>.
		/// </summary>
		public EmfPlusRegionNodeDataType DataType { get; private set; }

		/// <summary>
		/// Gets a value which indicates whether the region is empty.
		/// </summary>
		public virtual bool IsEmpty
		{
			get { return DataType == EmfPlusRegionNodeDataType.Empty; }
		}

		/// <summary>
		/// Gets a value which indicates whether the region is infinite.
		/// </summary>
		public virtual bool IsInfinite
		{
			get { return DataType == EmfPlusRegionNodeDataType.Infinite; }
		}

		/// <summary>
		/// Leaves without coordinates keep these defaults: Offset does nothing, Transform returns
		/// the same node, and no bounds are reported.
		/// </summary>
		public virtual void Offset( PointF pntTranslate )
		{
		}

		public virtual EmfPlusRegionNode Transform( in Matrix2D mxTransform )
		{
			return this;
		}

		public virtual bool TryGetBounds( out RectangleF rcOutBounds )
		{
			rcOutBounds = default;
			return false;
		}
	}

	#endregion

	/// <summary>
	/// Encapsulates a EMF+ region.
	/// </summary>
	[DebuggerDisplay( "{GetType().Name}, RootNode.Type = {RootNode.GetType().Name}, RootNode.DataType = {RootNode.DataType}" )]
	public sealed class EmfPlusRegion : EmfPlusObject
	{
		#region Private Fields

		/// <summary>
		/// Owned root node. Transform may replace it, and Dispose disposes it and sets it to null.
		/// </summary>
		private EmfPlusRegionNode m_objRootNode;

		#endregion

		/// <summary>
		/// Initializes a new <see cref="EmfPlusRegion"/> class.
		/// </summary>
		public EmfPlusRegion( EmfPlusRegionNode objRootNode )
		{
			m_objRootNode = objRootNode;
		}

		public EmfPlusRegion( in RectangleF rcRectangle )
			: this( new EmfPlusRectRegionNode( in rcRectangle ) )
		{
		}

		public EmfPlusRegion( EmfPlusPath objPath ) : this( new EmfPlusPathRegionNode( objPath ) )
		{
		}

		public EmfPlusRegion( Path2D objPath )
			: this( new EmfPlusPath( objPath ) )
		{
		}

		/// <summary>
		/// Gets the root <see cref="EmfPlusRegionNode"/>.
		/// </summary>
		public EmfPlusRegionNode RootNode
		{
			get { return m_objRootNode; }
		}

		/// <summary>
		/// Gets a value which indicates whether the region is infinite.
		/// </summary>
		public bool IsInfinite
		{
			get { return RootNode.IsInfinite; }
		}

		/// <summary>
		/// Gets a value which indicates whether the region is empty.
		/// </summary>
		public bool IsEmpty
		{
			get { return RootNode.IsEmpty; }
		}

		#region Public Methods

		#region Replace

		/// <summary>
		/// Replaces the contents of this <see cref="EmfPlusRegion"/> object with the contents of the specified region.
		/// </summary>
		/// <param name="objNewRegion">The <see cref="EmfPlusRegion"/> to copy to this <see cref="EmfPlusRegion"/>.</param>
		public static EmfPlusRegion Replace( EmfPlusRegion objOldRegion, EmfPlusRegion objNewRegion )
		{
			// Consumes the old region by disposing it. A null or infinite new region gives null,
			// so null stands for an unlimited region. Otherwise an independent clone is returned
			// and the caller's new region is left untouched.
			if( objOldRegion != null )
			{
				objOldRegion.Dispose();
			}

			if( objNewRegion != null && !objNewRegion.IsInfinite )
			{
				return objNewRegion.Clone();
			}

			return null;
		}

		#endregion

		#region Intersect

		/// <summary>
		/// Updates this <see cref="EmfPlusRegion"/> to the intersection of itself with the specified <see cref="EmfPlusRegion"/>.
		/// </summary>
		public static EmfPlusRegion Intersect( EmfPlusRegion objLeftRegion, EmfPlusRegion objRightRegion )
		{
			// Null is treated as infinite. If left is null, a clone of right is returned. If right
			// is null or infinite, left itself is returned. Otherwise both roots are cloned into
			// an Intersect node and left is disposed, so callers must keep only the returned
			// region.
			if( objLeftRegion == null && objRightRegion == null )
			{
				return null;
			}

			if( objLeftRegion == null )
			{
				return objRightRegion.Clone();
			}

			if( objRightRegion != null && !objRightRegion.IsInfinite )
			{
				EmfPlusCombineRegionNode objNode = new EmfPlusCombineRegionNode( CombineMode.Intersect, objLeftRegion.RootNode.Clone(), objRightRegion.RootNode.Clone() );

				objLeftRegion.Dispose();

				return new EmfPlusRegion( objNode );
			}

			return objLeftRegion;
		}

		#endregion

		public void Offset( PointF pntTranslate )
		{
			RootNode.Offset( pntTranslate );
		}

		public void Transform( in Matrix2D mxTransform )
		{
			// Stored back because a rectangle root is replaced by a path node when transformed.
			m_objRootNode = RootNode.Transform( in mxTransform );
		}

		public bool TryGetBounds( out RectangleF rcOutBounds )
		{
			return m_objRootNode.TryGetBounds( out rcOutBounds );
		}

		public EmfPlusRegion Clone()
		{
			return new EmfPlusRegion( RootNode.Clone() );
		}

		#region CreateRegion

		/// <summary>
		/// The caller owns and must dispose the returned Region.
		/// </summary>
		public Region CreateRegion()
		{
			return RootNode.CreateRegion();
		}

		#endregion

		#endregion

		#region Protected Methods

		protected override void Dispose( bool bIsDisposing )
		{
			if( !IsDisposed )
			{
				if( bIsDisposing )
				{
					if( m_objRootNode != null )
					{
						m_objRootNode.Dispose();
						m_objRootNode = null;
					}
				}
			}

			base.Dispose( bIsDisposing );
		}

		#endregion

		/// <summary>
		/// Skips the length and version fields, then reads the node tree that follows.
		/// </summary>
		public static EmfPlusRegion Load( BinaryReader objReader )
		{
			objReader.ReadUInt32();	// length
			objReader.ReadUInt32();	// version
			return new EmfPlusRegion( LoadRegionNodeInternal( objReader ) );
		}

		private static EmfPlusRegionNode LoadRegionNodeInternal( BinaryReader objReader )
		{
			// A combine type is followed by its left subtree, read completely, and then its right
			// subtree. The data type is cast to CombineMode, which relies on both enums sharing
			// numeric values.
			EmfPlusRegionNodeDataType intDataType = ( EmfPlusRegionNodeDataType )objReader.ReadInt32();
			switch( intDataType )
			{
				case EmfPlusRegionNodeDataType.And:
				case EmfPlusRegionNodeDataType.Or:
				case EmfPlusRegionNodeDataType.Xor:
				case EmfPlusRegionNodeDataType.Exclude:
				case EmfPlusRegionNodeDataType.Complement:
					{
						EmfPlusRegionNode objLeftNode = LoadRegionNodeInternal( objReader );
						EmfPlusRegionNode objRightNode = LoadRegionNodeInternal( objReader );

						return new EmfPlusCombineRegionNode( ( CombineMode )intDataType, objLeftNode, objRightNode );
					}

				case EmfPlusRegionNodeDataType.Rect:
					{
						RectangleF rcRectangle = MetafileEnumeratorUtility.ReadRectangleF( objReader );
						return new EmfPlusRectRegionNode( in rcRectangle );
					}

				case EmfPlusRegionNodeDataType.Path:
					{
						// The node's size field is skipped. EmfPlusPath.Load then reads the path's
						// own length prefix and contents.
						objReader.ReadInt32();//regionNodePathSize

						return new EmfPlusPathRegionNode( EmfPlusPath.Load( objReader ) );
					}

				case EmfPlusRegionNodeDataType.Empty:
					return new EmfPlusEmptyRegionNode();

				case EmfPlusRegionNodeDataType.Infinite:
					return new EmfPlusInfiniteRegionNode();

				default:
					throw new ArgumentException( string.Format( "Unknown {0}: {1}!", nameof( EmfPlusRegionNodeDataType ), intDataType ), nameof( objReader ) );
			}
		}
	}
}
