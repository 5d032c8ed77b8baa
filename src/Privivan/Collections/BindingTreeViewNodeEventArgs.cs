/*
 * Base for tree event arguments about one node; the constructor rejects a null node, so Node is
 * never null.
 */
using System;

namespace Privivan.Collections
{
	public abstract class BindingTreeViewNodeEventArgs : EventArgs
	{
		#region Constructor

		public BindingTreeViewNodeEventArgs(object objNode)
		{
			if (objNode == null)
				throw new ArgumentNullException("objNode");

			m_objNode = objNode;
		}

		#endregion

		#region Fields

		private object m_objNode;

		#endregion

		#region Properties

		public object Node
		{
			get
			{
				return m_objNode;
			}
		}

		#endregion
	}
}
