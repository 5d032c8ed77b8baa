/*
 * Removes an element's children, optionally filtered by a predicate, inside one required UI
 * transaction that carries a remove description, so the removals are grouped and committed
 * together.
 */
using System;

namespace Privivan.Ui
{
    public static partial class UIElementUtility
    {
        #region DeleteChildren
        /// <summary>
        /// Passing a null predicate removes every child the view exposes.
        /// </summary>
        public static void DeleteChildren(UIManager objUIManager, IUIElement objElement)
        {
            DeleteChildren<object>(objUIManager, objElement, null);
        }

        /// <summary>
        /// Nothing happens, and no transaction is created, when the element does not support
        /// children or has none.
        /// </summary>
        public static void DeleteChildren<TChild>(UIManager objUIManager, IUIElement objElement, Predicate<TChild> objPredicate) where TChild:class
        {
            if (objElement.SupportsChildren && objElement.HasChildren)
            {
                using (UITransaction objTransaction = objUIManager.CreateTransaction(objUIManager.UndoController.UndoEngine.GetRemoveItemDescription(objElement, objUIManager.CultureManager), EUITransactionOptions.Required))
                {
                     using (UIObject.IChildCollectionView objView = objElement.Children.CreateDefaultView(UIObject.EChildCollectionViewMode.Remove))
                     {
                        // Iterates from the last index down, so removing an item never shifts the
                        // indexes still to be visited.
                        for (int intLoop = objView.Count - 1; intLoop >= 0; intLoop--)
                        {
                            object objItem = objView[intLoop];

                            // Each item is cast to TChild before the predicate sees it, so every
                            // child in the view must be a TChild when a predicate is given.
                            if (objPredicate == null || objPredicate((TChild)objItem))
                            {
                                objView.Remove(objItem);
                            }
                        }
                     }

                     // Commit is reached only after every removal has run and the view is
                     // disposed; an exception leaves the using block without committing.
                     objTransaction.Commit();
                 }
            }
        }
        #endregion
    }
}
