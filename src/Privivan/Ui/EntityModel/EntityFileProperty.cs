/*
 * Ties an entity's file property to a per-entity FileRefManager that is kept in the entity's own
 * value slot for this property. The accessors build on each other: GetFileRefManagerNoCreate reads
 * the slot, GetFileRefManagerNoLoad creates and stores a manager when the slot is empty, and
 * GetFileRefManager also calls EnsureLoaded before returning it. Subclasses choose the manager
 * type by overriding CreateFileRefManager. A separate owner property, set from outside, is kept
 * for writing the file ID.
 */
using System;
using Privivan.Reflection;

namespace Privivan.Ui.EntityModel
    {
    public class EntityFileProperty : EntityProperty
        {
        /// <summary>
        /// Set through OwnerProperty and only released, not disposed, when this property is
        /// disposed.
        /// </summary>
        private EntityProperty m_objOwnerProperty;

        #region Construction

        public EntityFileProperty()
            {
            }

        #endregion

        /// <summary>
        /// The property that holds the file ID on the server.
        /// </summary>
        /// 
        /// <remarks>
        /// This property is a binary system column, so we need to use another,
        /// standard property to insert and update the file ID.
        /// </remarks>
        public EntityProperty OwnerProperty
            {
            get { return m_objOwnerProperty; }
            set { m_objOwnerProperty = value; }
            }

        public override object GetValue(DynamicObject objComponent)
            {
            var objEntity = (Entity) objComponent;
            FileRefManager objManager = GetFileRefManager<FileRefManager>(objEntity);

            throw new NotImplementedException();
            }

        public override void SetValue(DynamicObject objComponent, object objValue)
            {
            var objFileRef = (FileRef) objValue;
            var objEntity = (Entity) objComponent;

            FileRefManager objManager = GetFileRefManager<FileRefManager>(objEntity);
            }

        protected virtual FileRefManager CreateFileRefManager()
            {
            return new FileRefManager();
            }

        protected FileRefManager GetFileRefManagerNoCreate(DynamicObject objComponent)
            {
            // The slot is found by this property's position in the component's Properties, so the
            // property must belong to objComponent; SetFileRefManager uses the same lookup, so
            // both read and write the same slot.
            int nIndex = objComponent.Properties.IndexOf(this);
            // GetFileRefManagerNoLoad treats a null result as meaning no manager has been stored
            // yet.
            return (FileRefManager) GetValueCore(objComponent, nIndex, typeof (FileRefManager), null, null);
            }

        protected FileRefManager GetFileRefManagerNoLoad(DynamicObject objComponent)
            {
            FileRefManager objManager = GetFileRefManagerNoCreate(objComponent);
            if (objManager == null)
                {
                // The manager is stored right after creation, so later calls on the same component
                // reuse this instance instead of creating another.
                objManager = CreateFileRefManager();
                SetFileRefManager(objComponent, objManager);
                }
            return objManager;
            }

        protected FileRefManager GetFileRefManager(DynamicObject objComponent)
            {
            FileRefManager objManager = GetFileRefManagerNoLoad(objComponent);
            // Loading runs after the manager is stored, so if EnsureLoaded throws, the same stored
            // manager is returned on the next call rather than a new one.
            objManager.EnsureLoaded();
            return objManager;
            }

        protected T GetFileRefManager<T>(DynamicObject objComponent) where T : FileRefManager, new()
            {
            // T must match the type that CreateFileRefManager produces, otherwise this cast throws
            // InvalidCastException.
            return (T) GetFileRefManager(objComponent);
            }

        protected void SetFileRefManager(DynamicObject objComponent, FileRefManager objManager)
            {
            int nIndex = objComponent.Properties.IndexOf(this);
            SetValueCore(objComponent, nIndex, typeof (FileRefManager), objManager);
            }

        public override EEntityPropertyType EntityPropertyType
            {
            get { return EEntityPropertyType.File; }
            }

        protected override void Dispose(bool bIsDisposing)
            {
            // A repeated Dispose skips the field reset, but the base Dispose is still called each
            // time.
            if (!IsDisposed)
                {
                if (bIsDisposing)
                    {
                    m_objOwnerProperty = null;
                    }
                }

            base.Dispose(bIsDisposing);
            }
        }
    }
