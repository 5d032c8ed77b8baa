/*
 * Scroll event data adding a reason and caller-supplied state to the changed value; the explicit
 * interface member forwards the inherited Value.
 */
using Privivan.Drawing;

namespace Privivan.Ui.Forms
{
	public sealed class ZoomSliderControlScrollEventArgs : ZoomSliderControlValueChangedEventArgs, IScrollValueEventArgs, IScrollEventArgs 
	{
		public ZoomSliderControlScrollEventArgs( int intValue, EScrollValueReason intReason, 
			object objState )
			: base( intValue )
		{
			this.Reason = intReason;
			this.State = objState;
		}
		public EScrollValueReason Reason { get; private set; }

		public object State { get; set; }

		int IScrollValueEventArgs.Value => Value;
	}
}
