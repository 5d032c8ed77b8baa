/*
 * Entity collection of a table that remembers which items users removed. RemoveByUser adds an item
 * to a lazily created deleted-items list, once only, and InsertByUser takes it back out. As a
 * result the list holds items removed by user action and not re-inserted since. The collection's
 * default view is an EntityTableView.
 */
using System;

using Privivan.Collections;
using Privivan.Undo;

namespace Privivan.Ui.EntityModel
{
    public class EntityTableEntityCollection : DisposableEntityCollection
    {
        private ListBaseImpl<IUIObject> m_objUserDeletedItems;

        public EntityTableEntityCollection(EntityTable objEntityTable)
            : base(objEntityTable)
        {
        }

        protected override UIObject.IChildCollectionView CreateDefaultViewCore(UIObject.EChildCollectionViewMode intMode)
        {
            return new EntityTableView(this, intMode);
        }

        [System.ComponentModel.Browsable(false)]
        public IListBase UserDeletedItems
        {
            get
            {
                if (m_objUserDeletedItems == null)
                {
                    m_objUserDeletedItems = new ListBaseImpl<IUIObject>(true);
                }
                return m_objUserDeletedItems;
            }
        }

        public override void InsertByUser(int intIndex, IUIObject objItem, EUndoRedoMode intUndoState)
        {
            // Only an existing list is searched, so inserting never creates it.
            if (m_objUserDeletedItems != null)
            {
                int intIndexDeleted = m_objUserDeletedItems.IndexOf(objItem);
                if (intIndexDeleted >= 0)
                {
                    m_objUserDeletedItems.RemoveAt(intIndexDeleted);
                }
            }

            base.InsertByUser(intIndex, objItem, intUndoState);
        }

        public override void RemoveByUser(IUIObject objItem, EUndoRedoMode intUndoState)
        {
            // The item is recorded after the base removal, and the Contains check keeps a repeated
            // removal from listing it twice.
            base.RemoveByUser(objItem, intUndoState);
            if (!UserDeletedItems.Contains(objItem))
            {
                UserDeletedItems.Add(objItem);
            }
        }

        protected override void Dispose(bool bIsDisposing)
        {
            if (!this.IsDisposed)
            {
                if (bIsDisposing)
                {
                    // The deleted-items list is disposed under a lock on this collection.
                    lock (this)
                    {
                        if (m_objUserDeletedItems != null)
                        {
                            m_objUserDeletedItems.Dispose();
                            m_objUserDeletedItems = null;
                        }
                    }
                }
            }
            base.Dispose(bIsDisposing);
        }
    }
}
