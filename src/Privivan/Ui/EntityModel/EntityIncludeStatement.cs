using System;

namespace Privivan.Ui.EntityModel
{
	/// <summary>
	/// A query that takes in the entities of a table (<see cref="Entity"/>); the service starts a
	/// query with one (<see cref="IEntityService.Query(Reference)"/>) and makes those under a parent
	/// (<see cref="IEntityService.CreateIncludeStatementInstance"/>) to take in related tables.
	/// </summary>
	public abstract class EntityIncludeStatement : EntityQuery
	{
		private readonly Reference m_objEntity;

		protected EntityIncludeStatement(IEntityService objEntityService, EntityStatement objParent, Reference objEntity)
			: base(objEntityService, objParent)
		{
			if (objEntity == null)
			{
				throw new ArgumentNullException("objEntity");
			}
			m_objEntity = objEntity;
		}

		/// <summary>
		/// Gets the table whose entities are taken in.
		/// </summary>
		public Reference Entity
		{
			get { return m_objEntity; }
		}
	}
}
