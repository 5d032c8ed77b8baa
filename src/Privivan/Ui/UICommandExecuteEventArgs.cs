/*
 * Carries the undo/redo mode under which a command is executed or rolled back.
 */
using System;
using Privivan.Undo;

namespace Privivan.Ui
{
    public class UICommandExecuteEventArgs : EventArgs
    {
        /// <summary>
        /// Shared instance for the None mode. Its state cannot change after construction.
        /// </summary>
        public static readonly UICommandExecuteEventArgs DefaultNone = new UICommandExecuteEventArgs(EUndoRedoMode.None);
        public UICommandExecuteEventArgs(EUndoRedoMode intUndoState)
        {
            UndoState = intUndoState;
        }
        public EUndoRedoMode UndoState
        {
            get;
            private set;
        }
    }
}
