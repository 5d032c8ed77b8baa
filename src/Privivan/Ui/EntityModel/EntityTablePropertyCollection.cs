/*
 * Holds the properties of one entity table and finds them by reference through the shared
 * EntityPropertyCollection helpers. The owning table is required at construction and null
 * properties are refused. The primary key property is looked up on demand and then cached.
 */
using System;

using Privivan.Collections;
using Privivan.Reflection;

namespace Privivan.Ui.EntityModel
{
    public class EntityTablePropertyCollection : LookupListBase<EntityProperty>, IEntityTableProvider
    {
        private EntityTable m_objOwner;
        private EntityProperty m_objPrimaryKeyProperty;

        public EntityTablePropertyCollection(EntityTable objOwner)
        {
            if (objOwner == null)
            {
                throw new System.ArgumentNullException("objOwner");
            }
            m_objOwner = objOwner;
        }

        public EntityTable EntityTable
        {
            get
            {
                return m_objOwner;
            }
        }

        protected override bool DisposeItems
        {
            get
            {
                return true;
            }
        }

        protected override bool AllowNull
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Delegates to EntityPropertyCollection.GetItem; Find and Contains likewise hand this
        /// collection to the matching helper.
        /// </summary>
        public EntityProperty this[Reference objReference]
        {
            get
            {
                return EntityPropertyCollection.GetItem(this, objReference);
            }
        }

        public EntityProperty Find(Reference objReference)
        {
            return EntityPropertyCollection.Find(this, objReference);
        }

        /// <summary>
        /// Relies on Find returning null for a missing property.
        /// </summary>
        public bool TryGetValue(Reference objReference, out EntityProperty objProperty)
        {
            objProperty = this.Find(objReference);
            return (objProperty != null);
        }

        public bool Contains(Reference objReference)
        {
            return EntityPropertyCollection.Contains(this, objReference);
        }

        /// <summary>
        /// The first property in list order with IsPrimaryKey wins. Once found, it is cached and
        /// returned without a rescan. While none is found, each access scans again and throws
        /// ApplicationException naming the entity.
        /// </summary>
        public EntityProperty PrimaryKeyProperty
        {
            get
            {
                if (m_objPrimaryKeyProperty == null)
                {
                    for (int i = 0; i < this.Count; i++)
                    {
                        EntityProperty objProperty = this[i];
                        if (objProperty.IsPrimaryKey)
                        {
                            m_objPrimaryKeyProperty = objProperty;
                            break;
                        }
                    }
                }

                if (m_objPrimaryKeyProperty == null)
                {
                    throw new System.ApplicationException("The primary key of the entity '" + this.EntityTable.EntityName + "' was not found!");
                }

                return m_objPrimaryKeyProperty;
            }
        }

        /// <summary>
        /// Drops the owner and the cached key only on a disposing call made while not yet disposed,
        /// before the base disposal.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!this.IsDisposed)
            {
                if (bIsDisposing)
                {
                    m_objOwner = null;
                    m_objPrimaryKeyProperty = null;
                }
            }
            base.Dispose(bIsDisposing);
        }
    }
}
