using System.ComponentModel;
using Privivan.Undo;

namespace Privivan.Ui
{
    /// <summary>
    /// List change notice of the UI lists and views: adds the item concerned and the undo state
    /// to <see cref="ListChangedEventArgs"/>. A reset has no index (-1) and no item.
    /// </summary>
    public class UIListChangedEventArgs : ListChangedEventArgs
    {
        public UIListChangedEventArgs(ListChangedType intListChangedType, EUndoRedoMode intUndoState)
            : base(intListChangedType, -1)
        {
            UndoState = intUndoState;
        }

        public UIListChangedEventArgs(ListChangedType intListChangedType, int intNewIndex, object objItem, EUndoRedoMode intUndoState)
            : base(intListChangedType, intNewIndex)
        {
            Item = objItem;
            UndoState = intUndoState;
        }

        public UIListChangedEventArgs(ListChangedType intListChangedType, int intNewIndex, PropertyDescriptor objProperty, object objItem, EUndoRedoMode intUndoState)
            : base(intListChangedType, intNewIndex, objProperty)
        {
            Item = objItem;
            UndoState = intUndoState;
        }

        public object Item
        {
            get;
            private set;
        }

        public EUndoRedoMode UndoState
        {
            get;
            private set;
        }
    }
}
