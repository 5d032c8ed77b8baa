/*
 * Event data for a key event aimed at a canvas element, holding the page view and the Graphics of
 * the event along with the base key data.
 */
using System.Windows.Forms;

namespace Privivan.Diagram
{
  public class CanvasElementKeyEventArgs : Privivan.Ui.Forms.VisualItemKeyEventArgs
  {
    /// <summary>
    /// The base constructor takes the key data, cursor and the two flags in a different order from
    /// this constructor's parameters.
    /// </summary>
    public CanvasElementKeyEventArgs(CanvasPageView objPageView, System.Drawing.Graphics objGraphics, Keys intKeyData, bool bIsHandled, bool bShouldSuppressKeyPress, Cursor objCursor)
      : base(intKeyData, objCursor, bShouldSuppressKeyPress, bIsHandled)
    {
      this.PageView = objPageView;
      this.Graphics = objGraphics;
    }

    public CanvasPageView PageView { get; private set; }

    public System.Drawing.Graphics Graphics { get; private set; }
  }
}
