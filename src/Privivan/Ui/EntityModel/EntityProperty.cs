/*
 * Base class for entity properties. It adds an identifier with change events, permission flags
 * that feed IsReadOnly, load hooks for subclasses, and a cached, sorted list of standard values.
 * The standard-values members share the property's Lock and are keyed on the version of the table
 * the list was queried from, so GetStandardValues queries again only when HasStandardValuesChanged
 * reports a new version or no list yet. The display property for those values is resolved lazily
 * and marked as done in a flags field. Synchronous loading in the base class only checks its
 * argument.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using Privivan.Collections;
using Privivan.Reflection;
using Privivan.Runtime;

namespace Privivan.Ui.EntityModel
    {
    public abstract class EntityProperty : DynamicProperty
        {
        #region Fields

        /// <summary>
        /// A new property starts with Update, so AllowUpdate is true and IsReadOnly depends only on
        /// the base flag until Permission changes.
        /// </summary>
        private EEntityPropertyPermission m_intPermission = EEntityPropertyPermission.Update;
        private object m_objId;

        private Type m_objDataPropertyType;
        private IStandardValuesQuery m_objStandardValuesQuery;
        private EntityCollection m_objStandardValues;
        /// <summary>
        /// -1 means no version has been recorded yet. It is compared only once a standard values
        /// list exists, and it is replaced by the table's version after each query.
        /// </summary>
        private int m_intStandardValuesVersion = -1;

        /// <summary>
        /// Bit flags that record which parts of the standard values cache are resolved.
        /// DisplayProperty is set once the display property has been looked up, and All (both bits)
        /// is set after the values were queried.
        /// </summary>
        [Flags]
        private enum EStandardValuesOptions : byte
            {
            None = 0,
            DisplayProperty = 1,
            Values = 2,
            All = 3
            }

        private EntityProperty m_objStandardValuesDisplayProperty;
        private EStandardValuesOptions m_inStandardValuesOptions;

        #endregion

        #region Events

        [field: NonSerialized]
        public event EventHandler IdChanging;

        [field: NonSerialized]
        public event EventHandler IdChanged;

        #endregion

        #region Construction

        protected EntityProperty()
            {
            }

        protected EntityProperty(String strName, String strDisplayName, Type objPropertyType)
            {
            Name = strName;
            DisplayName = strDisplayName;
            PropertyType = objPropertyType;
            }

        protected EntityProperty(String strName, String strDisplayName, Type objPropertyType, Type objUIEditor)
            : this(strName, strDisplayName, objPropertyType)
            {
            Editor = objUIEditor;
            }

        protected EntityProperty(String strName, String strDisplayName, Type objPropertyType, bool bIsReadOnly)
            : this(strName, strDisplayName, objPropertyType)
            {
            IsReadOnly = bIsReadOnly;
            }

        #endregion

        public override string GetFullName(DynamicObject objComponent)
            {
            var objEntity = (Entity) objComponent;

            var objBuilder = new StringBuilder();

            // Builds a bracketed two-part name; for example, entity name Customer and property
            // Name give [Customer].[Name]. The entity must have an EntityTable, since it is
            // dereferenced without a check.
            objBuilder.Append("[");
            objBuilder.Append(objEntity.EntityTable.EntityName);
            objBuilder.Append("].[");
            objBuilder.Append(Name);
            objBuilder.Append("]");

            return objBuilder.ToString();
            }

        #region Properties

        public Object Id
            {
            get { return m_objId; }
            set
                {
                // Equals(object, object) treats two nulls as equal and compares boxed values by
                // value, so assigning the same ID again raises no events. Handlers of IdChanging
                // still see the old ID.
                if (!Equals(value, m_objId))
                    {
                    OnIdChanging(EventArgs.Empty);
                    m_objId = value;
                    OnIdChanged(EventArgs.Empty);
                    }
                }
            }

        protected virtual void OnIdChanging(EventArgs e)
            {
            if (IdChanging != null)
                IdChanging(this, e);
            }

        protected virtual void OnIdChanged(EventArgs e)
            {
            if (IdChanged != null)
                IdChanged(this, e);
            }

        public abstract EEntityPropertyType EntityPropertyType { get; }

        public EEntityPropertyPermission Permission
            {
            get { return m_intPermission; }
            set { m_intPermission = value; }
            }

        public Type DataPropertyType
            {
            get { return m_objDataPropertyType; }
            set { m_objDataPropertyType = value; }
            }

        public bool IsPrimaryKey
            {
            get { return EntityPropertyType == EEntityPropertyType.PrimaryKey; }
            }

        public bool IsSystem
            {
            get { return EntityPropertyType == EEntityPropertyType.System; }
            }

        public override bool IsReadOnly
            {
            // A property is read-only when it is marked so or when its permission lacks Update, so
            // setting IsReadOnly to false does not make a property without Update writable.
            get { return base.IsReadOnly || !AllowUpdate; }
            set { base.IsReadOnly = value; }
            }

        public bool AllowUpdate
            {
            // Each Allow check requires every bit of the tested flag to be present in Permission.
            get { return (Permission & EEntityPropertyPermission.Update) == EEntityPropertyPermission.Update; }
            }

        public bool AllowSelect
            {
            get { return (Permission & EEntityPropertyPermission.Select) == EEntityPropertyPermission.Select; }
            }

        public bool AllowInsert
            {
            get { return (Permission & EEntityPropertyPermission.Insert) == EEntityPropertyPermission.Insert; }
            }
        #endregion

        #region Loading



        public virtual bool IsLoadingRequired(Entity objEntity)
            {
            // The base class never needs loading, so its EnsureLoadedAsync completes at once
            // unless a subclass overrides this.
            return false;
            }

        public virtual void EnsureLoadedAsync(Entity objEntity, IAsyncInvokeProvider objInvokes, LoadableObjectPropertyEnsureLoadedOptions intOptions, AsyncInvokeVoid.InvokeVoidCallback objCompletedCallback)
            {
            // A loadable EP does not need to be loaded in
            // this case, thus we fire the completed event of the operation
            if (IsLoadingRequired(objEntity))
                {
                // The completion callback runs inside the invoked delegate after EnsureLoaded
                // returns, so it is skipped if loading throws. The second delegate ends the
                // invocation through AsyncInvokeContext.Current and ignores an abort.
                objInvokes.BeginInvoke(
                    delegate
                    {
                    EnsureLoaded(objEntity);
                    if (objCompletedCallback != null)
                        objCompletedCallback();
                    },
                    delegate
                    {
                    AsyncInvokeContext.Current.EndInvokeIgnoreAbort();
                    }
                    );
                }
            else
                {
                // With nothing to load, the callback is called synchronously before this method
                // returns.
                if (objCompletedCallback != null)
                    objCompletedCallback();
                }
            }

        public void EnsureLoaded(Entity objEntity)
            {
            if (objEntity == null)
                throw new ArgumentNullException("objEntity");
            // Passes through the virtual overload with the All state, so subclass overrides of
            // that overload also apply here.
            EnsureLoaded(objEntity, LoadableObjectPropertyState.All);
            }

        public virtual void EnsureLoaded(Entity objEntity, LoadableObjectPropertyState intState)
            {
            if (objEntity == null)
                throw new ArgumentNullException("objEntity");
            }

        public virtual object GetValue(DynamicObject objComponent, LoadableObjectPropertyState intState)
            {
            // The state is ignored here; subclasses that load lazily can override this overload to
            // honour it.
            return GetValue(objComponent);
            }

        #endregion

        #region Standard Values

        public IStandardValuesQuery StandardValuesQuery
            {
            get { return m_objStandardValuesQuery; }
            set { m_objStandardValuesQuery = value; }
            }

        public EntityProperty GetStandardValueDisplayProperty(IEntityService objEntityService)
            {
            lock (Lock)
                {
                // The lookup runs at most once. After the flag is set, later calls return the
                // cached property, even when it stayed null because no query was configured.
                if ((StandardValuesFlags & EStandardValuesOptions.DisplayProperty) != EStandardValuesOptions.DisplayProperty)
                    {
                    if (StandardValuesQuery != null)
                        {
                        Reference objEntityReference = StandardValuesQuery.Entity;
                        EntityTable objEntityTable;
                        // The query's entity table must already be in the service's tables.
                        // Otherwise ApplicationException is thrown before the flag is set, so the
                        // next call tries again.
                        if (!objEntityService.Tables.TryGetValue(objEntityReference, out objEntityTable))
                            throw new ApplicationException("Weird, the entity table is not loaded!");

                        m_objStandardValuesDisplayProperty = objEntityTable.ChildProperties[StandardValuesQuery.DisplayField];
                        }
                    StandardValuesFlags |= EStandardValuesOptions.DisplayProperty;
                    }

                return m_objStandardValuesDisplayProperty;
                }
            }

        private EStandardValuesOptions StandardValuesFlags
            {
            get { return m_inStandardValuesOptions; }
            set { m_inStandardValuesOptions = value; }
            }

        /// <summary>
        /// Checks if the list of standard values has changed, so we will have to update our
        /// standard values list.
        /// </summary>
        /// <remarks>
        /// You have to be sure, that no standard values have been requested before calling this method,
        /// otherwise the standard values will be loaded automatically and their version will be equal to
        /// the version of the standard values entity table. Thus, if you are in doubt, call GetStandardValues
        /// first (even when HasStandardValuesChanged returns true).
        /// </remarks>
        /// <param name="objEntityService"></param>
        /// <returns></returns>
        public bool HasStandardValuesChanged(IEntityService objEntityService)
            {
            lock (Lock)
                {
                if (!UseStandardValues)
                    throw new ApplicationException("Standard values not supported!");

                // Without a query there is nothing to load, so no change is reported.
                if (StandardValuesQuery == null)
                    return false;

                // NoStandardValues, so we need checking
                if (StandardValuesInternal == null)
                    return true;

                // Changed - update
                return !(StandardValuesInternal.EntityTable.Version == m_intStandardValuesVersion);
                }
            }

        private EntityCollection StandardValuesInternal
            {
            get { return m_objStandardValues; }
            set
                {
                // Replacing the list disposes the previous collection, so a list returned earlier
                // by GetStandardValues must not be used after a refresh.
                if (m_objStandardValues != null)
                    {
                    m_objStandardValues.Dispose();
                    m_objStandardValues = null;
                    }
                m_objStandardValues = value;
                }
            }

        public IList<Entity> GetStandardValues(UIManager objUIManager, IEntityService objEntityService)
            {
            lock (Lock)
                {
                // HasStandardValuesChanged takes the same lock again, which is allowed because a
                // C# lock can be re-entered on the same thread. It throws when standard values are
                // not in use.
                if (HasStandardValuesChanged(objEntityService))
                    {
                    StandardValuesInternal = objEntityService.QueryStandardValues(objUIManager, StandardValuesQuery);
                    // Taken from the queried table, this replaces any display property cached
                    // earlier by GetStandardValueDisplayProperty.
                    m_objStandardValuesDisplayProperty = StandardValuesInternal.EntityTable.ChildProperties[StandardValuesQuery.DisplayField];
                    // Sorted ascending by the display field, and the table version is recorded
                    // only after the list is in place.
                    StandardValuesInternal.Sort(new DynamicObjectSinglePropertyComparer<Entity>(m_objStandardValuesDisplayProperty.GetPropertyDescriptor(), ListSortDirection.Ascending));
                    m_intStandardValuesVersion = StandardValuesInternal.EntityTable.Version;
                    // Marks both parts as resolved, so GetStandardValueDisplayProperty will not
                    // look the table up again.
                    StandardValuesFlags = EStandardValuesOptions.All;
                    }

                return StandardValuesInternal;
                }
            }
        #endregion

        protected override void Dispose(bool bIsDisposing)
            {
            if (!IsDisposed)
                {
                if (bIsDisposing)
                    {
                    // Only the standard values collection is disposed; the other references are
                    // just released.
                    if (m_objStandardValues != null)
                        {
                        m_objStandardValues.Dispose();
                        m_objStandardValues = null;
                        }

                    m_objId = null;
                    m_objDataPropertyType = null;
                    m_objStandardValuesQuery = null;
                    m_objStandardValuesDisplayProperty = null;

                    // Clearing the events drops all subscribers, so this property no longer holds
                    // references to them.
                    IdChanging = null;
                    IdChanged = null;
                    }
                }

            base.Dispose(bIsDisposing);
            }
        }
    }
