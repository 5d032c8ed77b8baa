/*
 * Keeps BindingTreeViewProperty items in a ListBase-derived list. It raises PropertyAdded after
 * each insert and PropertyRemoved before each removal, both with empty event args. Null items are
 * not allowed, and DisposeItems is switched on for the base list.
 */
using System;

namespace Privivan.Collections
{
    //--------------------------------------------------------------------------------
    public class BindingTreeViewPropertyCollection : ListBase<BindingTreeViewProperty>
    {
        //--------------------------------------------------------------------------------
        public BindingTreeViewPropertyCollection()
        {
        }

        //--------------------------------------------------------------------------------
        [field: NonSerialized]
        public event EventHandler PropertyAdded;
        /// <summary>
        /// The backing fields of both events are NonSerialized, so subscribers are not carried
        /// along when the collection is serialized.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler PropertyRemoved;

        //--------------------------------------------------------------------------------
        protected override bool AllowNull
        {
            get { return false; }
        }

        protected override bool DisposeItems
        {
            get { return true; }
        }

        protected override void InsertCore(int intIndex, BindingTreeViewProperty objItem)
        {
            // The base insert runs first, so PropertyAdded handlers already see the new item in
            // the list.
            base.InsertCore(intIndex, objItem);
            this.OnPropertyAdded(EventArgs.Empty);
        }

        protected virtual void OnPropertyAdded(EventArgs e)
        {
            if (this.PropertyAdded != null)
            {
                this.PropertyAdded(this, e);
            }
        }

        protected override void RemoveCore(int intIndex, BindingTreeViewProperty objItem, bool bIsDisposing)
        {
            // The event fires before the base removal, so handlers still find the item in the
            // list. The args do not say which item is leaving.
            this.OnPropertyRemoved(EventArgs.Empty);
            base.RemoveCore(intIndex, objItem, bIsDisposing);
        }

        protected virtual void OnPropertyRemoved(EventArgs e)
        {
            if (this.PropertyRemoved != null)
            {
                this.PropertyRemoved(this, e);
            }
        }
    }
}
