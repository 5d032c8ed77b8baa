using System;

namespace Privivan.Ui.Forms
{
	/// <summary>Occurs when the Video Capture frame is changed.</summary>
	public delegate void WebCameraDeviceFrameChangedEventHandler(Object sender, WebCameraFrameChangedEventArgs e);
}
