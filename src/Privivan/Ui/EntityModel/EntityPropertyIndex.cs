/*
 * Keeps a lookup from a property's value to the entities of a list in step with that list. Items
 * already in the list are registered on construction, inserted items are registered and removed
 * items are unregistered through ListChanged. Code that changes the indexed value must call
 * FirePropertyChanging before the change and FirePropertyChanged after it, because both
 * registering and unregistering read the entity's current value. Subclasses supply the storage
 * through RegisterValueCore and UnregisterValueCore, which run only for non-null values and under
 * a per-index lock.
 */
using System;
using Privivan.Collections;

namespace Privivan.Ui.EntityModel
    {
    public abstract class EntityPropertyIndex : DisposableObject
        {
        private IListBase m_objList;
        private EntityProperty m_objProperty;
        private readonly Object m_objRegisterLock = new Object();

        protected EntityPropertyIndex(IListBase objList, EntityProperty objProperty)
            {
            m_objList = objList;
            m_objProperty = objProperty;
            // These subscriptions stay in place until Dispose removes them.
            m_objList.ListChanging += List_ListChanging;
            m_objList.ListChanged += List_ListChanged;

            // Add the initial items
            int nCount = objList.Count;
            for (int i = 0; i < nCount; i++)
                {
                // Every item must be an Entity, otherwise the cast throws; a unique index also
                // throws here if two initial items share a value.
                Entity objEntity = (Entity) objList[i];
                RegisterValue(objEntity);
                }
            }

        public void FirePropertyChanging(Entity objEntity)
            {
            // Must run while the entity still holds its old value, because UnregisterValue reads
            // the value again to find the entry.
            UnregisterValue(objEntity);
            }

        public void FirePropertyChanged(Entity objEntity)
            {
            RegisterValue(objEntity);
            }

        private void List_ListChanging(object sender, ListBaseChangingEventArgs e)
            {
            // Nothing...
            }

        private void List_ListChanged(object sender, ListBaseChangedEventArgs e)
            {
            // Only Insert and Remove change the index; other change types are ignored.
            switch (e.ListChangedType)
                {
                case EListBaseChangedType.Insert:
                    var objEntityAdd = (Entity) e.Item;
                    RegisterValue(objEntityAdd);
                    break;
                case EListBaseChangedType.Remove:
                    var objEntityDelete = (Entity) e.Item;
                    UnregisterValue(objEntityDelete);
                    break;
                }
            }

        public IListBase List
            {
            get { return m_objList; }
            }

        public EntityProperty Property
            {
            get { return m_objProperty; }
            }

        private Object GetPropertyValue(Entity objEntity)
            {
            return Property.GetValue(objEntity);
            }

        private void RegisterValue(Entity objEntity)
            {
            lock (m_objRegisterLock)
                {
                object objValue = GetPropertyValue(objEntity);
                // Entities whose value is null are not indexed, so they never collide in a unique
                // index.
                if (objValue != null)
                    RegisterValueCore(objEntity, objValue);
                }
            }

        protected abstract void RegisterValueCore(Entity objEntity, object objValue);

        private void UnregisterValue(Entity objEntity)
            {
            lock (m_objRegisterLock)
                {
                object objValue = GetPropertyValue(objEntity);
                if (objValue != null)
                    UnregisterValueCore(objEntity, objValue);
                }
            }

        protected abstract void UnregisterValueCore(Entity objEntity, object objValue);

        protected override void Dispose(bool bIsDisposing)
            {
            if (!IsDisposed)
                {
                if (bIsDisposing)
                    {
                    // Unsubscribing stops the list from calling into a disposed index.
                    if (m_objList != null)
                        {
                        m_objList.ListChanging -= List_ListChanging;
                        m_objList.ListChanged -= List_ListChanged;
                        m_objList = null;
                        }

                    m_objProperty = null;
                    }
                }

            base.Dispose(bIsDisposing);
            }
        }
    }
