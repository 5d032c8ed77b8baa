using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// The dialog side of a form or of a control shown like one: its buttons, result, close and
	/// closing events.
	/// </summary>
	public interface IDialog
	{
		IButtonControl AcceptButton { get; set; }

		IButtonControl CancelButton { get; set; }

		DialogResult DialogResult { get; set; }

		void Close();

		event FormClosingEventHandler FormClosing;

		event FormClosedEventHandler FormClosed;
	}
}
