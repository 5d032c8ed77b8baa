namespace Privivan.Ui.Forms
{
	/// <summary>Represents the ValueValidation error event handler.</summary>
	public delegate void ValidationErrorEventHandler(ValueValidationErrorEventArgs e);
}
