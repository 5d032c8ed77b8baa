using System;
using Privivan.Reflection;

namespace Privivan.Ui.EntityModel
{
	/// <summary>
	/// An entity property that stands for a relation (<see cref="ChildRelation"/>): each entity keeps
	/// in the property's slot the <see cref="EntityRelationManager"/> of the relation, which loads
	/// and holds what the relation gives the entity.
	/// </summary>
	public abstract class EntityRelationProperty : EntityProperty
	{
		#region Fields

		private EntityRelation m_objChildRelation;

		#endregion

		#region Construction

		protected EntityRelationProperty()
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the relation this property stands for.
		/// </summary>
		public EntityRelation ChildRelation
		{
			get { return m_objChildRelation; }
			set { m_objChildRelation = value; }
		}

		#endregion

		#region Relation manager

		/// <summary>
		/// Stores the manager of the relation for the entity.
		/// </summary>
		public virtual void SetRelationManager(Entity objEntity, EntityRelationManager objRelationManager)
		{
			int intIndex = objEntity.Properties.IndexOf(this);
			SetValueCore(objEntity, intIndex, typeof(EntityRelationManager), objRelationManager);
		}

		/// <summary>
		/// Gets the manager stored for the entity, or null.
		/// </summary>
		protected EntityRelationManager GetRelationManagerNoCreate(Entity objEntity)
		{
			int intIndex = objEntity.Properties.IndexOf(this);
			return (EntityRelationManager)GetValueCore(objEntity, intIndex, typeof(EntityRelationManager), null, null);
		}

		/// <summary>
		/// Gets the manager of the entity without loading it; an entity that has none yet (one not
		/// set up by <see cref="EntityTable.InitializeNewEntity"/>) gets a new one, made by the
		/// relation for the entity's table.
		/// </summary>
		public EntityRelationManager GetRelationManagerNoLoad(Entity objEntity)
		{
			EntityRelationManager objManager = GetRelationManagerNoCreate(objEntity);
			if (objManager == null)
			{
				EntityTable objEntityTable = objEntity.EntityTable;
				if (objEntityTable == null)
				{
					throw new InvalidOperationException("The entity is not attached to a table, so the relation '" + Name + "' can not be set up!");
				}
				objManager = m_objChildRelation.CreateManager(objEntityTable.EntityService, UIManagerUtility.GetRequiredUIManager(objEntityTable), objEntity, false);
				SetRelationManager(objEntity, objManager);
			}
			return objManager;
		}

		/// <summary>
		/// Gets the manager of the entity, loaded completely.
		/// </summary>
		public T GetRelationManager<T>(Entity objEntity) where T : EntityRelationManager
		{
			return GetRelationManager<T>(objEntity, LoadableObjectPropertyState.All);
		}

		/// <summary>
		/// Gets the manager of the entity, with the given parts loaded; a manager of another type
		/// than T throws InvalidCastException.
		/// </summary>
		public T GetRelationManager<T>(Entity objEntity, LoadableObjectPropertyState intState) where T : EntityRelationManager
		{
			EntityRelationManager objManager = GetRelationManagerNoLoad(objEntity);
			objManager.EnsureLoaded(intState);
			return (T)objManager;
		}

		#endregion

		#region Loading

		public override bool IsLoadingRequired(Entity objEntity)
		{
			return GetRelationManagerNoLoad(objEntity).IsLoadingRequired(LoadableObjectPropertyState.All);
		}

		public override void EnsureLoaded(Entity objEntity, LoadableObjectPropertyState intState)
		{
			base.EnsureLoaded(objEntity, intState);
			GetRelationManagerNoLoad(objEntity).EnsureLoaded(intState);
		}

		#endregion

		#region Dispose

		protected override void Dispose(bool bIsDisposing)
		{
			if (!IsDisposed)
			{
				if (bIsDisposing)
				{
					m_objChildRelation = null;
				}
			}
			base.Dispose(bIsDisposing);
		}

		#endregion
	}
}
