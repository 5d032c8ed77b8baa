/*
 * Specialises the multi-edit manager for entities so that the value-intersection view it creates
 * also implements IEntityCollectionView. The factory override returns an
 * EntityValueIntersectionView. That view reports the entity table of its first underlying view and
 * keeps its own type when cloned.
 */
using System.Collections.Generic;

namespace Privivan.Ui.EntityModel
    {
    public class EntityMultiEditManager : UIMultiEditManager
        {
        #region Construction

        public EntityMultiEditManager(IList<IUIObject> objComponents)
            : base(objComponents)
            {
            }

        #endregion

        public class EntityValueIntersectionView : ValueIntersectionView, IEntityCollectionView
            {
            public EntityValueIntersectionView(UIObject.IChildCollectionViewOwner objOwner, UIObject.EChildCollectionViewMode intMode, IList<UIObject.IChildCollectionView> objViews)
                : base(objOwner, intMode, objViews)
                {
                }

            #region IEntityTableProvider Members

            public EntityTable EntityTable
                {
                // Only the first view is asked, so Views must not be empty and its first element
                // must implement IEntityCollectionView, otherwise the cast throws.
                get { return ((IEntityCollectionView) Views[0]).EntityTable; }
                }

            #endregion

            protected override UIObject.IChildCollectionView CloneCore(UIObject.EChildCollectionViewMode intMode)
                {
                // Builds the same subclass again, so a clone still exposes EntityTable.
                return new EntityValueIntersectionView(Owner, intMode, CloneViews(intMode));
                }
            }

        protected override ValueIntersectionView CreateValueIntersectionViewInstance(UIObject.EChildCollectionViewMode intMode, IList<UIObject.IChildCollectionView> objViews)
            {
            return new EntityValueIntersectionView(this, intMode, objViews);
            }
        }
    }
