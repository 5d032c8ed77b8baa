/*
 * A concrete parent node with no text or images of its own. Its children live in a
 * TreeViewNodeCollection created on first access through the overridable CreateNodesInstance, and
 * the child count and the Move-mode child view both come from that collection. Its default tree
 * view is ImageNodeTreeView, which takes images from ImageTreeViewNode nodes. The collection is
 * disposed with the node if it was ever created.
 */
using System.ComponentModel;
using static Privivan.Ui.UIObject;

namespace Privivan.Collections.Special
{
    //--------------------------------------------------------------------------------
    public class RootTreeViewNode : TreeViewNode
    {
        private TreeViewNodeCollection m_objNodes;

        //--------------------------------------------------------------------------------
        public RootTreeViewNode()
        {
        }

        //--------------------------------------------------------------------------------
        protected virtual TreeViewNodeCollection CreateNodesInstance()
        {
            // The root passes itself as the collection's owner.
            return new TreeViewNodeCollection(this);
        }

        [Browsable(false)]
        public TreeViewNodeCollection Nodes
        {
            get
            {
                // Created lazily. ChildrenCount also reads Nodes, so asking for the count is
                // enough to create the collection.
                if (m_objNodes == null)
                {
                    m_objNodes = CreateNodesInstance();
                }
                return m_objNodes;
            }
        }

        protected override IBindingTreeView CreateDefaultTreeViewCore()
        {
            return new ImageNodeTreeView(this);
        }

        #region ITreeViewNode Members

        [Browsable(false)]
        public override bool CanRemove
        {
            get { return true; }
        }

        public override bool CanRemoveChildNode(object objNode)
        {
            return true;
        }

        [Browsable(false)]
        public override int ChildrenCount
        {
            get { return this.Nodes.Count; }
        }

        public override bool SupportsChildren
        {
            get { return true; }
        }

        public override IBindingList GetChildren()
        {
            // The view is requested in Move mode on each call rather than held by the root.
            return this.Nodes.CreateDefaultView(EChildCollectionViewMode.Move);
        }

        #endregion

        //--------------------------------------------------------------------------------
        protected override void Dispose(bool bIsDisposing)
        {
            if (!this.IsDisposed)
            {
                if (bIsDisposing)
                {
                    // Null when Nodes was never read, in which case there is nothing to dispose.
                    if (m_objNodes != null)
                    {
                        m_objNodes.Dispose();
                        m_objNodes = null;
                    }
                }
            }
            // Called outside the IsDisposed check, so the base class handles repeated calls
            // itself.
            base.Dispose(bIsDisposing);
        }
    }
}
