using System.ComponentModel;

namespace Privivan.Ui.Forms
{
	/// <summary>Defines a delegate to handle the selected object property changed event.</summary>
	public delegate void SelectedObjectPropertyChangedEventHandler(PropertyList plPropertyList, PropertyDescriptor pdProperty);
}
