using System.ComponentModel;
using Privivan.Undo;

namespace Privivan.Ui
{
    /// <summary>
    /// Raised by a UI object before one of its properties changes.
    /// </summary>
    public class UIObjectChangingEventArgs : UIObjectEventArgs
    {
        public UIObjectChangingEventArgs(IUIObject objUIObject, PropertyDescriptor objProperty, EUndoRedoMode intUndoState)
            : base(objUIObject, intUndoState)
        {
            Property = objProperty;
        }

        public PropertyDescriptor Property
        {
            get;
            private set;
        }
    }
}
