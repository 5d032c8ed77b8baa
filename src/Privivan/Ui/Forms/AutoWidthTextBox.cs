using System;
using System.Drawing;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// A single line text box whose width follows its text: it grows and shrinks as text is typed,
	/// keeping room for the caret behind the last character.
	/// </summary>
	public class AutoWidthTextBox : TextBox
	{
		public AutoWidthTextBox()
		{
		}

		/// <summary>
		/// Gets the width the text needs, with room for one more character.
		/// </summary>
		protected virtual int GetTextWidth()
		{
			TextFormatFlags intFlags = TextFormatFlags.TextBoxControl | TextFormatFlags.NoPadding | TextFormatFlags.SingleLine;
			// The trailing character keeps the caret visible and avoids a jump before each new
			// character.
			Size szText = TextRenderer.MeasureText(Text + "W", Font, new Size(int.MaxValue, int.MaxValue), intFlags);
			return szText.Width + SystemInformation.BorderSize.Width * 2;
		}

		/// <summary>Sets the width to the one the text needs.</summary>
		protected void UpdateWidth()
		{
			int intWidth = GetTextWidth();
			if (intWidth != Width)
			{
				Width = intWidth;
			}
		}

		protected override void OnTextChanged(EventArgs e)
		{
			UpdateWidth();
			base.OnTextChanged(e);
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			UpdateWidth();
		}
	}
}
