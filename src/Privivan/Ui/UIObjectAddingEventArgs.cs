using Privivan.Undo;

namespace Privivan.Ui
{
    /// <summary>
    /// Raised before a UI object is added to a child list; Index is its position in that list.
    /// </summary>
    public class UIObjectAddingEventArgs : UIObjectEventArgs
    {
        public UIObjectAddingEventArgs(IUIObject objUIObject, UIObjectListDescriptor objList, int intIndex, EUndoRedoMode intUndoState)
            : base(objUIObject, intUndoState)
        {
            List = objList;
            Index = intIndex;
        }

        public UIObjectListDescriptor List
        {
            get;
            private set;
        }

        public int Index
        {
            get;
            private set;
        }
    }
}
