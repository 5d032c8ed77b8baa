using System;
using Privivan.Undo;

namespace Privivan.Ui
{
    /// <summary>
    /// Raised by an editable UI object when its edit mode changes (for example when its edit is
    /// committed).
    /// </summary>
    public class UIEditableObjectChangedEventArgs : EventArgs
    {
        public UIEditableObjectChangedEventArgs(EUIEditableObjectEditMode intEditMode, EUndoRedoMode intUndoState)
        {
            EditMode = intEditMode;
            UndoState = intUndoState;
        }

        public EUIEditableObjectEditMode EditMode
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
