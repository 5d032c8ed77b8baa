/*
 * Checks in DEBUG builds that a child collection view may remove the given items.
 */
using System;
using System.Diagnostics;
using Privivan.Collections;

namespace Privivan.Ui
{
	public static class UIObjectChildCollectionViewUtility
	{
		/// <summary>
		/// Calls vanish outside DEBUG builds. The view as a whole must allow removal, then every
		/// item must be found in the view and be removable at its index. The first failure throws
		/// ApplicationException; with no items, only AllowRemove is checked.
		/// </summary>
		[Conditional("DEBUG")]
		public static void ValidateCanRemove(this UIObject.IChildCollectionView objView, params IUIObject[] arrItems)
		{
			if (!objView.AllowRemove)
			{
				throw new ApplicationException("Not allowed to remove any items from the view!");
			}

			for (int intLoop = 0; intLoop < arrItems.Length; intLoop++)
			{
				IUIObject objItem = arrItems[intLoop];
				int intIndex = objView.IndexOf(objItem);

				if (intIndex < 0)
				{
					throw new ApplicationException("Weird, the item does not exist in the view!");
				}
				else
				{
					if (!objView.CanRemove(intIndex))
					{
						throw new ApplicationException(string.Format("Not allowed to remove the item at index '{0}'!", intIndex));
					}
				}
			}
		}
	}
}
