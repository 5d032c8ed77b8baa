using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Privivan.Collections;
using Privivan.Runtime;
using System.Drawing;
using Privivan.Diagnostics;
using Privivan.Undo;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Represents a tree view as a data source to be used by a data consumer,
    /// such as a tree list view.
    /// </summary>
    /// <remarks>
    /// The TreeViewDataSource serves as the data source for a tree list view control.
    /// Be attaching a tree view to the TreeViewDataSource class, the tree view source
    /// can be displayed in lists that can flatten the tree displaying the nodes
    /// within the tree structure with multiple columns.
    /// </remarks>
    public class TreeGridViewDataSource : DisposableObject, IBindingTreeView, IBindingListView, ICancelAddNew, IBindingListEx, ITypedList
    {
        /// <summary>
        /// This field stores the tree view provided as a data source.
        /// </summary>
        private IBindingTreeView m_objRoot;

        /// <summary>
        /// This field stores a list of the children associated with the
        /// root of the tree view provided by the source.
        /// </summary>
        private IBindingList m_objRootChildren;

        /// <summary>
        /// This field stores a flattened list that will represent the data
        /// source.
        /// </summary>
        /// <remarks>
        /// The order of the items within the list is essentially the order
        /// in which a list viewer sees the items. The source tree will
        /// build this list when it is built.
        /// </remarks>
        private ObjectList m_objItems;

        /// <summary>
        /// This field stores the states associated with 
        /// each item of the list.
        /// </summary>
        private Dictionary<object, ItemViewState> m_objViewState;

        /// <summary>
        /// Gets the list of items.
        /// </summary>
        /// <value>
        /// The list of items.
        /// </value>
        /// <remarks>
        /// A flattened list of items that will be displayed
        /// by the data consumer. The order of the nodes in the list are
        /// the same as the order in which the list viewer should it.
        /// For example, if a list viewer such as the TreeGridView is the
        /// data consumer, the items in the item array will be displayed
        /// in the same order.
        /// </remarks>
        protected ObjectList Items
        {
            get
            {
                // The flattened list is created on first use, so Items never returns null.
                if (m_objItems == null)
                {
                    m_objItems = new ObjectList();
                }
                return (m_objItems);
            }
        }

        /// <summary>
        /// This property retrieves the collection that stores
        /// information about each item's view state.
        /// </summary>
        /// <remarks>
        /// This property ensures that the collection exists.
        /// </remarks>
        private Dictionary<object, ItemViewState> ViewState
        {
            get
            {
                // The item-to-state map is created lazily with a small starting capacity. It grows
                // as rows are added.
                if (m_objViewState == null)
                {
                    m_objViewState = new Dictionary<object, ItemViewState>(10);
                }
                return (m_objViewState);
            }
        }

        /// <summary>
        /// This constructor initializes a new instance of the
        /// TreeViewDataSource class.
        /// </summary>
        /// <param name="objRoot">The root of the tree.</param>
        public TreeGridViewDataSource(IBindingTreeView objRoot)
        {
            // The root must be non-null. It is dereferenced at once, and the root children are
            // fetched once and kept for the life of this source.
            m_objRoot = objRoot;
            m_objRootChildren = m_objRoot.GetRootChildren();
            // The handler is attached before the first build. Dispose detaches it, so an instance
            // that is never disposed stays reachable from the tree.
            m_objRoot.TreeChanged += new BindingTreeViewChangedEventHandler(Root_TreeChanged);
            BuildView();
        }

        /// <summary>
        /// Gets the tree associated with this view.
        /// </summary>
        /// <value>
        /// An object that supports hierarchy.
        /// </value>
        public IBindingTreeView RootTreeView
        {
            get
            {
                return (m_objRoot);
            }
        }

        /// <summary>
        /// Gets the children at the root of the tree.
        /// </summary>
        /// <value>
        /// The children at the root of the tree.
        /// </value>
        public IBindingList RootChildren
        {
            get
            {
                return (m_objRootChildren);
            }
        }

        /// <summary>
        /// This method initializes the source view structure.
        /// </summary>
        private void BuildView()
        {
            // Items and ViewState are cleared together. Every row in Items must have a state entry
            // holding its parent list, and a stale entry would give a wrong ParentView.
            Items.Clear();
            // Delete old ViewState before adding new ones
            DestroyViewState();
            // Build the children for the root of the tree
            BuildViewNode(this.RootChildren);
        }

        /// <summary>
        /// This method initializes the source view structure.
        /// </summary>
        private void ReBuildView()
        {
            // The rebuild happens silently. A single Reset follows, so the grid re-reads the whole
            // list once instead of getting one event per row.
            BuildView();
            OnListReset();
        }

        /// <summary>
        /// This method builds the "view" for a specified row from a specified parent.
        /// </summary>
        private void BuildViewNode(IBindingList objChildren)
        {
            // Rows are added in depth-first pre-order: each node comes first, then its visible
            // descendants, then its next sibling. Every index mapping in this class relies on this
            // order.
            for (int intChildIndex = 0; intChildIndex < objChildren.Count; intChildIndex++)
            {
                object objChild = objChildren[intChildIndex];

                // Add the child to the view
                Items.Add(objChild);

                // Set the parent view for the child
                GetCreateItemViewState(objChild).ParentView = objChildren;

                // Only expanded nodes contribute their children. A collapsed subtree adds no rows
                // and gets no state entries.
                if (this.SupportsChildren(objChild) == true)
                {
                    if (this.IsExpanded(objChild) == true)
                    {
                        IBindingList objNodeChildren = this.RootTreeView.GetChildren(objChild);
                        this.BuildViewNode(objNodeChildren);
                    }
                }
            }
        }

        /// <summary>
        /// This method retrieves the state of an item by using a specified item object.
        /// </summary>
        /// <param name="objItem">The item object.</param>
        /// <returns>The state of the item object; otherwise null if the object could
        /// not be found.</returns>
        private ItemViewState FindItemViewState(object objItem)
        {
            ItemViewState objViewState = null;
            // Lookup goes through the dictionary's key equality. Two items that compare equal
            // share one state entry.
            if (this.ViewState.TryGetValue(objItem, out objViewState) == true)
            {
                return (objViewState);
            }
            else
            {
                return (null);
            }
        }

        /// <summary>
        /// This method retrieves the state of an item by using a specified item object.
        /// </summary>
        /// <param name="objItem">The item object.</param>
        /// <returns>The state of the item object.</returns>
        private ItemViewState GetItemViewState(object objItem)
        {
            // Returns null when the item has no state, meaning it is not currently in the view.
            // Callers that dereference the result assume the item is visible.
            return (FindItemViewState(objItem));
        }

        /// <summary>
        /// This method destroys the item states by destorying and deleting them from the cache.
        /// </summary>
        private void DestroyViewState()
        {
            // Every state entry is disposed and the map is emptied. The map object itself is
            // reused.
            DictionaryUtility.ClearAndDisposeValues(this.ViewState);
        }

        /// <summary>
        /// This method maps the view row for the specified child to an index within the grid list.
        /// </summary>
        private int MapView2Grid(IBindingList objParentView, int intItemViewIndex)
        {
            // This overload turns a failed lookup into an exception. Use it only when the parent
            // list is known to be visible.
            if (MapView2Grid(objParentView, ref intItemViewIndex) == false)
            {
                throw new ApplicationException("Item index not found!");
            }
            return (intItemViewIndex);
        }

        /// <summary>
        /// This method maps the view row for the specified child to an index within the grid list.
        /// </summary>
        /// <param name="objParentView">Specified child for which to find the view row.</param>
        /// <param name="intItemViewIndex">A reference to an integer indicating where a counter should begin
        /// counting.</param>
        /// <returns>True if the row was found for the specified child; otherwise false.</returns>
        private bool MapView2Grid(IBindingList objParentView, ref int intItemViewIndex)
        {
            // Starts at -1 so that the first counted row gets grid index 0.
            int intGridIndex = -1;
            bool bFound = false;

            // The search always starts at the root children, so the cost grows with the number of
            // rows before the target.
            MapView2Grid(this.RootChildren, objParentView, intItemViewIndex, ref intGridIndex, ref bFound);

            // The ref argument is reused to return the grid index. On failure it holds the last
            // row counted, not a valid answer.
            intItemViewIndex = intGridIndex;
            return (bFound);
        }

        /// <summary>
        /// This method recursively maps the view to the grid row by comparing the specified list 
        /// to the parent list.
        /// </summary>
        private bool MapView2Grid(IBindingList objCurrentView, IBindingList objParentView, 
            int intItemViewIndex, ref int intGridIndex, ref bool bFound)
        {
            // Lists are compared by reference, so the parent list passed in must be the same
            // instance that GetChildren returned for the visible node.
            if (objCurrentView == objParentView)
            {
                // Validate whether the item was already found
                if (bFound == true)
                {
                    // Each visible list must occur in the tree only once. Meeting the target list
                    // a second time means the flattened view and the tree disagree.
                    throw new ApplicationException("Already found!");
                }
                bFound = true;
                // The loop runs through sibling intItemViewIndex inclusive, skipping each
                // sibling's visible descendants. For example, with root rows A (expanded: a1, a2)
                // and B, index 0 of the root ends at grid 2 (a2, A's last descendant), and index
                // -1 leaves the counter on the row before the list.
                for (int intChildIndex = 0; intChildIndex <= intItemViewIndex; intChildIndex++)
                {
                    // Increment grid index for each element.
                    intGridIndex++;

                    // Compare the items from the grid list to the view item list
                    // Both need to have the items in the same order.
                    object objChildOfView = objCurrentView[intChildIndex];
                    // If the tree has more visible rows than Items, this indexer throws before the
                    // mismatch check can run.
                    object objItem = Items[intGridIndex];
                    // Rows are compared by reference, so an item replaced by an equal but
                    // different instance counts as a mismatch.
                    if (objChildOfView != objItem)
                    {
                        throw new ApplicationException("Mismatch between grid and view!");
                    }

                    // Expanded children are walked only to advance the counter. A null target
                    // never matches a real list, so this recursion cannot report another find.
                    if (this.SupportsChildren(objChildOfView) == true)
                    {
                        if (this.IsExpanded(objChildOfView) == true)
                        {
                            IBindingList objNodeChildren = this.GetChildren(objChildOfView);

                            // Remember that we have already found the view item and're just mapping
                            MapView2Grid(objNodeChildren, null, -1, ref intGridIndex, ref bFound);
                        }
                    }
                }

                // Don't want to iterate the current parent
                return (false);
            }
            else
            {
                // Iterate through the current parents children
                for (int intChildIndex = 0; intChildIndex < objCurrentView.Count; intChildIndex++)
                {
                    // This branch walks a list that is not the target, counting each row and
                    // descending into expanded nodes while it searches for the target.
                    object objChildOfView = objCurrentView[intChildIndex];

                    // The counter moves once per visible row, so its value always equals the grid
                    // position of objChildOfView.
                    intGridIndex++;
                    object objItem = Items[intGridIndex];
                    if (objChildOfView != objItem)
                    {
                        throw new ApplicationException("Mismatch between grid and view!");
                    }

                    // If the child is expanded than it should be traversed.
                    if (this.SupportsChildren(objChildOfView) == true)
                    {
                        if (this.IsExpanded(objChildOfView) == true)
                        {
                            // The children list must be the same instance recorded as ParentView
                            // for those rows. Otherwise the reference comparison above never
                            // matches.
                            IBindingList objNodeChildren = this.GetChildren(objChildOfView);

                            // Traverse the children of the expanded child
                            if (MapView2Grid(objNodeChildren, objParentView, intItemViewIndex,
                                    ref intGridIndex, ref bFound) == false)
                            {
                                // A false result means the target was handled further down.
                                // Returning it at once stops every enclosing loop so no later rows
                                // are counted.
                                return (false);
                            }
                        }
                    }
                }
            }

            // True means the target was not in this subtree, so the caller goes on to the next
            // sibling.
            return (true);
        }

        /// <summary>
        /// This method maps the grid index to the appropriate index and view.
        /// </summary>
        private IBindingList MapGrid2View(ref int intItemGridIndex)
        {
            // The grid index must be in range; the indexer throws otherwise.
            object objItem = Items[intItemGridIndex];

            // The item must have a state entry, that is, be visible. Otherwise GetItemViewState
            // returns null and this line throws.
            IBindingList objParentView = GetParentView(objItem);
            // This converts a flat row number into the item's position inside its own sibling
            // list. For example, grid row 2 (a2 under A) becomes index 1 of A's children.
            int intItemViewIndex = objParentView.IndexOf(objItem);

            // The ref argument now holds the sibling index, no longer the grid index.
            intItemGridIndex = intItemViewIndex;
            return (objParentView);
        }

        /// <summary>
        /// This method retrieves the state of an item by using a specified item object. It will
        /// create the object if it does not exists within the cache.
        /// </summary>
        /// <param name="objItem">The item object.</param>
        /// <returns>The state of the item object.</returns>
        private ItemViewState GetCreateItemViewState(object objItem)
        {
            ItemViewState objState = null;
            // An existing state is reused, so re-adding an item keeps its one entry and
            // Dictionary.Add never sees a duplicate key.
            if (this.ViewState.TryGetValue(objItem, out objState) == false)
            {
                objState = new ItemViewState();
                this.ViewState.Add(objItem, objState);
            }

            return (objState);
        }

        /// <summary>
        /// This method reacts to the tree source's structure when it has changed.
        /// </summary>
        /// <param name="sender">Sender of this event.</param>
        /// <param name="e">Event arguments associated with this event.</param>
        /// <remarks>
        /// This method first needs to verify whether the node state for a specified node
        /// matches the state in which the node exists within the source. If there is a
        /// mismatch, then the node in question needs to have its visibility adjusted.
        /// 
        /// State examples:
        /// - A node is added to a visible parent.
        /// - A node is removed from a visible parent.
        /// - A node is inserted into a visible parent.
        /// - A node is expanded.
        ///  -A node is collapsed.
        /// - A node is selected.
        /// - A node is de-selected.
        /// - A node is in a view state (editable, readonly, draggable).
        /// </remarks>
        private void Root_TreeChanged(object sender, BindingTreeViewChangingEventArgs e)
        {
            // All view changes made here are reported with mode None. The removed row's
            // ItemDeleted is the one exception, which forwards e.UndoState.
            EUndoRedoMode intUndoState = EUndoRedoMode.None;
            switch (e.ChangingType)
            {
                case EBindingTreeViewChangeType.Expand:
                    if (this.SupportsChildren(e.Node) == true)
                    {
                        // make sure the parent exists in the view
                        // sometimes an Expand occurs after a remove and the
                        // parent will no longer exist in the view
                        if (Items.Contains(e.Node) == true)
                        {
                            // The children go right after the parent row, so they become the first
                            // rows of its subtree.
                            int intNodeIndex = Items.IndexOf(e.Node);

                            // Insert the children into the flattened list as we expand the node
                            this.AddChildrenToView(e.Node, intNodeIndex + 1, intUndoState);
                        }
                    }
                    break;
                case EBindingTreeViewChangeType.Collapse:
                    // The children list is only read here. The collapsed node's own row stays in
                    // the view.
                    if (this.SupportsChildren(e.Node) == true)
                    {
                        // Remove the children of this node from the View
                        IBindingList objChildren = this.GetChildren(e.Node);
                        // If a child is no longer in Items, RemoveChildrenFromView skips it, so
                        // collapsing a node whose rows are already gone is harmless.
                        this.RemoveChildrenFromView(objChildren, intUndoState);
                    }
                    break;
                case EBindingTreeViewChangeType.ItemAdd:
                    // If the node is not visible then do nothing
                    if (this.RootTreeView.IsVisible(e.Node) == false)
                    {
                        break;
                    }

                    // Get the parent view for the node from the new parent view plus one
                    // since we are using IBindingList.
                    int intNodeParentIndex = this.MapView2Grid(e.NewParentView, e.NewIndex - 1);
                    // After this step the value is the row index where the new node is inserted,
                    // not its parent's index.
                    intNodeParentIndex++;

                    // Insert the node into the view
                    Items.Insert(intNodeParentIndex, e.Node);

                    // Cache the parent view for the node that was added. Don't have the state created
                    // yet until we actually add the node
                    GetCreateItemViewState(e.Node).ParentView = e.NewParentView;

                    // Raise the ItemAdded **after add is complete
                    this.OnListChanged(new UIListChangedEventArgs(ListChangedType.ItemAdded, intNodeParentIndex, e.Node, intUndoState));

                    // An added node that is already expanded brings its visible subtree with it.
                    // Its children start one row below the node.
                    if (this.IsExpanded(e.Node) == true)
                    {
                        // Before expanding the children check whether they are required.
                        // This is an odd call but we want it to load the children and build
                        // the view because this event pertains to "added" children now
                        // named "NodeAdded", validate if it is being expanded.
                        if (this.SupportsChildren(e.Node) == true)
                        {
                            // Only the GetChildren call matters here. AddChildrenToView fetches
                            // the list again itself.
                            IBindingList objAddedChildren = this.GetChildren(e.Node);
                            // Insert the children into the flattened list as we expand the node
                            this.AddChildrenToView(e.Node, intNodeParentIndex + 1, intUndoState);
                        }
                    }
                    break;
                case EBindingTreeViewChangeType.ItemDelete:
                        // If the node is not visible then do nothing
                        if (this.RootTreeView.IsVisible(e.Node) == false)
                        {
                            break;
                        }

                        // Get the parent view for the node from the new parent view plus one
                        // since we are using IBindingList.
                        int intNodeParentRemoveIndex = this.MapView2Grid(e.NewParentView, e.NewIndex - 1);
                        intNodeParentRemoveIndex++;

                        // Cache the node
                        object objCachedNode = Items[intNodeParentRemoveIndex];

                        // Remove the node from the items next.
                        Items.RemoveAt(intNodeParentRemoveIndex);

                        // Remove the item
                        ItemViewState objViewState = null;
                        // Every visible row must have a state. A missing one means Items and
                        // ViewState have drifted apart.
                        if (this.ViewState.TryGetValue(objCachedNode, out objViewState) == false)
                        {
                            throw new ApplicationException("No state exists for the item!");
                        }

                        // The state is disposed after it leaves the map, so no lookup can return a
                        // disposed entry.
                        using (objViewState)
                        {
                            this.ViewState.Remove(objCachedNode);
                        }

                        // Inform of the deleted child
                        this.OnListChanged(new UIListChangedEventArgs(ListChangedType.ItemDeleted, intNodeParentRemoveIndex,
                            objCachedNode, e.UndoState));

                        // Remove the cached children
                        if (this.SupportsChildren(objCachedNode) == true)
                        {
                            IBindingList objCachedChildren = this.GetChildren(objCachedNode);
                            RemoveChildrenFromView(objCachedChildren, intUndoState);
                        }
                    break;
                case EBindingTreeViewChangeType.ItemChange:
                    // A node that is not visible gives -1 and raises no event. A change inside a
                    // collapsed subtree is therefore silent.
                    int intNodeChangedIndex = this.Items.IndexOf(e.Node);
                    if (intNodeChangedIndex >= 0)
                    {
                        OnListChanged(new UIListChangedEventArgs(ListChangedType.ItemChanged, intNodeChangedIndex, e.PropertyDescriptor, e.Node, intUndoState));
                    }
                    break;
                case EBindingTreeViewChangeType.Reset:
                case EBindingTreeViewChangeType.ApplySort:
                // Changes that may reorder or replace many rows rebuild the whole view and report
                // one Reset instead of single row events.
                case EBindingTreeViewChangeType.RemoveSort:
                    // Notification must come after changes
                    ReBuildView();
                    break;
                case EBindingTreeViewChangeType.ItemMove:
                    // Notification must come after changes
                    ReBuildView();
                    break;
            }
        }

        /// <summary>
        /// This method adds the expanded children to the view with their relative hierarchy
        /// positioning. This, essentially, open the parent item and prepares the list to add
        /// all visible children of that parent. All children that are expanded and have children
        /// will prepare their children to be added as well to the view.
        /// </summary>
        /// <param name="objParentNode">The parent item of the children being added.</param>
        /// <param name="intParentNodeIndex">The location within the view from where the parent
        /// object comes before. The child items will be prepared to be added after the 
        /// intParentNodeIndex value.</param>
        private void AddChildrenToView(object objParentNode, int intParentNodeIndex, EUndoRedoMode intUndoState)
        {
            // Children are fetched from the tree, and the grid rows are rebuilt from them.
            IBindingList objNodeChildren = this.RootTreeView.GetChildren(objParentNode);
            
            int intItemIndex = intParentNodeIndex;
            // Children are inserted last to first at the same index, so each one pushes the
            // previous one down. For children c0, c1, c2 at index 5 they end up in order c0, c1,
            // c2 at rows 5, 6, 7.
            for (int intChildIndex = (objNodeChildren.Count - 1); intChildIndex >= 0; intChildIndex--)
            {
                object objChildNode = objNodeChildren[intChildIndex];
                
                // A child's expanded subtree is inserted before the child itself, at the same
                // index. Inserting the child next puts it above its descendants, which keeps
                // pre-order.
                if (this.RootTreeView.IsExpanded(objChildNode) == true)
                {
                    // The recursion reuses intParentNodeIndex as its insert point. That is correct
                    // only because every insert at this level also goes to that same row.
                    this.AddChildrenToView(objChildNode, intParentNodeIndex, intUndoState);
                }

                // Add the child node to the correct spot
                Items.Insert(intItemIndex, objChildNode);

                // Cache the parent view for the child
                GetCreateItemViewState(objChildNode).ParentView = objNodeChildren;
                
                // The reported index is the insert row. The grid must apply these events in order,
                // since each one shifts the rows below it.
                this.OnListChanged(new UIListChangedEventArgs(ListChangedType.ItemAdded,
                    intParentNodeIndex, objChildNode, intUndoState));
            }
        }

        /// <summary>
        /// This method remove the expanded children from the view with their relative hierarchy
        /// positioning. This, essentially, closes the parent item and prepares the list to remove
        /// all visible children of that parent. All children that are expanded and have children
        /// will also prepare their children to be removed from view. The children that are removed
        /// the current children's items' states will be destoryed and deleted.
        /// </summary>
        /// <param name="objChildren">The list of children</param>
        private void RemoveChildrenFromView(IBindingList objChildren, EUndoRedoMode intUndoState)
        {
            for (int intChildIndex = 0; intChildIndex < objChildren.Count; intChildIndex++)
            {
                object objChild = objChildren[intChildIndex];
                // Rows already gone from the view are skipped, so a repeated or overlapping
                // removal does nothing for them.
                if (this.Items.Contains(objChild) == true)
                {
                    // Descendants are removed first, depth-first. Each row's position is read
                    // fresh after the rows below it have gone.
                    if (this.IsExpanded(objChild) == true)
                    {
                        IBindingList objNodeChildren = this.GetChildren(objChild);
                        this.RemoveChildrenFromView(objNodeChildren, intUndoState);
                    }

                    // Find the node location within the view
                    int intItemViewIndex = this.Items.IndexOf(objChild);

                    // Remove the child from the view
                    this.Items.RemoveAt(intItemViewIndex);
                                        
                    // Delete the child from the cache
                    ItemViewState objViewState = null;
                    // A missing state is tolerated here, unlike in NodeRemoved.
                    if (this.ViewState.TryGetValue(objChild, out objViewState) == true)
                    {
                        using (objViewState)
                        {
                            this.ViewState.Remove(objChild);
                        }
                    }
                    // The index is the row's position just before it was removed.
                    this.OnListChanged(new UIListChangedEventArgs(ListChangedType.ItemDeleted,
                        intItemViewIndex, objChild, intUndoState));
                }
            }
        }

        /// <summary>
        /// Adds the PropertyDescriptor to the indexes used for searching.
        /// </summary>
        /// <value>The proeprty to that you can search on by using Find.</value>
        void IBindingList.AddIndex(PropertyDescriptor property)
        {
            throw new NotImplementedException("AddIndex");
        }

        /// <summary>
        /// Adds a new item to the list using the source tree's AddNew method.
        /// </summary>
        /// <returns>The item added to the list.</returns>
        object IBindingList.AddNew()
        {
            // Permission comes from the tree, and the check happens before any parent list is
            // touched.
            if (this.AllowNew == false)
            {
                throw new ApplicationException("Not allowed to add new item!");
            }

            // Get the parent view from whatever node the cursor or last selected item
            // is positioned upon
            IBindingList objParentView = null;
            if (this.Items.Count > 0)
            {
                // The new item goes into the sibling list of the last visible row, whatever is
                // selected in the grid. For example, if the last row is a child of A, the new item
                // is added among A's children.
                object objSelectedNode = this.Items[this.Items.Count - 1];
                objParentView = this.GetParentView(objSelectedNode);
            }
            else
            {
                // No selected node then just use the root children
                objParentView = this.RootChildren;
            }

            // Call the add new on the parent view
            return (objParentView.AddNew());
        }

        /// <summary>
        /// Gets a value indicating whether items can be edited.
        /// </summary>
        /// <value>True if the IList can be modified; otherwise, false. The default is
        ///  true. This property is not overridable.</value>
        public bool AllowEdit
        {
            get
            {
                return (this.RootTreeView.AllowEdit);
            }
        }

        /// <summary>
        /// Gets a value indicating whether new items can be added to the list as a
        /// result of calling the TreeViewDataSource's AddNew method.
        /// </summary>
        /// <value>True if items can be added using AddNew; otherwise, false; the
        /// default is true.</value>
        public bool AllowNew
        {
            get
            {
                return (this.RootTreeView.AllowNew);
            }
        }

        /// <summary>
        /// Gets a value indicating whether items can be removed from the list.
        /// </summary>
        /// <value>True if you can use Remove or RemoveAt to remove items from the
        /// list; otherwise, false. This property is not overridable.</value>
        public bool AllowRemove
        {
            get
            {
                return (this.RootTreeView.AllowRemove);
            }
        }

        /// <summary>
        /// Searches the list using the specified index, key and property descriptors.
        /// </summary>
        /// <param name="property">The PropertyDescriptor of the index to search on.</param>
        /// <param name="key">The value of property parameter to match.</param>
        /// <returns>The zero-based index of the item that matches the Property and Key
        ///  parameters. If no item is found, a negative number; otherwise, the item 
        /// index.</returns>
        int IBindingList.Find(PropertyDescriptor property, object key)
        {
            throw new NotImplementedException("Find");
        }

        public event ListChangedEventHandler ListChanged;
        protected virtual void OnListChanged(UIListChangedEventArgs e)
        {
            if (this.ListChanged != null)
            {
                this.ListChanged(this, e);
            }
        }
        protected void OnListReset()
        {
            OnListChanged(new UIListChangedEventArgs(ListChangedType.Reset, EUndoRedoMode.None));
        }

        /// <summary>
        /// Removes the PropertyDescriptor from the indexes used for searching.
        /// </summary>
        /// <param name="property">The PropertyDescriptor to remove from the indexes.</param>
        void IBindingList.RemoveIndex(PropertyDescriptor property)
        {
            throw new NotImplementedException("RemoveIndex");
        }

        /// <summary>
        /// Sorts the list based on a PropertyDescriptor and a ListSortDirection.
        /// </summary>
        /// <param name="objSortProperty">The PropertyDescriptor to sort by. This property can
        /// only be a flat type.</param>
        /// <param name="intSortDirection">One of the System.ComponentModel.ListSortDirection
        /// values.</param>
        void IBindingList.ApplySort(PropertyDescriptor objSortProperty,
            ListSortDirection intSortDirection)
        {
            ApplySort(new ListSortDescriptionCollection(new ListSortDescription[] { 
                new ListSortDescription(objSortProperty, intSortDirection) }));
        }

        /// <summary>
        /// Gets the direction of the sort.
        /// </summary>
        /// <value>One of the ListSortDirection values.</value>
        ListSortDirection IBindingList.SortDirection
        {
            get
            {
                return (GetSortDirection());
            }
        }

        /// <summary>
        /// This method retrieves the sorting direction of the list.
        /// </summary>
        private ListSortDirection GetSortDirection()
        {
            // The first sort description wins. An unsorted or empty description list reports
            // Ascending.
            if (this.IsSorted == true)
            {
                ListSortDescriptionCollection objSortDescriptors = 
                    this.SortDescriptions;
                if (objSortDescriptors != null)
                {
                    if (objSortDescriptors.Count > 0)
                    {
                        return (objSortDescriptors[0].SortDirection);
                    }
                }
            }
            return (ListSortDirection.Ascending);
        }

        /// <summary>
        /// Gets the PropertyDescriptor that is being used for sorting.
        /// </summary>
        /// <value>The PropertyDescriptor that is being used for sorting.</value>
        PropertyDescriptor IBindingList.SortProperty
        {
            get
            {
                return (GetSortProperty());
            }
        }

        /// <summary>
        /// This method retrieves the sort property that is being used
        /// to sort the values within the list.
        /// </summary>
        /// <returns>The descriptor detailing the sort property.</returns>
        private PropertyDescriptor GetSortProperty()
        {
            // Returns null unless the tree is sorted and has at least one description.
            if (this.IsSorted == true)
            {
                ListSortDescriptionCollection objSortDescriptors =
                    this.SortDescriptions;
                if (objSortDescriptors != null)
                {
                    if (objSortDescriptors.Count > 0)
                    {
                        return (objSortDescriptors[0].PropertyDescriptor);
                    }
                }
            }
            return (null);
        }

        /// <summary>
        /// Gets whether a ListChanged event is raised when the list changes or an item
        /// in the list changes.
        /// </summary>
        /// <value>True if a ListChanged event is raised when the list changes or when an
        /// item changes; otherwise, false.</value>
        bool IBindingList.SupportsChangeNotification
        {
            get
            {
                return (this.RootChildren.SupportsChangeNotification);
            }
        }

        /// <summary>
        /// Gets whether the list supports searching using the Find method.
        /// </summary>
        /// <value>True if the list supports searching using the Find method; otherwise,
        /// false.</value>
        bool IBindingList.SupportsSearching
        {     
            get
            {
                return(this.RootChildren.SupportsSearching);
            }
        }

        /// <summary>
        /// Adds an item to the IList.
        /// </summary>
        /// <param name="value">The Object to add to the IList.</param>
        /// <returns>The position into which the new element was inserted.</returns>
        int IList.Add(object value)
        {
            throw new NotSupportedException();
        }
        
        /// <summary>
        /// Removes all items from the IList.
        /// </summary>
        void IList.Clear()
        {
            throw new NotSupportedException();
        }
        
        /// <summary>
        /// Determines whether the IList contains a specific value.
        /// </summary>
        /// <param name="value">The Object to locate in the IList.</param>
        /// <returns>True if the Object is found in the IList; otherwise, false.</returns>
        bool IList.Contains(object value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Determines the index of a specific item in the IList.
        /// </summary>
        /// <param name="value">The Object to locate in the IList.</param>
        /// <returns>The index of value if found in the list; otherwise, -1.</returns>
        int IList.IndexOf(object value)
        {
            // The index is the flat grid row, which matches the indexer and Count.
            return(this.Items.IndexOf(value));
        }

        /// <summary>
        /// Inserts an item to the IList at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which value should be inserted.</param>
        /// <param name="value">The Object to insert into the IList.</param>
        void IList.Insert(int index, object value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets a value indicating whether the IList has a fixed size.
        /// </summary>
        /// <value>True if the IList has a fixed size; otherwise, false.</value>
        bool IList.IsFixedSize
        {
            get
            {
                return (this.RootTreeView.IsFixedSize);
            }
        }
       
        /// <summary>
        /// Gets a value indicating whether the IList is read-only.
        /// </summary>
        /// <value>True if the IList is read-only; otherwise, false.</value>
        bool IList.IsReadOnly
        {
            get
            {
                return (this.RootTreeView.IsReadOnly);
            }
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from the IList.
        /// </summary>
        /// <param name="value">The Object to remove from the IList.</param>
        void IList.Remove(object value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Removes the IList item at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the item to remove.</param>
        void IList.RemoveAt(int index)
        {
            // Reading the item first makes an out-of-range index throw before any mapping is done.
            object objGridItem = this.Items[index];

            // The row number is turned into a sibling index, and the parent list does the removal.
            // The flattened list is not edited here.
            IBindingList objParentView = MapGrid2View(ref index);

            // Remove the item
            objParentView.RemoveAt(index);
        }

        /// <summary>
        /// Gets or sets the element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the item.</param>
        /// <returns>The element at the specified index.</returns>
        object IList.this[int index]
        {
            get
            {
                return(this.Items[index]);
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Copies the elements of the ICollection to an Array, starting at a particular
        /// Array index.
        /// </summary>
        /// <param name="array">The one-dimensional Array that is the destination of the elements copied from 
        /// ICollection. The Array must have zero-based indexing.</param>
        /// <param name="index">The zero-based index in array at which copying begins.</param>
        void ICollection.CopyTo(Array array, int index)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the number of elements contained in the ICollection.
        /// </summary>
        /// <value>The number of elements contained in the ICollection.</value>
        int ICollection.Count
        {
            get
            {
                // The count covers visible rows only. Rows inside collapsed subtrees are not
                // counted.
                return(this.Items.Count);
            }
        }

        /// <summary>
        /// Gets a value indicating whether access to the ICollection is synchronized
        ///  (thread-safe).
        /// </summary>
        /// <value>True if access to the ICollection is synchronized (thread-safe); otherwise,
        /// false.</value>
        bool ICollection.IsSynchronized
        {
            get
            {
                return(this.RootChildren.IsSynchronized);
            }
        }

        /// <summary>
        /// Gets an object that can be used to synchronize access to the ICollection.
        /// </summary>
        /// <value>An object that can be used to synchronized access to the ICollection.</value>
        object ICollection.SyncRoot
        {
            get
            {
                return(this.RootChildren.SyncRoot);
            }
        }

        /// <summary>
        /// Returns an enumerator that can iterate through a collection.
        /// </summary>
        /// <returns>An IEnumerator that can be used to iterate through the collection.</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // Enumeration covers the root children list, not the flattened rows the indexer and
            // Count describe.
            return(this.RootChildren.GetEnumerator());
        }

        /// <summary>
        /// Sets the filter to be used to exclude data from the collection.
        /// </summary>
        /// <value>The filter string used to exclude items from the collection.</value>
        string IBindingListView.Filter
        {
            get
            {
                throw new NotImplementedException("Filter");
            }
            set
            {
                throw new NotImplementedException("Filter");
            }
        }

        /// <summary>
        /// Removes the active filter, if one exists, on the collection.
        /// </summary>
        void IBindingListView.RemoveFilter()
        {
            throw new NotImplementedException("RemoveFilter");
        }

        /// <summary>
        /// Gets a value indicating whether the collection of data items supports advanced
        /// sorting.
        /// </summary>
        /// <value>True if the source tree supports sorting; otherwise, false.</value>
        bool IBindingListView.SupportsAdvancedSorting
        {
            get
            {
                return(this.RootTreeView.SupportsSorting);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the collection of data items supports
        /// filtering.
        /// </summary>
        /// <value>Always false, TreeGridViewDataSource does not support filtering.</value>
        bool IBindingListView.SupportsFiltering
        {
            get
            {
                return (false);
            }
        }

        /// <summary>
        /// This method retrieves the parent view of a specified item associated with a
        /// position within the list.
        /// </summary>
        /// <param name="objItem">The object within the list.</param>
        /// <returns>The parent view of the specified object.</returns>
        private IBindingList GetParentView(object objItem)
        {
            // The item must be in the view. For an item with no state this throws, since
            // GetItemViewState returns null.
            ItemViewState objItemState = GetItemViewState(objItem);
            return (objItemState.ParentView);
        }

        /// <summary>
        /// Cancels the pending add new operation. This method must convert the index
        /// received from an IBindingList to an index that is appropriate for the TreeListView
        /// grid.
        /// </summary>
        /// <param name="itemIndex">Index within the view for which the add operation is being
        /// canceled.</param>
        void ICancelAddNew.CancelNew(int itemIndex)
        {
            // Convert index to appropriate InsertAt area. Since
            // the view doesn't really know about the grid and we need
            // to let it cancel the add that it expects to do at itemIndex

            // The item to be "cancelled"
            object objItem = this.Items[itemIndex];

            // Get the parent view from the item
            IBindingList objParentView = GetParentView(objItem);

            // Convert to cancel new only when the view supports it
            if (objParentView is ICancelAddNew)
            {
                // Get the actual index from the parent view by using its object reference
                int intItemViewIndex = objParentView.IndexOf(objItem);
                ((ICancelAddNew)objParentView).CancelNew(intItemViewIndex);
            }
            else
            {
                // Cancelling is delegated to the item's own sibling list. A list without
                // ICancelAddNew support causes an exception rather than a silent no-op.
                throw new ApplicationException("Invalid view!");
            }
        }

        /// <summary>
        /// Ends the add new pending transaction.
        /// </summary>
        /// <param name="itemIndex">Index within the view for which the add operation is being
        /// ended.</param>
        void ICancelAddNew.EndNew(int itemIndex)
        {
            // Convert to pending add if view supports
            object objItem = this.Items[itemIndex];

            // itemIndex is a grid row. It is turned into the item's index in its parent list
            // before EndNew is forwarded.
            IBindingList objParentView = GetParentView(objItem);
            if (objParentView is ICancelAddNew)
            {
                int intItemViewIndex = objParentView.IndexOf(objItem);
                ((ICancelAddNew)objParentView).EndNew(intItemViewIndex);
            }
            else
            {
                // As with CancelNew, the parent list must support ICancelAddNew or EndNew fails.
                throw new ApplicationException("Invalid view!");
            }
        }

        /// <summary>
        /// This method destroys and deletes the object references.
        /// </summary>
        /// <param name="bIsDisposing">True when destroying managed and unmanaged
        /// resources; false when destroying unmanaged resources.</param>
        protected override void Dispose(bool bIsDisposing)
        {
            if (this.IsDisposed == false)
            {
                if (bIsDisposing == true)
                {
                    // Perform deterministic destruction here...
                    if (m_objRoot != null)
                    {
                        // The handler is detached before the root is disposed, so no tree events
                        // reach a half-disposed source.
                        m_objRoot.TreeChanged -= new BindingTreeViewChangedEventHandler(Root_TreeChanged);
                        // This source owns the root tree and disposes it along with itself.
                        m_objRoot.Dispose();
                        m_objRoot = null;
                    }

                    if (m_objItems != null)
                    {
                        // The flattened list is dropped without being cleared. Callers that kept
                        // it still see its last rows.
                        m_objItems = null;
                    }

                    if (m_objViewState != null)
                    {
                        // States are disposed while the map still exists, and then the map is
                        // released.
                        DestroyViewState();
                        m_objViewState = null;
                    }

                    m_objRootChildren = null;

                    // Clearing the event drops every grid subscriber, so nothing still subscribed
                    // is kept alive by this object.
                    ListChanged = null;
                }
            }
            base.Dispose(bIsDisposing);
        }

        /// <summary>
        /// This method indicates whether the size of the source tree is fixed. The maximum
        /// number of supported elements is subject to change within the data source.
        /// </summary>
        public virtual bool IsFixedSize
        {
            get
            {
                return (this.RootTreeView.IsFixedSize);
            }
        }
        
        /// <summary>
        /// This method indicates whether the source tree is read-only. The
        /// data source could be represented in any format necessary. The format,
        /// or type of storage that the data source uses is subject to change. It
        /// could originally have been a plain text file and then changed into a 
        /// binary object serialized and stored within a database.
        /// </summary>
        public virtual bool IsReadOnly
        {
            get
            {
                return (this.RootTreeView.IsReadOnly);
            }
        }

        /// <summary>
        /// This method gets a collection of dynamically
        /// allocated property descriptors that can be used to track the state of
        /// the tree. The tree source may implement a collection of properties
        /// that generically describe the tree's structure and nodes.
        /// </summary>
        /// <remarks>Similar to the Control class' Tag property.</remarks>
        public virtual BindingTreeViewPropertyCollection Properties
        {
            get
            {
                return (this.RootTreeView.Properties);
            }
        }

        /// <summary>
        /// This method retrieves a list of properties designated for the
        /// nodes within the tree source. The properties returned will allow
        /// the retrieval of the values of the bound data that describe
        /// each node within the tree. Thereby, allowing the data consumer
        /// to cache the values associated with the columns displayed without
        /// requesting node values every time a node is drawn or refreshed.
        /// The consumer could subscribe to the tree source and when
        /// it notifies the data consumer that an event occurs, the
        /// consumer could then communicate back to the source the
        /// objects that have become invalidated and update the nodes that
        /// are actually visible at the current point.
        /// </summary>
        public virtual PropertyDescriptorCollection GetChildrenProperties()
        {
            return (this.RootTreeView.GetChildrenProperties());
        }

        /// <summary>
        /// This method retrieves all the children underneath the root
        /// of the tree.
        /// </summary>
        public virtual IBindingList GetRootChildren()
        {
            return (this.RootTreeView.GetRootChildren());
        }

        /// <summary>
        /// This method retrieves the number of children underneath the root
        /// of the tree.
        /// </summary>
        /// <returns>0 if no children found; otherwise, the number of root children.</returns>
        public virtual int GetRootChildrenCount()
        {
            return (this.RootTreeView.GetRootChildrenCount());
        }

        /// <summary>
        /// This method determines whether a specicifed node
        /// has any children. The node belongs to this tree.
        /// </summary>
        /// <param name="objNode">A node for which to determine
        /// whether any children.</param>
        public virtual bool SupportsChildren(object objNode)
        {
            return (this.RootTreeView.SupportsChildren(objNode));
        }

        /// <summary>
        /// This method returns the children of a specified
        /// node of this tree.
        /// </summary>
        /// <param name="objNode">The node from which to retrieve
        /// all children underneath itself.</param>
        /// <returns>A list of children for the specified node.</returns>
        public virtual IBindingList GetChildren(object objNode)
        {
            return (this.RootTreeView.GetChildren(objNode));
        }

        /// <summary>
        /// This method retrieves the number of children within a node.
        /// </summary>
        /// <param name="objNode">The node.</param>
        /// <returns>The number of children within a node.</returns>
        public virtual int GetChildrenCount(object objNode)
        {
            return (this.RootTreeView.GetChildrenCount(objNode));
        }

        /// <summary>
        /// This method returns the parent of a specified
        /// node of this tree. The parent is null when
        /// it is at the root of the tree.
        /// </summary>
        /// <param name="objNode">The object for which to
        /// retrieve the parent.</param>
        /// <returns>The parent of the specified template.</returns>
        public virtual object GetParent(object objNode)
        {
            return (this.RootTreeView.GetParent(objNode));
        }

        /// <summary>
        /// Determines whether a specified node is visible
        /// within the tree source.
        /// </summary>
        /// <param name="objNode">The node to test for
        /// visibility.</param>
        /// <returns>True if visible; otherwise, false.</returns>
        public virtual bool IsVisible(object objNode)
        {
            return (this.RootTreeView.IsVisible(objNode));
        }

        /// <summary>
        /// This method retrieves the level of a node 
        /// within the tree hierarchy where 0 is the
        /// root node and the greater the level the
        /// greater the depth within the tree.
        /// </summary>
        /// <remarks>This method can return a value
        /// based on the implementation. For example,
        /// for a linked list the values returned could
        /// either begin at 0 or 1. It is up to the
        /// implementation to define where a list of
        /// nodes begin from a called called API begins
        /// at 0 or 1. Typically, one implementation is 
        /// used within the data consumer, a tree list view.</remarks>
        /// <param name="objNode">The node for which to
        /// retrieve its level within the tree.</param>
        /// <returns>The level of the specified node(s).</returns>
        public virtual int GetLevel(object objNode)
        {
            return (this.RootTreeView.GetLevel(objNode));
        }

        /// <summary>
        /// This method retrieves the index of the specified node.
        /// </summary>
        /// <param name="objNode">The node for which to
        /// retrieve its index within the tree.</param>
        /// <returns>The index of the specified node(s).</returns>
        public virtual int GetIndex(object objNode)
        {
            return (this.RootTreeView.GetIndex(objNode));
        }

        /// <summary>
        /// This method determines whether an image is supported with
        /// respect to the measurements given.
        /// </summary>
        public virtual bool SupportsImage(BindingTreeViewImageEventArgs e)
        {
            return (this.RootTreeView.SupportsImage(e));
        }

        /// <summary>
        /// This method retrieves the size in which a node's image
        /// will be drawn.
        /// </summary>
        /// <remarks>Implementers of this method could base the size
        /// off some higher statistical process such as the overall
        /// measure of the cell in which the text or image will be drawn,
        /// or a user defined measurement based solely on a word length.
        /// </remarks>
        /// <param name="e">Arguments associated with the image.</param>
        public virtual Size GetImageSize(BindingTreeViewImageEventArgs e)
        {
            return (this.RootTreeView.GetImageSize(e));
        }

        /// <summary>
        /// This method paints an image that is to be displayed
        /// within a node.
        /// </summary>
        /// <param name="e">Arguments associated with the image
        /// as well as the drawing context to measure.</param>
        public virtual void PaintImage(BindingTreeViewPaintImageEventArgs e)
        {
            this.RootTreeView.PaintImage(e);
        }

        /// <summary>
        /// This method determines whether the specified node can be removed.
        /// </summary>
        /// <param name="objNode">The node to check for removal.</param>
        /// <returns>True if the node can be removed; otherwise, false.</returns>
        public virtual bool CanRemove(object objNode)
        {
            return (this.RootTreeView.CanRemove(objNode));
        }

        /// <summary>
        /// This method determines whether the specified node can be removed.
        /// </summary>
        /// <param name="intIndex">The index of the node to check for removal.</param>
        /// <returns>True if the node can be removed; otherwise, false.</returns>
        public bool CanRemove(int intIndex)
        {
            // intIndex is a grid row, not an index in a sibling list.
            return (CanRemove(this.Items[intIndex]));
        }

        /// <summary>
        /// This method attempts to expand a node, returning a flag indicating
        /// whether the node was actually expanded.
        /// </summary>
        /// <param name="objNode">The node to expand.</param>
        /// <returns>True if the node was successfully expanded; otherwise, false.</returns>
        public virtual bool Expand(object objNode)
        {
            return (this.RootTreeView.Expand(objNode));
        }

        /// <summary>
        /// This method attempts to collapse a node, returning a flag indicating
        /// whether the node was actually collapsed.
        /// </summary>
        /// <param name="objNode">The node to collapse.</param>
        /// <returns>True if the node was successfully collapsed; otherwise, false.</returns>
        public virtual bool Collapse(object objNode)
        {
            return (this.RootTreeView.Collapse(objNode));
        }

        /// <summary>
        /// This method retrieves a value indicating whether a node is expanded.
        /// </summary>
        /// <param name="objNode">The node to test for expansion.</param>
        /// <returns>True if the node is expanded; otherwise, false.</returns>
        public virtual bool IsExpanded(object objNode)
        {
            return (this.RootTreeView.IsExpanded(objNode));
        }

        /// <summary>
        /// This method determines whether a node may be expanded.
        /// </summary>
        /// <param name="objNode">The node to test for expandability.</param>
        /// <returns>True if the node may be expanded; otherwise, false.</returns>
        public virtual bool CanExpand(object objNode)
        {
            return (this.RootTreeView.CanExpand(objNode));
        }

        /// <summary>
        /// This method determines whether a node may be collapsed.
        /// </summary>
        /// <param name="objNode">The node to test for collapsibility.</param>
        /// <returns>True if the node may be collapsed; otherwise, false.</returns>
        public virtual bool CanCollapse(object objNode)
        {
            return (this.RootTreeView.CanCollapse(objNode));
        }

        /// <summary>
        /// This method attempts to expand a tree by specifying the level up to
        /// which nodes will be expanded.
        /// </summary>
        /// <param name="intLevel">The level to expand which includes the children.</param>
        /// <seealso cref="GetLevel(object)"/>
        public virtual void ExpandLevel(int intLevel)
        {
            this.RootTreeView.ExpandLevel(intLevel);
        }

        /// <summary>
        /// This method attempts to expand a tree in its entirety.
        /// </summary>
        public virtual void ExpandAll()
        {
            this.RootTreeView.ExpandAll();
        }

        /// <summary>
        /// This method attempts to collapse an entire tree.
        /// </summary>
        public virtual void CollapseAll()
        {
            this.RootTreeView.CollapseAll();
        }

        /// <summary>
        /// Resets a tree. This is used when a large number of changes have
        /// occurred, and handling individual changes is not necessary. An
        /// example is when the root of the tree is changed. Everything has changed
        /// so the notification may take a long time if all events are generated.
        /// </summary>
        public virtual void Reset()
        {
            this.RootTreeView.Reset();
        }

        /// <summary>
        /// This method asynchronously ensures that all objects have been fully loaded until the
        /// callback method responds stating to continue.
        /// </summary>
        /// <param name="objProvider">The invoke provider where the asynchronous operations start.</param>
        public void EnsureLoaded(IAsyncInvokeProvider objProvider)
        {
            using (IAsyncInvokeManager objInvokes = objProvider.CreateInvokeManager())
            {
                this.EnsureLoadedAsync(objInvokes);
                // This blocks until every queued load and its callback finish or are aborted.
                objInvokes.WaitAllCompletedOrAborted(EAsyncInvokeWaitMode.MethodAndCallback);
                // The using block disposes the manager even if the wait throws.
                objInvokes.EndInvoke();
            }
        }

        /// <summary>
        /// This method ensures that all objects have been fully loaded until the
        /// callback method responds stating to continue.
        /// </summary>
        /// <param name="objInvokes">The asynchronous invokes to manage. Typically, the invokes
        /// are managed by the node objects themselves.</param>
        /// <remarks>
        /// This method should not ensure that items further beneath those visible are loaded. Only
        /// the nodes currently loaded should be the nodes with the invokes appended; otherwise, it
        /// could result in a large iteration of asynchronous invokes.
        /// </remarks>
        public virtual void EnsureLoadedAsync(IAsyncInvokeProvider objInvokes)
        {
            this.RootTreeView.EnsureLoadedAsync(objInvokes);
        }

        /// <summary>
        /// This method ensures that all objects below a specified node have been fully loaded until the
        /// callback method responds stating to continue.
        /// </summary>
        /// <param name="objInvokes">The asynchronous invokes to manage. Typically, the invokes
        /// are managed by the node objects themselves.</param>
        /// <param name="objNode">The node for which to load its children.</param>
        public virtual void EnsureLoadedAsync(IAsyncInvokeProvider objInvokes, object objNode)
        {
            this.RootTreeView.EnsureLoadedAsync(objInvokes, objNode);
        }

        /// <summary>
        /// This method determines whether the children of the specified node are required to be
        /// loaded.
        /// </summary>
        /// <param name="objNode">The node to test for loading status.</param>
        public virtual bool IsLoadingRequired(object objNode)
        {
            return (this.RootTreeView.IsLoadingRequired(objNode));
        }

        /// <summary>
        /// Sorts the tree using a collection of sort descriptors.
        /// </summary>
        /// <param name="objSortDescriptors">The collection of sort descriptions.</param>
        /// <remarks>
        /// This method should also raise the PrepareSort event to all necessary nodes.
        /// </remarks>
        /// <seealso cref="PrepareSort"/>
        public virtual void ApplySort(ListSortDescriptionCollection objSortDescriptors)
        {
            this.RootTreeView.ApplySort(objSortDescriptors);
        }

        /// <summary>
        /// Removes the sort from the tree and restores the natural
        /// order in which the non-sorted items would be displayed.
        /// </summary>
        public virtual void RemoveSort()
        {
            this.RootTreeView.RemoveSort();
        }

        /// <summary>
        /// Gets a value indicating whether the tree has been sorted by
        /// any arbitrary ordinal, or directional ordinance.
        /// </summary>
        /// <value>True if the tree has been sorted; otherwise, false.</value>
        public virtual bool IsSorted
        {
            get
            {
                return (this.RootTreeView.IsSorted);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the tree supports the
        /// ApplySort operation.
        /// </summary>
        /// <value>True if the tree supports sorting; otherwise, false.</value>
        public virtual bool SupportsSorting
        {
            get
            {
                return (this.RootTreeView.SupportsSorting);
            }
        }

        /// <summary>
        /// Gets a collection of sort descriptions.
        /// </summary>
        /// <value>A collection of sort descripiton objects.</value>
        public virtual ListSortDescriptionCollection SortDescriptions
        {
            get
            {
                return (this.RootTreeView.SortDescriptions);
            }
        }

        /// <summary>
        /// This event is raised whenever the structure of the tree
        /// is changing.
        /// </summary>
        public virtual event BindingTreeViewChangingEventHandler TreeChanging
        {
            add
            {
                // Handlers are added to the root tree directly, so the sender they see is the tree
                // and not this source.
                this.RootTreeView.TreeChanging += value;
            }
            remove
            {
                this.RootTreeView.TreeChanging -= value;
            }
        }

        /// <summary>
        /// This event is raised whenever the structure of the tree
        /// has changed.
        /// </summary>
        public virtual event BindingTreeViewChangedEventHandler TreeChanged
        {
            add
            {
                // Subscribers attach to the same tree event this source handles, and the tree
                // decides the order in which handlers run.
                this.RootTreeView.TreeChanged += value;
            }
            remove
            {
                this.RootTreeView.TreeChanged -= value;
            }
        }

        /// <summary>
        /// This event is raised before a node is sorted and providers
        /// a chance to respond by notifying the source tree of the
        /// columns used for sorting.
        /// </summary>
        public virtual event BindingTreeViewPrepareSortEventHandler PrepareSort
        {
            add
            {
                this.RootTreeView.PrepareSort += value;
            }
            remove
            {
                this.RootTreeView.PrepareSort -= value;
            }
        }

        /// <summary>
        /// Returns the PropertyDescriptorCollection that represents the properties on each item
        /// used to bind data.
        /// </summary>
        /// <param name="listAccessors">An array of PropertyDescriptor objects to find in the collection as
        /// bindable. This can be a null reference (Nothing in Visual Basic).</param>
        /// <returns>The PropertyDescriptorCollection that represents the properties on each item
        /// used to bind data.</returns>
        PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            // The accessors are ignored. The columns always come from the tree's node properties.
            return (GetChildrenProperties());
        }

        /// <summary>
        /// Returns the name of the list.
        /// </summary>
        /// <param name="listAccessors">An array of PropertyDescriptor objects, for which the list name is
        /// returned. This can be a null reference (Nothing in Visual Basic).</param>
        /// <returns>The name of the list.</returns>
        /// <remarks>GetListName is used only when a null reference (Nothing in Visual Basic) is passed as
        /// the listAccessors parameter of the GetItemProperties method.</remarks>
        string ITypedList.GetListName(PropertyDescriptor[] listAccessors)
        {
            return (null);
        }
     
        /// <summary>
        /// This class represents a state for a tree node that will be stored within the
        /// data source cache.
        /// </summary>
        private class ItemViewState : DisposableObject
        {
            /// <summary>
            /// This field stores the parent tree view where the item exists.
            /// </summary>
            private IBindingList m_objParentView;

            public ItemViewState()
            {
            }

            /// <summary>
            /// This property gets or sets the parent tree view where the item exists.
            /// </summary>
            public IBindingList ParentView
            {
                get
                {
                    return (m_objParentView);
                }
                set
                {
                    m_objParentView = value;
                }
            }

            protected override void Dispose(bool bIsDisposing)
            {
                if (this.IsDisposed == false)
                {
                    if (bIsDisposing == true)
                    {
                        // Only the reference is dropped. The parent list belongs to the tree and
                        // is not disposed here.
                        m_objParentView = null;
                    }
                }
                base.Dispose(bIsDisposing);
            }
        }
    }
}
