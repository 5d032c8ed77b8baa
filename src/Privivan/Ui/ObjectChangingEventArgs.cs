/*
 * Event data for a pending change: the component and undo mode from the base, plus the descriptor
 * of the affected property.
 */
using Privivan.Undo;
using System.ComponentModel;

namespace Privivan.Ui
{
    public class ObjectChangingEventArgs : ObjectEventArgs
    {
        public ObjectChangingEventArgs(object objComponent, PropertyDescriptor objProperty, EUndoRedoMode intUndoState) :
            base(objComponent, intUndoState)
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
