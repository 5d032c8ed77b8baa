using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Privivan.Collections;
using Privivan.Undo;

namespace Privivan.Ui.EntityModel
{
	/// <summary>
	/// Summary description for EntityCollectionView.
	/// </summary>
	public class EntityCollectionView : UIObject.ChildCollectionViewBase<Entity>, IEntityCollectionView
	{
		private EntityCollection m_objEntityCollection;

		/// <summary>
		/// 
		/// </summary>
		/// <param name="objEntityCollection"></param>
		/// <param name="intMode"></param>
		public EntityCollectionView(EntityCollection objEntityCollection, UIObject.EChildCollectionViewMode intMode)
			: base(intMode)
		{
			m_objEntityCollection = objEntityCollection;
			// The subscription keeps this view alive as long as the collection is alive, until
			// Dispose removes it.
			m_objEntityCollection.ListChanged += EntityCollection_ListChanged;
		}

		/// <summary>
		/// The EntityTable associated with this Entity Collection.
		/// </summary>
		public EntityTable EntityTable
		{
			get
			{
				return EntityCollection.EntityTable;
			}
		}

		/// <summary>
		/// This Entity Collecton.
		/// </summary>
		public EntityCollection EntityCollection
		{
			get { return m_objEntityCollection; }
		}

		/// <summary>
		/// Builds the view from the given source.
		/// </summary>
		/// <param name="objList"></param>
		protected override void BuildViewCore(IList<Entity> objList)
		{
			// The existing items are cleared before rebuilding so nothing appears twice. The
			// objList argument is ignored, and the source is always EntityCollection.
			if (IsLoaded) { Items.Clear(); }
			for (int i = 0; i < EntityCollection.Count; ++i)
			{
				Entity objItem = EntityCollection[i];
				if (EvaluateFilter(objItem)) { Items.Add(objItem); }
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="e"></param>
		protected virtual void EntityCollectionChangedCore(ListBaseChangedEventArgs e)
		{
			// Changes that come from the source collection are raised with undo state 0.
			EUndoRedoMode intUndoState = EUndoRedoMode.None;
			EListBaseChangedType intChangeType = e.ListChangedType;
			switch (intChangeType)
			{
				case EListBaseChangedType.Insert:

					Entity objNewItem = (Entity)e.Item;
					if (IsLoaded)
					{
						// A duplicate means the view and the source have drifted apart, so it
						// fails loudly instead of adding the item a second time.
						if (Items.Contains(objNewItem)) { throw new ApplicationException("The item already exists in the view!"); }
						// AllowInsert is true in this view, so every item added to the source shows
						// up in it; the filter applies only in a derived view that allows neither
						// (an EntityTableView of a table without insert permission).
						if (!AllowNew && !AllowInsert && !EvaluateFilter(objNewItem)) { break; }

						// Appended at the end, so the index reported is the view position and not
						// the item's position in the source.
						Items.Add(objNewItem);
						int intNewIndex = Items.IndexOf(objNewItem);
						if (intNewIndex < 0) { throw new ApplicationException("Weird, the item was not added!"); }
						// The change is only reported when the view is loaded; an unloaded view
						// picks up new items when it is built.
						OnListChanged(new UIListChangedEventArgs(ListChangedType.ItemAdded, intNewIndex, objNewItem, intUndoState));
					}
					break;                 

				case EListBaseChangedType.Remove:

					Entity objRemovedItem = (Entity) e.Item;

					if (IsLoaded) 
					{
						// The index is taken before RemoveAt because the ItemDeleted event needs
						// the item's old position.
						int intRemovedIndex = Items.IndexOf(objRemovedItem);

						if (intRemovedIndex < 0) { throw new ApplicationException("The item does not exist in the view!"); }

						Items.RemoveAt(intRemovedIndex);

						// When deletion events are delayed, the item is still removed from Items,
						// but both notifications are skipped here.
						if (!DelayItemDeletedEvent)
						{
							OnListChanged(new UIListChangedEventArgs(ListChangedType.ItemDeleted, intRemovedIndex, objRemovedItem, intUndoState));
							OnAfterRemove(intRemovedIndex, objRemovedItem, intUndoState);
						}
					}
					break;
			}
		}

		private void EntityCollection_ListChanged(object sender, ListBaseChangedEventArgs e)
		{
			EntityCollectionChangedCore(e);
		}

		/// <summary>
		/// Takes an index in this ChildCollectionViewBase instance and converts it to an index
		/// in the source data.
		/// </summary>
		/// <param name="intIndex"></param>
		/// <returns></returns>
		protected int ConvertToSourceIndex(int intIndex)
		{
			// Translates by identity, so the source must hold the same instance; IndexOf returns
			// -1 when it is missing.
			Entity objItem = Items[intIndex];
			return EntityCollection.IndexOf(objItem);
		}

		///<summary>
		///</summary>
		///<param name="objUIManager"></param>
		///<param name="intUndoState"></param>
		///<returns></returns>
		protected override object AddNewCore(UIManager objUIManager, EUndoRedoMode intUndoState)
		{
			// AllowNew is false, so data binding should never request a new item from this view.
			throw new NotSupportedException();
		}

		/// <summary>
		/// Returns that the underlying view does not allow items to be edited.
		/// </summary>
		public override bool AllowEdit
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Returns that the underlying view does not allow new items to be added.
		/// </summary>
		public override bool AllowNew
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Returns that the underlying view allows items to be inserted.
		/// </summary>
		public override bool AllowInsert
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Returns that the underlying view allows items to be removed.
		/// </summary>
		public override bool AllowRemove
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Designates whether or not new items can be moved.
		/// </summary>
		public override bool AllowMove
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Returns that searching is not supported
		/// </summary>
		public override bool SupportsSearching
		{
			get
			{
				return false;
			}
		}

		///<summary>
		///</summary>
		///<param name="intIndex"></param>
		///<param name="objItem"></param>
		///<param name="intUndoState"></param>
		protected override void InsertCore(int intIndex, Entity objItem, EUndoRedoMode intUndoState)
		{
			// The item is appended at the end of the source. Adding to the source raises Insert,
			// and that handler appends it to a loaded view, so intIndex is not kept.
			EntityCollection.Add(objItem);
		}

		/// <summary>
		/// Checks if adding objNewChild would cause a parenting cycle.
		/// </summary>
		/// <param name="objNewChild"></param>
		/// <returns></returns>
		protected override bool IsParentingCycleCore(Entity objNewChild)
		{
			return false;
		}

		/// <summary>
		/// Gets a value indicating whether a new item can be inserted at the specified location.
		/// </summary>
		/// <param name="intIndex"></param>
		/// <param name="objItem"></param>
		/// <returns></returns>
		protected override bool CanInsertCore(int intIndex, Entity objItem)
		{
			return true;
		}

		/// <summary>
		/// Gets a value indicating whether the item can be removed.
		/// </summary>
		/// <param name="intIndex"></param>
		/// <param name="objItem"></param>
		/// <returns></returns>
		protected override bool CanRemoveCore(int intIndex, Entity objItem)
		{
			return true;
		}

		/// <summary>
		/// Returns that this collection is not of fixed size.
		/// </summary>
		public override bool IsFixedSize
		{
			get
			{
				return false;
			}
			
		}

		/// <summary>
		/// Returns that this collection is not read-only.
		/// </summary>
		public override bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		///<summary>
		///</summary>
		///<param name="intIndex"></param>
		///<param name="objItem"></param>
		///<param name="intUndoState"></param>
		protected override void RemoveCore(int intIndex, Entity objItem, EUndoRedoMode intUndoState)
		{
			// The position has to be converted because the filtered view and the source can order
			// items differently.
			int intSourceIndex = ConvertToSourceIndex(intIndex);
			// Removing from the source raises Remove, and that handler takes the item out of
			// Items, so it is not removed here as well.
			EntityCollection.RemoveAt(intSourceIndex);
		}

		///<summary>
		///</summary>
		///<param name="intOldIndex"></param>
		///<param name="intNewIndex"></param>
		///<param name="objItem"></param>
		///<param name="intUndoState"></param>
		protected override void MoveCore(int intOldIndex, int intNewIndex, Entity objItem, EUndoRedoMode intUndoState)
		{
			throw new NotImplementedException("MoveCore");
		}

		///<summary>
		///</summary>
		///<param name="objComparer"></param>
		///<param name="intUndoState"></param>
		protected override void MoveSortCore(IComparer objComparer, EUndoRedoMode intUndoState)
		{
			throw new NotImplementedException("MoveSortCore");
		}

		///<summary>
		///</summary>
		///<param name="intIndex1"></param>
		///<param name="intIndex2"></param>
		///<param name="intUndoState"></param>
		protected override void MoveSwapCore(int intIndex1, int intIndex2, EUndoRedoMode intUndoState)
		{
			throw new NotImplementedException("MoveSwapCore");
		}

		///<summary>
		///</summary>
		///<param name="intItemIndex"></param>
		///<param name="intUndoState"></param>
		protected override void CancelNewCore(int intItemIndex, EUndoRedoMode intUndoState)
		{
		}

		///<summary>
		///</summary>
		///<param name="intItemIndex"></param>
		///<param name="intUndoState"></param>
		protected override void EndNewCore(int intItemIndex, EUndoRedoMode intUndoState)
		{
		}

		///<summary>
		///</summary>
		///<param name="listAccessors"></param>
		///<returns></returns>
		protected override PropertyDescriptorCollection GetItemPropertiesCore(PropertyDescriptor[] listAccessors)
		{
			// The columns shown are those of the table's child properties, whatever listAccessors
			// is passed in.
			return this.EntityTable.GetChildPropertyDescriptors();
		}

		///<summary>
		///</summary>
		///<param name="objServiceType"></param>
		///<returns></returns>
		protected override object GetServiceCore(Type objServiceType)
		{
			if (objServiceType == null)
			{
				throw new ArgumentNullException("objServiceType");
			}
			// Service requests go to the table's UI manager, which must exist.
			return UIManagerUtility.GetRequiredUIManager(this.EntityTable).GetService(objServiceType);
		}

		/// <summary>
		/// Clones this object.
		/// </summary>
		/// <param name="intMode"></param>
		/// <returns></returns>
		protected override UIObject.IChildCollectionView CloneCore(UIObject.EChildCollectionViewMode intMode)
		{
			// The clone shares the same source collection and subscribes to it separately, so each
			// view must be disposed on its own.
			return new EntityCollectionView(EntityCollection, intMode);
		}

		/// <summary>
		/// Disposes all unmanaged objects.
		/// </summary>
		/// <param name="bIsDisposing"></param>
		protected override void Dispose(bool bIsDisposing)
		{
			if(!IsDisposed)
			{
				if (bIsDisposing)
				{
					if (m_objEntityCollection != null)
					{
						// Unsubscribing releases the collection's reference to this view; the null
						// check makes a second disposal harmless.
						m_objEntityCollection.ListChanged -= EntityCollection_ListChanged;
						m_objEntityCollection = null;
					}
				}
			}
			
			//call base method
			base.Dispose (bIsDisposing);
		}

	}
}
