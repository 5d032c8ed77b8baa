/*
 * Partial adapter for scrollable controls. Text and the Scroll event come straight from the
 * ScrollableControl, while selection, caret position, read-only state and tab handling are left to
 * further subclasses.
 */
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
	public abstract class ScrollableControlAutoCompleteTextBoxWrapper : ControlAutoCompleteTextBoxWrapper
	{
		#region <<  Constructors/Destructor >>

		public ScrollableControlAutoCompleteTextBoxWrapper(ScrollableControl objTextBox)
			: base(objTextBox)
		{ }

		#endregion

		#region <<  Members  >>

		public ScrollableControl TextBox
		{
			get
			{
				return (ScrollableControl)base.Control;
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

		public override event ScrollEventHandler Scroll
		{
			add{this.TextBox.Scroll += value;}
			remove{this.TextBox.Scroll -= value;}
		}
		#endregion
	}
}
