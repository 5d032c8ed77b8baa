/*
 * Exposes a one-to-one relation as a single-entity property: GetValue and SetValue read and write
 * ReferencedEntity on the entity's one-to-one relation manager. Synchronous loading first
 * refreshes the parent property's standard values when they are in use and out of date, then hands
 * over to the base loading. Asynchronous loading is forwarded only when the Scalar option is set.
 */
using System;
using Privivan.Drawing;
using Privivan.Reflection;
using Privivan.Runtime;

namespace Privivan.Ui.EntityModel
    {
    public sealed class EntityOneToOneRelationProperty : EntityRelationProperty
        {
        #region Construction

        public EntityOneToOneRelationProperty()
            {
            }

        #endregion

        #region EntityProperty

        public override EEntityPropertyType EntityPropertyType
            {
            get { return EEntityPropertyType.OneToOneRelation; }
            }

        public new EntityOneToOneRelation ChildRelation
            {
            // Typed view of the base value; if a relation of another kind is stored, this getter
            // throws InvalidCastException.
            get { return (EntityOneToOneRelation) base.ChildRelation; }
            set { base.ChildRelation = value; }
            }

        #endregion

        #region EntityRelationProperty

        public override void SetRelationManager(Entity objEntity, EntityRelationManager objRelationManager)
            {
            base.SetRelationManager(objEntity, objRelationManager);
            }

        public EntityOneToOneRelationManager GetRelationManager(Entity objEntity)
            {
            // Typed accessor shared by GetValue and SetValue.
            return GetRelationManager<EntityOneToOneRelationManager>(objEntity);
            }

        public override object GetValue(DynamicObject objComponent)
            {
            var objEntity = (Entity) objComponent;
            return GetRelationManager(objEntity).ReferencedEntity;
            }

        public override void SetValue(DynamicObject objComponent, object objValue)
            {
            var objEntity = (Entity) objComponent;
            // A value that is not an Entity makes this cast throw before anything is assigned;
            // null passes the cast and is handed to ReferencedEntity.
            var objReferencedEntity = (Entity) objValue;

            GetRelationManager(objEntity).ReferencedEntity = objReferencedEntity;
            }

        public override Type Converter
            {
            get { return base.Converter; }
            set { base.Converter = value; }
            }

        public override void EnsureLoadedAsync(Entity objEntity, IAsyncInvokeProvider objInvokes, LoadableObjectPropertyEnsureLoadedOptions intOptions, AsyncInvokeVoid.InvokeVoidCallback objCompletedCallback)
            {
            // Loads only when the options include the Scalar flag (a one-to-one relation is a single value); otherwise there is
            // nothing to load and the completion callback is called at once.
            if ((intOptions & LoadableObjectPropertyEnsureLoadedOptions.Scalar) == LoadableObjectPropertyEnsureLoadedOptions.Scalar)
                base.EnsureLoadedAsync(objEntity, objInvokes, intOptions, objCompletedCallback);
            else if (objCompletedCallback != null)
                objCompletedCallback();
            }

        public override void EnsureLoaded(Entity objEntity, LoadableObjectPropertyState intState)
            {
            // Standard values are refreshed synchronously and before the base load, whatever state
            // is requested.
            EnsureStandardValuesLoaded(objEntity);
            base.EnsureLoaded(objEntity, intState);
            }

        private void EnsureStandardValuesLoaded(Entity objEntity)
            {
            // Check for new standard values, can no longer do it asynchronously!
            EntityRelationManager objManager = GetRelationManagerNoLoad(objEntity);
            var objRelation = (EntityOneToOneRelation) objManager.Relation;
            // UseStandardValues has to be checked first, because HasStandardValuesChanged throws
            // ApplicationException when standard values are not in use. When they are unchanged,
            // the cached list is kept and nothing is queried.
            if (objRelation.ParentEntityProperty.UseStandardValues)
                {
                if (objRelation.ParentEntityProperty.HasStandardValuesChanged(objManager.EntityService))
                    objRelation.ParentEntityProperty.GetStandardValues(objManager.UIManager, objManager.EntityService);
                }
            }
        #endregion
        }
    }
