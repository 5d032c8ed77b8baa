using System;

namespace Privivan.Ui.Forms
{
	/// <summary>Defines a delegate to handle the <see cref="TabControlBase"/> event.</summary>
	public delegate void TabControlBaseEventHandler(Object sender, TabControlBaseEventArgs e);
}
