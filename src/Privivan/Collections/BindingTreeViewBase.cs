/*
 * Presents a set of bound lists as a tree. The root list comes from the constructor, and each
 * node's child list is fetched from the subclass through GetChildrenCore the first time it is
 * asked for, then cached. A dictionary keyed by node holds one ChildState per loaded node, with
 * its parent, expanded flag, cached child list and cached depth. A node gets a state as soon as
 * the list that holds it is loaded. ListChanged from the root and from each loaded child list that
 * supports change notification is relayed as TreeChanging/TreeChanged pairs and keeps that
 * dictionary in step. Sorting, expanding, collapsing, resetting and async loading walk the loaded
 * tree recursively, while subclasses supply child lists, images and the expand/collapse rules.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;

using Privivan;
using Privivan.Undo;
using Privivan.Ui;
using Privivan.Runtime;

namespace Privivan.Collections
{
	public abstract class BindingTreeViewBase : DisposableObject, IBindingTreeView
	{
		#region Constants

		/// <summary>
		/// Depth limit for ExpandAll and CollapseAll: the lists at levels 0 through 100 are walked,
		/// so nodes deeper than that keep their current expanded state.
		/// </summary>
		public const int MaxLevels = 100;

		#endregion

		#region ChildState

		/// <summary>
		/// Per-node bookkeeping stored in States; disposing it also disposes the cached child list
		/// if that list is IDisposable.
		/// </summary>
		private class ChildState : DisposableObject
		{
			#region Fields

			/// <summary>
			/// Marks Level as not yet computed; IsValidLevel is true only for values of zero or
			/// more.
			/// </summary>
			private const int INVALID_LEVEL = -1;

			private object m_objNode;
			private bool m_bIsExpanded;
			/// <summary>
			/// Null until GetChildren first loads the node's children; afterwards it is the list
			/// GetChildren returns and the one sorting recurses into.
			/// </summary>
			private IBindingList m_objChildrenView;
			// Performance considerations: Each node has it's parent stored in it's respective data object.
			// Due to the fact some many users of this component keep the root node separately without
			// any relationship to the real tree of nodes we store this information redundantly here.
			private object m_objParent;
			// The level is stored to avoid having to recalculate it each time we require it.
			private int m_intLevel = INVALID_LEVEL;

			#endregion

			#region Construction/Destruction

			/// <summary>
			/// objParent is null for nodes of the root list; the level starts invalid and is
			/// computed lazily by GetLevel.
			/// </summary>
			public ChildState(object objNode, object objParent)
			{
				m_objNode = objNode;
				m_objParent = objParent;
			}

			#endregion

			#region Properties

			public object Node
			{
				get
				{
					return m_objNode;
				}
			}

			public object Parent
			{
				get
				{
					return m_objParent;
				}
			}

			public bool IsExpanded
			{
				get
				{
					return m_bIsExpanded;
				}
				set
				{
					m_bIsExpanded = value;
				}
			}

			public IBindingList ChildrenView
			{
				get
				{
					return m_objChildrenView;
				}
				set
				{
					m_objChildrenView = value;
				}
			}

			public int Level
			{
				get
				{
					return m_intLevel;
				}
				set
				{
					m_intLevel = value;
				}
			}

			public bool IsValidLevel
			{
				get
				{
					return (m_intLevel >= 0);
				}
			}

			#endregion

			/// <summary>
			/// References are dropped only when called from Dispose(); DestroyChildStateInternal
			/// detaches the tree's ListChanged handler from the child list before calling this.
			/// </summary>
			protected override void Dispose(bool bIsDisposing)
			{
				if (!base.IsDisposed)
				{
					if (bIsDisposing)
					{
						if (m_objChildrenView != null)
						{
							IDisposable objDisposable = m_objChildrenView as IDisposable;
							if (objDisposable != null)
								objDisposable.Dispose();
							m_objChildrenView = null;
						}
						m_objNode = null;
						m_objParent = null;
					}
				}
				base.Dispose(bIsDisposing);
			}
		}

		#endregion

		#region Constructor

		/// <summary>
		/// States for the root nodes are created before the handler is attached, the same order
		/// GetChildren uses for child lists; objRootChildren must not be null because its Count is
		/// read at once.
		/// </summary>
		protected BindingTreeViewBase(IBindingList objRootChildren)
		{
			m_objRootChildren = objRootChildren;
			LoadChildrenStatesInternal(m_objRootChildren, null);

			if (m_objRootChildren.SupportsChangeNotification)
				m_objRootChildren.ListChanged += new ListChangedEventHandler(Children_ListChanged);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Created on first access of Properties; its add and remove events clear the descriptor
		/// collection cached by GetChildrenProperties.
		/// </summary>
		private BindingTreeViewPropertyCollection m_objProperties;

		private void Properties_PropertyAdded(object sender, EventArgs e)
		{
			//Invalidate our cached property descriptors
		m_objChildrenPropertyDescriptors = null;
		}
		private void Properties_PropertyRemoved(object sender, EventArgs e)
		{
			//Invalidate our cached property descriptors
		m_objChildrenPropertyDescriptors = null;
		}

		/// <summary>
		/// Lazy creation attaches the two handlers exactly once; Dispose detaches them again.
		/// </summary>
		public BindingTreeViewPropertyCollection Properties
		{
			get
			{
				if (m_objProperties == null)
				{
					m_objProperties = new BindingTreeViewPropertyCollection();
					m_objProperties.PropertyAdded += new EventHandler(Properties_PropertyAdded);
					m_objProperties.PropertyRemoved += new EventHandler(Properties_PropertyRemoved);
				}
				return m_objProperties;
			}
		}

		#endregion

		#region Methods

		//HACK: We don't maintain a reference of a view to the node which represents that view
		// for spatial reasons, so we retrieve that view.
		private object GetListOwner(IBindingList objList)
		{
			// The root list is owned by no state: its nodes have no parent.
			if (object.ReferenceEquals(objList, m_objRootChildren))
				return null;
			{
				// This is a linear scan over all states, so each added item costs O(number of
				// loaded nodes).
				foreach (ChildState objState in States.Values)
				{
					// Only lists already cached by GetChildren can match, so a list whose owner
					// state was destroyed falls through to the exception.
					if (object.ReferenceEquals(objState.ChildrenView, objList))
						return objState.Node;
				}
			}

			throw new ArgumentException("No owner found for the list!", "objList");
		}

		/// <summary>
		/// Relays list changes as TreeChanging and TreeChanged pairs. The undo state comes from
		/// UIListChangedEventArgs; a plain ListChangedEventArgs carries none.
		/// </summary>
		private void Children_ListChanged(object sender, ListChangedEventArgs e)
		{
			// The handler is attached only to the root list and to child views, all of them
			// IBindingList, so sender is always one of those.
			IBindingList objList = (IBindingList)sender;

			UIListChangedEventArgs objUIEventArgs = e as UIListChangedEventArgs;
			EUndoRedoMode intUndoState = (objUIEventArgs != null) ? objUIEventArgs.UndoState : EUndoRedoMode.None;
			// Only three change types are handled; Reset, ItemMoved and the descriptor changes
			// fall through the switch and raise nothing.
			switch (e.ListChangedType)
			{
				// TreeChanging fires before the new node has a state and TreeChanged after it, so
				// only TreeChanged handlers can query its parent or level.
				case ListChangedType.ItemAdded:
				{
					// obtain the node
					object objNode = objList[e.NewIndex];

					OnTreeChanging(new BindingTreeViewChangingEventArgs(
						EBindingTreeViewChangeType.ItemAdd, objList, e.NewIndex, objNode,
							intUndoState));

					// obtain the children list
					object objOwner = GetListOwner(objList);

					ChildState objState;
					// A node that already has a state is not added again, so Dictionary.Add cannot
					// throw for a duplicate key; its stored parent stays unchanged.
					if (!States.TryGetValue(objNode, out objState))
						objState = CreateChildStateInternal(objNode, objOwner);

					OnTreeChanged(new BindingTreeViewChangedEventArgs(
						EBindingTreeViewChangeType.ItemAdd, objList, e.NewIndex, objNode,
						intUndoState));
					break;
				}
				// The removed item is no longer at NewIndex, so it can only come from
				// UIListChangedEventArgs.Item; with plain args both events carry a null node and
				// no state is removed.
				case ListChangedType.ItemDeleted:
				{
					object objNode = objUIEventArgs?.Item;

					OnTreeChanging(new BindingTreeViewChangingEventArgs(
						EBindingTreeViewChangeType.ItemDelete, objList, e.NewIndex, objNode,
						intUndoState));
					OnTreeChanged(new BindingTreeViewChangedEventArgs(
						EBindingTreeViewChangeType.ItemDelete, objList, e.NewIndex, objNode,
						intUndoState));

					// Removed only after TreeChanged, so listeners can still look the node up;
					// only this node's own state is destroyed, and its cached child view is
					// detached and disposed.
					if (objNode != null)
						DestroyChildStateByNodeInternal(objNode);
					break;
				}
				// Only visible nodes whose changed property is one of the configured tree
				// properties are reported, or that changed as a whole (no property, e.g. a reset
				// item). Other changes are dropped silently.
				case ListChangedType.ItemChanged:
				{
					// obtain the node
					object objNode = objList[e.NewIndex];
					// check if the node is visible
					if (IsVisible(objNode))
					{
						PropertyDescriptorCollection objItemProperties = GetChildrenProperties();
						// Lookup is by name only, so the raised events carry the tree's own
						// descriptor from GetChildrenProperties instead of the list's descriptor.
						PropertyDescriptor objItemProperty = (e.PropertyDescriptor == null) ? null : GetPropertyByName(objItemProperties, e.PropertyDescriptor.Name);

						if ((objItemProperty != null) || (e.PropertyDescriptor == null))
						{
							OnTreeChanging(new BindingTreeViewChangingEventArgs(
								EBindingTreeViewChangeType.ItemChange, objList,
								e.NewIndex, objItemProperty, objNode, intUndoState));
							OnTreeChanged(new BindingTreeViewChangedEventArgs(
								EBindingTreeViewChangeType.ItemChange, objList,
								e.NewIndex, objItemProperty, objNode, intUndoState));
						}
					}
					break;
				}
			}
		}

		#endregion

		#region Events

		/// <summary>
		/// field: NonSerialized keeps the subscriber delegates out of serialized state.
		/// </summary>
		[field: NonSerialized]
		public event BindingTreeViewChangingEventHandler TreeChanging;
		[field: NonSerialized]
		public event BindingTreeViewChangedEventHandler TreeChanged;
		[field: NonSerialized]
		public event BindingTreeViewPrepareSortEventHandler PrepareSort;

		protected virtual void OnTreeChanging(BindingTreeViewChangingEventArgs e)
		{
			if (TreeChanging != null)
				TreeChanging(this, e);
		}

		protected virtual void OnTreeChanged(BindingTreeViewChangedEventArgs e)
		{
			if (TreeChanged != null)
				TreeChanged(this, e);
		}

		/// <summary>
		/// Subscribers may edit the child sort descriptions in place; ApplySortChildViewInternal
		/// applies whatever is left after this returns.
		/// </summary>
		protected virtual void OnPrepareSort(BindingTreeViewPrepareSortEventArgs e)
		{
			if (PrepareSort != null)
				PrepareSort(this, e);
		}
		#endregion

		#region IBindingInterface Members

		private bool m_bAllowNew = true;
		private bool m_bAllowEdit = true;
		private bool m_bAllowRemove = true;

		public bool AllowNew
		{
			get
			{
				return true;
			}
			set
			{
				m_bAllowNew = value;
			}
		}

		public bool AllowEdit
		{
			get
			{
				return true;
			}
			set
			{
				m_bAllowEdit = value;
			}
		}

		public bool AllowRemove
		{
			get
			{
				return m_bAllowRemove;
			}
			set
			{
				m_bAllowRemove = value;
			}
		}

		/// <summary>
		/// The node itself and its parent, when each implements ITreeViewNode, can both veto
		/// removal; other nodes are removable, and root nodes have no parent, so only their own
		/// CanRemove counts.
		/// </summary>
		public virtual bool CanRemove(object objNode)
		{
			ValidateLoaded(objNode);

			// CanRemove
			ITreeViewNode objTreeViewNode = objNode as ITreeViewNode;
			if ((objTreeViewNode != null) && (!objTreeViewNode.CanRemove))
				return false;

			// Parent's CanRemoveChildNode
			ITreeViewNode objParentTreeViewNode = this.GetParent(objNode) as ITreeViewNode;
			if ((objParentTreeViewNode != null) && (!objParentTreeViewNode.CanRemoveChildNode(objNode)))
				return false;

			return true;
		}

		/// <summary>
		/// Set by ApplySort and cleared by RemoveSort; GetChildren reapplies the stored sort to
		/// each child list loaded later.
		/// </summary>
		private bool m_bIsSorted;
		private ListSortDescriptionCollection m_objSortDescriptions;

		public bool IsSorted
		{
			get
			{
				return m_bIsSorted;
			}
		}

		public ListSortDescriptionCollection SortDescriptions
		{
			get
			{
				return m_objSortDescriptions;
			}
		}

		private bool m_bSupportsSorting = true;
		public bool SupportsSorting
		{
			get
			{
				return m_bSupportsSorting;
			}
			set
			{
				m_bSupportsSorting = value;
			}
		}

		/// <summary>
		/// The sort is stored before TreeChanging, so its handlers already see IsSorted true; only
		/// lists already loaded are sorted here, and lists loaded later are sorted in GetChildren.
		/// </summary>
		public void ApplySort(ListSortDescriptionCollection objSortDescriptions)
		{
			// Save the sort
			m_objSortDescriptions = objSortDescriptions;
			m_bIsSorted = true;

			OnTreeChanging(new BindingTreeViewChangingEventArgs(
				EBindingTreeViewChangeType.ApplySort, EUndoRedoMode.None));

			// Apply the sort
			ApplySortChildViewInternal(this.m_objRootChildren);

			OnTreeChanged(new BindingTreeViewChangedEventArgs(EBindingTreeViewChangeType.ApplySort, EUndoRedoMode.None));
		}

		/// <summary>
		/// Unlike ApplySort, the state is cleared after TreeChanging, so its handlers still see the
		/// old sort.
		/// </summary>
		public void RemoveSort()
		{
			OnTreeChanging(new BindingTreeViewChangingEventArgs(EBindingTreeViewChangeType.RemoveSort, EUndoRedoMode.None));

			m_objSortDescriptions = null;
			m_bIsSorted = false;

			RemoveSortChildView(this.m_objRootChildren);

			OnTreeChanged(new BindingTreeViewChangedEventArgs(EBindingTreeViewChangeType.RemoveSort, EUndoRedoMode.None));
		}

		public bool IsFixedSize
		{
			get
			{
				return !IsReadOnly;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return (!AllowNew) && (!AllowRemove);
			}
		}

		/// <summary>
		/// Built once by GetChildrenProperties and reset to null whenever a property is added to or
		/// removed from Properties.
		/// </summary>
		private PropertyDescriptorCollection m_objChildrenPropertyDescriptors;

		/// <summary>
		/// Builds one BindingTreeViewPropertyDescriptor per configured property, in Properties
		/// order, as a read-only collection; with no properties it is empty, so ItemChanged events
		/// that name a property are never relayed.
		/// </summary>
		public PropertyDescriptorCollection GetChildrenProperties()
		{
			if (m_objChildrenPropertyDescriptors == null)
			{
				// transform the TreeViewNodeProperty collection into PropertyDescriptors
				PropertyDescriptor[] objItemPropertyDescriptors =
					new BindingTreeViewPropertyDescriptor[Properties.Count];
				{
					for (int intPropertyIndex = 0; intPropertyIndex < Properties.Count; intPropertyIndex++)
					{
						BindingTreeViewProperty objProperty = Properties[intPropertyIndex];
						BindingTreeViewPropertyDescriptor objNodePropertyDescriptor
							= new BindingTreeViewPropertyDescriptor(objProperty);
						objItemPropertyDescriptors[intPropertyIndex] = objNodePropertyDescriptor;
					}
				}
				m_objChildrenPropertyDescriptors =
					new PropertyDescriptorCollection(objItemPropertyDescriptors, true);
			}
			return m_objChildrenPropertyDescriptors;
		}

		/// <summary>
		/// Set by the constructor and nulled by Dispose.
		/// </summary>
		private IBindingList m_objRootChildren;
		public IBindingList GetRootChildren()
		{
			return m_objRootChildren;
		}

		public int GetRootChildrenCount()
		{
			return m_objRootChildren.Count;
		}

		/// <summary>
		/// Returns the parent recorded when the state was created, which is null for root nodes.
		/// </summary>
		public object GetParent(object objNode)
		{
			ChildState objState = GetChildStateInternal(objNode);
			return objState.Parent;
		}

		private IBindingList GetParentView(object objNode)
		{
			object objParent = GetParent(objNode);
			if (objParent == null)
				return this.m_objRootChildren;

			return GetChildren(objParent);
		}
		
		/// <summary>
		/// Root nodes are level 0 and each ancestor adds one; e.g. for C under B under root node A,
		/// the loop visits B, then A, and stores 2. The cached value lasts until the state is
		/// recreated, for instance by Reset.
		/// </summary>
		public int GetLevel(object objNode)
		{
			ValidateLoaded(objNode);
			// The level is determined by tracking the levels of the parents and summarizing those to the
			// own level

			// Read the level from the state
			ChildState objState = GetChildStateInternal(objNode);

			// If the value is not yet calculated...
			if (!objState.IsValidLevel)
			{
				// Count the level recursively...
				int intLevel = 0;
				object objParent = GetParent(objNode);
				while (objParent != null)
				{
					// Circular-referencing: A child is also it's parent (interitance), this would cause an endless-loop
					// => we throw a readable exception
					if (object.ReferenceEquals(objParent, objNode))
						throw new CircularReferenceException();
					objParent = GetParent(objParent);
					intLevel++;
				}
				// Save the value in the state to avoid recalculation
				objState.Level = intLevel;
			}

			return objState.Level;
		}

		/// <summary>
		/// Searches the parent's child view, loading it through GetChildren if not cached yet;
		/// IList.IndexOf yields -1 if the node is no longer in that list.
		/// </summary>
		public int GetIndex(object objNode)
		{
			ValidateLoaded(objNode);

			// Retrieve the parent or root too
			object objParent = this.GetParent(objNode);
			IBindingList objParentChildren = null;
			if (objParent != null)
				objParentChildren = this.GetChildren(objParent);
			else
				objParentChildren = this.GetRootChildren();

			// Search
			return objParentChildren.IndexOf(objNode);
		}

		#endregion

		#region ITreeViewModel Members

		#region Properties

		#endregion
		#region Methods

		/// <summary>
		/// Like GetImageSize and PaintImage, this checks the node through ValidateLoaded and then
		/// passes the args to the subclass's Core implementation.
		/// </summary>
		public bool SupportsImage(BindingTreeViewImageEventArgs e)
		{
			if (e == null)
				throw new ArgumentNullException("e");

			ValidateLoaded(e.Node);

			return SupportsImageCore(e);
		}

		protected abstract bool SupportsImageCore(BindingTreeViewImageEventArgs e);

		public Size GetImageSize(BindingTreeViewImageEventArgs e)
		{
			ValidateLoaded(e.Node);

			return GetImageSizeCore(e);
		}
		protected abstract Size GetImageSizeCore(BindingTreeViewImageEventArgs e);

		public void PaintImage(BindingTreeViewPaintImageEventArgs e)
		{
			ValidateLoaded(e.Node);

			PaintImageCore(e);
		}
		protected abstract void PaintImageCore(BindingTreeViewPaintImageEventArgs e);

		/// <summary>
		/// Returns false without raising events when the subclass forbids expanding or the node is
		/// already expanded. The flag is set before the child view is loaded, so its children have
		/// states by the time TreeChanged fires.
		/// </summary>
		public bool Expand(object objNode)
		{
			ValidateLoaded(objNode);

			if ((CanExpand(objNode)) && (!IsExpanded(objNode)))
			{
				OnTreeChanging(new BindingTreeViewChangingEventArgs(EBindingTreeViewChangeType.Expand, objNode, EUndoRedoMode.None));

				GetChildStateInternal(objNode).IsExpanded = true;

				// Fill on-demand
				if (SupportsChildren(objNode))
					GetChildren(objNode);

				OnTreeChanged(new BindingTreeViewChangedEventArgs(EBindingTreeViewChangeType.Expand,
					objNode, EUndoRedoMode.None));

				return true;
			}
			return false;
		}

		/// <summary>
		/// Mirror of Expand; it also loads the child view if that view is not cached yet, so a
		/// collapsed node can hold loaded children.
		/// </summary>
		public bool Collapse(object objNode)
		{
			if ((CanCollapse(objNode)) && (IsExpanded(objNode)))
			{
				OnTreeChanging(new BindingTreeViewChangingEventArgs(EBindingTreeViewChangeType.Collapse, objNode, EUndoRedoMode.None));

				GetChildStateInternal(objNode).IsExpanded = false;

				// Fill on-demand
				if (SupportsChildren(objNode))
					GetChildren(objNode);

				OnTreeChanged(new BindingTreeViewChangedEventArgs(EBindingTreeViewChangeType.Collapse,
					objNode, EUndoRedoMode.None));
				return true;
			}
			return false;
		}

		/// <summary>
		/// intLevel is inclusive: ExpandLevel(0) expands only the root nodes, ExpandLevel(1) also
		/// their children, and a negative value does nothing.
		/// </summary>
		public void ExpandLevel(int intLevel)
		{
			ExpandCollapseAllInternal(true, intLevel);
		}

		public void ExpandAll()
		{
			ExpandCollapseAllInternal(true, MaxLevels);
		}

		public void CollapseAll()
		{
			ExpandCollapseAllInternal(false, MaxLevels);
		}

		private void ExpandCollapseAllInternal(bool bExpand, int intMaxLevel)
		{
			IBindingList objChildren = this.GetRootChildren();
			ExpandCollapseAllInternal(objChildren, bExpand, 0, intMaxLevel);
		}

		/// <summary>
		/// Recurses whether or not the expand or collapse took place, for example when CanExpand
		/// returned false. GetChildren loads the child view of every node with children down to
		/// intMaxLevel, so CollapseAll also loads that much of the tree.
		/// </summary>
		private void ExpandCollapseAllInternal(IBindingList objList, bool bExpand, int intCurrentLevel, int intMaxLevel)
		{
			if (intCurrentLevel <= intMaxLevel)
			{
				for (int intIndex = 0; intIndex < objList.Count; intIndex++)
				{
					object objNode = objList[intIndex];
					if (SupportsChildren(objNode))
					{
						if (bExpand)
						{
							if (!IsExpanded(objNode))
								Expand(objNode);
						}
						else
						{
							if (IsExpanded(objNode))
								Collapse(objNode);
						}
						IBindingList objChildren = GetChildren(objNode);
						ExpandCollapseAllInternal(objChildren, bExpand, intCurrentLevel + 1, intMaxLevel);
					}
				}
			}
		}

		/// <summary>
		/// Nodes are reset while their states still exist, because ResetNodesInternal relies on
		/// IsLoaded and GetChildren. Then every state is destroyed, detaching and disposing the
		/// cached child views, and only the root list's states are rebuilt. Expanded flags, levels
		/// and child views are lost and reload on demand.
		/// </summary>
		public void Reset()
		{
			OnTreeChanging(new BindingTreeViewChangingEventArgs(EBindingTreeViewChangeType.Reset, EUndoRedoMode.None));

			this.ResetNodesInternal(m_objRootChildren);
			this.DestroyChildStatesInternal();
			this.LoadChildrenStatesInternal(m_objRootChildren, null);

			OnTreeChanged(new BindingTreeViewChangedEventArgs(EBindingTreeViewChangeType.Reset, EUndoRedoMode.None));
		}

		/// <summary>
		/// Skips nodes without a state and descends only where IsLoadingRequired is false, so the
		/// children of nodes still needing a load are neither fetched nor reset; GetChildren may
		/// load views that were not cached yet.
		/// </summary>
		private void ResetNodesInternal(IBindingList objNodes)
		{
			for (int intIndex = 0; intIndex < objNodes.Count; intIndex++)
			{
				object objNode = objNodes[intIndex];
				if (IsLoaded(objNode))
				{
					//NOTE: Ordering of reset call is imoportant, node should get reseted first,
					// then the children => childs should become normal after LoadingState
					// of node has been reseted

					// Reset children
					if (SupportsChildren(objNode) && !IsLoadingRequired(objNode))
					{
						IBindingList objChildren = GetChildren(objNode);
						ResetNodesInternal(objChildren);
					}

					// Reset node
					ITreeViewNode objTreeViewNode = objNode as ITreeViewNode;
					if (objTreeViewNode != null)
						objTreeViewNode.Reset();
				}
			}
		}

		/// <summary>
		/// Starts scalar loading only for nodes that implement ILoadableObject; other nodes are
		/// ignored.
		/// </summary>
		public virtual void EnsureLoadedAsync(IAsyncInvokeProvider objInvokes, object objNode)
		{
			ILoadableObject objLoadable = objNode as ILoadableObject;
			if (objLoadable != null)
				objLoadable.EnsureLoadedAsync(
					objInvokes, LoadableObjectPropertyEnsureLoadedOptions.Scalar);
		}

		public void EnsureLoadedAsync(IAsyncInvokeProvider objInvokes)
		{
			IBindingList objRootList = GetRootChildren();
			// The argument's static type is IBindingList, so this call binds to the protected list
			// overload, not the node overload.
			EnsureLoadedAsync(objInvokes, objRootList);
		}
	
		/// <summary>
		/// Child views are fetched and cached synchronously during the walk, whatever the expanded
		/// state; only the per-node loading goes through ILoadableObject.EnsureLoadedAsync.
		/// </summary>
		protected virtual void EnsureLoadedAsync(IAsyncInvokeProvider objInvokes, IBindingList objList)
		{
			for (int intIndex = 0; intIndex < objList.Count; intIndex++)
			{
				object objNode = objList[intIndex];
				EnsureLoadedAsync(objInvokes, objNode);

				if (SupportsChildren(objNode))
				{
					IBindingList objChildren = GetChildren(objNode);
					EnsureLoadedAsync(objInvokes, objChildren);
				}
			}
		}

		public bool IsLoadingRequired(object objNode)
		{
			return IsLoadingRequiredCore(objNode);
		}

		protected abstract bool IsLoadingRequiredCore(object objNode);

		#endregion
		#region State

		/// <summary>
		/// Created lazily by States and nulled by DestroyChildStatesInternal, so the next access
		/// starts a fresh dictionary. Keys use the nodes' own Equals and GetHashCode, so distinct
		/// nodes that compare equal share one entry, and a null node cannot be a key.
		/// </summary>
		private Dictionary<object, ChildState> m_lstStates;
		private Dictionary<object, ChildState> States
		{
			get
			{
				if (m_lstStates == null)
					m_lstStates = new Dictionary<object, BindingTreeViewBase.ChildState>();
				return m_lstStates;
			}
		}

		/// <summary>
		/// Registers every item with objParent as its parent; an item already in States makes
		/// Dictionary.Add throw, so one node cannot be loaded under two parents.
		/// </summary>
		private void LoadChildrenStatesInternal(IBindingList objChildren, object objParent)
		{
			for (int intIndex = 0; intIndex < objChildren.Count; intIndex++)
			{
				// Get the node
				object objNode = objChildren[intIndex];

				// Create and add the info
				this.CreateChildStateInternal(objNode, objParent);
			}
		}

		/// <summary>
		/// Returns null instead of throwing for a node without a state; IsLoaded tests membership
		/// this way.
		/// </summary>
		private ChildState FindChildStateInternal(object objNode)
		{
			ChildState objState;
			if (States.TryGetValue(objNode, out objState))
				return objState;

			// Not found
			return null;
		}

		private ChildState GetChildStateInternal(object objNode)
		{
			return FindChildStateInternal(objNode);
		}

		private ChildState CreateChildStateInternal(object objNode, object objParent)
		{
			ChildState objState = new ChildState(objNode, objParent);
			States.Add(objNode, objState);
			return objState;
		}

		/// <summary>
		/// Throws for unknown nodes; the state is disposed before it is removed, which also drops
		/// its node and parent references.
		/// </summary>
		private void DestroyChildStateByNodeInternal(object objNode)
		{
			ChildState objState;

			if (!States.TryGetValue(objNode, out objState))
				throw new ArgumentException("No State exists for the node!", "objNode");

			DestroyChildStateInternal(objState);

			States.Remove(objNode);
		}

		/// <summary>
		/// The handler is detached before the view is disposed, so the view no longer reaches
		/// Children_ListChanged; -= with a new delegate works because delegates compare equal by
		/// target and method.
		/// </summary>
		private void DestroyChildStateInternal(ChildState objState)
		{
			IBindingList objChildrenView = objState.ChildrenView;
			if ((objChildrenView != null) && (objChildrenView.SupportsChangeNotification))
				objChildrenView.ListChanged -= new ListChangedEventHandler(Children_ListChanged);

			objState.Dispose();
		}

		/// <summary>
		/// Each state is disposed during the enumeration of Values and the dictionary is cleared
		/// only afterwards, so the enumeration is not invalidated.
		/// </summary>
		private void DestroyChildStatesInternal()
		{
			if (m_lstStates != null)
			{
				{
					foreach (ChildState objState in m_lstStates.Values)
						DestroyChildStateInternal(objState);
				}
				m_lstStates.Clear();
				m_lstStates = null;
			}
		}

		public bool IsLoaded(object objNode)
		{
			ChildState objState = FindChildStateInternal(objNode);
			return (objState != null);
		}

		protected void ValidateLoaded(object objNode)
		{
		}

		/// <summary>
		/// A node is visible when it has a state and every ancestor is expanded; root nodes with a
		/// state are always visible, and the node's own expanded flag does not matter.
		/// </summary>
		public bool IsVisible(object objNode)
		{
			// If the node is not loaded at all
			if (!IsLoaded(objNode))
				return false;

			// Check parents
			object objParent = this.GetParent(objNode);
			while (objParent != null)
			{
				// If a parent is not expanded this is no visible node
				if (!this.IsExpanded(objParent))
					return false;
				objParent = this.GetParent(objParent);
			}
			return true;
		}

		/// <summary>
		/// Unloaded nodes report false instead of throwing.
		/// </summary>
		public bool IsExpanded(object objNode)
		{
			if (!IsLoaded(objNode))
				return false;
			ChildState objState = GetChildStateInternal(objNode);
			return (objState != null) && (objState.IsExpanded);
		}

		public bool CanExpand(object objNode)
		{
			ValidateLoaded(objNode);
			return CanExpandCore(objNode);
		}
		protected abstract bool CanExpandCore(object objNode);

		public bool CanCollapse(object objNode)
		{
			ValidateLoaded(objNode);
			return CanCollapseCore(objNode);
		}
		protected abstract bool CanCollapseCore(object objNode);

		public bool SupportsChildren(object objNode)
		{
			ValidateLoaded(objNode);

			return SupportsChildrenCore(objNode);
		}

		protected abstract bool SupportsChildrenCore(object objNode);

		/// <summary>
		/// Loads the child list once per node and caches it in the state, so later calls return the
		/// same instance; it throws when the node supports no children. The current sort is applied
		/// before the ListChanged hook, so sorting the new list never reaches Children_ListChanged.
		/// </summary>
		public IBindingList GetChildren(object objNode)
		{
			ValidateLoaded(objNode);

			if (!SupportsChildren(objNode))
				throw new ArgumentException(
					"Children are not supported!", "objNode");

			ChildState objState = GetChildStateInternal(objNode);
			if (objState.ChildrenView == null)
			{
				// Load true children
				IBindingList objChildren = this.GetChildrenCore(objNode);

				// Create and add the info
				LoadChildrenStatesInternal(objChildren, objNode);
				objState.ChildrenView = objChildren;

				// Apply the current sorting to the children
				if (IsSorted)
					ApplySortChildViewInternal(objState.ChildrenView);

				// Case 4593: Add event wireup to children changed at the very
				// end => so they all are loaded before we get notification
				if (objChildren.SupportsChangeNotification)
					objChildren.ListChanged += new ListChangedEventHandler(Children_ListChanged);
			}
			return objState.ChildrenView;
		}

		protected abstract IBindingList GetChildrenCore(object objNode);

		/// <summary>
		/// Returns 0 for nodes without child support and does not ask the subclass.
		/// </summary>
		public int GetChildrenCount(object objNode)
		{
			if (!SupportsChildren(objNode))
				return 0;
			return GetChildrenCountCore(objNode);
		}

		/// <summary>
		/// ITreeViewNode nodes report their own count without loading the child list; other nodes
		/// load it through GetChildren.
		/// </summary>
		protected virtual int GetChildrenCountCore(object objNode)
		{
			ITreeViewNode objTreeViewNode = objNode as ITreeViewNode;
			if (objTreeViewNode != null)
				return objTreeViewNode.ChildrenCount;
			return GetChildren(objNode).Count;
		}

		/// <summary>
		/// Maps the stored sort onto this list's own properties by name and hands it to
		/// PrepareSort. An IBindingListView with advanced sorting gets every description, while a
		/// plain IBindingList gets only the first: sorting by Name ascending and Size descending
		/// sorts a plain list by Name alone. It then recurses only into child views already cached
		/// and never loads new ones.
		/// </summary>
		private void ApplySortChildViewInternal(IBindingList objChildrenList)
		{
			PropertyDescriptorCollection objSourceItemProperties = ListUtility.GetItemProperties(objChildrenList);
			if (objSourceItemProperties != null)
			{
				//Create a sort description to sort the children view
				ListSortDescriptionCollectionEx objChildSortDescriptions
					= CreateChildSortDescriptions(m_objSortDescriptions, objSourceItemProperties);
				if (objChildSortDescriptions != null)
				{
					// Check support
					IBindingListView objBindingListView = objChildrenList as IBindingListView;
					bool bSupportsAdvancedSorting = ((objBindingListView != null) && (objBindingListView.SupportsAdvancedSorting));
					bool bSupportsSorting = (objChildrenList.SupportsSorting);

					if (bSupportsAdvancedSorting || bSupportsSorting)
					{
						// Case 4590
						// Performance (Memory) Consideration: Remember to not keep having a reference to the other power view
						// here.
						BindingTreeViewPrepareSortEventArgs objPrepareSortEventArgs =
							new BindingTreeViewPrepareSortEventArgs(
							objChildrenList,
							bSupportsAdvancedSorting,
							objSourceItemProperties,
							objChildSortDescriptions);
						OnPrepareSort(objPrepareSortEventArgs);

						// PrepareSort handlers may have emptied the descriptions; the list then
						// keeps its current order.
						if (objChildSortDescriptions.Count > 0)
						{
							if (bSupportsAdvancedSorting)
							{
								ListSortDescriptionCollection objSortDescriptions =
									new ListSortDescriptionCollection(objChildSortDescriptions.ToArray());
								objBindingListView.ApplySort(objSortDescriptions);
							}
							else if (bSupportsSorting)
							{
								objChildrenList.ApplySort(objChildSortDescriptions[0].PropertyDescriptor,
									objChildSortDescriptions[0].SortDirection);
							}
						}
					}
				}
			}

			// Recursively apply the sorting to all nodes
			for (int intIndex = 0; intIndex < objChildrenList.Count; intIndex++)
			{
				// get the node
				object objNode = objChildrenList[intIndex];

				if (SupportsChildren(objNode))
				{	
					// get the child state
					ChildState objState = GetChildStateInternal(objNode);

					// Explicitly check for null, to avoid loading the children
					if (objState != null)
					{
						// get the view
						IBindingList objNodeView = objState.ChildrenView;

						// If it's loadded => sort it
						if (objNodeView != null)
							ApplySortChildViewInternal(objNodeView);
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds each description with the child list's own descriptor of the same name, keeping
		/// direction and order. Descriptions whose property the list lacks are dropped, so the
		/// result can be empty but is never null.
		/// </summary>
		private static ListSortDescriptionCollectionEx CreateChildSortDescriptions(ListSortDescriptionCollection objSourceSortDescriptions,
			PropertyDescriptorCollection objChildItemProperties)
		{
			// Wrap the sort descriptions with the proper descriptors
			ListSortDescriptionCollectionEx objSortDescriptions = new ListSortDescriptionCollectionEx();
			for (int intIndex = 0; intIndex < objSourceSortDescriptions.Count; intIndex++)
			{
				ListSortDescription objSourceSortDescription = objSourceSortDescriptions[intIndex];
				PropertyDescriptor objProperty = GetPropertyByName(objChildItemProperties, objSourceSortDescription.PropertyDescriptor.Name);
				if (objProperty != null)
				{
					// Create item sort description
					objSortDescriptions.Add(
						new ListSortDescription(objProperty, objSourceSortDescription.SortDirection));
				}
				else
				{
					// Failed to wrap the sort description => the children hopefully doesn't
					// have it's individual sorting, so we would simply forget it.
				}
			}
			return objSortDescriptions;
		}

		/// <summary>
		/// Removes the sort from lists that support sorting, then descends through any node whose
		/// state holds a cached child view.
		/// </summary>
		private void RemoveSortChildView(IBindingList objChildrenView)
		{
			if (objChildrenView.SupportsSorting)
				objChildrenView.RemoveSort();

			// Recursively remove the sorting from all nodes
			for (int intIndex = 0; intIndex < objChildrenView.Count; intIndex++)
			{
				// get the node
				object objNode = objChildrenView[intIndex];

				// get the child state
				ChildState objState = GetChildStateInternal(objNode);

				// Explicitly check for null, to avoid loading the children
				if (objState != null)
				{
					// get the view
					IBindingList objNodeView = objState.ChildrenView;

					// If it's loadded => unsort it
					if (objNodeView != null)
						RemoveSortChildView(objNodeView);
				}
			}
		}

		/// <summary>
		/// The name indexer of PropertyDescriptorCollection matches case-sensitively and returns
		/// null when nothing matches; both callers treat null as not found.
		/// </summary>
		private static PropertyDescriptor GetPropertyByName(
			PropertyDescriptorCollection objProperties, string strPropertyName)
		{
			return objProperties[strPropertyName];
		}

		#endregion

		#endregion

		/// <summary>
		/// Returns null when the node is not a T, where a cast would throw.
		/// </summary>
		protected T GetNode<T>(object objNode) where T : class
		{
			return (objNode as T);
		}

		/// <summary>
		/// States and cached child views are torn down before the root list, and Properties is
		/// detached before it is disposed, so neither can reach this instance afterwards.
		/// </summary>
		protected override void Dispose(bool bIsDisposing)
		{
			if (!base.IsDisposed)
			{
				if (bIsDisposing)
				{
					this.DestroyChildStatesInternal();
					m_objSortDescriptions = null;

					if (m_objProperties != null)
					{
						m_objProperties.PropertyAdded -= new EventHandler(Properties_PropertyAdded);
						m_objProperties.PropertyRemoved -= new EventHandler(Properties_PropertyRemoved);
						m_objProperties.Dispose();
						m_objProperties = null;
					}
					//HACK: To disable to sideeffect of IBindingList.Clear we disable change event
					// propagation of RenderListHandler on dispose
					if (m_objRootChildren != null)
					{
						if (m_objRootChildren.SupportsChangeNotification)
							m_objRootChildren.ListChanged -= new ListChangedEventHandler(Children_ListChanged);
						if (m_objRootChildren is IDisposable)
							((IDisposable)m_objRootChildren).Dispose();
						m_objRootChildren = null;
					}
					m_objSortDescriptions = null;
					m_objChildrenPropertyDescriptors = null;
				}
			}

			base.Dispose(bIsDisposing);
		}
	}
}
