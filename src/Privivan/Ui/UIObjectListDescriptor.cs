using System;
using System.Collections;

using Privivan.Undo;

namespace Privivan.Ui
{
    /// <summary>
    /// Edits the child list of a UI object the way a user does: each insert, remove, move and end
    /// of an edit goes through the list's ByUser methods and is reported to the change service
    /// before and after, so the undo engine records it. The undo state passed in tells listeners
    /// whether the edit is an undo or redo replay. As an <see cref="IList"/> it reads the list
    /// directly and edits it as a user edit outside undo and redo.
    /// </summary>
    public class UIObjectListDescriptor : IList
    {
        #region Fields

        private readonly IUIObjectChildCollection m_objList;

        #endregion Fields
        #region Constructor

        public UIObjectListDescriptor(IUIObjectChildCollection objList)
        {
            if (objList == null)
                throw new ArgumentNullException("objList");

            m_objList = objList;
        }

        #endregion Constructor
        #region Properties

        /// <summary>
        /// The change service of the list's manager; null when the list is not sited in one, and
        /// then edits are made without notices.
        /// </summary>
        private IObjectChangeService ChangeService
        {
            get { return (IObjectChangeService)m_objList.GetService(typeof(IObjectChangeService)); }
        }

        #endregion Properties
        #region Edits

        public void Insert(int intIndex, object objItem, EUndoRedoMode intUndoState)
        {
            IUIObject objUIObject = (IUIObject)objItem;
            IObjectChangeService objChangeService = ChangeService;

            if (objChangeService != null)
                objChangeService.FireObjectAdding(new UIObjectAddingEventArgs(objUIObject, this, intIndex, intUndoState));

            m_objList.InsertByUser(intIndex, objUIObject, intUndoState);

            if (objChangeService != null)
                objChangeService.FireObjectAdded(new UIObjectAddedEventArgs(objUIObject, this, intIndex, intUndoState));
        }

        /// <summary>
        /// Appends the item and returns the index it got.
        /// </summary>
        public int Add(object objItem, EUndoRedoMode intUndoState)
        {
            int intIndex = m_objList.Count;

            Insert(intIndex, objItem, intUndoState);

            return intIndex;
        }

        /// <summary>
        /// An item that is not in the list is ignored.
        /// </summary>
        public void Remove(object objItem, EUndoRedoMode intUndoState)
        {
            int intIndex = m_objList.IndexOf(objItem);

            if (intIndex >= 0)
                RemoveAt(intIndex, intUndoState);
        }

        public void RemoveAt(int intIndex, EUndoRedoMode intUndoState)
        {
            IUIObject objUIObject = (IUIObject)m_objList[intIndex];
            IObjectChangeService objChangeService = ChangeService;

            if (objChangeService != null)
                objChangeService.FireObjectRemoving(new UIObjectRemovingEventArgs(objUIObject, this, intIndex, intUndoState));

            m_objList.RemoveByUser(objUIObject, intUndoState);

            if (objChangeService != null)
                objChangeService.FireObjectRemoved(new UIObjectRemovedEventArgs(objUIObject, this, intIndex, intUndoState));
        }

        public void Move(int intOldIndex, int intNewIndex, EUndoRedoMode intUndoState)
        {
            IUIObject objUIObject = (IUIObject)m_objList[intOldIndex];
            IObjectChangeService objChangeService = ChangeService;

            if (objChangeService != null)
                objChangeService.FireObjectMoving(new UIObjectMovingEventArgs(objUIObject, this, intOldIndex, intNewIndex, intUndoState));

            m_objList.MoveByUser(intOldIndex, intNewIndex, intUndoState);

            if (objChangeService != null)
                objChangeService.FireObjectMoved(new UIObjectMovedEventArgs(objUIObject, this, intOldIndex, intNewIndex, intUndoState));
        }

        /// <summary>
        /// Reports that the edit of the item at the index ended.
        /// </summary>
        public void EndEdit(int intIndex, object objItem, EUndoRedoMode intUndoState)
        {
            IObjectChangeService objChangeService = ChangeService;

            if (objChangeService != null)
                objChangeService.FireObjectEndEdit(new UIObjectEndEditEventArgs((IUIObject)objItem, this, intIndex, intUndoState));
        }

        #endregion Edits
        #region IList Members

        public int Count
        {
            get { return m_objList.Count; }
        }

        public object this[int intIndex]
        {
            get { return m_objList[intIndex]; }
            set
            {
                // Replacing is a user remove followed by a user insert at the same index.
                RemoveAt(intIndex, EUndoRedoMode.None);
                Insert(intIndex, value, EUndoRedoMode.None);
            }
        }

        public bool IsReadOnly
        {
            get { return m_objList.IsReadOnly; }
        }

        public bool IsFixedSize
        {
            get { return m_objList.IsFixedSize; }
        }

        public object SyncRoot
        {
            get { return m_objList.SyncRoot; }
        }

        public bool IsSynchronized
        {
            get { return m_objList.IsSynchronized; }
        }

        public int Add(object objItem)
        {
            return Add(objItem, EUndoRedoMode.None);
        }

        public void Insert(int intIndex, object objItem)
        {
            Insert(intIndex, objItem, EUndoRedoMode.None);
        }

        public void Remove(object objItem)
        {
            Remove(objItem, EUndoRedoMode.None);
        }

        public void RemoveAt(int intIndex)
        {
            RemoveAt(intIndex, EUndoRedoMode.None);
        }

        /// <summary>
        /// Removes the items one by one from the end, each as a user edit.
        /// </summary>
        public void Clear()
        {
            for (int intIndex = m_objList.Count - 1; intIndex >= 0; intIndex--)
                RemoveAt(intIndex, EUndoRedoMode.None);
        }

        public bool Contains(object objItem)
        {
            return m_objList.Contains(objItem);
        }

        public int IndexOf(object objItem)
        {
            return m_objList.IndexOf(objItem);
        }

        public void CopyTo(Array arrArray, int intIndex)
        {
            m_objList.CopyTo(arrArray, intIndex);
        }

        public IEnumerator GetEnumerator()
        {
            return m_objList.GetEnumerator();
        }

        #endregion IList Members
    }
}
