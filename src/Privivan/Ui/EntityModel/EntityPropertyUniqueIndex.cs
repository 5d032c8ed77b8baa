/*
 * Implements the property index as a map from value to entity, so at most one entity of the list
 * holds a given non-null value. Registering a value owned by another entity throws
 * ApplicationException, and registering the same entity again does nothing. Unregistering removes
 * only an entry owned by the given entity. Lookups and updates use the same lock.
 */
using System;
using System.Collections.Generic;
using Privivan.Collections;

namespace Privivan.Ui.EntityModel
    {
    public sealed class EntityPropertyUniqueIndex : EntityPropertyIndex
        {
        /// <summary>
        /// Kept apart from the base class's registration lock; it guards the map for both updates
        /// and TryGetUnique reads.
        /// </summary>
        private readonly Object m_objReadWriteLock = new Object();
        private Dictionary<Object, Entity> m_objItemFromValue;

        public EntityPropertyUniqueIndex(IListBase objList, EntityProperty objProperty)
            : base(objList, objProperty)
            {
            }

        private Dictionary<object, Entity> ItemFromValue
            {
            get
                {
                // The map is created on first use, so an index over an empty list allocates none
                // until a value is registered or looked up.
                if (m_objItemFromValue == null)
                    m_objItemFromValue = new Dictionary<object, Entity>();
                return m_objItemFromValue;
                }
            }

        protected override void RegisterValueCore(Entity objEntity, object objValue)
            {
            lock (m_objReadWriteLock)
                {
                Entity objOutEntity;
                // Keys are matched by their Equals and GetHashCode; for example, boxed 5 from two
                // different entities counts as the same value.
                if (!ItemFromValue.TryGetValue(objValue, out objOutEntity))
                    ItemFromValue.Add(objValue, objEntity);
                else
                    {
                    // The same entity registered twice is accepted, so RegisterValue can be
                    // repeated for one entity without error.
                    if (!ReferenceEquals(objOutEntity, objEntity))
                        throw new ApplicationException("The value already exists in the index for another item!");
                    }
                }
            }

        protected override void UnregisterValueCore(Entity objEntity, object objValue)
            {
            lock (m_objReadWriteLock)
                {
                // Removes the value only when its entry belongs to this entity.
                Entity objOutEntity;
                // For example, if entity A owns key 5 and entity B also reads 5, unregistering B
                // leaves A's entry in place.
                if (ItemFromValue.TryGetValue(objValue, out objOutEntity) && ReferenceEquals(objOutEntity, objEntity))
                    ItemFromValue.Remove(objValue);
                }
            }

        public bool TryGetUnique(Object objValue, out Entity objOutEntity)
            {
            objOutEntity = null;

            lock (m_objReadWriteLock)
                {
                // A null objValue makes the dictionary lookup throw ArgumentNullException.
                if (ItemFromValue.TryGetValue(objValue, out objOutEntity))
                    return true;
                }

            return false;
            }

        public bool ContainsUnique(Object objValue)
            {
            Entity objEntity = null;
            return TryGetUnique(objValue, out objEntity);
            }

        protected override void Dispose(bool bIsDisposing)
            {
            if (!IsDisposed)
                {
                if (bIsDisposing)
                    {
                    // Clearing under the same lock lets a lookup already running finish before the
                    // map is dropped.
                    lock (m_objReadWriteLock)
                        {
                        if (m_objItemFromValue != null)
                            {
                            m_objItemFromValue.Clear();
                            m_objItemFromValue = null;
                            }
                        }
                    }
                }

            base.Dispose(bIsDisposing);
            }
        }
    }
