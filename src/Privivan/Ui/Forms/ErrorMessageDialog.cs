using System.Drawing;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Shows an error text that may be long (an exception with its stack trace) in a scrollable,
	/// selectable box, so the user can read and copy all of it.
	/// </summary>
	public class ErrorMessageDialog : Form
	{
		private readonly TextBox m_txtMessage;
		private readonly Button m_btnOk;

		public ErrorMessageDialog()
		{
			m_txtMessage = new TextBox
			{
				Multiline = true,
				ReadOnly = true,
				ScrollBars = ScrollBars.Both,
				WordWrap = false,
				Dock = DockStyle.Fill
			};
			m_btnOk = new Button
			{
				Text = "OK",
				DialogResult = DialogResult.OK,
				Dock = DockStyle.Bottom
			};
			Controls.Add(m_txtMessage);
			Controls.Add(m_btnOk);
			AcceptButton = m_btnOk;
			CancelButton = m_btnOk;
			ClientSize = new Size(560, 320);
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
		}

		/// <summary>
		/// The error text shown.
		/// </summary>
		public string Message
		{
			get { return m_txtMessage.Text; }
			set { m_txtMessage.Text = value; }
		}

		/// <summary>
		/// Shows the text modally over the owner and waits until the dialog is closed.
		/// </summary>
		public static DialogResult Show(IWin32Window objOwner, string strText, string strCaption)
		{
			using (ErrorMessageDialog objDialog = new ErrorMessageDialog())
			{
				objDialog.Text = strCaption;
				objDialog.Message = strText;
				return objDialog.ShowDialog(objOwner);
			}
		}
	}
}
