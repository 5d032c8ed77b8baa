/*
 * Adds the canvas page view to key-press event data; the key character, cursor and handled flag go
 * unchanged to the base constructor.
 */
using Privivan.Ui.EntityModel;
using Privivan.Ui.Forms;

namespace Privivan.Diagram
{
    public class CanvasElementKeyPressEventArgs : VisualItemKeyPressEventArgs
    {
        public CanvasElementKeyPressEventArgs(CanvasPageView objPageView, char strKeyChar, System.Windows.Forms.Cursor objCursor, bool bIsHandled = false)
            : base(strKeyChar, objCursor, bIsHandled)
        {
            PageView = objPageView;
        }

        public CanvasPageView PageView { get; private set; }
    }
}
