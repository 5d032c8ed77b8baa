namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Handles a change of a progress shown by a control (<see cref="ProgressChangedEventArgs"/>).
	/// </summary>
	public delegate void ProgressChangedEventHandler(object sender, ProgressChangedEventArgs e);
}
