using System;

namespace Privivan.Ui.Forms
{
	/// <summary>Defines a delegate to handle the filter changed event of a <see cref="TreeGridView"/>.</summary>
	public delegate void FilterChangedEventHandler(Object sender, FilterChangedEventArgs args);
}
