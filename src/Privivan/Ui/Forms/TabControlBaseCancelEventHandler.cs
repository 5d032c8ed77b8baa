using System;

namespace Privivan.Ui.Forms
{
	/// <summary>Defines a delegate to handle the <see cref="TabControlBase"/> cancel event.</summary>
	public delegate void TabControlBaseCancelEventHandler(Object sender, TabControlBaseCancelEventArgs e);
}
