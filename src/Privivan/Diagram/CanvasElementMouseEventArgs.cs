using System.Drawing;
using System.Windows.Forms;
using Privivan.Ui.Forms;

namespace Privivan.Diagram
{
	/// <summary>
	/// Data of the mouse events that a canvas page view passes to its elements.
	/// </summary>
	public class CanvasElementMouseEventArgs : VisualItemMouseEventArgs
	{
		/// <summary>
		/// Initializes a new instance of <see cref="CanvasElementMouseEventArgs" />.
		/// </summary>
		/// <param name="objPageView">Page view the event happened in.</param>
		/// <param name="objGraphics">Graphics of the canvas control.</param>
		/// <param name="intButton">Mouse button.</param>
		/// <param name="intClicks">Number of clicks.</param>
		/// <param name="pntControlLocation">Location in control pixels.</param>
		/// <param name="pntElementLocation">Location in the element's coordinates.</param>
		/// <param name="intDelta">Wheel delta.</param>
		/// <param name="objCursor">Cursor to show.</param>
		/// <param name="bIsHandled">Whether the event is already handled.</param>
		public CanvasElementMouseEventArgs(CanvasPageView objPageView, Graphics objGraphics, MouseButtons intButton, int intClicks,
			Point pntControlLocation, PointF pntElementLocation, int intDelta, Cursor objCursor, bool bIsHandled = false)
			: base(intButton, intClicks, pntControlLocation, pntElementLocation, intDelta, objCursor, bIsHandled)
		{
			this.PageView = objPageView;
			this.Graphics = objGraphics;
		}

		/// <summary>
		/// Gets the page view the event happened in.
		/// </summary>
		public CanvasPageView PageView { get; private set; }

		/// <summary>
		/// Gets the graphics of the canvas control.
		/// </summary>
		public Graphics Graphics { get; private set; }
	}
}
