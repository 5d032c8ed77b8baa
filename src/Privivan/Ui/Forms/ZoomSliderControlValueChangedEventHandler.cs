using System;

namespace Privivan.Ui.Forms
{
	/// <summary>Represents the method that will handle the ValueChanged event raised by a <see cref="ZoomSlider"/>.</summary>
	public delegate void ZoomSliderControlValueChangedEventHandler(Object sender, ZoomSliderControlValueChangedEventArgs e);
}
