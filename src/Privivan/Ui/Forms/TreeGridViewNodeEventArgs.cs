/*
 * Base class for tree-grid node event data. It holds one node, rejects null at construction, and
 * exposes the node read-only.
 */
using System;
using Privivan.Runtime;

namespace Privivan.Ui.Forms
{
    public abstract class TreeGridViewNodeEventArgs : EventArgs
    {
        private TreeGridViewNode m_objNode;

        /// <summary>
        /// Throws ArgumentNullException for a null node, so Node is never null on any instance.
        /// </summary>
        public TreeGridViewNodeEventArgs(TreeGridViewNode objNode)
        {
            if (objNode == null)
            {
                throw new ArgumentNullException("objNode");
            }

            m_objNode = objNode;
        }

        public TreeGridViewNode Node
        {
            get
            {
                return m_objNode;
            }
        }
    }
}
