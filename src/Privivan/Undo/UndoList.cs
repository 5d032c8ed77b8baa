/*
 * Named list of modified objects that belongs to one undo engine and carries a set of dynamic
 * properties. AllowNull returns false and DisposeItems returns true, which configure how ListBase
 * treats items. The constructor validates all three arguments and keeps its own copy of the
 * property array.
 */
using System;
using Privivan.Collections;
using Privivan.Reflection;

namespace Privivan.Undo
{
    public class UndoList : ListBase<ModifiedObject>
    {
        string m_strListName;
        DynamicProperty[] m_arrProperties;
        UndoEngine m_objUndoManager;
        /// <summary>
        /// 初始化 UndoList 类的新实例
        /// </summary>
        public UndoList(string strListName, DynamicProperty[] arrProperties, UndoEngine objUndoManager)
        {
            // An empty name is rejected the same way as null, with ArgumentNullException rather
            // than ArgumentException.
            if (string.IsNullOrEmpty(strListName))
            {
                throw new ArgumentNullException(nameof(strListName));
            }
            if (arrProperties == null)
            {
                throw new ArgumentNullException(nameof(arrProperties));
            }
            if (objUndoManager == null)
            {
                throw new ArgumentNullException(nameof(objUndoManager));
            }
            m_strListName = strListName;
            // Because of the copy, later changes to the caller's array do not alter this list.
            // DynamicProperties, however, hands out the internal copy itself.
            m_arrProperties = new DynamicProperty[arrProperties.Length];
            Array.Copy(arrProperties, m_arrProperties, arrProperties.Length);
            m_objUndoManager = objUndoManager;
        }

        protected override bool AllowNull
        {
            get { return false; }
        }

        protected override bool DisposeItems
        {
            get { return true; }
        }

        public string ListName
        {
            get { return m_strListName; }
        }
        public DynamicProperty[] DynamicProperties
        {
            get { return m_arrProperties; }
        }
        public UndoEngine UndoManager
        {
            get { return m_objUndoManager; }
        }
        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    m_strListName = null;
                    m_arrProperties = null;
                    m_objUndoManager = null;
                }
            }
            base.Dispose(bIsDisposing);
        }
    }
}
