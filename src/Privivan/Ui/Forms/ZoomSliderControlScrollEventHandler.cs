using System;

namespace Privivan.Ui.Forms
{
	/// <summary>Represents the method that will handle the Scroll event raised by a <see cref="ZoomSlider"/>.</summary>
	public delegate void ZoomSliderControlScrollEventHandler(Object sender, ZoomSliderControlScrollEventArgs e);
}
