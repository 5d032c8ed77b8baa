using System;
using Privivan.Undo;

namespace Privivan.Ui.EntityModel
{
	/// <summary>
	/// The default view of a table's rows (<see cref="EntityTableEntityCollection"/>): unlike a
	/// view of a query result it adds new rows and removes rows as the user's edits, as far as the
	/// table's permission allows, so that removed rows are kept for the deleted-key queries.
	/// </summary>
	public class EntityTableView : EntityCollectionView
	{
		public EntityTableView(EntityTableEntityCollection objEntityCollection, UIObject.EChildCollectionViewMode intMode)
			: base(objEntityCollection, intMode)
		{
		}

		public new EntityTableEntityCollection EntityCollection
		{
			get { return (EntityTableEntityCollection)base.EntityCollection; }
		}

		public override bool AllowNew
		{
			get { return this.EntityTable.AllowInsert; }
		}

		public override bool AllowInsert
		{
			get { return this.EntityTable.AllowInsert; }
		}

		public override bool AllowRemove
		{
			get { return this.EntityTable.AllowDelete; }
		}

		public override bool AllowEdit
		{
			get { return this.EntityTable.AllowUpdate; }
		}

		/// <summary>
		/// Makes a row set up by the table as one the user added, and adds it to the table's rows as
		/// the user's edit; the view takes it in from the rows.
		/// </summary>
		protected override object AddNewCore(UIManager objUIManager, EUndoRedoMode intUndoState)
		{
			Entity objEntity = new Entity();
			this.EntityTable.InitializeNewEntity(objUIManager, objEntity, EEntityInitializeOptions.Client);
			this.EntityCollection.AddByUser(objEntity, intUndoState);
			return objEntity;
		}

		protected override void RemoveCore(int intIndex, Entity objItem, EUndoRedoMode intUndoState)
		{
			// Removed as the user's edit, so the row is kept among the table's deleted rows; the
			// source's Remove takes it out of this view.
			this.EntityCollection.RemoveByUser(objItem, intUndoState);
		}

		protected override UIObject.IChildCollectionView CloneCore(UIObject.EChildCollectionViewMode intMode)
		{
			return new EntityTableView(this.EntityCollection, intMode);
		}
	}
}
