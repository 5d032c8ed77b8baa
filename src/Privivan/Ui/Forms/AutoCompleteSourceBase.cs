/*
 * Abstract base for autocomplete sources that fill a result collection from candidate items and
 * report which entry to select. PopulateItemsFromList walks a list and asks CompareItem about each
 * item; by default CompareItem defers to the static Compare. It keeps every non-hidden item and
 * remembers where the first VisibleAndSelected item landed in the result. Abort support comes from
 * AsyncAbortableObject: here the aborted flag always resets automatically, and aborting does no
 * extra work.
 */
using System.Collections;
using Privivan.Runtime;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Autocomplete source base that supports different permutations
	/// </summary>
	public abstract class AutoCompleteSourceBase : AsyncAbortableObject, IAutoCompleteSource
	{
		#region <<  Constructors/Destructor >>

		protected AutoCompleteSourceBase()
		{ }

		#endregion

		#region <<  Members  >>

		/// <summary>
		/// Populate the result collection
		/// </summary>
		/// <param name="objResult"></param>
		/// <param name="strText"></param>
		/// <param name="objTextRange"></param>
		/// <param name="intCompareType"></param>
		/// <returns>The new selected index</returns>
		public abstract int PopulateItems(AutoCompleteItemCollection objResult, string strText, AutoCompleteTextRange objTextRange, EAutoCompleteCompareType intCompareType);

		protected sealed override bool AutoResetAborted
		{
			get
			{
				return true;
			}
		}


		protected override void OnAbortCore(AsyncAbortableObjectAbortEventArgs e)
		{}

		/// <summary>
		/// Appends rather than replaces, so the returned index counts items already in objResult.
		/// Example: the result holds 2 items and the list yields Hidden, Visible,
		/// VisibleAndSelected. Two items are added and 3 is returned. With no selected match it
		/// returns 0.
		/// </summary>
		protected int PopulateItemsFromList(AutoCompleteItemCollection objResult, IList objSource, string strText, AutoCompleteTextRange objTextRange, EAutoCompleteCompareType intCompareType)
		{
			bool bFoundSelected = false;
			int intSelectedItemIndex = 0;

			for (int i = 0; i < objSource.Count; ++i)
			{
				object objItem = objSource[i];

				EAutoCompleteCompareResult intCompareResult = this.CompareItem(objItem, strText, objTextRange, intCompareType);
				if (intCompareResult != EAutoCompleteCompareResult.Hidden)
				{
					objResult.Add(objItem);

					if (!bFoundSelected && intCompareResult == EAutoCompleteCompareResult.VisibleAndSelected)
					{
						bFoundSelected = true;
						intSelectedItemIndex = objResult.Count - 1;
					}
				}
			}

			return intSelectedItemIndex;
		}

		protected virtual EAutoCompleteCompareResult CompareItem(object objItem, string strText, AutoCompleteTextRange objTextRange, EAutoCompleteCompareType intCompareType)
		{
			return Compare(objItem, strText, objTextRange, intCompareType);
		}

		/// <summary>
		/// Null or empty text shows every item. Otherwise an item that implements IAutoCompleteItem
		/// decides its own result, and any other object is matched through its ToString text.
		/// </summary>
		protected static EAutoCompleteCompareResult Compare(object objItem, string strText, AutoCompleteTextRange objTextRange, EAutoCompleteCompareType intCompareType)
		{
			if (!string.IsNullOrEmpty(strText))
			{
				IAutoCompleteItem objAutoCompleteItem = objItem as IAutoCompleteItem;
				if (objAutoCompleteItem != null)
				{
					return objAutoCompleteItem.Compare(strText, objTextRange, intCompareType);
				}

				return AutoCompleteUtility.Compare(objItem.ToString(), strText, intCompareType);
			}

			return EAutoCompleteCompareResult.Visible;
		}
		#endregion
	}
}
