/*
 * Layout event arguments that carry the same drawing context, page view and paint options as paint
 * event arguments.
 */
using Privivan.Ui.Forms;

namespace Privivan.Diagram
{
	public class CanvasElementLayoutEventArgs : CanvasElementPaintEventArgs
	{
		public CanvasElementLayoutEventArgs(ControlDrawingContext objDrawing, CanvasPageView objPageView, ECanvasElementPaintOptions intPaintOptions) : base(objDrawing, objPageView, intPaintOptions) { }
		/// <summary>
		/// Builds layout arguments from existing paint arguments by passing their three properties
		/// to the constructor above.
		/// </summary>
		public CanvasElementLayoutEventArgs(CanvasElementPaintEventArgs e) : this(e.Drawing, e.PageView, e.PaintOptions) { }
	}
}
