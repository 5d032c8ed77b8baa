/*
 * Event data after a UI object has moved in a list, with the same indexes and undo mode as the
 * moving event.
 */
using Privivan.Undo;

namespace Privivan.Ui
{
  public class UIObjectMovedEventArgs : UIObjectMovingEventArgs
  {
    public UIObjectMovedEventArgs( IUIObject objUIObject, UIObjectListDescriptor objList, int intOldIndex, int intNewIndex, EUndoRedoMode intUndoState )
      : base( objUIObject, objList, intOldIndex, intNewIndex, intUndoState )
    {
    }
  }
}
