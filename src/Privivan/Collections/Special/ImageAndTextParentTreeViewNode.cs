/*
 * Gives the image-and-text node an owned child collection so it can act as a parent. The
 * TreeViewNodeCollection is created on first use of Nodes through the overridable
 * CreateNodesInstance, and the child count and child view both come from it. The node allows
 * removing itself and any child. Disposing the node disposes the collection if one was ever
 * created.
 */
using System.ComponentModel;

namespace Privivan.Collections.Special
{
    //--------------------------------------------------------------------------------
    public abstract class ImageAndTextParentTreeViewNode : ImageAndTextTreeViewNode
    {
        private TreeViewNodeCollection m_objNodes;

        //--------------------------------------------------------------------------------
        public ImageAndTextParentTreeViewNode()
        {
        }

        //--------------------------------------------------------------------------------
        protected virtual TreeViewNodeCollection CreateNodesInstance()
        {
            // The node passes itself as the collection's owner.
            return new TreeViewNodeCollection(this);
        }

        [Browsable(false)]
        public TreeViewNodeCollection Nodes
        {
            get
            {
                // Created lazily. ChildrenCount and GetChildren both go through Nodes, so even
                // reading the count creates the collection.
                if (m_objNodes == null)
                {
                    m_objNodes = CreateNodesInstance();
                }
                return m_objNodes;
            }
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

        public override System.ComponentModel.IBindingList GetChildren()
        {
            // The view is requested from the collection in Move mode on every call rather than
            // kept by this node.
            return this.Nodes.CreateDefaultView(Privivan.Ui.UIObject.EChildCollectionViewMode.Move);
        }

        #endregion

        //--------------------------------------------------------------------------------
        protected override void Dispose(bool bIsDisposing)
        {
            if (!this.IsDisposed)
            {
                if (bIsDisposing)
                {
                    // Null when Nodes was never read, in which case there is no collection to
                    // dispose.
                    if (m_objNodes != null)
                    {
                        m_objNodes.Dispose();
                        m_objNodes = null;
                    }
                }
            }
            // The base dispose runs outside the IsDisposed check, leaving repeated calls for the
            // base class to handle.
            base.Dispose(bIsDisposing);
        }
    }
}
