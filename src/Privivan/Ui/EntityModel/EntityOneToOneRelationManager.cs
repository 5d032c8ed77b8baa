using System;
using System.Collections.Generic;

namespace Privivan.Ui.EntityModel
{
	/// <summary>
	/// The manager of a one-to-one relation: the parent entity's column holds the key of one
	/// entity of the child table, the <see cref="ReferencedEntity"/>.
	/// </summary>
	public class EntityOneToOneRelationManager : EntityRelationManager
	{
		private Entity m_objReferencedEntity;

		public EntityOneToOneRelationManager(IEntityService objEntityService, UIManager objUIManager, EntityOneToOneRelation objRelation, Entity objParentEntity, bool bIsUserAddedItem)
			: base(objEntityService, objUIManager, objRelation, objParentEntity, bIsUserAddedItem)
		{
		}

		public new EntityOneToOneRelation Relation
		{
			get { return (EntityOneToOneRelation)base.Relation; }
		}

		/// <summary>
		/// Gets or sets the entity the parent entity refers to, or null. Setting it writes the
		/// referenced entity's key (null for none) into the parent entity's column.
		/// </summary>
		public Entity ReferencedEntity
		{
			get { return m_objReferencedEntity; }
			set
			{
				object objKey = null;

				if (value != null)
				{
					objKey = GetChildEntityProperty(value.EntityTable ?? GetChildEntityTable()).GetValue(value);
				}
				this.Relation.ParentEntityProperty.SetValue(this.ParentEntity, objKey);
				m_objReferencedEntity = value;
			}
		}

		/// <summary>
		/// Finds the referenced entity by the key in the parent entity's column: among the standard
		/// values of the column when it has them, otherwise among the rows of the child table.
		/// </summary>
		protected override void LoadCore(LoadableObjectPropertyState intState)
		{
			if ((intState & LoadableObjectPropertyState.Select) != LoadableObjectPropertyState.Select)
			{
				return;
			}

			object objKey = GetParentPropertyValue();
			Entity objFound = null;

			if (objKey != null)
			{
				EntityTable objChildEntityTable = GetChildEntityTable();
				EntityProperty objChildProperty = GetChildEntityProperty(objChildEntityTable);
				EntityProperty objParentProperty = this.Relation.ParentEntityProperty;
				IList<Entity> objCandidates;

				if (objParentProperty.UseStandardValues && (objParentProperty.StandardValuesQuery != null))
				{
					objCandidates = objParentProperty.GetStandardValues(this.UIManager, this.EntityService);
				}
				else
				{
					objCandidates = objChildEntityTable.Items;
				}

				for (int i = 0; i < objCandidates.Count; i++)
				{
					Entity objCandidate = objCandidates[i];
					if (Object.Equals(objKey, objChildProperty.GetValue(objCandidate)))
					{
						objFound = objCandidate;
						break;
					}
				}
			}

			m_objReferencedEntity = objFound;
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if (!IsDisposed)
			{
				if (bIsDisposing)
				{
					m_objReferencedEntity = null;
				}
			}
			base.Dispose(bIsDisposing);
		}
	}
}
