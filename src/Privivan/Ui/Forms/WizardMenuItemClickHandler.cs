using System;

namespace Privivan.Ui.Forms
{
	/// <summary>Handles WizardMenu item click event.</summary>
	public delegate void WizardMenuItemClickHandler(Object sender, WizardMenuPage mpPage, WizardMenuObject miItem);
}
