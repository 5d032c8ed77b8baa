using System.ComponentModel;
using Privivan.Undo;

namespace Privivan.Ui
{
    /// <summary>
    /// Raised by a UI object after one of its properties changed; carries the value before and
    /// after the change.
    /// </summary>
    public class UIObjectChangedEventArgs : UIObjectChangingEventArgs
    {
        public UIObjectChangedEventArgs(IUIObject objUIObject, PropertyDescriptor objProperty, object objOldValue, object objNewValue, EUndoRedoMode intUndoState)
            : base(objUIObject, objProperty, intUndoState)
        {
            OldValue = objOldValue;
            NewValue = objNewValue;
        }

        public object OldValue
        {
            get;
            private set;
        }

        public object NewValue
        {
            get;
            private set;
        }
    }
}
