/*
 * Argument objects for the tree's image members. The base form names a node and whether it is
 * drawn expanded, which SupportsImage and GetImageSize take. The paint form adds the Graphics to
 * draw on plus the outer and image rectangles. Every value is fixed at construction and read-only
 * afterwards.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Privivan.Collections
{
	public class BindingTreeViewImageEventArgs : BindingTreeViewNodeEventArgs
	{
		#region Constructor

		public BindingTreeViewImageEventArgs(object objNode, bool bIsExpanded)
			: base(objNode)
		{
			m_bIsExpanded = bIsExpanded;
		}

		#endregion

		#region Fields

		private bool m_bIsExpanded;

		#endregion

		#region Properties

		public bool IsExpanded
		{
			get
			{
				return m_bIsExpanded;
			}
		}

		#endregion
	}

	public class BindingTreeViewPaintImageEventArgs : BindingTreeViewImageEventArgs
	{
		#region Constructor

		public BindingTreeViewPaintImageEventArgs(object objNode, bool bIsExpanded, Graphics objGraphics, Rectangle rcBounds, Rectangle rcImageBounds)
			: base(objNode, bIsExpanded)
		{
			// A null Graphics is rejected here, before PaintImageCore can receive it.
			if (objGraphics == null)
				throw new ArgumentNullException("objGraphics");

			m_objGraphics = objGraphics;
			m_rcBounds = rcBounds;
			m_rcImageBounds = rcImageBounds;
		}

		#endregion

		#region Fields

		private Graphics m_objGraphics;
		private Rectangle m_rcBounds;
		private Rectangle m_rcImageBounds;

		#endregion

		#region Properties

		public Graphics Graphics
		{
			get
			{
				return m_objGraphics;
			}
		}

		public Rectangle Bounds
		{
			get
			{
				return m_rcBounds;
			}
		}

		public Rectangle ImageBounds
		{
			get
			{
				return m_rcImageBounds;
			}
		}

		#endregion
	}
}
