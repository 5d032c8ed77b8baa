/*
 * Exposes a one-to-many relation as an entity property whose contents are read as collection views
 * or as arrays of child entities. The plain GetValue and SetValue throw NotSupportedException.
 * Every accessor goes through the typed relation manager held for the entity. GetTableView uses
 * that manager without loading it, while GetItems and the view-mode GetValue fetch it for a given
 * load state. Load requests reach the base class only when the List option is set.
 */
using System;
using Privivan.Collections;
using Privivan.Reflection;
using Privivan.Runtime;

namespace Privivan.Ui.EntityModel
    {
    public sealed class EntityOneToManyRelationProperty : EntityRelationProperty
        {
        #region Construction

        public EntityOneToManyRelationProperty()
            {
            }

        #endregion

        #region EntityProperty

        public override EEntityPropertyType EntityPropertyType
            {
            get { return EEntityPropertyType.OneToManyRelation; }
            }

        /// <summary>
        /// Hides the base property with a typed view of the same value; if a relation of another
        /// type is assigned through the base setter, this getter throws InvalidCastException.
        /// </summary>
        public new EntityOneToManyRelation ChildRelation
            {
            get { return (EntityOneToManyRelation) base.ChildRelation; }
            set { base.ChildRelation = value; }
            }

        #endregion

        #region EntityRelationProperty

        public override void SetRelationManager(Entity objEntity, EntityRelationManager objRelationManager)
            {
            base.SetRelationManager(objEntity, objRelationManager);
            }

        public EntityOneToManyRelationManager GetRelationManager(Entity objEntity)
            {
            // Shorthand for the All load state; GetItems relies on it to get a fully loaded
            // manager.
            return GetRelationManager(objEntity, LoadableObjectPropertyState.All);
            }

        public EntityOneToManyRelationManager GetRelationManager(Entity objEntity, LoadableObjectPropertyState intState)
            {
            return GetRelationManager<EntityOneToManyRelationManager>(objEntity, intState);
            }

        // Normally getting a value from a one-to-many relation would return a
        // document and thus an entity table - but since an entity property
        // can not handle such a case, we throw a NotSupportedException here.
        public override object GetValue(DynamicObject objComponent)
            {
            throw new NotSupportedException();
            }

        public override object GetValue(DynamicObject objComponent, LoadableObjectPropertyState intState)
            {
            throw new NotSupportedException();
            }

        public object GetValue(DynamicObject objComponent, LoadableObjectPropertyState intState, UIObject.EChildCollectionViewMode intViewMode)
            {
            // The component must be an Entity, otherwise the cast throws InvalidCastException.
            var objEntity = (Entity) objComponent;

            EntityOneToManyRelationManager objRelationManager = GetRelationManager(objEntity, intState);
            EntityOneToManyRelationDocument objRelationDocument = objRelationManager.Items;
            // The default view is created in the requested mode and cast to the relation-document
            // view type, which the proxy wrapper below expects.
            var objDefaultResultView = (EntityOneToManyRelationDocumentChildCollectionView) objRelationDocument.Children.CreateDefaultView(intViewMode);
            // For a proxy child table, the default view is wrapped in a proxy document view. That
            // wrapper is created in Default mode whatever intViewMode is, and EnsureLoaded is
            // called on it with the service's async invoke pool before it is returned. Otherwise
            // the default view itself is returned.
            if (objRelationDocument.EntityTable.IsProxy)
                {
                var objRelationProxyDocument = new EntityOneToManyRelationProxyDocumentView(objDefaultResultView, UIObject.EChildCollectionViewMode.Default, objRelationManager.Relation);
                objRelationProxyDocument.EnsureLoaded(objRelationManager.EntityService.AsyncInvokePool);
                return objRelationProxyDocument;
                }
            else
                return objDefaultResultView;
            }

        public Entity[] GetItems(Entity objEntity)
            {
            EntityOneToManyRelationManager objRelationManager = GetRelationManager(objEntity);
            // Uses the All-state manager and turns its document's children into an Entity array
            // through CollectionUtility.
            return CollectionUtility.ToArray<Entity>(objRelationManager.Items.Children);
            }

        public override void SetValue(DynamicObject objComponent, object objValue)
            {
            throw new NotSupportedException("A one-to-many relation can not set the value!");
            }

        public override void EnsureLoadedAsync(Entity objEntity, IAsyncInvokeProvider objInvokes, LoadableObjectPropertyEnsureLoadedOptions intOptions, AsyncInvokeVoid.InvokeVoidCallback objCompletedCallback)
            {
            // Loads only when the options include the List flag (one-to-many relations are lists); otherwise there is
            // nothing to load and the completion callback is called at once.
            if ((intOptions & LoadableObjectPropertyEnsureLoadedOptions.List) == LoadableObjectPropertyEnsureLoadedOptions.List)
                base.EnsureLoadedAsync(objEntity, objInvokes, intOptions, objCompletedCallback);
            else if (objCompletedCallback != null)
                objCompletedCallback();
            }

        /// <summary>
        /// Uses the manager without loading it and returns a default view over the whole child
        /// table.
        /// </summary>
        public UIObject.IChildCollectionView GetTableView(Entity objEntity)
            {
            // GetRelationManagerNoLoad triggers no load; the manager is passed on only so the
            // relation can locate its child table.
            EntityRelationManager objManager = GetRelationManagerNoLoad(objEntity);
            EntityTable objTable = ChildRelation.GetChildEntityTable(objManager);
            return objTable.Items.CreateDefaultView(UIObject.EChildCollectionViewMode.Default);
            }
        #endregion
        }
    }
