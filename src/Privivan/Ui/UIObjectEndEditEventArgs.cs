using Privivan.Undo;

namespace Privivan.Ui
{
    /// <summary>
    /// Raised when the edit session of a UI object in a child list ends; Index is its position in
    /// that list.
    /// </summary>
    public class UIObjectEndEditEventArgs : UIObjectEventArgs
    {
        public UIObjectEndEditEventArgs(IUIObject objUIObject, UIObjectListDescriptor objList, int intIndex, EUndoRedoMode intUndoState)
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
