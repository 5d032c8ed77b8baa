using Privivan.Undo;

namespace Privivan.Ui
{
    /// <summary>
    /// Raised when a UI object is renamed.
    /// </summary>
    public class UIObjectRenameEventArgs : UIObjectEventArgs
    {
        public UIObjectRenameEventArgs(IUIObject objUIObject, EUndoRedoMode intUndoState)
            : base(objUIObject, intUndoState)
        {
        }
    }
}
