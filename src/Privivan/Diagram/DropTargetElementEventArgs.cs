using System.Drawing;
using Privivan.Ui.Forms;

namespace Privivan.Diagram
{
	/// <summary>
	/// Data of the drag and drop events of a drop target element.
	/// </summary>
	public class DropTargetElementEventArgs : VisualItemEventArgs
	{
		/// <summary>
		/// Initializes a new instance of <see cref="DropTargetElementEventArgs" />.
		/// </summary>
		/// <param name="objPageView">Page view of the drag.</param>
		/// <param name="objGraphics">Graphics of the canvas control.</param>
		/// <param name="bIsHandled">Whether the event is already handled.</param>
		public DropTargetElementEventArgs(CanvasPageView objPageView, Graphics objGraphics, bool bIsHandled = false)
			: base(bIsHandled)
		{
			this.PageView = objPageView;
			this.Graphics = objGraphics;
		}

		/// <summary>
		/// Gets the page view of the drag.
		/// </summary>
		public CanvasPageView PageView { get; private set; }

		/// <summary>
		/// Gets the graphics of the canvas control.
		/// </summary>
		public Graphics Graphics { get; private set; }

		/// <summary>
		/// Gets the control that shows the page of the drag.
		/// </summary>
		public ICanvasControl CanvasControl
		{
			get { return this.PageView.CanvasControl; }
		}
	}
}
