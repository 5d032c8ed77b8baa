/*
 * Adds an asynchronous populate step to the autocomplete source base: IsAsync answers true for any
 * text unless a subclass overrides it, and each subclass must supply PopulateItemsAsync.
 */
using Privivan.Runtime;

namespace Privivan.Ui.Forms
{
	public abstract class AsyncAutoCompleteSourceBase : AutoCompleteSourceBase, IAsyncAutoCompleteSource
	{
		#region <<  Constructors/Destructor >>

		protected AsyncAutoCompleteSourceBase()
		{ }

		#endregion

		#region <<  Members  >>

		public virtual bool IsAsync(string strText)
		{
			return true;
		}

		public abstract int PopulateItemsAsync(AutoCompleteItemCollection objResult, string strText, AutoCompleteTextRange objTextRange, EAutoCompleteCompareType intCompareType);
		#endregion
	}
}
