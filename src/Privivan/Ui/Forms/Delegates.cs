/*
 * Event argument types for autocomplete selection and search. One carries a selected item with its
 * text box, and a selecting variant adds the selected index and lets handlers set Cancel or
 * Handled. Another holds a search text that a handler may replace.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace Privivan.Ui.Forms
{
	#region <<  Components  >>
	#region <<  AutoCompleteItemSelectedEventArgs  >>

	public class AutoCompleteItemSelectedEventArgs : EventArgs
	{
		#region <<  Constructors/Destructor >>

		public AutoCompleteItemSelectedEventArgs(System.Windows.Forms.Control objTextBox, object objItem)
		{
			this.TextBox = objTextBox;
			this.Item = objItem;
		}
		#endregion

		#region <<  Members  >>
		public object Item { get; private set; }

		public System.Windows.Forms.Control TextBox { get; private set; }
		#endregion
	}


	#endregion
	#region <<  AutoCompleteItemSelectingEventArgs  >>

	public class AutoCompleteItemSelectingEventArgs : AutoCompleteItemSelectedEventArgs
	{
		#region <<  Constructors/Destructor >>

		public AutoCompleteItemSelectingEventArgs(System.Windows.Forms.Control objTextBox, object objItem, int intSelectedItemIndex)
			:base(objTextBox, objItem)
		{
			this.SelectedItemIndex = intSelectedItemIndex;
		}
		#endregion

		#region <<  Members  >>
		public int SelectedItemIndex { get; private set; }

		/// <summary>
		/// Handlers can set Cancel and Handled; these args only carry the flags back to whoever
		/// raised the event.
		/// </summary>
		public bool Cancel { get; set; }

		public bool Handled { get; set; }
		#endregion
	}
	#endregion
	#region <<  AutoCompleteSearchTextNeededEventArgs  >>

	public class AutoCompleteSearchTextNeededEventArgs : EventArgs
	{
		#region <<  Constructors/Destructor >>

		public AutoCompleteSearchTextNeededEventArgs(string strSearchText)
		{
			this.SearchText = strSearchText;
		}
		#endregion

		#region <<  Members  >>
		/// <summary>
		/// Writable, so a handler can replace the text it was given.
		/// </summary>
		public string SearchText { get; set; }
		#endregion
	}
	#endregion
	#endregion
}
