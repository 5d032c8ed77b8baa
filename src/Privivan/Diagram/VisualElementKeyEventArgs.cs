/*
 * Key event data for visual elements; it adds nothing and passes every argument to
 * CanvasElementKeyEventArgs in the same order.
 */
using System.Windows.Forms;

namespace Privivan.Diagram
{
  public class VisualElementKeyEventArgs : CanvasElementKeyEventArgs
  {
    public VisualElementKeyEventArgs(CanvasPageView objPageView, System.Drawing.Graphics objGraphics, Keys intKeyData, bool bIsHandled, bool bShouldSuppressKeyPress, Cursor objCursor)
      : base(objPageView, objGraphics, intKeyData, bIsHandled, bShouldSuppressKeyPress, objCursor)
    {
    }
  }
}
