using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Privivan.Undo;

namespace Privivan.Ui.EntityModel
{
	/// <summary>
	/// The children of a one-to-many relation whose child table is a proxy (a table of links): it
	/// shows, for each link of the source view, the entity the link leads to through the proxy
	/// table's other relation (<see cref="EntityRelationCollection.GetProxyChildRelation"/>). The
	/// view only mirrors the links, so it neither adds, removes, moves nor edits; it follows the
	/// source view's changes and disposes the source view with itself.
	/// </summary>
	public class EntityOneToManyRelationProxyDocumentView : UIObject.ChildCollectionViewBase<Entity>, IEntityCollectionView
	{
		#region Fields

		private EntityOneToManyRelationDocumentChildCollectionView m_objSourceView;
		private EntityOneToManyRelation m_objRelation;
		private EntityOneToOneRelation m_objProxyChildRelation;

		#endregion

		#region Construction

		public EntityOneToManyRelationProxyDocumentView(EntityOneToManyRelationDocumentChildCollectionView objSourceView, UIObject.EChildCollectionViewMode intMode, EntityOneToManyRelation objRelation)
			: base(intMode)
		{
			if (objSourceView == null)
			{
				throw new ArgumentNullException("objSourceView");
			}
			if (objRelation == null)
			{
				throw new ArgumentNullException("objRelation");
			}
			m_objSourceView = objSourceView;
			m_objRelation = objRelation;
			m_objSourceView.ListChanged += SourceView_ListChanged;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the relation of the proxy table that leads from a link to the entity it links.
		/// </summary>
		public EntityOneToOneRelation ProxyChildRelation
		{
			get
			{
				if (m_objProxyChildRelation == null)
				{
					m_objProxyChildRelation = m_objSourceView.EntityTable.Relations.GetProxyChildRelation(m_objRelation);
				}
				return m_objProxyChildRelation;
			}
		}

		/// <summary>
		/// Gets the table of the linked entities.
		/// </summary>
		public EntityTable EntityTable
		{
			get { return this.ProxyChildRelation.GetChildEntityTable(m_objSourceView.EntityTable); }
		}

		#endregion

		#region View

		protected override void BuildViewCore(IList<Entity> objList)
		{
			EntityRelationProperty objLinkProperty = this.ProxyChildRelation.RelationProperty;

			for (int i = 0; i < m_objSourceView.Count; i++)
			{
				Entity objLink = m_objSourceView[i];
				Entity objLinked = (Entity)objLinkProperty.GetValue(objLink);

				if ((objLinked != null) && EvaluateFilter(objLinked))
				{
					Items.Add(objLinked);
				}
			}
		}

		private void SourceView_ListChanged(object sender, ListChangedEventArgs e)
		{
			// Any change of the links is taken over by building the view again.
			if (IsLoaded)
			{
				Items.Clear();
				BuildViewCore(null);
				ResetBindings();
			}
		}

		public override bool AllowEdit
		{
			get { return false; }
		}

		public override bool AllowNew
		{
			get { return false; }
		}

		public override bool AllowInsert
		{
			get { return false; }
		}

		public override bool AllowRemove
		{
			get { return false; }
		}

		public override bool AllowMove
		{
			get { return false; }
		}

		protected override object AddNewCore(UIManager objUIManager, EUndoRedoMode intUndoState)
		{
			throw new NotSupportedException("The linked entities are changed through their links!");
		}

		protected override void InsertCore(int intIndex, Entity objItem, EUndoRedoMode intUndoState)
		{
			throw new NotSupportedException("The linked entities are changed through their links!");
		}

		protected override void RemoveCore(int intIndex, Entity objItem, EUndoRedoMode intUndoState)
		{
			throw new NotSupportedException("The linked entities are changed through their links!");
		}

		protected override void MoveCore(int intOldIndex, int intNewIndex, Entity objItem, EUndoRedoMode intUndoState)
		{
			throw new NotSupportedException("The linked entities are changed through their links!");
		}

		protected override void MoveSortCore(IComparer objComparer, EUndoRedoMode intUndoState)
		{
			throw new NotSupportedException("The linked entities are changed through their links!");
		}

		protected override void MoveSwapCore(int intIndex1, int intIndex2, EUndoRedoMode intUndoState)
		{
			throw new NotSupportedException("The linked entities are changed through their links!");
		}

		protected override void CancelNewCore(int intItemIndex, EUndoRedoMode intUndoState)
		{
			throw new NotSupportedException("The linked entities are changed through their links!");
		}

		protected override void EndNewCore(int intItemIndex, EUndoRedoMode intUndoState)
		{
			throw new NotSupportedException("The linked entities are changed through their links!");
		}

		protected override bool IsParentingCycleCore(Entity objNewChild)
		{
			// Nothing is ever inserted here, so no insert can close a cycle.
			return false;
		}

		protected override PropertyDescriptorCollection GetItemPropertiesCore(PropertyDescriptor[] arrListAccessors)
		{
			return this.EntityTable.GetChildPropertyDescriptors();
		}

		protected override object GetServiceCore(Type objServiceType)
		{
			return m_objSourceView.GetService(objServiceType);
		}

		protected override UIObject.IChildCollectionView CloneCore(UIObject.EChildCollectionViewMode intMode)
		{
			// The clone mirrors its own clone of the source view.
			return new EntityOneToManyRelationProxyDocumentView((EntityOneToManyRelationDocumentChildCollectionView)m_objSourceView.Clone(intMode), intMode, m_objRelation);
		}

		#endregion

		#region Dispose

		protected override void Dispose(bool bIsDisposing)
		{
			if (!IsDisposed)
			{
				if (bIsDisposing)
				{
					if (m_objSourceView != null)
					{
						m_objSourceView.ListChanged -= SourceView_ListChanged;
						m_objSourceView.Dispose();
						m_objSourceView = null;
					}
					m_objRelation = null;
					m_objProxyChildRelation = null;
				}
			}
			base.Dispose(bIsDisposing);
		}

		#endregion
	}
}
