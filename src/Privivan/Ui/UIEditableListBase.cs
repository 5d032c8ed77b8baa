using System;
using Privivan.Collections;

namespace Privivan.Ui
{
    /// <summary>
    /// A list that reports the steps of its edits through <see cref="EditableListChanged"/>;
    /// RaiseEditableListChanged lets the undo engine report an edit replayed on the list.
    /// </summary>
    [Serializable]
    public abstract class UIEditableListBase<T> : ListBase<T>, IUIEditableList
    {
        [field: NonSerialized]
        public event UIEditableListChangedEventHandler EditableListChanged;

        protected UIEditableListBase()
        {
        }

        public void RaiseEditableListChanged(UIEditableListChangedEventArgs e)
        {
            OnEditableListChanged(e);
        }

        protected virtual void OnEditableListChanged(UIEditableListChangedEventArgs e)
        {
            if (EditableListChanged != null)
                EditableListChanged(this, e);
        }

        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    EditableListChanged = null;
                }
            }

            base.Dispose(bIsDisposing);
        }
    }
}
