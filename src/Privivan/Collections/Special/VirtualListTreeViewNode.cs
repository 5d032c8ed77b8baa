/*
 * A tree node whose children are not stored nodes but wrappers made over the items of an
 * IChildCollectionView that the subclass supplies. GetChildren passes that item view, together
 * with this node as the provider, to a ChildWrapperOwnerCollectionView. The explicit
 * IChildWrapperCollectionViewProvider methods route to the protected CreateWrapperInstance and
 * OnWrapperCreated. Images are handled by ImageNodeTreeView, and the item view is disposed
 * together with the node.
 */
using Privivan.Ui;
using static Privivan.Ui.UIObject;
using System.ComponentModel;

namespace Privivan.Collections.Special
{
    //--------------------------------------------------------------------------------
    public abstract class VirtualListTreeViewNode<TChild> : ImageAndTextTreeViewNode, IChildWrapperCollectionViewProvider
        where TChild : class, IChildWrapper
    {
        /// <summary>
        /// The item view is owned by this node and disposed with it.
        /// </summary>
        private IChildCollectionView m_objItems;

        //--------------------------------------------------------------------------------
        protected VirtualListTreeViewNode(IChildCollectionView objItems)
        {
            // Subclasses supply the item view only through this constructor; it is never replaced
            // afterwards, only cleared on dispose.
            m_objItems = objItems;
        }

        [Browsable(false)]
        public IChildCollectionView Items
        {
            get
            {
                // Reads null once the node is disposed, because Dispose clears the field.
                return m_objItems;
            }
        }

        #region IChildWrapperCollectionViewProvider implementation

        /// <summary>
        /// Builds the wrapper node shown for one item of the view.
        /// </summary>
        protected abstract IChildWrapper CreateWrapperInstance(object objItem);

        #endregion

        #region ITreeViewNode Members

        public override bool SupportsChildren
        {
            // Always true, even when the item view is empty, so the node can be expanded before
            // any items exist.
            get { return true; }
        }

        public override int ChildrenCount
        {
            // Counts the items in the underlying view, not any wrappers created for them.
            get { return this.Items.Count; }
        }

        /// <summary>
        /// Each call wraps the same item view in a new wrapper view, with this node as the wrapper
        /// factory.
        /// </summary>
        public override IBindingList GetChildren()
        {
            return new ChildWrapperOwnerCollectionView<TChild>(this, EChildCollectionViewMode.Move, this.Items);
        }

        #endregion

        #region IChildWrapperCollectionViewProvider implementation

        //--------------------------------------------------------------------------------
        IChildWrapper IChildWrapperCollectionViewProvider.CreateWrapperInstance(object objItem)
        {
            // The explicit implementation keeps the factory off the public surface; subclasses
            // override the protected abstract method instead.
            return CreateWrapperInstance(objItem);
        }

        //--------------------------------------------------------------------------------
        void IChildWrapperCollectionViewProvider.OnWrapperCreated(ChildWrapperEventArgs e)
        {
            // Routes to the virtual method so that subclasses can react to each new wrapper.
            OnWrapperCreated(e);
        }

        //--------------------------------------------------------------------------------
        protected virtual void OnWrapperCreated(ChildWrapperEventArgs e)
        {
            // The cast throws unless every wrapper this node creates is a WrapperTreeViewNode.
            WrapperTreeViewNode objNode = (WrapperTreeViewNode)e.Wrapper;
        }

        #endregion

        protected override IBindingTreeView CreateDefaultTreeViewCore()
        {
            // Returns an image-aware view, so child nodes that are ImageTreeViewNode objects can
            // show their images.
            return new ImageNodeTreeView(this);
        }

        //--------------------------------------------------------------------------------
        protected override void Dispose(bool bIsDisposing)
        {
            // The guard keeps a repeated Dispose from disposing the item view twice; the base
            // Dispose still runs each time.
            if (!this.IsDisposed)
            {
                if (bIsDisposing)
                {
                    if (m_objItems != null)
                    {
                        m_objItems.Dispose();
                        m_objItems = null;
                    }
                }
            }
            base.Dispose(bIsDisposing);
        }
    }
}
