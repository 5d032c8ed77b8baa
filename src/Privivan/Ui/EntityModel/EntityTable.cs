/*
 * Holds one entity type's in-memory data: the child property schema, the rows in Items, the
 * relations, the permission flags and a version counter. Most collections and both primary-key
 * indexes are created on first access and live until Dispose clears them. InitializeNewEntity
 * prepares a new row by copying the schema's properties onto it, seeding globalized string values
 * and attaching relation managers. EvaluateItems filters rows into a new EntityCollection, either
 * with a boolean expression string or with a predicate that can use the primary-key index. Dispose
 * releases the indexes first, then the rows, the property collection and the relations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

using Privivan.Collections;
using Privivan.ComponentModel;
using Privivan.Reflection;
using Privivan.Runtime;
using Privivan.Text.Expression;
using Privivan.Undo;

using GlobalizedString = Privivan.Globalization.GlobalizedString;

namespace Privivan.Ui.EntityModel
{
    /// <summary>
    /// In-memory table of one entity type: its property schema, rows, relations, permissions and
    /// lazily built primary-key indexes.
    /// </summary>
    public sealed class EntityTable : UIObject
    {
        /// <summary>
        /// Created on first read of ChildProperties with this table as owner; the constructor fills
        /// it, so it exists for any constructed table.
        /// </summary>
        private EntityTablePropertyCollection m_objChildProperties;
        /// <summary>
        /// Cache for GetChildPropertyDescriptors, built on its first call and reused until Dispose
        /// sets it back to null.
        /// </summary>
        private PropertyDescriptorCollection m_objChildPropertyDescriptors;

        private EntityRelationCollection m_objRelations;

        private string m_strEntityName;
        private GlobalizedString m_objEntityDisplayName;
        private GlobalizedString m_objEntityPluralDisplayName;
        /// <summary>
        /// Other entity-model code compares this id with object.Equals to tell whether a relation's
        /// parent and child tables are the same table.
        /// </summary>
        private object m_objEntityId;
        private EEntityTableProxyMode m_intProxyMode;
        private EEntityPermission m_intPermission;
        private EntityProperty m_objDisplayProperty;
        private EntityTableEntityCollection m_objItems;
        /// <summary>
        /// Volatile so that Version reads see increments from Touch made on other threads.
        /// </summary>
        private volatile int m_intVersion;

        /// <summary>
        /// Both indexes stay null until their property is first read, and are disposed and reset to
        /// null in Dispose.
        /// </summary>
        private EntityPropertyUniqueIndex m_objPrimKeyIndex;
        private EntityPropertyUniqueIndex m_objDeletedPrimKeyIndex;

        /// <summary>
        /// Created once per table and exposed through Lock; the members of this class do not lock
        /// on it themselves.
        /// </summary>
        private readonly object m_objLock = new object();

        /// <summary>
        /// Each element of objChildProperties must be an EntityProperty, since the cast fails
        /// during the copy otherwise. The display property is stored as given and is not checked
        /// against the copied properties.
        /// </summary>
        public EntityTable(string strEntityName, GlobalizedString objEntityDisplayName, GlobalizedString objEntityPluralDisplayName, object objEntityId, EEntityTableProxyMode intProxyMode, IList objChildProperties, EEntityPermission intChildPermission, EntityProperty objChildDisplayProperty)
        {
            m_strEntityName = strEntityName;
            m_objEntityDisplayName = objEntityDisplayName;
            m_objEntityPluralDisplayName = objEntityPluralDisplayName;
            m_objEntityId = objEntityId;
            m_intProxyMode = intProxyMode;

            // Copies the given properties into the table's own collection, which disposes them
            // with the table.
            ListUtility.AddRange(this.ChildProperties, System.Linq.Enumerable.Cast<EntityProperty>(objChildProperties));
            m_intPermission = intChildPermission;
            m_objDisplayProperty = objChildDisplayProperty;
        }

        /// <summary>
        /// Shared lock for code that coordinates access to this table; holding it has no effect
        /// unless every party also takes it.
        /// </summary>
        public object Lock
        {
            get
            {
                return m_objLock;
            }
        }

        /// <summary>
        /// Looked up through the service provider on every access rather than stored in a field.
        /// </summary>
        public IEntityService EntityService
        {
            get
            {
                return ServiceProviderUtility.GetRequiredService<IEntityService>(this);
            }
        }

        /// <summary>
        /// Once built, the same index instance is returned until Dispose, keyed on the primary key
        /// property chosen at that moment.
        /// </summary>
        public EntityPropertyUniqueIndex PrimKeyIndex
        {
            get
            {
                if (m_objPrimKeyIndex == null)
                {
                    // Built lazily on first use; reading it throws through PrimaryKeyProperty when
                    // no property is marked as primary key.
                    m_objPrimKeyIndex = new EntityPropertyUniqueIndex(this.Items, this.ChildProperties.PrimaryKeyProperty);
                }
                return m_objPrimKeyIndex;
            }
        }

        public EntityPropertyUniqueIndex DeletedPrimKeyIndex
        {
            get
            {
                if (m_objDeletedPrimKeyIndex == null)
                {
                    // Indexes only the rows the user deleted, so a key can be found there after it
                    // has left Items.
                    m_objDeletedPrimKeyIndex = new EntityPropertyUniqueIndex(this.Items.UserDeletedItems, this.ChildProperties.PrimaryKeyProperty);
                }
                return m_objDeletedPrimKeyIndex;
            }
        }

        /// <summary>
        /// Created on first access with this table as owner; Dispose disposes it and sets the field
        /// back to null.
        /// </summary>
        public EntityTableEntityCollection Items
        {
            get
            {
                if (m_objItems == null)
                {
                    m_objItems = new EntityTableEntityCollection(this);
                }
                return m_objItems;
            }
        }

        [Browsable(false)]
        public string EntityName
        {
            get
            {
                return m_strEntityName;
            }
        }

        [Browsable(false)]
        public GlobalizedString EntityDisplayName
        {
            get
            {
                return m_objEntityDisplayName;
            }
        }

        [Browsable(false)]
        public GlobalizedString EntityPluralDisplayName
        {
            get
            {
                return m_objEntityPluralDisplayName;
            }
        }

        [Browsable(false)]
        public object EntityId
        {
            get
            {
                return m_objEntityId;
            }
        }

        [Browsable(false)]
        public EEntityTableProxyMode ProxyMode
        {
            get
            {
                return m_intProxyMode;
            }
        }

        /// <summary>
        /// True only for the Proxy mode; any other EEntityTableProxyMode value counts as not a
        /// proxy.
        /// </summary>
        [Browsable(false)]
        public bool IsProxy
        {
            get
            {
                return this.ProxyMode == EEntityTableProxyMode.Proxy;
            }
        }

        [Browsable(false)]
        public EntityTablePropertyCollection ChildProperties
        {
            get
            {
                if (m_objChildProperties == null)
                {
                    m_objChildProperties = new EntityTablePropertyCollection(this);
                }
                return m_objChildProperties;
            }
        }

        /// <summary>
        /// Builds descriptors for every child property with no extra attributes, then returns the
        /// same cached collection on later calls.
        /// </summary>
        public PropertyDescriptorCollection GetChildPropertyDescriptors()
        {
            if (m_objChildPropertyDescriptors == null)
            {
                m_objChildPropertyDescriptors = DynamicPropertyCollection.GetPropertyDescriptors<EntityProperty>(this.ChildProperties, new Attribute[0]);
            }
            return m_objChildPropertyDescriptors;
        }

        [Browsable(false)]
        public EEntityPermission ChildPermission
        {
            get
            {
                return m_intPermission;
            }
        }

        /// <summary>
        /// The setter lets the display property be replaced after construction; nothing here checks
        /// that the new value is one of ChildProperties.
        /// </summary>
        [Browsable(false)]
        public EntityProperty ChildDisplayProperty
        {
            get
            {
                return m_objDisplayProperty;
            }
            set
            {
                m_objDisplayProperty = value;
            }
        }

        /// <summary>
        /// Created empty on first access; relations added to it later are each given a manager in
        /// InitializeNewEntity.
        /// </summary>
        [Browsable(false)]
        public EntityRelationCollection Relations
        {
            get
            {
                if (m_objRelations == null)
                {
                    m_objRelations = new EntityRelationCollection();
                }
                return m_objRelations;
            }
        }

        public bool AllowSelect
        {
            get
            {
                // Each Allow flag requires every bit of its permission to be set in
                // ChildPermission.
                return ((this.ChildPermission & EEntityPermission.Select) == EEntityPermission.Select);
            }
        }

        /// <summary>
        /// For example, with ChildPermission set to Select plus Update, AllowSelect and AllowUpdate
        /// are true while AllowInsert and AllowDelete are false.
        /// </summary>
        public bool AllowInsert
        {
            get
            {
                return ((this.ChildPermission & EEntityPermission.Insert) == EEntityPermission.Insert);
            }
        }

        public bool AllowDelete
        {
            get
            {
                return ((this.ChildPermission & EEntityPermission.Delete) == EEntityPermission.Delete);
            }
        }

        public bool AllowUpdate
        {
            get
            {
                return ((this.ChildPermission & EEntityPermission.Update) == EEntityPermission.Update);
            }
        }

        /// <summary>
        /// Read through SafeCounter together with the volatile field; the value only grows, one
        /// step per Touch call.
        /// </summary>
        public int Version
        {
            get
            {
                return SafeCounter.Get(ref m_intVersion);
            }
        }

        /// <summary>
        /// Increments the version so holders of an older Version value can tell the table has
        /// changed.
        /// </summary>
        public void Touch()
        {
            SafeCounter.Increment(ref m_intVersion);
        }

        /// <summary>
        /// Managed members are released only on the first call and only when bIsDisposing is true;
        /// the base class is called every time.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!this.IsDisposed)
            {
                if (bIsDisposing)
                {
                    // Indexes are disposed before Items because they were built over Items and its
                    // deleted list.
                    if (m_objPrimKeyIndex != null)
                    {
                        m_objPrimKeyIndex.Dispose();
                        m_objPrimKeyIndex = null;
                    }

                    if (m_objDeletedPrimKeyIndex != null)
                    {
                        m_objDeletedPrimKeyIndex.Dispose();
                        m_objDeletedPrimKeyIndex = null;
                    }

                    if (m_objItems != null)
                    {
                        m_objItems.Dispose();
                        m_objItems = null;
                    }

                    // The display names are released by dropping the reference; they are not
                    // disposed here.
                    if (m_objEntityDisplayName != null)
                    {
                        m_objEntityDisplayName = null;
                    }

                    if (m_objEntityPluralDisplayName != null)
                    {
                        m_objEntityPluralDisplayName = null;
                    }

                    // Child properties are disposed after Items, which is also the order in which
                    // the table's own members are torn down here.
                    if (m_objChildProperties != null)
                    {
                        m_objChildProperties.Dispose();
                        m_objChildProperties = null;
                    }

                    if (m_objRelations != null)
                    {
                        m_objRelations.Dispose();
                        m_objRelations = null;
                    }

                    // Plain references are cleared so a disposed table no longer holds on to
                    // descriptors, display property, id or name.
                    m_objChildPropertyDescriptors = null;
                    m_objDisplayProperty = null;
                    m_objEntityId = null;
                    m_strEntityName = null;
                }
            }
            // Called whether or not this table was already disposed, leaving the base class to
            // handle its own repeat calls.
            base.Dispose(bIsDisposing);
        }

        /// <summary>
        /// Rows whose primary key is null are left out, so the result can be shorter than
        /// UserDeletedItems.
        /// </summary>
        private void FillDeletedItemPrimKeysInternal(EntityProperty objPrimKeyProperty, IList objValues)
        {
            // The deleted list is read from Items on each pass, so the loop sees that collection's
            // count at every step.
            for (int i = 0; i < this.Items.UserDeletedItems.Count; i++)
            {
                Entity objEntity = (Entity)this.Items.UserDeletedItems[i];
                object objValue = objPrimKeyProperty.GetValue(objEntity);
                if (objValue != null)
                {
                    objValues.Add(objValue);
                }
            }
        }

        /// <summary>
        /// Reads the primary key property before scanning, then returns a new list on each call
        /// that the caller can change freely.
        /// </summary>
        public IList GetDeletedItemPrimKeys()
        {
            EntityProperty objPrimKeyProperty = this.ChildProperties.PrimaryKeyProperty;
            ObjectList objValues = new ObjectList();
            this.FillDeletedItemPrimKeysInternal(objPrimKeyProperty, objValues);
            return objValues;
        }

        /// <summary>
        /// Keeps rows whose boolean expression is true, in table order, using the current culture
        /// to parse and evaluate; an empty table gives an empty collection.
        /// </summary>
        public EntityCollection EvaluateItems(string strExpression, IEnumerable<ExpressionParameter> objParameters, IEnumerable<ExpressionPropertyReference> objReferences)
        {
            // The evaluator is parsed once for the whole scan and disposed by the using block
            // after the last row, even if evaluation throws.
            EntityCollection objItems = new EntityCollection(this);
            using (EntityTableExpressionEvaluator objEvaluator = new EntityTableExpressionEvaluator(global::System.Globalization.CultureInfo.CurrentCulture, this, strExpression, typeof(bool)))
            {
                // Parameters and property references are added before any row is evaluated, so
                // each row sees the same values.
                objEvaluator.Parameters.AddRange(objParameters);
                objEvaluator.PropertyReferences.AddRange(objReferences);

                // Rows are tested in Items order; for example, with three rows where only the
                // second matches, the result holds just that row.
                for (int i = 0; i < this.Items.Count; i++)
                {
                    Entity objItem = this.Items[i];
                    if (objEvaluator.EvaluateBool(objItem))
                    {
                        objItems.Add(objItem);
                    }
                }
            }
            return objItems;
        }

        /// <summary>
        /// The result is a new collection owned by the caller; it is empty when no row matches.
        /// </summary>
        public EntityCollection EvaluateItems(EntityTablePredicate objPredicate)
        {
            EntityCollection objItems = new EntityCollection(this);

            // Initialize must run before ScanMode is read, since the predicate picks its scan mode
            // for this table.
            objPredicate.Initialize(this);
            EEntityTableScanMode intScanMode = objPredicate.ScanMode;
            if (intScanMode == EEntityTableScanMode.Index)
            {
                // Index mode looks up only the primary key, so it yields at most one row and never
                // calls FullScanEvaluate.
                object indexScanValue = objPredicate.GetIndexScanValue();
                EntityPropertyUniqueIndex objPrimKeyIndex = this.PrimKeyIndex;
                if (objPrimKeyIndex != null)
                {
                    Entity objOutUnique = null;
                    // When no row has the given key, TryGetUnique returns false and the method
                    // returns an empty collection.
                    if (objPrimKeyIndex.TryGetUnique(indexScanValue, out objOutUnique))
                    {
                        objItems.Add(objOutUnique);
                    }
                }
            }
            else if (intScanMode == EEntityTableScanMode.Full)
            {
                // Full mode tests every row in Items order with the predicate's own evaluation.
                for (int i = 0; i < this.Items.Count; i++)
                {
                    Entity objEntity = this.Items[i];
                    if (objPredicate.FullScanEvaluate(objEntity))
                    {
                        objItems.Add(objEntity);
                    }
                }
            }
            else
            {
                // Any scan mode other than Index or Full is rejected rather than returning no
                // rows.
                throw new System.ApplicationException("Unknown  entity table scan mode!");
            }
            return objItems;
        }

        /// <summary>
        /// Order matters: the entity is sited first, then it receives the schema's properties, then
        /// values are seeded, and only then are relation managers attached.
        /// </summary>
        public void InitializeNewEntity(UIManager objUIManager, Entity objEntity, EEntityInitializeOptions intOptions)
        {
            UISiteManagerUtility.InitializeObject(objUIManager, objEntity);
            // Layout mode surrounds the bulk property add, and finally ends it even if adding
            // throws.
            objEntity.BeginLayoutMode();
            try
            {
                objEntity.Properties.AddRange(this.ChildProperties);
            }
            finally
            {
                objEntity.EndLayoutMode();
            }

            // Seeding runs only when the Properties option is set; otherwise globalized string
            // properties keep whatever value the entity has.
            if ((intOptions & EEntityInitializeOptions.Properties) == EEntityInitializeOptions.Properties)
            {
                for (int i = 0; i < this.ChildProperties.Count; i++)
                {
                    EntityProperty objProperty = this.ChildProperties[i];
                    Type objType = objProperty.PropertyType;
                    // Globalized string properties get a fresh empty value so a new row never
                    // starts with null there.
                    if (typeof(GlobalizedString).IsAssignableFrom(objType))
                    {
                        GlobalizedString objLocalized = new GlobalizedString();
                        objProperty.SetValue(objEntity, objLocalized);
                    }
                }
            }

            // The UserAddedItem option is passed on to each relation's CreateManager; for example,
            // an option value without that bit gives false for every relation.
            bool bUserAdded = ((intOptions & EEntityInitializeOptions.UserAddedItem) == EEntityInitializeOptions.UserAddedItem);
            for (int i = 0; i < this.Relations.Count; i++)
            {
                EntityRelation objRelation = this.Relations[i];
                // A manager is created for every relation, but only one-to-one and one-to-many
                // relation properties have it attached to the entity.
                EntityRelationManager objManager = objRelation.CreateManager(this.EntityService, objUIManager, objEntity, bUserAdded);
                // Properties of any other relation type get a manager created for them that is not
                // attached to the entity.
                switch (objRelation.RelationProperty.EntityPropertyType)
                {
                    case EEntityPropertyType.OneToOneRelation:
                    case EEntityPropertyType.OneToManyRelation:
                        objRelation.RelationProperty.SetRelationManager(objEntity, objManager);
                        break;
                }
            }
        }

        /// <summary>
        /// For example, a table named Order returns EntityTable: 'Order', while a null or empty
        /// name falls back to the base class text.
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(this.EntityName))
            {
                return "EntityTable: '" + this.EntityName + "'";
            }
            return base.ToString();
        }
    }
}
