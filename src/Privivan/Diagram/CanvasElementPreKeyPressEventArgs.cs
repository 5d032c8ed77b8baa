/*
 * Pre-key-press event arguments that pair the typed character and handled flag, passed to the base
 * class, with the page view receiving it, fixed at construction.
 */
using System;
using Privivan.Ui.Forms;
using Privivan.Drawing;

namespace Privivan.Diagram
{
    public class CanvasElementPreKeyPressEventArgs : VisualItemPreKeyPressEventArgs
    {
        public CanvasElementPreKeyPressEventArgs(CanvasPageView objPageView, Char strKeyChar, Boolean bIsHandled = false)
            : base(strKeyChar, bIsHandled)
        {
            this.PageView = objPageView;
        }

        public CanvasPageView PageView
        {
            get;
            private set;
        }
    }
}
