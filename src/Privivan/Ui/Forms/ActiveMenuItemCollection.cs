using System;

using Privivan.Collections;


namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Represents a collection of <see cref="ActiveMenuItem"/>s.
    /// </summary>
    public class ActiveMenuItemCollection : ListBase<ActiveMenuItem>
    {
        /// <summary>
        /// <see cref="ActiveMenu"/> that owns this collection.
        /// </summary>
        public ActiveMenu m_objOwner;


        #region Initialization


        /// <summary>
        /// Initializes a new <see cref="ActiveMenuItemCollection"/>.
        /// </summary>
        /// <param name="objOwner"><see cref="ActiveMenu"/> that owns this collection.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="objOwner"/> is <b>null</b>.
        /// </exception>
        public ActiveMenuItemCollection(ActiveMenu objOwner)
        {
            // Every insert, remove and property change calls into the owner, so a collection
            // without one could not work.
            if (null == objOwner)
                throw new ArgumentNullException("objOwner");

            m_objOwner = objOwner;
        }
        #endregion


        /// <summary>
        /// Gets a bool indicating whether null values are allowed.
        /// </summary>
        protected override bool AllowNull
        {
            get
            {
                // False means the base list refuses null entries, so InsertCore and
                // Item_PropertyChanged can use the item without checking it.
                return false; // null menus are not allowed!
            }
        }

        /// <summary>
        /// Gets a bool indicating whether the collection is responsible for
        /// disposing its values.
        /// </summary>
        protected override bool DisposeItems
        {
            get
            {
                // True means the base list disposes removed items, so an item must not be shared
                // with another collection or kept in use after removal.
                return true; // yes, we own the items!
            }
        }

        /// <summary>
        /// Gets the <see cref="ActiveMenu"/> owner.
        /// </summary>
        public ActiveMenu Owner
        {
            get
            {
                return m_objOwner;
            }
        }

        /// <summary>
        /// Inserts an item to this list by calling the associated events.
        /// </summary>
        /// <param name="intIndex">Index for the new item.</param>
        /// <param name="objItem">New item.</param>
        protected override void InsertCore(int intIndex, ActiveMenuItem objItem)
        {
            // The owner is told before the item is attached and stored, and again afterwards, so
            // it sees the collection in both states.
            Owner.BeforeItemInserted(intIndex, objItem);

            // Attach to item..
            objItem.TextChanged += new EventHandler(Item_PropertyChanged);
            // All three change events share one handler, because the owner only needs to know that
            // the item changed, not which property did.
            objItem.DescriptionChanged += new EventHandler(Item_PropertyChanged);
            objItem.ImageChanged += new EventHandler(Item_PropertyChanged);


            // Actually add..
            base.InsertCore(intIndex, objItem);


            // Called only after base.InsertCore, so the item is already at intIndex when the owner
            // reacts.
            Owner.AfterItemInserted(intIndex, objItem);
        }

        /// <summary>
        /// Called when properties of child items change.
        /// </summary>
        /// <param name="sender"><see cref="ActiveMenuItem"/>.</param>
        /// <param name="e">Event argument.</param>
        private void Item_PropertyChanged(object sender, EventArgs e)
        {
            // Only items held in this list subscribe to this handler, so a sender that is not an
            // ActiveMenuItem breaks that rule.
            ActiveMenuItem objItem = sender as ActiveMenuItem;
            if (null == objItem) throw new ArgumentNullException("sender");

            // The index is looked up on every change because inserts and removals move items after
            // the item is added.
            int intItemIndex = IndexOf(objItem);
            // An item still sending events after removal would mean its listeners were not
            // detached in RemoveCore.
            if (intItemIndex < 0) throw new ApplicationException("Item does not exist in the collection!");

            // A property change is reported as an update, Before and then After, with no change to
            // the list between them.
            Owner.BeforeItemUpdated(intItemIndex, objItem);
            Owner.AfterItemUpdated(intItemIndex, objItem);
        }

        /// <summary>
        /// Removes an item from this list by calling the associated events.
        /// </summary>
        /// <param name="intIndex">Index of the item being removed.</param>
        /// <param name="objItem">Item being removed.</param>
        /// <param name="bIsDisposing">Whether Dispose() has been called.</param>
        protected override void RemoveCore(int intIndex, ActiveMenuItem objItem, bool bIsDisposing)
        {
            // Listeners are detached first, so an item that is being disposed during removal
            // cannot raise updates against an index that is gone.
            RemoveItemListeners(objItem);


            Owner.BeforeItemRemoved(intIndex, objItem);


            // Actually remove..
            base.RemoveCore(intIndex, objItem, bIsDisposing);


            Owner.AfterItemRemoved(intIndex, objItem);
        }

        /// <summary>
        /// Removes the listeners used for observing the changes to the
        /// <see cref="ActiveMenuItem"/>.
        /// </summary>
        /// <param name="objItem"><see cref="ActiveMenuItem"/> whose listeners are to be removed.</param>
        private void RemoveItemListeners(ActiveMenuItem objItem)
        {
            // Detaching needs a new delegate equal to the one attached, so the handler must stay
            // this same instance method.
            if (null == objItem)
                throw new ArgumentNullException("objItem");


            // Removing a handler that was never attached does nothing, so a second call is
            // harmless.
            objItem.TextChanged -= new EventHandler(Item_PropertyChanged);
            objItem.DescriptionChanged -= new EventHandler(Item_PropertyChanged);
            objItem.ImageChanged -= new EventHandler(Item_PropertyChanged);
        }


        /// <summary>
        /// Releases the resources used by the <see cref="ActiveMenuItemCollection"/> object.
        /// </summary>
        /// <param name="bIsDisposing">
        /// Indicates whether the method was called from <see cref="IDisposable.Dispose()"/>.
        /// </param>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!this.IsDisposed)
            {
                if (bIsDisposing)
                {
                    // Clearing during dispose runs RemoveCore for each item, so the owner is told
                    // of each removal while m_objOwner is still set.
                    Clear(true);
                    // The owner is cleared only after Clear, because RemoveCore still calls Owner
                    // for each item.
                    m_objOwner = null;
                }
            }
            base.Dispose(bIsDisposing);
        }
    }
}
