/*
 * Autocomplete source over a fixed IList given at construction. Each populate request filters that
 * list through the base class's list filtering and returns the result index of the first selected
 * match.
 */
using System.Collections;

namespace Privivan.Ui.Forms
{
	public class AutoCompleteListSource : AutoCompleteSourceBase
	{
		#region <<  Private fields  >>

		private IList m_objList;

		#endregion
		#region <<  Constructors/Destructor >>

		public AutoCompleteListSource(IList objList)
		{
			m_objList = objList;
		}

		#endregion

		#region <<  Members  >>
		protected IList List
		{
			get
			{
				return m_objList;
			}
		}

		public override int PopulateItems(AutoCompleteItemCollection objResult, string strText, AutoCompleteTextRange objTextRange, EAutoCompleteCompareType intCompareType)
		{
			return this.PopulateItemsFromList(objResult, this.List, strText, objTextRange, intCompareType);
		}
		#endregion
	}
}
