using System;

namespace Privivan.Ui.EntityModel
{
	/// <summary>
	/// A view of the entities a document holds (<see cref="EntityDocument"/>): it shows the
	/// columns of the document's table and allows adding, removing and editing only as far as the
	/// given permission does.
	/// </summary>
	public abstract class EntityDocumentChildCollectionView : UIObjectChildCollectionView<Entity>, IEntityCollectionView
	{
		private readonly EEntityPermission m_intPermission;

		protected EntityDocumentChildCollectionView(UIElementChildCollection objOwner, UIObject.EChildCollectionViewMode intMode, EEntityPermission intPermission)
			: base(objOwner, intMode, ((EntityDocument)objOwner.Owner).EntityTable.GetChildPropertyDescriptors())
		{
			m_intPermission = intPermission;
		}

		/// <summary>
		/// Gets what the view allows on the entities.
		/// </summary>
		public EEntityPermission Permission
		{
			get { return m_intPermission; }
		}

		/// <summary>
		/// Gets the document whose children the view shows.
		/// </summary>
		public EntityDocument Document
		{
			get { return (EntityDocument)base.Owner.Owner; }
		}

		public EntityTable EntityTable
		{
			get { return this.Document.EntityTable; }
		}

		private bool IsPermitted(EEntityPermission intPermission)
		{
			return (m_intPermission & intPermission) == intPermission;
		}

		public override bool AllowNew
		{
			get { return base.AllowNew && IsPermitted(EEntityPermission.Insert); }
		}

		public override bool AllowRemove
		{
			get { return base.AllowRemove && IsPermitted(EEntityPermission.Delete); }
		}

		public override bool AllowEdit
		{
			get { return base.AllowEdit && IsPermitted(EEntityPermission.Update); }
		}

		protected abstract override UIObject.IChildCollectionView CloneCore(UIObject.EChildCollectionViewMode intMode);
	}
}
