using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
	/// <summary>Describes a control that can be hosted in a LightBox.</summary>
	public interface ILightBoxDisplayControl : IDialog
	{
		/// <summary>Fires the FormClosing event.</summary>
		void FireFormClosing(FormClosingEventArgs e);

		/// <summary>Fires the FormClosed event.</summary>
		void FireFormClosed(FormClosedEventArgs e);
	}
}
