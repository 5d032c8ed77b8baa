namespace Privivan.Ui.Forms
{
	/// <summary>
	/// A control that auto completion can work on through a text box view of it.
	/// </summary>
	public interface IAutoCompleteTextBoxProvider
	{
		/// <summary>Creates the text box view auto completion works on.</summary>
		IAutoCompleteTextBox CreateAutoCompleteTextBox();
	}
}
