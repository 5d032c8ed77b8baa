using System;

namespace Privivan.Ui.Forms
{
	/// <summary>Defines a delegate to handle the <see cref="TokenItem"/> event.</summary>
	public delegate void TokenItemEditModeChangingEventHandler(Object sender, TokenItemEditModeChangingEventArgs e);
}
