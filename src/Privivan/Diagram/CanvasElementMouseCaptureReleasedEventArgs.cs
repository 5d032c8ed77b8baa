/*
 * Holds the canvas page view and Graphics surface for a mouse-capture-released notification, plus
 * the base handled flag; neither property is assigned outside the constructor.
 */
using System.Drawing;
using Privivan.Ui.Forms;

namespace Privivan.Diagram
{
    public class CanvasElementMouseCaptureReleasedEventArgs : VisualItemEventArgs
    {
        public CanvasElementMouseCaptureReleasedEventArgs(CanvasPageView objPageView, Graphics objGraphics, bool bIsHandled = false)
            : base(bIsHandled)
        {
            PageView = objPageView;
            Graphics = objGraphics;
        }

        public CanvasPageView PageView { get; private set; }

        public Graphics Graphics { get; private set; }
    }
}
