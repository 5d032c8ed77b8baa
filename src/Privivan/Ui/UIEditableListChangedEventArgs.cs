using System;
using Privivan.Undo;

namespace Privivan.Ui
{
    /// <summary>
    /// Raised by an editable UI list for each step of an edit: adding, removing, moving and
    /// committing items. An index that does not apply is -1 and an item that does not apply is
    /// null. For a move, OldIndex is where the item was and NewIndex where it goes; otherwise both
    /// are the item's index.
    /// </summary>
    public class UIEditableListChangedEventArgs : EventArgs
    {
        public UIEditableListChangedEventArgs(EUIEditableListEditMode intEditMode, EUndoRedoMode intUndoState)
            : this(intEditMode, -1, -1, null, intUndoState)
        {
        }

        public UIEditableListChangedEventArgs(EUIEditableListEditMode intEditMode, int intIndex, EUndoRedoMode intUndoState)
            : this(intEditMode, intIndex, intIndex, null, intUndoState)
        {
        }

        public UIEditableListChangedEventArgs(EUIEditableListEditMode intEditMode, object objItem, EUndoRedoMode intUndoState)
            : this(intEditMode, -1, -1, objItem, intUndoState)
        {
        }

        public UIEditableListChangedEventArgs(EUIEditableListEditMode intEditMode, int intIndex, object objItem, EUndoRedoMode intUndoState)
            : this(intEditMode, intIndex, intIndex, objItem, intUndoState)
        {
        }

        public UIEditableListChangedEventArgs(EUIEditableListEditMode intEditMode, int intOldIndex, int intNewIndex, object objItem, EUndoRedoMode intUndoState)
        {
            EditMode = intEditMode;
            OldIndex = intOldIndex;
            NewIndex = intNewIndex;
            Item = objItem;
            UndoState = intUndoState;
        }

        public EUIEditableListEditMode EditMode
        {
            get;
            private set;
        }

        public int OldIndex
        {
            get;
            private set;
        }

        public int NewIndex
        {
            get;
            private set;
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
