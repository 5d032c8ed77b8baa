/*
 * A typed list of WebCameraDevice objects built on ListBase that adds no members of its own.
 */
using Privivan.Collections;

namespace Privivan.Ui.Forms
{
	public class WebCameraDeviceCollection : ListBase<WebCameraDevice>
	{
		public WebCameraDeviceCollection()
		{
		}
	}
}
