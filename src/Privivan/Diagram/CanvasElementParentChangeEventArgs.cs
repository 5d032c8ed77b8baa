/*
 * Records an element, the parent involved and the kind of parent-child change as EventArgs data
 * fixed at construction; nothing is checked, so null elements pass straight through.
 */
using System;
using Privivan.Ui;

namespace Privivan.Diagram
{
    public class CanvasElementParentChangeEventArgs : EventArgs
    {
        public CanvasElementParentChangeEventArgs(IUIElement objItem, IUIElement objParent, ECanvasElementParentChildChangeType intChangeType)
        {
            Item = objItem;
            Parent = objParent;
            ChangeType = intChangeType;
        }

        public IUIElement Item { get; private set; }

        public IUIElement Parent { get; private set; }

        public ECanvasElementParentChildChangeType ChangeType { get; private set; }
    }
}
