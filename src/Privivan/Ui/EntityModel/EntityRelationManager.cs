using System;

namespace Privivan.Ui.EntityModel
{
	/// <summary>
	/// Holds, for one entity (<see cref="ParentEntity"/>), what an <see cref="EntityRelation"/> gives
	/// it and loads that on demand. The parent side of a relation is the entity that holds the
	/// relation property, with its column <see cref="EntityRelation.ParentEntityProperty"/>; the child
	/// side is the table the relation leads to (<see cref="EntityRelation.GetChildEntityTable(EntityRelationManager)"/>),
	/// with its column <see cref="EntityRelation.ChildEntityPropertyId"/>; the two columns hold equal
	/// values for related entities.
	/// </summary>
	public abstract class EntityRelationManager : DisposableObject
	{
		#region Fields

		private IEntityService m_objEntityService;
		private UIManager m_objUIManager;
		private EntityRelation m_objRelation;
		private Entity m_objParentEntity;
		private readonly bool m_bIsUserAddedItem;
		private LoadableObjectPropertyState m_intLoadedState = LoadableObjectPropertyState.None;
		private readonly object m_objLoadLock = new object();

		#endregion

		#region Construction

		protected EntityRelationManager(IEntityService objEntityService, UIManager objUIManager, EntityRelation objRelation, Entity objParentEntity, bool bIsUserAddedItem)
		{
			m_objEntityService = objEntityService;
			m_objUIManager = objUIManager;
			m_objRelation = objRelation;
			m_objParentEntity = objParentEntity;
			m_bIsUserAddedItem = bIsUserAddedItem;
		}

		#endregion

		#region Properties

		public IEntityService EntityService
		{
			get { return m_objEntityService; }
		}

		public UIManager UIManager
		{
			get { return m_objUIManager; }
		}

		public EntityRelation Relation
		{
			get { return m_objRelation; }
		}

		/// <summary>
		/// Gets the entity this manager belongs to.
		/// </summary>
		public Entity ParentEntity
		{
			get { return m_objParentEntity; }
		}

		#endregion

		#region Loading

		/// <summary>
		/// Whether <see cref="EnsureLoaded"/> with this state would load anything: a part of the
		/// state not loaded yet, or Reload, for an entity that is stored.
		/// </summary>
		public bool IsLoadingRequired(LoadableObjectPropertyState intState)
		{
			return GetStateToLoad(intState) != LoadableObjectPropertyState.None;
		}

		/// <summary>
		/// Loads the parts of intState that are not loaded yet; with Reload, all parts of it again.
		/// </summary>
		public void EnsureLoaded(LoadableObjectPropertyState intState)
		{
			lock (m_objLoadLock)
			{
				LoadableObjectPropertyState intStateToLoad = GetStateToLoad(intState);

				if (intStateToLoad != LoadableObjectPropertyState.None)
				{
					LoadCore(intStateToLoad);
				}
				m_intLoadedState |= (intState & LoadableObjectPropertyState.All);
			}
		}

		private LoadableObjectPropertyState GetStateToLoad(LoadableObjectPropertyState intState)
		{
			if (m_bIsUserAddedItem)
			{
				return LoadableObjectPropertyState.None;
			}
			LoadableObjectPropertyState intRequested = intState & LoadableObjectPropertyState.All;

			if ((intState & LoadableObjectPropertyState.Reload) == LoadableObjectPropertyState.Reload)
			{
				return intRequested;
			}
			return intRequested & ~m_intLoadedState;
		}

		/// <summary>
		/// Loads the given parts (Select, Insert, Remove) of the relation.
		/// </summary>
		protected abstract void LoadCore(LoadableObjectPropertyState intState);

		#endregion

		#region Helpers

		/// <summary>
		/// Gets the table of the child side; it is loaded into the service when needed.
		/// </summary>
		protected EntityTable GetChildEntityTable()
		{
			return m_objRelation.GetChildEntityTable(this);
		}

		/// <summary>
		/// Gets the child side's column of the relation in the child table.
		/// </summary>
		protected EntityProperty GetChildEntityProperty(EntityTable objChildEntityTable)
		{
			return objChildEntityTable.ChildProperties[new ReferenceById(m_objRelation.ChildEntityPropertyId)];
		}

		/// <summary>
		/// Gets the value of the parent side's column on the parent entity.
		/// </summary>
		public object GetParentPropertyValue()
		{
			return m_objRelation.ParentEntityProperty.GetValue(m_objParentEntity);
		}

		#endregion

		#region Dispose

		protected override void Dispose(bool bIsDisposing)
		{
			if (!IsDisposed)
			{
				if (bIsDisposing)
				{
					m_objEntityService = null;
					m_objUIManager = null;
					m_objRelation = null;
					m_objParentEntity = null;
				}
			}
			base.Dispose(bIsDisposing);
		}

		#endregion
	}
}
