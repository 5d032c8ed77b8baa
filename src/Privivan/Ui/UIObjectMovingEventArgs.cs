/*
 * Move event data: the old index is stored in the base added-event's index, and NewIndex holds the
 * destination position.
 */
using Privivan.Undo;

namespace Privivan.Ui
{
  public class UIObjectMovingEventArgs : UIObjectAddedEventArgs
  {
    public UIObjectMovingEventArgs( IUIObject objUIObject, UIObjectListDescriptor objList, int intOldIndex, int intNewIndex, EUndoRedoMode intUndoState )
      : base( objUIObject, objList, intOldIndex, intUndoState )
    {
      NewIndex = intNewIndex;
    }

    public int NewIndex { get; private set; }
  }
}
