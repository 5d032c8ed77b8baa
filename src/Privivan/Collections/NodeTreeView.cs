/*
 * Presents a tree of ITreeViewNode objects to the binding tree view. The owner's GetChildren list
 * becomes the root list handed to the base, and for each node the base asks about, the Core
 * overrides read SupportsChildren, GetChildren and IsLoadingRequired from that node through
 * GetNode<ITreeViewNode>. Expand and collapse follow SupportsChildren, and image drawing is turned
 * off. The owner reference is kept only for the Owner property and is dropped on dispose.
 */
using System;
using System.ComponentModel;
using static Privivan.Ui.UIObject;
using System.Drawing;
using System.Windows.Forms;

namespace Privivan.Collections
{
    //--------------------------------------------------------------------------------
    public class NodeTreeView : BindingTreeViewBase
    {
        private ITreeViewNode m_objOwner;

        //--------------------------------------------------------------------------------
        public NodeTreeView(ITreeViewNode objOwner)
            : base(GetRootChildrenFromOwner(objOwner))
        {
            // The field is set only after the base constructor has run, so during base
            // construction Owner still reads null; by then the root list has already come from
            // objOwner through the static helper.
            m_objOwner = objOwner;
        }

        //--------------------------------------------------------------------------------
        private static IBindingList GetRootChildrenFromOwner(ITreeViewNode objOwner)
        {
            // It must be static because it runs inside the constructor initializer; a null owner
            // throws here, before any base construction.
            return objOwner.GetChildren();
        }

        //--------------------------------------------------------------------------------
        [Browsable(false)]
        public ITreeViewNode Owner
        {
            get { return m_objOwner; }
        }

        /// <summary>
        /// Forwards the call unchanged to the base loading logic for the given list.
        /// </summary>
        protected override void EnsureLoadedAsync(Privivan.Runtime.IAsyncInvokeProvider objInvokes, IBindingList objList)
        {
            base.EnsureLoadedAsync(objInvokes, objList);
        }

        /// <summary>
        /// Plain nodes draw no image, so the size and paint methods below are never meant to run
        /// and throw.
        /// </summary>
        protected override bool SupportsImageCore(BindingTreeViewImageEventArgs e)
        {
            return false;
        }

        protected override Size GetImageSizeCore(BindingTreeViewImageEventArgs e)
        {
            throw new NotSupportedException();
        }

        protected override void PaintImageCore(BindingTreeViewPaintImageEventArgs e)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Expand and collapse are allowed only on nodes that report children.
        /// </summary>
        protected override bool CanExpandCore(object objNode)
        {
            return SupportsChildren(objNode);
        }

        protected override bool CanCollapseCore(object objNode)
        {
            return SupportsChildren(objNode);
        }

        public override bool CanRemove(object objNode)
        {
            // Only the base check decides here; any node the base allows is removable.
            if (!base.CanRemove(objNode))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Every node in this view must implement ITreeViewNode.
        /// </summary>
        protected override bool SupportsChildrenCore(object objNode)
        {
            return this.GetNode<ITreeViewNode>(objNode).SupportsChildren;
        }

        protected override IBindingList GetChildrenCore(object objNode)
        {
            // A leaf TreeViewNode throws NotSupportedException from GetChildren, so this relies on
            // SupportsChildren being checked first.
            return this.GetNode<ITreeViewNode>(objNode).GetChildren();
        }

        protected override bool IsLoadingRequiredCore(object objNode)
        {
            // Passes the node's own flag through; TreeViewNode reports false unless a subclass
            // overrides it.
            return this.GetNode<ITreeViewNode>(objNode).IsLoadingRequired;
        }

        //--------------------------------------------------------------------------------
        protected override void Dispose(bool bIsDisposing)
        {
            // The IsDisposed guard makes a second Dispose skip the clearing, while the base
            // Dispose is still called every time.
            if (!this.IsDisposed)
            {
                if (bIsDisposing)
                {
                    // Only the reference is dropped; the owner node is not disposed, since the
                    // view does not own it.
                    m_objOwner = null;
                }
            }

            base.Dispose(bIsDisposing);
        }
    }
}
