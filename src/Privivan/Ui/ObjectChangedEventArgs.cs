/*
 * Event data for a finished property change. It adds the values before and after the change to the
 * component, property and undo mode carried by the changing event.
 */
using Privivan.Undo;
using System.ComponentModel;

namespace Privivan.Ui
{
    public sealed class ObjectChangedEventArgs : ObjectChangingEventArgs
    {
        public ObjectChangedEventArgs(object objComponent, PropertyDescriptor objProperty, object objOldValue, object objNewValue, EUndoRedoMode intMode) : base(objComponent, objProperty, intMode)
        {
            OldValue = objOldValue;
            NewValue = objNewValue;

        }
        public object NewValue
        {
            get;
            private set;
        }

        public object OldValue
        {
            get;
            private set;
        }
    }
}
