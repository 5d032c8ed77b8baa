/*
 * Base class for tree nodes that are also the source of their own tree view. DefaultTreeView, and
 * so IBindingTreeViewSource.GetTreeView, calls CreateDefaultTreeViewCore on every read, and the
 * base version returns a new NodeTreeView for this node each time. The ITreeViewNode defaults
 * describe a removable leaf with no children and nothing left to load. Asking such a node for its
 * children, or whether it can remove a child, throws NotSupportedException.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Privivan.Reflection;
using Privivan.Ui;
using static Privivan.Ui.UIObject;
using Privivan.Resource;

namespace Privivan.Collections
{
    //--------------------------------------------------------------------------------
    public abstract class TreeViewNode
        : UIFlattenObject,
        ITreeViewNode,
        IBindingTreeViewSource,
        ILoadableObject
    {
        //--------------------------------------------------------------------------------
        public TreeViewNode()
        {
        }

        //--------------------------------------------------------------------------------
        [Browsable(false)]
        public IBindingTreeView DefaultTreeView
        {
            // No caching: each read creates a view, and nothing here keeps or disposes the views
            // it hands out.
            get { return CreateDefaultTreeViewCore(); }
        }

        protected virtual IBindingTreeView CreateDefaultTreeViewCore()
        {
            return new NodeTreeView(this);
        }

        IBindingTreeView IBindingTreeViewSource.GetTreeView()
        {
            return this.DefaultTreeView;
        }

        protected override void Dispose(bool bIsDisposing)
        {
            base.Dispose(bIsDisposing);
        }

        #region ILoadableObject Members

        /// <summary>
        /// Does nothing here. WrapperTreeViewNode overrides it to pass loading on to its wrapped
        /// item.
        /// </summary>
        public virtual void EnsureLoadedAsync(Privivan.Runtime.IAsyncInvokeProvider objInvokes, LoadableObjectPropertyEnsureLoadedOptions intOptions)
        {
        }

        #endregion

        #region ITreeViewNode Members

        [Browsable(false)]
        public virtual bool CanRemove
        {
            get { return true; }
        }

        public virtual bool CanRemoveChildNode(object objNode)
        {
            // Throws rather than returning false, so callers need SupportsChildren to be true
            // before calling it. Subclasses that have children override this.
            throw new NotSupportedException("Children not supported!");
        }

        [Browsable(false)]
        public virtual int ChildrenCount
        {
            get { return 0; }
        }

        [Browsable(false)]
        public virtual bool SupportsChildren
        {
            get { return false; }
        }

        public virtual IBindingList GetChildren()
        {
            throw new NotSupportedException("Children not supported!");
        }

        [Browsable(false)]
        public virtual bool IsLoadingRequired
        {
            get { return false; }
        }

        public virtual void Reset()
        {
        }

        #endregion
    }
}
