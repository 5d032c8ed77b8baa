/*
 * Concrete adapter for Windows Forms TextBoxBase controls that maps each abstract member straight
 * onto the text box; IsReadOnly reads the ReadOnly property.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
	public class TextBoxBaseAutoCompleteTextBoxWrapper : ControlAutoCompleteTextBoxWrapper
	{
		#region <<  Constructors/Destructor >>

		public TextBoxBaseAutoCompleteTextBoxWrapper(TextBoxBase objTextBox)
			: base(objTextBox)
		{ }

		#endregion

		#region <<  Members  >>

		public TextBoxBase TextBox
		{
			get
			{
				// The cast holds because the only constructor takes a TextBoxBase.
				return (TextBoxBase)base.Control;
			}
		}

		public override bool AcceptsTab
		{
			get
			{
				return this.TextBox.AcceptsTab;
			}
		}

		public override bool IsReadOnly
		{
			get
			{
				return this.TextBox.ReadOnly;
			}
		}

		public override string Text
		{
			get
			{
				return this.TextBox.Text;
			}
			set
			{
				this.TextBox.Text = value;
			}
		}

		public override int SelectionStart
		{
			get
			{
				return this.TextBox.SelectionStart;
			}
			set
			{
				this.TextBox.SelectionStart = value;
			}
		}

		public override int SelectionLength
		{
			get
			{
				return this.TextBox.SelectionLength;
			}
			set
			{
				this.TextBox.SelectionLength = value;
			}
		}

		public override string SelectedText
		{
			get
			{
				return this.TextBox.SelectedText;
			}
			set
			{
				this.TextBox.SelectedText = value;
			}
		}

		public override Point GetPositionFromCharIndex(int intCharIndex)
		{
			return this.TextBox.GetPositionFromCharIndex(intCharIndex);
		}

		/// <summary>
		/// Scroll handlers are accepted and dropped. Nothing is subscribed, so this wrapper never
		/// raises Scroll.
		/// </summary>
		public override event ScrollEventHandler Scroll
		{
			add{}
			remove{}
		}



		#endregion
	}
}
