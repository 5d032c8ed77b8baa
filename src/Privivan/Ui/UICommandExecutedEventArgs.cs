/*
 * Passes a UI command and its undo/redo mode to inherited event data, adding nothing.
 */
using Privivan.Undo;

#nullable disable
namespace Privivan.Ui
{
  public class UICommandExecutedEventArgs : UICommandExecutingEventArgs
  {
    public UICommandExecutedEventArgs(IUICommand objCommand, EUndoRedoMode intUndoState)
      : base(objCommand, intUndoState)
    {
    }
  }
}
