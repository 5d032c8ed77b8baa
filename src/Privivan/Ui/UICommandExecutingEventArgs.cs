/*
 * Wraps a UI command and undo/redo mode by handing both straight to UICommandEventArgs.
 */
using Privivan.Undo;

#nullable disable
namespace Privivan.Ui
{
  public class UICommandExecutingEventArgs : UICommandEventArgs
  {
    public UICommandExecutingEventArgs(IUICommand objCommand, EUndoRedoMode intUndoState)
      : base(objCommand, intUndoState)
    {
    }
  }
}
