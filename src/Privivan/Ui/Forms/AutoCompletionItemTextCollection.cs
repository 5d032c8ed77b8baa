/*
 * List of autocomplete items with a lookup by display text. TryGetItem returns the first item
 * whose Text equals the given text, ignoring case, cast to the requested item type.
 */
using System;
using System.Collections.Generic;

namespace Privivan.Ui.Forms
{
	public class AutoCompletionItemTextCollection<T>: List<T>
		where T : AutoCompleteItem
	{
		#region <<  Constructors/Destructor >>

		public AutoCompletionItemTextCollection()
		{ }

		public AutoCompletionItemTextCollection(int intCapacity)
			: base(intCapacity)
		{ }

		#endregion

		#region <<  Members  >>

		public bool TryGetItem<TItem>(string strText, out TItem objOutItem)
			where TItem : T
		{
			objOutItem = default(TItem);
			// Null, empty or whitespace-only text finds nothing.
			if (!string.IsNullOrWhiteSpace(strText))
			{
				for (int i=0;i<this.Count;++i)
				{
					AutoCompleteItem objAutoCompleteItem = this[i];
					if (string.Equals(objAutoCompleteItem.Text, strText, StringComparison.OrdinalIgnoreCase))
					{
						// If the first matching item is not a TItem, this cast throws rather than
						// moving on to the next item.
						objOutItem = (TItem)(object)objAutoCompleteItem;
						return true;
					}
				}
			}
			
			return false;
		}

		#endregion
	}
}
