using System;
using System.Collections.Generic;

namespace Privivan.Ui
{
    /// <summary>
    /// The children of a <see cref="IUIElement"/>. Adding a child makes the owner one of its
    /// parents and removing it takes the owner from them; both are announced to the owner
    /// (ChildAdding/ChildAdded, ChildRemoving/ChildRemoved), to the child (ParentAdding/ParentAdded,
    /// ParentRemoving/ParentRemoved) and, through the owner, to the siblings whose index changes.
    /// <para>
    /// The list edits use the Default options of <see cref="EChildInsertOptions"/> and
    /// <see cref="EChildRemoveOptions"/>: an element cannot become a child of itself or of one of
    /// its descendants, a child without a site is sited by the owner's site manager, and a removed
    /// child loses its site (undo sites it again when it puts it back).
    /// </para>
    /// </summary>
    [Serializable]
    public class UIElementChildCollection : UIObjectChildCollection<IUIElement>
    {
        #region Constructor

        public UIElementChildCollection(IUIElement objOwner)
            : base(objOwner)
        {
        }

        #endregion Constructor
        #region Properties

        public new IUIElement Owner
        {
            get { return (IUIElement)base.Owner; }
        }

        #endregion Properties
        #region Views

        protected override UIObject.IChildCollectionView CreateDefaultViewCore(UIObject.EChildCollectionViewMode intMode)
        {
            return new UIObjectChildCollectionView<IUIElement>(this, intMode);
        }

        #endregion Views
        #region Insert

        protected override void InsertCore(int intIndex, IUIElement objItem)
        {
            InsertCore(intIndex, objItem, EChildInsertOptions.Default);
        }

        protected virtual void InsertCore(int intIndex, IUIElement objItem, EChildInsertOptions intOptions)
        {
            IUIElement objOwner = this.Owner;

            if (HasOption(intOptions, EChildInsertOptions.CheckParentingCycle) && IsParentingCycle(objItem))
                throw new CircularReferenceException();

            if (HasOption(intOptions, EChildInsertOptions.CheckInitialized) && objItem.Site == null)
            {
                IUISiteManager objSiteManager = (IUISiteManager)objOwner.GetService(typeof(IUISiteManager));

                if (objSiteManager != null)
                    objSiteManager.InitializeObject(objItem);
            }

            if (HasOption(intOptions, EChildInsertOptions.RaiseChildAdding))
                objOwner.OnChildAdding(new UIElement.ChildAddingEventArgs(objItem));

            if (HasOption(intOptions, EChildInsertOptions.RaiseParentAdding))
                objItem.OnParentAdding(new UIElement.ParentChangeEventArgs(objOwner));

            // The siblings from the index on move one place down.
            IList<IUIElement> objSiblings = GetItems(intIndex, Count);

            if (HasOption(intOptions, EChildInsertOptions.RaiseParentChildIndexChanging))
                RaiseChildIndexChanging(objSiblings, UIElement.EIndexChangedType.SiblingAdded);

            base.InsertCore(intIndex, objItem);

            objItem.Parents.AssignParentInternal(objOwner, UIElement.EParentChangedAction.Added);

            if (HasOption(intOptions, EChildInsertOptions.RaiseParentChildIndexChanged))
                RaiseChildIndexChanged(objSiblings, UIElement.EIndexChangedType.SiblingAdded);

            if (HasOption(intOptions, EChildInsertOptions.RaiseParentAdded))
                objItem.OnParentAdded(new UIElement.ParentChangeEventArgs(objOwner));

            if (HasOption(intOptions, EChildInsertOptions.RaiseChildAdded))
                objOwner.OnChildAdded(new UIElement.ChildAddedEventArgs(objItem));
        }

        /// <summary>
        /// True when the element is the owner or one of the owner's ancestors.
        /// </summary>
        public bool IsParentingCycle(IUIElement objItem)
        {
            IUIElement objOwner = this.Owner;

            if (ReferenceEquals(objItem, objOwner))
                return true;

            foreach (IUIElement objAncestor in objOwner.GetAncestorsOf<IUIElement>())
            {
                if (ReferenceEquals(objAncestor, objItem))
                    return true;
            }

            return false;
        }

        #endregion Insert
        #region Remove

        protected override void RemoveCore(int intIndex, IUIElement objItem, bool bIsDisposing)
        {
            RemoveCore(intIndex, objItem, bIsDisposing, EChildRemoveOptions.Default);
        }

        protected virtual void RemoveCore(int intIndex, IUIElement objItem, bool bIsDisposing, EChildRemoveOptions intOptions)
        {
            IUIElement objOwner = this.Owner;

            if (HasOption(intOptions, EChildRemoveOptions.RaiseChildRemoving))
                objOwner.OnChildRemoving(new UIElement.ChildRemovingEventArgs(objItem, bIsDisposing));

            if (HasOption(intOptions, EChildRemoveOptions.RaiseParentRemoving))
                objItem.OnParentRemoving(new UIElement.ParentRemovingEventArgs(objOwner, bIsDisposing));

            // The siblings after the index move one place up.
            IList<IUIElement> objSiblings = GetItems(intIndex + 1, Count);

            if (HasOption(intOptions, EChildRemoveOptions.RaiseParentChildIndexChanging))
                RaiseChildIndexChanging(objSiblings, UIElement.EIndexChangedType.SiblingRemoved);

            base.RemoveCore(intIndex, objItem, bIsDisposing);

            if (objItem.Parents.Contains(objOwner))
                objItem.Parents.AssignParentInternal(objOwner, UIElement.EParentChangedAction.Removed);

            if (HasOption(intOptions, EChildRemoveOptions.RaiseParentChildIndexChanged))
                RaiseChildIndexChanged(objSiblings, UIElement.EIndexChangedType.SiblingRemoved);

            if (HasOption(intOptions, EChildRemoveOptions.RaiseParentRemoved))
                objItem.OnParentRemoved(new UIElement.ParentRemovedEventArgs(objOwner, bIsDisposing));

            if (HasOption(intOptions, EChildRemoveOptions.RaiseChildRemoved))
                objOwner.OnChildRemoved(new UIElement.ChildRemovedEventArgs(objItem, bIsDisposing));

            if (HasOption(intOptions, EChildRemoveOptions.Unsite))
            {
                IUISite objSite = objItem.Site;

                if (objSite != null)
                {
                    objItem.Site = null;
                    objSite.Dispose();
                }
            }
        }

        #endregion Remove
        #region Move

        /// <summary>
        /// Moves the child to the index and returns the index it got; an index past the end puts it
        /// last. The child gets a Move index change and the siblings it passes a SiblingMoved one.
        /// </summary>
        public int Move(IUIElement objItem, int intNewIndex, EChildMoveOptions intOptions)
        {
            int intOldIndex = IndexOf(objItem);

            if (intOldIndex < 0)
                throw new ArgumentException("The element is not a child of this collection!", "objItem");

            if (intNewIndex >= Count)
                intNewIndex = Count - 1;

            if (intNewIndex < 0)
                intNewIndex = 0;

            if (intNewIndex == intOldIndex)
                return intNewIndex;

            IList<IUIElement> objSiblings = intNewIndex > intOldIndex
                ? GetItems(intOldIndex + 1, intNewIndex + 1)
                : GetItems(intNewIndex, intOldIndex);

            if (HasOption(intOptions, EChildMoveOptions.RaiseParentChildIndexChanging))
            {
                RaiseChildIndexChanging(new[] { objItem }, UIElement.EIndexChangedType.Move);
                RaiseChildIndexChanging(objSiblings, UIElement.EIndexChangedType.SiblingMoved);
            }

            Move(intOldIndex, intNewIndex);

            if (HasOption(intOptions, EChildMoveOptions.RaiseParentChildIndexChanged))
            {
                RaiseChildIndexChanged(new[] { objItem }, UIElement.EIndexChangedType.Move);
                RaiseChildIndexChanged(objSiblings, UIElement.EIndexChangedType.SiblingMoved);
            }

            return intNewIndex;
        }

        /// <summary>
        /// Moves the child below all its siblings (to index 0) and returns that index.
        /// </summary>
        public int SendToBack(IUIElement objItem)
        {
            return Move(objItem, 0, EChildMoveOptions.Default);
        }

        #endregion Move
        #region Helpers

        private static bool HasOption(EChildInsertOptions intOptions, EChildInsertOptions intOption)
        {
            return (intOptions & intOption) == intOption;
        }

        private static bool HasOption(EChildRemoveOptions intOptions, EChildRemoveOptions intOption)
        {
            return (intOptions & intOption) == intOption;
        }

        private static bool HasOption(EChildMoveOptions intOptions, EChildMoveOptions intOption)
        {
            return (intOptions & intOption) == intOption;
        }

        /// <summary>
        /// The items from intStart up to (not including) intEnd.
        /// </summary>
        private IList<IUIElement> GetItems(int intStart, int intEnd)
        {
            List<IUIElement> objItems = new List<IUIElement>();

            for (int intIndex = intStart; intIndex < intEnd; intIndex++)
                objItems.Add(this[intIndex]);

            return objItems;
        }

        private void RaiseChildIndexChanging(IList<IUIElement> objChildren, UIElement.EIndexChangedType intChangedType)
        {
            for (int intIndex = 0; intIndex < objChildren.Count; intIndex++)
                this.Owner.OnChildIndexChanging(new UIElement.ChildIndexChangingEventArgs(objChildren[intIndex], intChangedType));
        }

        private void RaiseChildIndexChanged(IList<IUIElement> objChildren, UIElement.EIndexChangedType intChangedType)
        {
            for (int intIndex = 0; intIndex < objChildren.Count; intIndex++)
                this.Owner.OnChildIndexChanged(new UIElement.ChildIndexChangedEventArgs(objChildren[intIndex], intChangedType));
        }

        #endregion Helpers
    }
}
