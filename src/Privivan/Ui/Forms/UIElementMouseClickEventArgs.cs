/*
 * Carries mouse click data together with the UIElement that was clicked; the constructor passes
 * button, clicks and coordinates to MouseEventArgs with a wheel delta of zero and rejects a null
 * element.
 */
using System;
using System.Windows.Forms;
using Privivan.Ui;

namespace Privivan.Ui.Forms
{
    public class UIElementMouseClickEventArgs : MouseEventArgs
    {
        private UIElement m_objUIElement;

        public UIElementMouseClickEventArgs(UIElement objUIElement, MouseButtons button, int clicks, int x, int y) : base(button, clicks, x, y, 0)
        {
            if (objUIElement == null)
            {
                throw new ArgumentNullException("objUIElement");
            }
            m_objUIElement = objUIElement;
        }

        public UIElement UIElement
        {
            get
            {
                return m_objUIElement;
            }
        }
    }
}
