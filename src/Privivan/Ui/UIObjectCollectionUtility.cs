#region

using System.ComponentModel;
using System.Windows.Forms;
using Privivan.Globalization;
using Privivan.Undo;

#endregion

namespace Privivan.Ui
{
	public static class UIObjectCollectionUtility
	{
		/// <summary>
		/// Clears all the items in a view.
		/// </summary>
		/// <param name="objItems">The view to clear.</param>
		/// <param name="objContext">The context to describe the transaction.</param>
		/// <param name="objUIManager">The owning UIManager</param>
		public static void ClearView(IUIObjectChildCollection objItems, ITypeDescriptorContext objContext, UIManager objUIManager)
		{
			// Make sure we have items to clear ;)
			if(objItems.Count > 0)
			{
				// The description.
				string strDescription = objUIManager.UndoEngine.GetChangeItemDescription(objContext, objUIManager.CultureManager);

				// Create the transaction first so as to have it be the parent.
				using(var objTransaction = objUIManager.CreateTransaction(strDescription, EUITransactionOptions.Required))
				{
					// Clear all the items.
					using(UIObject.IChildCollectionView objRemoveView = objItems.CreateDefaultView(UIObject.EChildCollectionViewMode.Remove))
						objRemoveView.Clear();

					// Finish the transaction
					objTransaction.Commit();
				}
			}
		}
	}
}
