namespace Privivan.Ui
{
    public abstract partial class UIObject
    {
        /// <summary>
        /// A child view that shows a selection of the items of another view.
        /// </summary>
        public interface IChildSelectionCollectionView : IChildCollectionView
        {
        }
    }
}
