using System;
using Privivan.Undo;

namespace Privivan.Ui
{
    /// <summary>
    /// Base data for the events of a UI object. UndoState tells handlers whether the event comes
    /// from an undo or redo pass.
    /// </summary>
    public class UIObjectEventArgs : EventArgs
    {
        public UIObjectEventArgs(IUIObject objUIObject, EUndoRedoMode intUndoState)
        {
            UIObject = objUIObject;
            UndoState = intUndoState;
        }

        public IUIObject UIObject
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
