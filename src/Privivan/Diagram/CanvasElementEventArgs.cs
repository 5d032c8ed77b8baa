/*
 * Carries a canvas page view and a Graphics surface along with the base class's handled flag; both
 * properties are set only by the constructor.
 */
using System.Drawing;
using Privivan.Ui.EntityModel;
using Privivan.Ui.Forms;
using System.Windows.Forms;
using Privivan.Drawing;

namespace Privivan.Diagram
{
    public class CanvasElementEventArgs : VisualItemEventArgs
    {
        public CanvasElementEventArgs(CanvasPageView objPageView, Graphics objGraphics, bool bIsHandled = false)
            : base(bIsHandled)
        {
            PageView = objPageView;
            Graphics = objGraphics;
        }

        public CanvasPageView PageView { get; private set; }

        public Graphics Graphics { get; private set; }
    }
}
