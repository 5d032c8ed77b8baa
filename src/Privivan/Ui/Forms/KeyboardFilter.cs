namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Privivan.Ui.Forms.KeyboardFilter
	/// </summary>
	public class KeyboardFilter
	{
	}
}
