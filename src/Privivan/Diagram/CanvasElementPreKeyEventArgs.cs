/*
 * Pre-key event arguments that add the page view receiving the key to the key data and handled
 * flag passed to the base class; the view is fixed at construction.
 */
using System;
using Privivan.Ui.Forms;
using Privivan.Drawing;

namespace Privivan.Diagram
{
    public class CanvasElementPreKeyEventArgs : VisualItemPreKeyEventArgs
    {
        public CanvasElementPreKeyEventArgs(CanvasPageView objPageView, System.Windows.Forms.Keys intKeyData, Boolean bIsHandled = false)
            : base(intKeyData, bIsHandled)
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
