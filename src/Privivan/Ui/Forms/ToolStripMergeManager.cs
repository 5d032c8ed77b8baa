/*
 * Moves items of a source ToolStrip into a target according to each item's MergeAction and
 * MergeIndex, recording an undo entry for every move or removal. Each Merge call yields one
 * history of item records, pushed onto a per-target stack held by one lazily created, process-wide
 * manager. Reverting pops histories newest first and replays their records in reverse. When a
 * specific source is named, the histories popped above it are merged again afterwards. A target's
 * history is dropped when the target is disposed or reparented, and the whole manager is disposed
 * on application shutdown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// This class handle merge and revert merge from different ToolStrips.
    /// It will keep track of the specific ToolStrip merged, so that reverting
    /// can target the merge of a specific source ToolStrip.
    /// </summary>
    public static class ToolStripMergeManager
    {
        /// <summary>
        /// One undo record, where MergeAction names the undo step rather than the merge that caused
        /// it. A Remove record means TargetItem was moved from PreviousIndexCollection at
        /// PreviousIndex into IndexCollection at Index. An Insert record means TargetItem was taken
        /// out of IndexCollection at Index.
        /// </summary>
        private sealed class MergeHistoryItem // Item to revert a specific merge
        {
            public MergeHistoryItem(MergeAction intMergeAction)
            {
                this.MergeAction = intMergeAction;
            }

            public int Index { get; set; }
            public ToolStripItemCollection IndexCollection { get; set; }
            public MergeAction MergeAction { get; private set; }
            public int PreviousIndex { get; set; }
            public ToolStripItemCollection PreviousIndexCollection { get; set; }
            public ToolStripItem TargetItem { get; set; }

            #region Debugger

            public override string ToString()
            {
                return "MergeHistoryItem - MergeAction: " + this.MergeAction +
                    " | TargetItem: " + (this.TargetItem == null ? "null" : this.TargetItem.Text) +
                    " Index: " + this.Index.ToString(System.Globalization.CultureInfo.CurrentCulture);
            }

            #endregion
        }

        /// <summary>
        /// Holds the records of one merge in the order they happened, so popping undoes the newest
        /// first.
        /// </summary>
        private sealed class MergeHistoryItemStack : Stack<MergeHistoryItem> // Item to revert a specific merge
        {
            public MergeHistoryItemStack()
            {
            }
        }

        /// <summary>
        /// Holds all undo records of one Merge call, tagged with the source strip so a revert can
        /// stop at a chosen source.
        /// </summary>
        private sealed class MergeHistory // Items to revert a full merge
        {
            public MergeHistory(ToolStrip objMergedToolStrip)
            {
                MergedToolStrip = objMergedToolStrip;
            }

            public ToolStrip MergedToolStrip { get; private set; }
            private MergeHistoryItemStack m_objItems;

            public MergeHistoryItemStack Items
            {
                get
                {
                    if (m_objItems == null)
                    {
                        m_objItems = new MergeHistoryItemStack();
                    }
                    return m_objItems;
                }
            }
        }

        private sealed class MergeHistoryStack : Stack<MergeHistory> // Items to revert a full merge
        {
            public MergeHistoryStack()
            {
            }
        }

        /// <summary>
        /// Maps each target ToolStrip to its stack of merge histories. Reading the indexer for a
        /// new target creates an empty entry and hooks that target's ParentChanged and Disposed
        /// events.
        /// </summary>
        private sealed class MergeHistoryManager : DisposableObject
        {
            public MergeHistoryManager()
            {
                
            }
            private void AddListeners(ToolStrip objToolStrip)
            {
                objToolStrip.ParentChanged += ToolStrip_RemoveFromMergeManager;
                objToolStrip.Disposed += ToolStrip_RemoveFromMergeManager;
            }

            private void RemoveListeners(ToolStrip objToolStrip)
            {
                objToolStrip.ParentChanged -= ToolStrip_RemoveFromMergeManager;
                objToolStrip.Disposed -= ToolStrip_RemoveFromMergeManager;
            }
            /// <summary>
            /// Any parent change or disposal of a target discards all of its history. A later
            /// RevertMerge on that target then finds nothing and returns false, leaving the merged
            /// items where they are.
            /// </summary>
            private void ToolStrip_RemoveFromMergeManager(object sender, EventArgs e)
            {
                ToolStrip objToolStrip = (ToolStrip)sender;
                if (this.Contains(objToolStrip))
                {
                    this.Remove(objToolStrip);
                }
            }

            public bool Contains(ToolStrip objToolStrip)
            {
                return this.Items.ContainsKey(objToolStrip);
            }

            public MergeHistoryStack this[ToolStrip objToolStrip]
            {
                get
                {
                    return this.GetItem(objToolStrip);
                }
            }

            /// <summary>
            /// This is the only place entries are created, so every key in Items has its listeners
            /// attached and Remove can detach them.
            /// </summary>
            private MergeHistoryStack GetItem(ToolStrip objToolStrip)
            {
                MergeHistoryStack objItem = null;
                if (!this.TryGetValue(objToolStrip, out objItem))
                {
                    AddListeners(objToolStrip);
                    objItem = new MergeHistoryStack();
                    this.Items.Add(objToolStrip, objItem);
                }
                return objItem;
            }

            public bool TryGetValue(ToolStrip objToolStrip, out MergeHistoryStack objItem)
            {
                return this.Items.TryGetValue(objToolStrip, out objItem);
            }

            /// <summary>
            /// Throws ArgumentOutOfRangeException for an untracked strip, so callers check Contains
            /// or TryGetValue first.
            /// </summary>
            public void Remove(ToolStrip objToolStrip)
            {
                MergeHistoryStack objItem = null;
                if (!this.Items.TryGetValue(objToolStrip, out objItem))
                    throw new ArgumentOutOfRangeException("objToolStrip", "ToolStrip not found!");

                this.RemoveListeners(objToolStrip);
                if (!this.Items.Remove(objToolStrip))
                    throw new ApplicationException("Item not removed!");
            }


            private Dictionary<ToolStrip, MergeHistoryStack> m_objItems;

            private Dictionary<ToolStrip, MergeHistoryStack> Items
            {
                get
                {
                    if (m_objItems == null)
                    {
                        m_objItems = new Dictionary<ToolStrip, MergeHistoryStack>();
                    }
                    return m_objItems;
                }
            }
            /// <summary>
            /// Detaches the listeners from every tracked target before clearing the map, so no
            /// strip event reaches a disposed manager.
            /// </summary>
            protected override void Dispose(bool bIsDisposing)
            {
                if (this.IsDisposed == false)
                {
                    if (bIsDisposing)
                    {
                        if (m_objItems != null)
                        {
                            foreach (KeyValuePair<ToolStrip, MergeHistoryStack> objPair in m_objItems)
                            {
                                this.RemoveListeners(objPair.Key);
                            }
                            m_objItems.Clear();
                            m_objItems = null;
                        }
                    }
                }
                base.Dispose(bIsDisposing);
            }

        }

        /// <summary>
        /// Guards the creation and disposal of the shared manager.
        /// </summary>
        private static readonly object s_objManagerLock;
        private static MergeHistoryManager s_objManager;

        static ToolStripMergeManager()
        {
            s_objManagerLock = new object();
            s_objManager = null;
        }

        /// <summary>
        /// Discards the shared manager and all recorded history, and calling it when no manager
        /// exists does nothing. The next read of Manager creates a fresh manager and subscribes to
        /// shutdown again.
        /// </summary>
        public static void Dispose()
        {
            lock (s_objManagerLock)
            {
                if (s_objManager != null)
                {
                    s_objManager.Dispose();
                    s_objManager = null;
                    WindowsApplicationUtility.Shutdown -= Application_Shutdown;
                }
            }
        }

        /// <summary>
        /// Returns the first destination item, in collection order, with exactly the same runtime
        /// type whose Text matches case-insensitively, or else whose Name matches when the source
        /// Name is non-empty. For example, a source ToolStripMenuItem "&amp;File" matches a
        /// ToolStripMenuItem "&amp;file" but not a ToolStripButton "&amp;File". Returns null when
        /// nothing matches.
        /// </summary>
        private static ToolStripItem FindMatch(ToolStripItem objSourceItem, ToolStripItemCollection objDestinationItems)
        {
            Type sourceType = objSourceItem.GetType();

            for (int j = 0; j < objDestinationItems.Count; j++)
            {
                ToolStripItem objDestinationItem = objDestinationItems[j];

                if (objDestinationItem.GetType() == sourceType)
                {
                    if (string.Equals(objSourceItem.Text, objDestinationItem.Text, StringComparison.OrdinalIgnoreCase))
                        return objDestinationItem;
                    else
                    {
                        if (!string.IsNullOrEmpty(objSourceItem.Name) &&
                            string.Equals(objSourceItem.Name, objDestinationItem.Name, StringComparison.OrdinalIgnoreCase))
                            return objDestinationItem;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Creation and the shutdown subscription both happen under the lock, so concurrent first
        /// calls cannot create two managers or subscribe twice.
        /// </summary>
        private static MergeHistoryManager Manager
        {
            get
            {
                lock (s_objManagerLock)
                {
                    if (s_objManager == null)
                    {
                        s_objManager = new MergeHistoryManager();
                        WindowsApplicationUtility.Shutdown += Application_Shutdown;
                    }
                    return s_objManager;
                }
            }
        }

        private static void Application_Shutdown(EventArgs e)
        {
            Dispose();
        }

        /// <summary>
        /// Merges each source item by its own MergeAction. Returns true only when at least one undo
        /// record was made; an empty source, or a merge in which nothing matched or moved, returns
        /// false and stores no history.
        /// </summary>
        public static bool Merge(ToolStrip objSourceToolStrip, ToolStrip objTargetToolStrip)
        {
            int intSourceItemCount = objSourceToolStrip.Items.Count;
            if (intSourceItemCount > 0)
            {
                objSourceToolStrip.SuspendLayout();
                objTargetToolStrip.SuspendLayout();

                MergeHistory objMergeHistory = new MergeHistory(objSourceToolStrip);
                try
                {
                    int initialSourceCount = intSourceItemCount;
                    int j = 0;

                    // i counts the items processed and j is the read position in the source. When
                    // a merge moves the current item out of the source, the next item slides into
                    // slot j, so j stays; otherwise j advances. Example with A(Append),
                    // B(MatchOnly), C(Append): A moves and the count drops from 3 to 2, so j stays
                    // 0 and reads B; B stays, so j becomes 1 and reads C.
                    for (int i = 0; i < intSourceItemCount; i++)
                    {
                        // We are going to remove from the list and therefore need to humor the index value here.
                        ToolStripItem objSourceItem = objSourceToolStrip.Items[j];

                        MergeRecursiveInternal(objSourceItem, objSourceItem.MergeAction, objTargetToolStrip.Items, objMergeHistory.Items);
                        j = initialSourceCount - objSourceToolStrip.Items.Count > 0 ? j : j + 1;
                        initialSourceCount = objSourceToolStrip.Items.Count;
                    }
                }
                finally
                {
                    objSourceToolStrip.ResumeLayout();
                    objTargetToolStrip.ResumeLayout();
                }

                // A history is stored only when it changed something, so a revert never pops an
                // entry that did nothing.
                if (objMergeHistory.Items.Count > 0)
                {
                    // The indexer creates the target's stack and its listeners on the first
                    // successful merge.
                    Manager[objTargetToolStrip].Push(objMergeHistory);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Applies one item and pushes its undo records. Append and Insert move the source item
        /// itself, MatchOnly descends into a matching dropdown, and Replace and Remove take out the
        /// first match, with Replace putting the source item in its place. An unmatched MatchOnly,
        /// Replace or Remove changes nothing.
        /// </summary>
        private static void MergeRecursiveInternal(ToolStripItem objSourceItem, MergeAction intSourceMergeAction, ToolStripItemCollection objDestinationItems, MergeHistoryItemStack objHistoryStack)
        {
            // if the merge action is set to append, we just add the items to the end of the collection
            switch (intSourceMergeAction)
            {
                case MergeAction.Append:
                    // add a merge history item
                    MergeHistoryItem objHistoryItem = new MergeHistoryItem(MergeAction.Remove);
                    // The origin is read before Add because adding the item to another collection
                    // takes it out of its owner, after which IndexOf there would no longer find
                    // it.
                    objHistoryItem.PreviousIndexCollection = objSourceItem.Owner.Items;
                    objHistoryItem.PreviousIndex = objSourceItem.Owner.Items.IndexOf(objSourceItem);
                    objHistoryItem.TargetItem = objSourceItem;

                    // Add returns the index where the item landed, which the undo record keeps.
                    objHistoryItem.Index = objDestinationItems.Add(objSourceItem);
                    objHistoryItem.IndexCollection = objDestinationItems;
                    objHistoryStack.Push(objHistoryItem);
                    break;
                // A dropdown item whose match in the destination is also a dropdown is handled as
                // MatchOnly, so its children merge into the existing menu instead of adding a
                // second one.
                case MergeAction.Insert:
                    {
                        // Are we both dropdown items with match text? If so, we need to recurse one more level down
                        if (objSourceItem is ToolStripDropDownItem)
                        {
                            ToolStripItem objMatch = FindMatch(objSourceItem, objDestinationItems);
                            if (objMatch != null && objMatch is ToolStripDropDownItem)
                            {
                                // matchonly will force looking at the current level of the tree
                                // without adding new items
                                MergeRecursiveInternal(objSourceItem, MergeAction.MatchOnly, objDestinationItems, objHistoryStack);
                                return;
                            }
                        }

                        //insert it to the proper position or the end of the list
                        int index = objSourceItem.Owner.Items.IndexOf(objSourceItem);
                        objHistoryItem = new MergeHistoryItem(MergeAction.Remove);
                        objHistoryItem.PreviousIndexCollection = objSourceItem.Owner.Items;
                        objHistoryItem.PreviousIndex = index;
                        objHistoryItem.TargetItem = objSourceItem;

                        // A negative MergeIndex appends and a larger index is clamped to the end.
                        // Into 3 items, MergeIndex 7 inserts at 3, MergeIndex -1 inserts at 3 and
                        // MergeIndex 1 inserts at 1.
                        int intInsertIndex = objSourceItem.MergeIndex < 0 ? objDestinationItems.Count : Math.Min(objDestinationItems.Count, objSourceItem.MergeIndex);
                        objDestinationItems.Insert(intInsertIndex, objSourceItem);

                        objHistoryItem.IndexCollection = objDestinationItems;
                        objHistoryItem.Index = intInsertIndex;
                        objHistoryStack.Push(objHistoryItem);
                    }
                    break;
                case MergeAction.MatchOnly:
                    {
                        // first try to find a matching item and call recursively the matching item
                        // while recursing the source, the destination collection will get updated if insert needs be
                        ToolStripItem objMatch = FindMatch(objSourceItem, objDestinationItems);
                        // With no match, the source item and its children stay in the source
                        // untouched.
                        if (objMatch != null)
                        {
                            ToolStripDropDownItem objTargetItem = objMatch as ToolStripDropDownItem;
                            ToolStripDropDownItem objSourceDropDownItem = objSourceItem as ToolStripDropDownItem;

                            // items without a dropdown have nothing to match below them
                            if (objTargetItem == null || objSourceDropDownItem == null)
                                return;

                            // if the merge source dropdownmenu collection is empty, we should return, since the matchonly
                            // as no actions and no member.
                            if (objSourceDropDownItem.DropDownItems.Count == 0)
                                return;

                            int initialSourceCount = objSourceDropDownItem.DropDownItems.Count;
                            if (initialSourceCount == 0)
                            {
                                return;
                            }

                            int j = initialSourceCount;

                            objSourceDropDownItem.DropDown.SuspendLayout();
                            try
                            {
                                int k = 0;
                                // Uses the same read-position scheme as Merge, with k as the slot
                                // and j as the previous count. Each child is merged by its own
                                // MergeAction into the matched item's DropDownItems, and its
                                // records go onto the same history stack.
                                for (int i = 0; i < initialSourceCount; i++)
                                {
                                    ToolStripItem objSourceChild = objSourceDropDownItem.DropDownItems[k];
                                    MergeRecursiveInternal(objSourceChild, objSourceChild.MergeAction, objTargetItem.DropDownItems, objHistoryStack);
                                    k = j - objSourceDropDownItem.DropDownItems.Count > 0 ? k : k + 1;
                                    j = objSourceDropDownItem.DropDownItems.Count;
                                }
                            }
                            finally
                            {
                                objSourceDropDownItem.DropDown.ResumeLayout();
                            }
                        }
                        break;
                    }
                // Both actions take out the first matching destination item and record an Insert
                // undo at its old index.
                case MergeAction.Replace:
                case MergeAction.Remove:
                    {

                        ToolStripItem objMatch = FindMatch(objSourceItem, objDestinationItems);
                        if (objMatch != null)
                        {
                            int index = objDestinationItems.IndexOf(objMatch);
                            objDestinationItems.RemoveAt(index);
                            MergeHistoryItem objRevertHistoryItem = new MergeHistoryItem(MergeAction.Insert);
                            objRevertHistoryItem.TargetItem = objMatch;
                            objRevertHistoryItem.Index = index;
                            objRevertHistoryItem.IndexCollection = objDestinationItems;
                            objHistoryStack.Push(objRevertHistoryItem);
                            // The source item goes into the freed slot. Its record is pushed after
                            // the removal record, so a revert first pulls the source item back and
                            // then puts the original item back.
                            if (intSourceMergeAction == MergeAction.Replace)
                            {
                                // Then insert in its place
                                objRevertHistoryItem = new MergeHistoryItem(MergeAction.Remove);
                                // Read before Insert, which moves the item out of its owner's
                                // collection.
                                objRevertHistoryItem.PreviousIndexCollection = objSourceItem.Owner.Items;
                                objRevertHistoryItem.PreviousIndex = objSourceItem.Owner.Items.IndexOf(objSourceItem);
                                objRevertHistoryItem.TargetItem = objSourceItem;
                                objDestinationItems.Insert(index, objSourceItem);
                                objRevertHistoryItem.Index = index;
                                objRevertHistoryItem.IndexCollection = objDestinationItems;
                                objHistoryStack.Push(objRevertHistoryItem);
                            }
                            // otherwise if its remove, we are done.
                        }
                        break;
                    }
                default:
                    // Won't get here.
                    throw new ArgumentException("Unknown MergeAction: '" + intSourceMergeAction.ToString() + "'!");
            }
        }

        /// <summary>
        /// Undoes every merge recorded against the target, newest first and whatever the source.
        /// Returns true if any history was popped.
        /// </summary>
        public static bool RevertMerge(ToolStrip objTargetToolStrip)
        {
            return RevertMergeInternal(objTargetToolStrip, null, false);
        }

        /// <summary>
        /// Undoes merges down to and including the latest one from objSourceToolStrip, then merges
        /// again the sources that were merged after it. Returns false without changes when that
        /// source has no recorded merge into this target.
        /// </summary>
        public static bool RevertMerge(ToolStrip objTargetToolStrip, ToolStrip objSourceToolStrip)
        {
            return RevertMergeInternal(objTargetToolStrip, objSourceToolStrip, false);
        }

        private static bool RevertMergeInternal(ToolStrip objTargetToolStrip, ToolStrip objSourceToolStrip, bool bRevertMDIControls)
        {
            // Scans the stack from the top without popping, so an unknown source is rejected
            // before any layout is suspended or any history touched.
            if (objSourceToolStrip != null)
            {
                bool mergeSourceMatch = false;
                MergeHistoryStack objMergeHistoryStack = null;
                if (Manager.TryGetValue(objTargetToolStrip, out objMergeHistoryStack))
                {
                    foreach (MergeHistory objMergeHistory in objMergeHistoryStack)
                    {
                        mergeSourceMatch = objMergeHistory.MergedToolStrip == objSourceToolStrip;
                        if (mergeSourceMatch)
                            break;
                    }
                }
                if (!mergeSourceMatch)
                    return false;
            }

            if (objSourceToolStrip != null)
                objSourceToolStrip.SuspendLayout();
            objTargetToolStrip.SuspendLayout();
            try
            {
                bool bAtLeastOneRevert = false;

                MergeHistoryStack objMergeHistoryStack = null;
                if (Manager.TryGetValue(objTargetToolStrip, out objMergeHistoryStack))
                {
                    Stack<ToolStrip> toolStripRevertList = new Stack<ToolStrip>();

                    bool bKeepReverting = true;
                    // Merge always records a non-null source, so with a null source nothing stops
                    // the loop and every history is popped. With merges A, B, C in that order,
                    // reverting B pops C and remembers it, then pops B and stops; A stays merged
                    // and C is merged again afterwards.
                    while ((objMergeHistoryStack.Count > 0) && bKeepReverting)
                    {
                        bAtLeastOneRevert = true;
                        MergeHistory objMergeHistory = objMergeHistoryStack.Pop();
                        if (objMergeHistory.MergedToolStrip == objSourceToolStrip)
                        {
                            bKeepReverting = false;
                        }
                        else if (objSourceToolStrip != null)
                        {
                            // Remember the master toolstrip if we need to undo the merge as well.
                            toolStripRevertList.Push(objMergeHistory.MergedToolStrip);
                        }


                        // Records are undone newest first, so each one sees the collection state
                        // it was captured against. Math.Min clamps an index that no longer fits
                        // because the collection shrank in the meantime.
                        while (objMergeHistory.Items.Count > 0)
                        {
                            MergeHistoryItem objMergeHistoryItem = objMergeHistory.Items.Pop();

                            switch (objMergeHistoryItem.MergeAction)
                            {
                                case MergeAction.Insert:
                                    objMergeHistoryItem.IndexCollection.Insert(Math.Min(objMergeHistoryItem.Index, objMergeHistoryItem.IndexCollection.Count), objMergeHistoryItem.TargetItem);
                                    break;
                                case MergeAction.Remove:
                                    // Takes the moved item out of the destination and returns it
                                    // to its original collection at its old position.
                                    objMergeHistoryItem.IndexCollection.Remove(objMergeHistoryItem.TargetItem);
                                    objMergeHistoryItem.PreviousIndexCollection.Insert(Math.Min(objMergeHistoryItem.PreviousIndex, objMergeHistoryItem.PreviousIndexCollection.Count), objMergeHistoryItem.TargetItem);
                                    break;
                            }
                        }
                    }

                    // The remembered strips are popped oldest first, so re-merging keeps their
                    // original order. Each re-merge pushes a new history onto the same target
                    // stack, so the target is dropped from the manager only when nothing remains
                    // and nothing was merged again.
                    if (toolStripRevertList.Count > 0)
                    {
                        while (toolStripRevertList.Count > 0)
                        {
                            Merge(toolStripRevertList.Pop(), objTargetToolStrip);
                        }
                    }
                    else if (objMergeHistoryStack.Count == 0)
                    {
                        // Removing the entry also detaches the listeners on the target's
                        // ParentChanged and Disposed events.
                        Manager.Remove(objTargetToolStrip);
                    }


                }
                return bAtLeastOneRevert;
            }
            finally
            {
                // Runs in the finally block so layout resumes even if an undo step throws.
                if (objSourceToolStrip != null)
                    objSourceToolStrip.ResumeLayout();
                objTargetToolStrip.ResumeLayout();
            }
        }

    }
}
