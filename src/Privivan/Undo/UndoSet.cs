/*
 * Collects snapshots of the pending changes of one undo controller as a sequence of UndoLists.
 * Each Add call that finds changes builds one new UndoList from the controller's unsaved changes
 * and appends it. The backing list is created on first use by Add, the indexer or enumeration.
 * Disposing the set disposes that backing list if it exists and drops the controller.
 */
using Privivan.Collections;
using Privivan.Reflection;
using Privivan.Ui;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Privivan.Undo
{
    public class UndoSet : DisposableObject, IEnumerable<UndoList>
    {
        UndoController m_objUndoController;
        ListBase<UndoList> m_lstUndoLists;

        #region 方法
        /// <summary>
        /// 初始化 UndoUnitSet 类的新实例
        /// </summary>
        public UndoSet(UndoController objUndoController)
        {
            if (objUndoController == null)
            {
                throw new ArgumentNullException(nameof(objUndoController));
            }
            m_objUndoController = objUndoController;

        }

        public UndoController UndoController
        {
            get { return m_objUndoController; }
        }

        ListBase<UndoList> UndoLists
        {
            get { return GetUndoLists(); }
        }
        /// <summary>
        /// With lazy creation, a set that was never added to or read owns no list to dispose.
        /// </summary>
        ListBase<UndoList> GetUndoLists()
        {
            if (m_lstUndoLists == null)
            {
                m_lstUndoLists = new ListBase<UndoList>();
            }
            return m_lstUndoLists;
        }
        public void Add(UIElement objRootElement)
        {
            if (objRootElement == null)
            {
                throw new ArgumentNullException(nameof(objRootElement));
            }
            // With no changes nothing is added, so the count grows only on calls that found
            // changes.
            if (UndoController.HasChanges)
            {
                ModifiedObjectCollection objCollection = UndoController.GetChanges(EUndoControllerChanges.Unsaved);
                // The list is tied to the engine of this set's controller.
                UndoList objUndoList = new UndoList("test", new DynamicProperty[0], UndoController.UndoEngine);

                for (int i = 0; i < objCollection.Count; i++)
                {
                    ModifiedObject objModifyObj = objCollection[i];
                    // Only objects whose state is not None are kept. For example, of three unsaved
                    // entries where one is None, the new list holds two. An all-None collection
                    // still adds an empty list.
                    if (objModifyObj.ModifiedState != EModifiedState.None)
                    {
                        objUndoList.Add(objModifyObj);
                    }
                }
                UndoLists.Add(objUndoList);
            }

        }
        /// <summary>
        /// Indexes the lists in the order Add created them.
        /// </summary>
        public UndoList this[int intIndex]
        {
            get { return UndoLists[intIndex]; }
        }
        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    if (m_lstUndoLists != null)
                    {
                        m_lstUndoLists.Dispose();
                        m_lstUndoLists = null;
                    }
                    m_objUndoController = null;
                }
            }
            base.Dispose(bIsDisposing);
        }

        #endregion

        #region IEnumerable

        IEnumerator<UndoList> IEnumerable<UndoList>.GetEnumerator()
        {
            return UndoLists.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return UndoLists.GetEnumerator();
        }

        #endregion
    }
}
