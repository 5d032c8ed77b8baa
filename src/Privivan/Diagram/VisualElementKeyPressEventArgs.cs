/*
 * Key-press event data for visual elements; it passes the page view, character, cursor and handled
 * flag to the base unchanged.
 */
using System.Windows.Forms;

namespace Privivan.Diagram
{
  public class VisualElementKeyPressEventArgs : CanvasElementKeyPressEventArgs
  {
    public VisualElementKeyPressEventArgs(CanvasPageView objPageView, char strKeyChar, Cursor objCursor, bool bIsHandled)
      : base(objPageView, strKeyChar, objCursor, bIsHandled)
    {
    }
  }
}
