#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using Privivan.Collections;
using Privivan.Runtime;
using Privivan.Undo;
using Privivan.Ui.Serialization;

#endregion

namespace Privivan.Ui
{
	/// <summary>
	/// Provides a base class for elements that are displayed on a user interface.
	/// </summary>
	/// <remarks>
	/// This can be any element displayed on a user interface and could be a window, a label, an input text box or anything.
	/// </remarks>
	[Serializable]
	[TypeConverter(typeof (UIElementTypeConverter))]
	public abstract class UIElement : UIFlattenObject, IUIElement
	{
		#region Fields

		/// <summary>
		/// Guards the lazy creation of the parent and child collections so concurrent first reads
		/// build only one instance of each.
		/// </summary>
		private readonly object m_objLock = new object();
		private ParentCollection m_objParents;
		private UIElementChildCollection m_objChildren;

		#endregion

		#region Events

		/// <summary>
		/// Handlers are not serialized; after deserialization every event starts with no
		/// subscribers.
		/// </summary>
		[NonSerialized]
		private IndexChangingEventHandler _indexChanging;
		[NonSerialized]
		private IndexChangedEventHandler _indexChanged;
		[NonSerialized]
		private ChildAddingEventHandler _childAdding;
		[NonSerialized]
		private ChildAddedEventHandler _childAdded;
		[NonSerialized]
		private ChildRemovingEventHandler _childRemoving;
		[NonSerialized]
		private ChildRemovedEventHandler _childRemoved;
		[NonSerialized]
		private ChildIndexChangingEventHandler _childIndexChanging;
		[NonSerialized]
		private ChildIndexChangedEventHandler _childIndexChanged;
		[NonSerialized]
		private ParentChangeEventHandler _parentAdding;
		[NonSerialized]
		private ParentChangeEventHandler _parentAdded;
		[NonSerialized]
		private ParentChangeEventHandler _parentRemoving;
		[NonSerialized]
		private ParentChangeEventHandler _parentRemoved;

		/// <summary>
		/// Occurs before the index is going to change.
		/// </summary>
		public event IndexChangingEventHandler IndexChanging { add { _indexChanging += value; } remove { _indexChanging -= value; } }

		/// <summary>
		/// Occurs after the index is changed.
		/// </summary>
		public event IndexChangedEventHandler IndexChanged { add { _indexChanged += value; } remove { _indexChanged -= value; } }

		/// <summary>
		/// Occurs before a child element is added to this element's children collection.
		/// </summary>
		public event ChildAddingEventHandler ChildAdding { add { _childAdding += value; } remove { _childAdding -= value; } }

		/// <summary>
		/// Occurs after a child element is added to this element's children collection.
		/// </summary>
		public event ChildAddedEventHandler ChildAdded { add { _childAdded += value; } remove { _childAdded -= value; } }

		/// <summary>
		/// Occurs before a child element is removed from this element's children collection.
		/// </summary>
		public event ChildRemovingEventHandler ChildRemoving { add { _childRemoving += value; } remove { _childRemoving -= value; } }

		/// <summary>
		/// Occurs after a child element is removed from this element's children collection.
		/// </summary>
		public event ChildRemovedEventHandler ChildRemoved { add { _childRemoved += value; } remove { _childRemoved -= value; } }

		/// <summary>
		/// Occurs before a child's index is changed.
		/// </summary>
		public event ChildIndexChangingEventHandler ChildIndexChanging { add { _childIndexChanging += value; } remove { _childIndexChanging -= value; } }

		/// <summary>
		/// Occurs after a child's index is changed.
		/// </summary>
		public event ChildIndexChangedEventHandler ChildIndexChanged { add { _childIndexChanged += value; } remove { _childIndexChanged -= value; } }

		/// <summary>
		/// Occurs before a parent element is added to this element's parent collection.
		/// </summary>
		public event ParentChangeEventHandler ParentAdding { add { _parentAdding += value; } remove { _parentAdding -= value; } }

		/// <summary>
		/// Occurs after a parent element is added to this element's parent collection.
		/// </summary>
		public event ParentChangeEventHandler ParentAdded { add { _parentAdded += value; } remove { _parentAdded -= value; } }

		/// <summary>
		/// Occurs before a parent element is removed from this element's parent collection.
		/// </summary>
		public event ParentChangeEventHandler ParentRemoving { add { _parentRemoving += value; } remove { _parentRemoving -= value; } }

		/// <summary>
		/// Occurs after a parent element is removed from this element's parent collection.
		/// </summary>
		public event ParentChangeEventHandler ParentRemoved { add { _parentRemoved += value; } remove { _parentRemoved -= value; } }

		#endregion
		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		protected UIElement() { }

		/// <summary>
		/// Deserializing constructor.
		/// </summary>
		protected UIElement(SerializationInfo info, StreamingContext context)
			: base(info, context) { }

		#endregion
		#region Public Type: ChildAddingEventArgs
		public class ChildAddingEventArgs : ChildEventArgs
		{
			public ChildAddingEventArgs(IUIElement objChild) : base(objChild) { }
		}

		#endregion
		#region Non-Public: OnChildAdding
		/// <summary>
		/// Raises the ChildAdding event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnChildAdding(ChildAddingEventArgs e)
		{
			// Raised before the child joins the collection, so handlers see the collection without
			// it.
			if(_childAdding != null)
				_childAdding(this, e);
		}

		/// <summary>Raises the ChildAdding event.</summary>
		/// <param name="e">An ChildAddingEventArgs that contains the event data.</param>
		void IUIElement.OnChildAdding(ChildAddingEventArgs e)
		{
			this.OnChildAdding(e);
		}

		#endregion
		#region Public Type: ChildAddedEventArgs
		public class ChildAddedEventArgs : ChildAddingEventArgs
		{
			public ChildAddedEventArgs(IUIElement objChild) : base(objChild) { }
		}

		#endregion
		#region Non-Public: OnChildAdded
		/// <summary>
		/// Raises the ChildAdded event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnChildAdded(ChildAddedEventArgs e)
		{
			if(_childAdded != null)
				_childAdded(this, e);
		}

		/// <summary>Raises the ChildAdded event.</summary>
		/// <param name="e">An ChildAddedEventArgs that contains the event data.</param>
		void IUIElement.OnChildAdded(ChildAddedEventArgs e)
		{
			this.OnChildAdded(e);
		}

		#endregion
		#region Public Type: ChildRemovingEventArgs
		public class ChildRemovingEventArgs : ChildEventArgs
		{
			public ChildRemovingEventArgs(IUIElement objChild, bool bIsDisposing)
				: base(objChild)
			{
				// True when the removal happens as part of disposal, letting handlers skip work on
				// elements that are going away.
				this.IsDisposing = bIsDisposing;
			}

			public bool IsDisposing { get; private set; }
		}

		#endregion
		#region Non-Public: OnChildRemoving
		/// <summary>
		/// Raises the ChildRemoving event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnChildRemoving(ChildRemovingEventArgs e)
		{
			if(_childRemoving != null)
				_childRemoving(this, e);
		}

		/// <summary>Raises the ChildRemoving event.</summary>
		/// <param name="e">An ChildRemovingEventArgs that contains the event data.</param>
		void IUIElement.OnChildRemoving(ChildRemovingEventArgs e)
		{
			this.OnChildRemoving(e);
		}

		#endregion
		#region Public Type: ChildRemovedEventArgs
		public class ChildRemovedEventArgs : ChildRemovingEventArgs
		{
			public ChildRemovedEventArgs(IUIElement objChild, bool bIsDisposing)
				: base(objChild, bIsDisposing) { }
		}

		#endregion
		#region Non-Public: OnChildRemoved
		/// <summary>
		/// Raises the ChildRemoved event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnChildRemoved(ChildRemovedEventArgs e)
		{
			if(_childRemoved != null)
				_childRemoved(this, e);
		}

		/// <summary>Raises the ChildRemoved event.</summary>
		/// <param name="e">An ChildRemovedEventArgs that contains the event data.</param>
		void IUIElement.OnChildRemoved(ChildRemovedEventArgs e)
		{
			this.OnChildRemoved(e);
		}
		#endregion

		#region Properties: SupportsParents/Children

		/// <summary>
		/// Gets whether this element supports parents.
		/// </summary>
		/// <value><b>true</b> if this element supports parents; otherwise <b>false</b>.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		public virtual bool SupportsParents
		{
			// Overrides that return false mean the element is never expected to be placed under
			// another element.
			get { return true; }
		}

		/// <summary>
		/// Gets whether this element supports multiple parents.
		/// </summary>
		/// <value><b>true</b> if this element supports multiple parents; otherwise <b>false</b>.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		public virtual bool SupportsMultipleParents
		{
			// With the default false, Parents holds at most one entry in normal use, which is what
			// Parent relies on when it returns the first item.
			get { return false; }
		}

		/// <summary>
		/// Gets whether this element supports children.
		/// </summary>
		/// <value><b>true</b> if this element supports children; otherwise <b>false</b>.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		public virtual bool SupportsChildren
		{
			// Children is still created on demand even when this is false; HasChildren and
			// ShouldSerializeChildren are the places that check it.
			get { return false; }
		}

		#endregion
		#region Properties: Parents/Children Collections

		/// <summary>
		/// Gets a collection containing the parents.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		public ParentCollection Parents
		{
			// The collection is created under the lock but returned outside it; the lock only
			// covers creation, not later use of the collection.
			get
			{
				lock(m_objLock)
				{
					// Create if not already created.
					if(m_objParents == null)
						m_objParents = CreateParentsInstance();
				}

				return m_objParents;
			}
		}

		protected virtual ParentCollection CreateParentsInstance()
		{
			return new ParentCollection(this);
		}

		/// <summary>
		/// Gets whether this element has any children.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		public bool HasChildren
		{
			get
			{
				// Reads the field directly rather than the Children property so that checking
				// never creates an empty collection.
				if(SupportsChildren) // Make sure we are allowed to have Children before accessing them.
					lock(m_objLock)
						return m_objChildren != null && m_objChildren.Count > 0;

				return false;
			}
		}

		/// <summary>
		/// Gets a collection containing the children.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[UISerializableProperty(EUISerializationVisibility.Content)]
		public virtual UIElementChildCollection Children
		{
			get
			{
				lock(m_objLock)
				{
					// Create if not already created.
					if(m_objChildren == null)
						m_objChildren = CreateChildrenInstance();
				}

				return m_objChildren;
			}
		}

		protected virtual UIElementChildCollection CreateChildrenInstance()
		{
			return new UIElementChildCollection(this);
		}

		/// <summary>
		/// Designer serialization calls this by naming convention; returning false keeps empty or
		/// unsupported child lists out of the output.
		/// </summary>
		protected bool ShouldSerializeChildren()
		{
			return this.SupportsChildren && this.HasChildren;
		}

		/// <summary>
		/// Sends this element to the back of a parent element. (Below all the elements)
		/// </summary>
		/// <param name="objParent">The parent to move this element to back below it's siblings.</param>
		public int SendToBack(IUIElement objParent)
		{
			return objParent.Children.SendToBack(this);
		}

		/// <summary>
		/// Sends this element to the back of a parent element. (Below all the elements)
		/// </summary>
		public int SendToBack()
		{
			// Uses the first parent only; an element with several parents has to call the overload
			// that takes a parent to reorder under the others.
			IUIElement objParent = this.Parent;

			if(objParent != null)
				return SendToBack(objParent);

			// Returns -1 when there is no parent, which matches the Index value for an unparented
			// element.
			return -1;
		}

		/// <summary>
		/// Sends this element to the front of a parent element. (Above all the elements)
		/// </summary>
		/// <param name="objParent">The parent to move this element to front above it's siblings.</param>
		public int SendToFront(IUIElement objParent)
		{
			// Count is one past the last valid index; how Move treats it is up to the child
			// collection, which is expected to place the element last.
			int intMaxIndex = objParent.Children.Count;

			return objParent.Children.Move(this, intMaxIndex, EChildMoveOptions.Default);
		}

		/// <summary>
		/// Sends this element to the front of a parent element. (Above all the elements)
		/// </summary>
		public int SendToFront()
		{
			IUIElement objParent = this.Parent;

			if(objParent != null)
				return SendToFront(objParent);

			return -1;
		}
		#endregion
		#region Properties: Parent
		/// <summary>
		/// The parent of this element.
		/// </summary>
		/// <remarks>
		/// Implementations should override this to return a more specific element type. 
		/// If there is more than one parent returns the first one.
		/// </remarks>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		public IUIElement Parent
		{
			get
			{
				// Make sure there is at least one element.
				if(this.Parents.Count > 0)
					return this.Parents[0];

				return null;
			}
			// Setting a value replaces every current parent with this one, and setting null
			// detaches the element from all its parents.
			set
			{
				if(value == null)
					this.Parents.Clear();
		
				else this.Parents.Replace(new[] { value });
			}
		}

		#endregion
		#region Properties: Index

		/// <summary>
		/// Gets the index of this element as a child of it's parent.
		/// </summary>
		/// <remarks>
		/// This could be used to correctly locate the sibling.
		/// </remarks>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		public virtual int Index
		{
			get
			{
				// First get the parent.
				IUIElement objParent = this.Parent;

				// Return the index from the parent.
				return objParent != null ? objParent.Children.IndexOf(this) : -1;
			}
			set
			{
				// Skips the move when the index is already the target, so no changing or changed
				// events fire for a no-op assignment.
				if(Index != value)
				{
					// First get the parent.
					IUIElement objParent = this.Parent;

					// Move to the new index.
					if(objParent != null)
						objParent.Children.Move(this, value, EChildMoveOptions.Default);
				}
			}
		}
		#endregion

		#region Event Type: IndexChangingEventArgs

		public class IndexChangingEventArgs : IndexChangedEventArgs
		{
			public IndexChangingEventArgs(EIndexChangedType intChangedType) : base(intChangedType) { }
		}

		#endregion
		#region Non-Public: OnIndexChanging
		/// <summary>
		/// Raises the IndexChanging event.
		/// </summary>
		protected virtual void OnIndexChanging(IndexChangingEventArgs e)
		{
			// The generic property-changing notification fires before the specific IndexChanging
			// handlers; OnIndexChanged reverses this order, so the specific events nest inside the
			// generic pair.
			OnPropertyChanging(new PropertyChangingEventArgs("Index"));

			if(_indexChanging != null)
				_indexChanging(this, e);
		}

		/// <summary>Raises the IndexChanging event.</summary>
		/// <param name="e">An IndexChangingEventArgs that contains the event data.</param>
		void IUIElement.OnIndexChanging(IndexChangingEventArgs e)
		{
			this.OnIndexChanging(e);
		}
		#endregion
		#region Event Type: IndexChangedEventArgs

		public enum EIndexChangedType : byte
		{
			None = 0,
			/// <summary>
			/// Index changed as a result of this element being moved.
			/// </summary>
			Move = 1,

			/// <summary>
			/// Index changed as a result of a sibling element being moved.
			/// </summary>
			SiblingMoved,

			/// <summary>
			/// Index changed as a result of a sibling element being added.
			/// </summary>
			SiblingAdded,

			/// <summary>
			/// Index changed as a result of a sibling element being removed.
			/// </summary>
			SiblingRemoved,
		}

		public class IndexChangedEventArgs : EventArgs
		{
			public IndexChangedEventArgs(EIndexChangedType intChangedType) { ChangedType = intChangedType; }

			public EIndexChangedType ChangedType { get; private set; }
		}

		#endregion
		#region Non-Public: OnIndexChanged
		/// <summary>
		/// Raises the IndexChanged event.
		/// </summary>
		protected virtual void OnIndexChanged(IndexChangedEventArgs e)
		{
			if(_indexChanged != null)
				_indexChanged(this, e);

			// Raised after the IndexChanged handlers, the mirror of the order in OnIndexChanging.
			OnPropertyChanged(new PropertyChangedEventArgs("Index"));
		}

		/// <summary>Raises the IndexChanged event.</summary>
		/// <param name="e">An IndexChangedEventArgs that contains the event data.</param>
		void IUIElement.OnIndexChanged(IndexChangedEventArgs e)
		{
			this.OnIndexChanged(e);
		}
		#endregion

		#region Event Type: ChildIndexChangingEventArgs

		public class ChildIndexChangingEventArgs : ChildIndexChangedEventArgs
		{
			public ChildIndexChangingEventArgs(IUIElement objChild, EIndexChangedType intChangedType) : base(objChild, intChangedType) { }
		}

		#endregion
		#region Non-Public: OnChildIndexChanging
		protected virtual void OnChildIndexChanging(ChildIndexChangingEventArgs e)
		{
			if(_childIndexChanging != null)
				_childIndexChanging(this, e);

			// Now trigger IndexChanging for sibling.
			IUIElement objChild = e.Child;

			// The parent forwards the change to the child, so the child's own IndexChanging fires
			// after the parent's ChildIndexChanging handlers.
			if(objChild != null)
				objChild.OnIndexChanging(new IndexChangingEventArgs(e.ChangedType));
		}

		void IUIElement.OnChildIndexChanging(ChildIndexChangingEventArgs e)
		{
			this.OnChildIndexChanging(e);
		}
		#endregion
		#region Event Type: ChildIndexChangedEventArgs

		public class ChildIndexChangedEventArgs : ChildEventArgs
		{
			public ChildIndexChangedEventArgs(IUIElement objChild, EIndexChangedType intChangedType) : base(objChild) { this.ChangedType = intChangedType; }

			public EIndexChangedType ChangedType { get; private set; }
		}

		#endregion
		#region Non-Public: OnChildIndexChanged
		protected virtual void OnChildIndexChanged(ChildIndexChangedEventArgs e)
		{
			if(_childIndexChanged != null)
				_childIndexChanged(this, e);

			// Now trigger IndexChanged for sibling.
			IUIElement objChild = e.Child;

			// Same order as the changing side: parent handlers run first, then the child's
			// IndexChanged.
			if(objChild != null)
				objChild.OnIndexChanged(new IndexChangedEventArgs(e.ChangedType));
		}

		void IUIElement.OnChildIndexChanged(ChildIndexChangedEventArgs e)
		{
			this.OnChildIndexChanged(e);
		}
		#endregion

		#region Event Type: IndexChangedEventArgs

		public delegate void IndexChangingEventHandler(object sender, IndexChangingEventArgs e);

		public delegate void IndexChangedEventHandler(object sender, IndexChangedEventArgs e);

		#endregion

		#region Module: UI Trees

		#region Public Type: ChildCollectionTreeView

		public class ChildCollectionTreeView : BindingTreeViewBase
		{
			UIElement m_objOwner;

			public ChildCollectionTreeView(UIElement objOwner)
				: base(GetRootChildrenFromOwner(objOwner))
			{
				m_objOwner = objOwner;
			}

			static IBindingList GetRootChildrenFromOwner(UIElement objOwner)
			{
				// The root level of the tree is the owner's children, viewed in Move mode, and not
				// the owner itself.
				return objOwner.Children.CreateDefaultView(UIObject.EChildCollectionViewMode.Move);
			}

			[Browsable(false)]
			public UIElement Owner { get { return m_objOwner; } }

			protected override void EnsureLoadedAsync(IAsyncInvokeProvider objInvokes, IBindingList objList)
			{
				base.EnsureLoadedAsync(objInvokes, objList);
			}

			/// <summary>
			/// Images are switched off, so the size and paint overrides below are not expected to
			/// be called and throw if they are.
			/// </summary>
			protected override bool SupportsImageCore(BindingTreeViewImageEventArgs e)
			{
				return false;
			}

			protected override Size GetImageSizeCore(BindingTreeViewImageEventArgs e)
			{
				throw new NotSupportedException();
			}

			protected override void PaintImageCore(BindingTreeViewPaintImageEventArgs e)
			{
				throw new NotSupportedException();
			}

			protected override bool CanExpandCore(object objNode)
			{
				return this.SupportsChildren(objNode);
			}

			protected override bool CanCollapseCore(object objNode)
			{
				return this.SupportsChildren(objNode);
			}

			protected override bool SupportsChildrenCore(object objNode)
			{
				// Every node in this tree is assumed to resolve to a UIElement.
				var objUIElement = GetNode<UIElement>(objNode);

				return objUIElement.SupportsChildren;
			}

			protected override IBindingList GetChildrenCore(object objNode)
			{
				var objUIElement = GetNode<UIElement>(objNode);

				return objUIElement.Children.CreateDefaultView(UIObject.EChildCollectionViewMode.Move);
			}

			protected override bool IsLoadingRequiredCore(object objNode)
			{
				return objNode is ITreeViewNode && ((ITreeViewNode)objNode).IsLoadingRequired;
			}

			protected override void Dispose(bool bIsDisposing)
			{
				if(!IsDisposed)
				{
					if(bIsDisposing)
					{
						m_objOwner = null;
					}
				}

				base.Dispose(bIsDisposing);
			}
		}

		#endregion

		#endregion

		#region Option: DeleteChildrenOnUserDelete

		[Browsable(false)]
		protected virtual bool ShouldRemoveChildrenOnUserDelete { get { return true; } }

		protected override void OnUserChanging(UserChangingEventArgs e)
		{
			// Handle deleting children.
			if(e.ChangedType == EUIObjectUserChangedType.Remove && e.UndoState == EUndoRedoMode.None && ShouldRemoveChildrenOnUserDelete)
				UIElementUtility.DeleteChildren(e.UIManager, this);

			base.OnUserChanging(e);
		}

		#endregion

		#region Dispose

		protected override void Dispose(bool bIsDisposing)
		{
			if(!IsDisposed)
			{
				if(bIsDisposing)
				{
					// Children are disposed before parents; each collection is cleared when the
					// field is set to null, so a later Dispose call does not reach them again.
					if(m_objChildren != null)
					{
						m_objChildren.Dispose();
						m_objChildren = null;
					}

					if(m_objParents != null)
					{
						m_objParents.Dispose();
						m_objParents = null;
					}

					// Dropping every handler releases subscribers, so a disposed element keeps no
					// listeners alive.
					_indexChanging = null;
					_indexChanged = null;
					_childAdding = null;
					_childAdded = null;
					_childRemoving = null;
					_childRemoved = null;
					_childIndexChanging = null;
					_childIndexChanged = null;
					_parentAdding = null;
					_parentAdded = null;
					_parentRemoving = null;
					_parentRemoved = null;
				}
			}

			base.Dispose(bIsDisposing);
		}

		#endregion

		#region Module: ParentCollection
		#region Event Type: ParentRemoving/RemovedEventArgs

		public delegate void ParentChangeEventHandler(object sender, ParentChangeEventArgs e);

		public delegate void ParentChangedEventHandler(object sender, ParentChangedEventArgs e);

		public delegate void ParentRemovingEventHandler(object sender, ParentRemovingEventArgs e);

		public delegate void ParentRemovedEventHandler(object sender, ParentRemovedEventArgs e);

		public class ParentChangeEventArgs : EventArgs
		{
			public ParentChangeEventArgs(IUIElement objParent) { this.Parent = objParent; }

			public IUIElement Parent { get; private set; }
		}

		public enum EParentChangedAction : byte
		{
			Added = 0,
			Removed = 1
		}

		public class ParentChangedEventArgs : EventArgs
		{
			public ParentChangedEventArgs(UIElement objParent, EParentChangedAction intAction)
			{
				this.Parent = objParent;
				this.Action = intAction;
			}

			public UIElement Parent { get; private set; }

			public EParentChangedAction Action { get; private set; }
		}

		public class ParentRemovingEventArgs : ParentChangeEventArgs
		{
			public ParentRemovingEventArgs(IUIElement objParent, bool bIsDisposing)
				: base(objParent)
			{
				IsDisposing = bIsDisposing;
			}

			public bool IsDisposing { get; private set; }
		}

		public class ParentRemovedEventArgs : ParentRemovingEventArgs
		{
			public ParentRemovedEventArgs(IUIElement objParent, bool bIsDisposing)
				: base(objParent, bIsDisposing) { }
		}

		#endregion
		#region Non-Public: OnRemovingParent/OnRemovedParent

		/// <summary>
		/// Raises the ParentAdding event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnParentAdding(ParentChangeEventArgs e)
		{
			if(_parentAdding != null)
				_parentAdding(this, e);
		}

		/// <summary>Raises the ParentAdding event.</summary>
		/// <param name="e">An ParentChangeEventArgs that contains the event data.</param>
		void IUIElement.OnParentAdding(ParentChangeEventArgs e)
		{
			this.OnParentAdding(e);
		}

		/// <summary>
		/// Raises the ParentAdded event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnParentAdded(ParentChangeEventArgs e)
		{
			if(_parentAdded != null)
				_parentAdded(this, e);
		}

		/// <summary>Raises the ParentAdded event.</summary>
		/// <param name="e">An ParentChangeEventArgs that contains the event data.</param>
		void IUIElement.OnParentAdded(ParentChangeEventArgs e)
		{
			this.OnParentAdded(e);
		}

		/// <summary>
		/// Raises the ParentRemoving event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnParentRemoving(ParentRemovingEventArgs e)
		{
			if(_parentRemoving != null)
				_parentRemoving(this, e);
		}

		/// <summary>Raises the ParentRemoving event.</summary>
		/// <param name="e">An ParentRemovingEventArgs that contains the event data.</param>
		void IUIElement.OnParentRemoving(ParentRemovingEventArgs e)
		{
			this.OnParentRemoving(e);
		}

		/// <summary>
		/// Raises the ParentRemoved event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnParentRemoved(ParentRemovedEventArgs e)
		{
			if(_parentRemoved != null)
				_parentRemoved(this, e);
		}

		/// <summary>Raises the ParentRemoved event.</summary>
		/// <param name="e">An ParentRemovedEventArgs that contains the event data.</param>
		void IUIElement.OnParentRemoved(ParentRemovedEventArgs e)
		{
			this.OnParentRemoved(e);
		}
		#endregion
		#region Module: ParentCollection

		public class ParentCollection : LookupListBase<IUIElement>
		{
			IUIElement m_objOwner;

			public ParentCollection(IUIElement objOwner) { this.m_objOwner = objOwner; }

			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			[UISerializableProperty(EUISerializationVisibility.Hidden)]
			public IUIElement Owner { get { return m_objOwner; } }

			/// <summary>
			/// A null entry would be rejected, because InsertCore and RemoveCore go through the
			/// parent's Children.
			/// </summary>
			protected override bool AllowNull { get { return false; } }

			/// <summary>
			/// Removing a parent must never dispose that parent element.
			/// </summary>
			protected override bool DisposeItems { get { return false; } }

			/// <summary>
			/// The input is copied first so that a lazy sequence is read only once and is not
			/// affected by the removals that follow.
			/// </summary>
			public void Replace(IEnumerable<IUIElement> objEnumerable)
			{
				var objList = new List<IUIElement>(objEnumerable);

				this.Replace((IList<IUIElement>)objList);
			}

			public void Replace(IList<IUIElement> objNewParents)
			{
				var objList = new List<IUIElement>(objNewParents);

				// Walks backward so that RemoveAt does not shift indexes that have not been
				// visited yet. Parents that are kept are taken out of the working list, so only
				// the new ones are added afterward. For example, with parents [A,B] and a target
				// of [B,C], A is removed and only C is added.
				for(int x = Count - 1; x >= 0; --x)
				{
					IUIElement itm = this[x];

					if(objList.Contains(itm))
					{
						while(objList.Contains(itm)) objList.Remove(itm);
					}

					else RemoveAt(x);
				}
	
				// Now set all the final parents.
				for(int x = 0; x < objList.Count; ++x)
				{
					IUIElement objItem = objList[x];
					Add(objItem);
				}
			}

			protected override void InsertCore(int intIndex, IUIElement objItem)
			{
				// Adding a parent is done by adding the owner to that parent's Children; the child
				// collection is then expected to call AssignParentInternal to record the link
				// here.
				objItem.Children.Add(this.Owner);
			}

			protected override void RemoveCore(int intIndex, IUIElement objItem, bool bIsDisposing)
			{
				// The disposing flag is passed on so the parent's removal events report whether
				// this is disposal.
				objItem.Children.RemoveWithState(this.Owner, bIsDisposing);
			}

			/// <summary>
			/// Changes the list directly through the base methods and skips InsertCore and
			/// RemoveCore, which avoids bouncing back into the parent's child collection.
			/// </summary>
			internal void AssignParentInternal(IUIElement objParent, EParentChangedAction intAction)
			{
				switch(intAction)
				{
					case EParentChangedAction.Added:
						base.InsertCore(Count, objParent);
						break;

					case EParentChangedAction.Removed:
						int intIndex = IndexOf(objParent);
						base.RemoveCore(intIndex, objParent, false);
						break;

					default:
						throw new ArgumentOutOfRangeException("intAction");
				}
			}

			protected override void Dispose(bool bIsDisposing)
			{
				if(!IsDisposed)
				{
					// Clears with the disposing flag set, so each parent receives removal events
					// marked as disposing.
					this.Clear(true);

					m_objOwner = null;
				}

				base.Dispose(bIsDisposing);
			}
		}

		#endregion

		#endregion
		#region Module: ChildCollection
		#region Event Type: ChildAdded/Removing/RemovedEventArgs
		public delegate void ChildAddingEventHandler(object sender, ChildAddingEventArgs e);

		public delegate void ChildAddedEventHandler(object sender, ChildAddedEventArgs e);

		public delegate void ChildRemovingEventHandler(object sender, ChildRemovingEventArgs e);

		public delegate void ChildRemovedEventHandler(object sender, ChildRemovedEventArgs e);

		public delegate void ChildIndexChangingEventHandler(object sender, ChildIndexChangingEventArgs e);

		public delegate void ChildIndexChangedEventHandler(object sender, ChildIndexChangedEventArgs e);

		public delegate void ChildEventHandler(object sender, ChildEventArgs e);

		public class ChildEventArgs : EventArgs
		{
			public ChildEventArgs(IUIElement objChild) { this.Child = objChild; }

			public IUIElement Child { get; private set; }
		}
		#endregion

		#endregion
	}
}
