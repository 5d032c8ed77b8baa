using System;

namespace Privivan.Ui.Forms
{
	/// <summary>Defines a delegate to handle the <see cref="ImageSelectorControl"/> Image event.</summary>
	public delegate void ImageSelectorControlImageEventHandler(Object sender, ImageSelectorControlImageEventArgs e);
}
