/*
 * Describes a span of a text box's text from Start, inclusive, to End, exclusive. Reading Text
 * extracts the span from the box's current text. Writing Text replaces the span by selecting it
 * and then setting the selected text.
 */
namespace Privivan.Ui.Forms
{
	public class AutoCompleteTextRange
	{
		#region <<  Constructors/Destructor >>

		public AutoCompleteTextRange(IAutoCompleteTextBox objTextBox)
		{
			this.TextBox = objTextBox;
		}

		#endregion

		#region <<  Members  >>

		public IAutoCompleteTextBox TextBox { get; private set; }

		public int Start { get; set; }

		public int End { get; set; }

		public string Text
		{
			get
			{
				string strText = this.TextBox.Text;

				// Out-of-range spans read as empty. With text "abc", Start 3 or End 4 gives empty,
				// while Start 1 and End 3 gives "bc".
				if (string.IsNullOrEmpty(strText))
					return string.Empty;

				if (this.Start >= strText.Length)
					return string.Empty;

				if (this.End > strText.Length)
					return string.Empty;

				return strText.Substring(this.Start, this.End - this.Start);
			}
			set
			{
				IAutoCompleteTextBox objTextBox = this.TextBox;
				objTextBox.SelectionStart = this.Start;
				objTextBox.SelectionLength = this.End - this.Start;
				objTextBox.SelectedText = value;
			}
		}

		#endregion
	}
}
