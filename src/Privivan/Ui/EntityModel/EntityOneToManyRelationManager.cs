using System;
using System.Collections;

namespace Privivan.Ui.EntityModel
{
	/// <summary>
	/// The manager of a one-to-many relation: the children of the parent entity are the rows of
	/// the child table whose column holds the value of the parent entity's column; they are the
	/// children of the document <see cref="Items"/>.
	/// </summary>
	public class EntityOneToManyRelationManager : EntityRelationManager
	{
		private EntityOneToManyRelationDocument m_objItems;

		public EntityOneToManyRelationManager(IEntityService objEntityService, UIManager objUIManager, EntityOneToManyRelation objRelation, Entity objParentEntity, bool bIsUserAddedItem)
			: base(objEntityService, objUIManager, objRelation, objParentEntity, bIsUserAddedItem)
		{
		}

		public new EntityOneToManyRelation Relation
		{
			get { return (EntityOneToManyRelation)base.Relation; }
		}

		/// <summary>
		/// Gets the document that holds the children, made on first use over the child table.
		/// </summary>
		public EntityOneToManyRelationDocument Items
		{
			get
			{
				if (m_objItems == null)
				{
					m_objItems = new EntityOneToManyRelationDocument(GetChildEntityTable(), this);
				}
				return m_objItems;
			}
		}

		/// <summary>
		/// Adds to the children each row of the child table that belongs to the parent entity and
		/// is not a child yet.
		/// </summary>
		protected override void LoadCore(LoadableObjectPropertyState intState)
		{
			if ((intState & LoadableObjectPropertyState.Select) != LoadableObjectPropertyState.Select)
			{
				return;
			}

			object objKey = GetParentPropertyValue();

			if (objKey != null)
			{
				EntityTable objChildEntityTable = GetChildEntityTable();
				EntityProperty objChildProperty = GetChildEntityProperty(objChildEntityTable);
				IList objChildren = this.Items.Children;

				for (int i = 0; i < objChildEntityTable.Items.Count; i++)
				{
					Entity objChild = objChildEntityTable.Items[i];
					if (Object.Equals(objKey, objChildProperty.GetValue(objChild)) && (objChildren.Contains(objChild) == false))
					{
						objChildren.Add(objChild);
					}
				}
			}
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if (!IsDisposed)
			{
				if (bIsDisposing)
				{
					if (m_objItems != null)
					{
						m_objItems.Dispose();
						m_objItems = null;
					}
				}
			}
			base.Dispose(bIsDisposing);
		}
	}
}
