using Privivan.Undo;

namespace Privivan.Ui
{
    /// <summary>
    /// Carries the same data as the removing notice; only the type tells before from after.
    /// </summary>
    public class UIObjectRemovedEventArgs : UIObjectRemovingEventArgs
    {
        public UIObjectRemovedEventArgs(IUIObject objUIObject, UIObjectListDescriptor objList, int intIndex, EUndoRedoMode intUndoState)
            : base(objUIObject, objList, intIndex, intUndoState)
        {
        }
    }
}
