using System;

namespace Privivan.Ui.Forms
{
	/// <summary>Defines a delegate to handle the <see cref="TokenItem"/> event.</summary>
	public delegate void TokenItemEventHandler(Object sender, TokenItemEventArgs e);
}
