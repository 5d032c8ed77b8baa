using System;

namespace Privivan.Ui.Forms
{
	/// <summary>Defines a delegate to handle the <see cref="TokenItemEndEditEventArgs"/> event.</summary>
	public delegate void TokenItemEndEditEventHandler(Object sender, TokenItemEndEditEventArgs e);
}
