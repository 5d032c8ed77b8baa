/*
 * Holds the child TreeViewNode objects of one owner node, as RootTreeViewNode uses it. Every
 * default view it builds is a TreeViewNodeCollectionView. The base collection keeps the owner; the
 * new Owner property only narrows its type.
 */
using Privivan.Ui;
using static Privivan.Ui.UIObject;
using System.ComponentModel;

namespace Privivan.Collections.Special
{
    //--------------------------------------------------------------------------------
    public class TreeViewNodeCollection : UIObjectChildCollection<TreeViewNode>
    {
        //--------------------------------------------------------------------------------
        public TreeViewNodeCollection(TreeViewNode objOwner)
            : base(objOwner)
        {
        }

        //--------------------------------------------------------------------------------
        [Browsable(false)]
        public new TreeViewNode Owner
        {
            // The constructor accepts only a TreeViewNode as owner, and this cast relies on that.
            get { return (TreeViewNode)base.Owner; }
        }

        /// <summary>
        /// Views of this collection are TreeViewNodeCollectionView, and their Owner cast depends on
        /// it.
        /// </summary>
        protected override IChildCollectionView CreateDefaultViewCore(EChildCollectionViewMode intMode)
        {
            return new TreeViewNodeCollectionView(this, intMode);
        }
    }
}
