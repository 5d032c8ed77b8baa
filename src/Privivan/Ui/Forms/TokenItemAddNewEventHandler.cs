using System;

namespace Privivan.Ui.Forms
{
	/// <summary>Defines a delegate to handle the <see cref="TokenItem"/> add new event.</summary>
	public delegate void TokenItemAddNewEventHandler(Object sender, TokenItemAddNewEventArgs e);
}
