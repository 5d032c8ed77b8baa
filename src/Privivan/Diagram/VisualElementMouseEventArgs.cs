/*
 * Mouse event data for visual elements; it is built either from explicit values or by copying an
 * existing canvas element mouse event.
 */
using System.Windows.Forms;

namespace Privivan.Diagram
{
  public class VisualElementMouseEventArgs : CanvasElementMouseEventArgs
  {
    public VisualElementMouseEventArgs(CanvasPageView objPageView, System.Drawing.Graphics objGraphics, MouseButtons intButton, int intClicks, System.Drawing.Point pntControlLocation, System.Drawing.PointF pntElementLocation, int intDelta, Cursor objCursor, bool bIsHandled)
      : base(objPageView, objGraphics, intButton, intClicks, pntControlLocation, pntElementLocation, intDelta, objCursor, bIsHandled)
    {
    }

    /// <summary>
    /// Copies each value from e, taking e.Location as the element location and e.ControlLocation as
    /// the control location, along with its handled state.
    /// </summary>
    public VisualElementMouseEventArgs(CanvasElementMouseEventArgs e)
      : base(e.PageView, e.Graphics, e.Button, e.Clicks, e.ControlLocation, e.Location, e.Delta, e.Cursor, e.Handled)
    {
    }
  }
}
