/*
 * Contract for scroll event data: the reason the scroll value changed, plus a settable state
 * object.
 */
using Privivan.Drawing;


namespace Privivan.Ui.Forms
{
	public interface IScrollEventArgs
	{
		EScrollValueReason Reason { get; }

		object State { get; set; }
	}
}
