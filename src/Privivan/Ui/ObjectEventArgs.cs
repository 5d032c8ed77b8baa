/*
 * Base event data holding the affected component and the undo/redo mode in effect. Both are set
 * once, in the constructor.
 */
using System;
using Privivan.Undo;

namespace Privivan.Ui
{
    public class ObjectEventArgs : EventArgs
    {
        public ObjectEventArgs(object objComponent, EUndoRedoMode intUndoState)
        {
            Component = objComponent;
            UndoState = intUndoState;
        }

        public object Component
        {
            get;
            private set;
        }
        public EUndoRedoMode UndoState
        {
            get;
            private set;
        }
    }
}
