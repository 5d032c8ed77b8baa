/*
 * Child collection view for a one-to-many relation document that extends the base parenting-cycle
 * check to self-referencing relations. When the relation's parent entity lives in the same table
 * as the document, a candidate child is rejected if the parent appears anywhere in the candidate's
 * subtree, which is walked through the relation property. Clones keep the owner and the permission
 * and take the requested mode.
 */
using System;

using Privivan.Globalization;
using Privivan.Reflection;

using GlobalizedString = Privivan.Globalization.GlobalizedString;

namespace Privivan.Ui.EntityModel
{
    public sealed class EntityOneToManyRelationDocumentChildCollectionView : EntityDocumentChildCollectionView
    {
        public EntityOneToManyRelationDocumentChildCollectionView(EntityOneToManyRelationDocumentChildCollection objOwner, UIObject.EChildCollectionViewMode intMode, EEntityPermission intPermission) 
            : base(objOwner, intMode, intPermission)
        {
        }

        public new EntityOneToManyRelationDocumentChildCollection Owner
        {
            get
            {
                return (EntityOneToManyRelationDocumentChildCollection)base.Owner;
            }
        }

        public EntityOneToManyRelationDocument RelationDocument{
            get{
                return Owner.Owner;
            }
            }

        /// <summary>
        /// The table-id comparison limits the subtree walk to relations whose parent and child
        /// share an entity table. For other relations only the base check applies.
        /// </summary>
        protected override bool IsParentingCycleCore(Entity objNewChild)
        {
            if (base.IsParentingCycleCore(objNewChild)){
                return true;
            }

            object objParentTableId = RelationDocument.RelationManager.ParentEntity.EntityTable.EntityId;
            object objChildTableId = RelationDocument.EntityTable.EntityId;
            if (object.Equals(objParentTableId, objChildTableId))
            {
                Entity objParent = RelationDocument.RelationManager.ParentEntity;
                EntityProperty objProperty = RelationDocument.RelationManager.Relation.RelationProperty;
                return IsParentingCycle(objParent, objNewChild, objProperty);
            }
            return false;
        }

        /// <summary>
        /// Depth-first search from objNewChild that returns true if objNewChild or any of its
        /// descendants is objParent. Example: with A having child B, adding A under B calls this
        /// with parent B and child A; A's children hold B, so the result is true.
        /// </summary>
        private static bool IsParentingCycle(Entity objParent, Entity objNewChild, EntityProperty objChildrenProperty)
        {
            if (objParent == objNewChild)
            {
                return true;
            }

            UIObject.IChildCollectionView objChildCollection = (UIObject.IChildCollectionView)objChildrenProperty.GetValue(objNewChild);
            // Each level's child view is disposed once its children have been searched.
            using (objChildCollection)
            {
                for (int i = 0; i < objChildCollection.Count; i++)
                {
                    Entity objChild = (Entity)objChildCollection[i];
                    if (IsParentingCycle(objParent, objChild, objChildrenProperty))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        protected override UIObject.IChildCollectionView CloneCore(UIObject.EChildCollectionViewMode intMode)
        {
            return new EntityOneToManyRelationDocumentChildCollectionView(this.Owner, intMode, this.Permission);
        }
    }
}
