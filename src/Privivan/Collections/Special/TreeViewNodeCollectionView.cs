/*
 * A mode-specific view over a TreeViewNodeCollection; RootTreeViewNode.GetChildren gets one in
 * Move mode. Its Owner narrows the base owner to the collection type. Cloning builds a new view
 * over the same collection in the mode that was asked for.
 */
using Privivan.Ui;
using static Privivan.Ui.UIObject;

namespace Privivan.Collections.Special
{
    //--------------------------------------------------------------------------------
    public class TreeViewNodeCollectionView : UIObjectChildCollectionView<TreeViewNode>
    {
        //--------------------------------------------------------------------------------
        public TreeViewNodeCollectionView(TreeViewNodeCollection objOwner, EChildCollectionViewMode intMode)
            : base(objOwner, intMode)
        {
        }

        //--------------------------------------------------------------------------------
        public TreeViewNodeCollection Owner
        {
            // The constructor accepts only a TreeViewNodeCollection, and this cast relies on that.
            get { return (TreeViewNodeCollection)base.Owner; }
        }

        /// <summary>
        /// A clone keeps the same owner collection and differs only in mode.
        /// </summary>
        protected override IChildCollectionView CloneCore(EChildCollectionViewMode intMode)
        {
            return new TreeViewNodeCollectionView(this.Owner, intMode);
        }
    }
}
