using System;

namespace Privivan.Ui.Forms
{
	/// <summary>Handles the active menu item click event.</summary>
	public delegate void ActiveMenuItemClickEventHandler(Object sender, ActiveMenuItemClickEventArgs e);
}
