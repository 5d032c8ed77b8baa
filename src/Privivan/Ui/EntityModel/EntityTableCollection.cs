/*
 * Holds the entity tables of an entity service and finds them by name or by id. Lookups are linear
 * scans that return the first match. The indexers throw when nothing matches, the TryGetValue
 * methods return false, and EnsureLoaded asks the service to load a missing schema before looking
 * again. Null items are refused.
 */
using System;

using Privivan.Collections;

namespace Privivan.Ui.EntityModel
{
     public sealed class EntityTableCollection : LookupListBase<EntityTable>
    {
        private IEntityService m_objEntityService;
        public EntityTableCollection(IEntityService objEntityService)
        {
            m_objEntityService = objEntityService;
        }

        protected override bool AllowNull
        {
            get
            {
                return false;
            }
        }

        protected override bool DisposeItems
        {
            get
            {
                return true;
            }
        }

        public IEntityService EntityService
        {
            get
            {
                return m_objEntityService;
            }
        }

        /// <summary>
        /// Throws ArgumentException naming the entity when the name matches no table.
        /// </summary>
        public EntityTable this[string strEntityName]
        {
            get
            {
                return this.GetItem(strEntityName);
            }
        }

        public EntityTable this[Privivan.Ui.EntityModel.Reference objEntity]
        {
            get
            {
                return this.GetItem(objEntity);
            }
        }

        /// <summary>
        /// Dispatches on the reference subclass. A null reference or any other subclass throws
        /// ArgumentException rather than returning false.
        /// </summary>
        public bool TryGetValue(Privivan.Ui.EntityModel.Reference objEntity, out EntityTable objItem)
        {
            objItem = null;

            ReferenceById objRefById = objEntity as ReferenceById;
            if (objRefById != null)
            {
                return this.TryGetValueById(objRefById.Id, out objItem);
            }

            ReferenceByName objRefByName = objEntity as ReferenceByName;
            if (objRefByName != null)
            {
                return this.TryGetValueByName(objRefByName.Name, out objItem);
            }

            throw new System.ArgumentException("Unknown reference type!", "objEntity");
        }

        public bool TryGetValueByName(string strEntityName, out EntityTable objOutItem)
        {
            objOutItem = null;
            for (int i = 0; i < this.Count; i++)
            {
                EntityTable objItem = this[i];
                // Compares case-insensitively in the current culture, so "order" matches a table
                // named "Order".
                if (string.Compare(strEntityName, objItem.EntityName, true) == 0)
                {
                    objOutItem = objItem;
                    return true;
                }
            }
            return false;
        }

        public bool TryGetValueById(object objEntityId, out EntityTable objOutItem)
        {
            objOutItem = null;
            for (int i = 0; i < this.Count; i++)
            {
                EntityTable objItem = this[i];
                // Uses object.Equals, so boxed ids compare by value and type: a boxed int 5
                // matches another boxed int 5 but not a boxed long 5.
                if (object.Equals(objEntityId, objItem.EntityId))
                {
                    objOutItem = objItem;
                    return true;
                }
            }
            return false;
        }

        private EntityTable GetItem(string strEntityName)
        {
            EntityTable objItem = null;
            if (!this.TryGetValueByName(strEntityName, out objItem))
            {
                throw new ArgumentException("The entity '" + strEntityName + "' was not found!", "strEntityName");
            }

            return objItem;
        }

        private EntityTable GetItem(Privivan.Ui.EntityModel.Reference objEntity)
        {
            EntityTable objItem = null;
            if (!this.TryGetValue(objEntity, out objItem))
            {
                throw new System.ArgumentException("The entity with the reference '" + objEntity.ToString() + "' was not found!", "objEntity");
            }

            return objItem;
        }

        /// <summary>
        /// The second lookup succeeds only if LoadTableSchema made the table available to this
        /// collection. Otherwise the same ArgumentException as the indexer is thrown.
        /// </summary>
        public EntityTable EnsureLoaded(UIManager objUIManager, Privivan.Ui.EntityModel.Reference objEntity)
        {
            EntityTable objItem = null;
            if (!this.TryGetValue(objEntity, out objItem))
            {
                this.EntityService.LoadTableSchema(objUIManager, objEntity);
                if (!this.TryGetValue(objEntity, out objItem))
                {
                    throw new System.ArgumentException("The entity with the reference '" + objEntity.ToString() + "' was not found!", "objEntity");
                }
            }

            return objItem;
        }

        public bool Contains(Privivan.Ui.EntityModel.Reference objEntity)
        {
            EntityTable objItem = null;
            return this.TryGetValue(objEntity, out objItem);
        }

        /// <summary>
        /// On a disposing call made while not yet disposed, clears the items before dropping the
        /// service reference.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!this.IsDisposed)
            {
                if (bIsDisposing)
                {
                    this.Clear(true);
                    m_objEntityService = null;
                }
            }
            base.Dispose(bIsDisposing);
        }
    }
}
