using System;

namespace Privivan.Ui.EntityModel
{
	/// <summary>
	/// The children of a one-to-many relation document: entities of the child table, which
	/// belong to that table, so they are not disposed with the collection. Its default view
	/// allows what the child table permits.
	/// </summary>
	public class EntityOneToManyRelationDocumentChildCollection : UIElementChildCollection
	{
		public EntityOneToManyRelationDocumentChildCollection(EntityOneToManyRelationDocument objOwner)
			: base(objOwner)
		{
		}

		public new EntityOneToManyRelationDocument Owner
		{
			get { return (EntityOneToManyRelationDocument)base.Owner; }
		}

		protected override bool DisposeItems
		{
			get { return false; }
		}

		protected override UIObject.IChildCollectionView CreateDefaultViewCore(UIObject.EChildCollectionViewMode intMode)
		{
			return new EntityOneToManyRelationDocumentChildCollectionView(this, intMode, this.Owner.EntityTable.ChildPermission);
		}
	}
}
