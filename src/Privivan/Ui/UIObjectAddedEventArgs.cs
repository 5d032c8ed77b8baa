using Privivan.Undo;

namespace Privivan.Ui
{
    /// <summary>
    /// Carries the same data as the adding notice; only the type tells before from after.
    /// </summary>
    public class UIObjectAddedEventArgs : UIObjectAddingEventArgs
    {
        public UIObjectAddedEventArgs(IUIObject objUIObject, UIObjectListDescriptor objList, int intIndex, EUndoRedoMode intUndoState)
            : base(objUIObject, objList, intIndex, intUndoState)
        {
        }
    }
}
