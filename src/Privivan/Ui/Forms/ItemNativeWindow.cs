/*
 * Holds one value of type T, set by the constructor; the private setter of Item means only this
 * class can replace it.
 */
namespace Privivan.Ui.Forms
{
    public class ItemNativeWindow<T>
    {
        #region Constructors

        public ItemNativeWindow(T objItem)
        {
            Item = objItem;
        }

        #endregion

        #region Item

        /// <summary>
        /// Gets item.
        /// </summary>
        public T Item { get; private set; } 

        #endregion
    }
}
