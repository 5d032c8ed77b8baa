using Privivan.Undo;

namespace Privivan.Ui
{
    /// <summary>
    /// Raised when the edit session of a UI object ends.
    /// </summary>
    public class UIObjectEndEditEventArgs : UIObjectEventArgs
    {
        public UIObjectEndEditEventArgs(IUIObject objUIObject, EUndoRedoMode intUndoState)
            : base(objUIObject, intUndoState)
        {
        }
    }
}
