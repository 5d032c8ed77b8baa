using System;

namespace Privivan.Ui.EntityModel
{
	/// <summary>
	/// A part of a query of the entity service: statements form a tree, each made by the service
	/// (<see cref="IEntityService.CreateIncludeStatementInstance"/> and the like) under the
	/// statement it refines, the root having no parent.
	/// </summary>
	public abstract class EntityStatement
	{
		private readonly IEntityService m_objEntityService;
		private readonly EntityStatement m_objParent;

		protected EntityStatement(IEntityService objEntityService, EntityStatement objParent)
		{
			m_objEntityService = objEntityService;
			m_objParent = objParent;
		}

		/// <summary>
		/// Gets the service that made this statement and runs it.
		/// </summary>
		public IEntityService EntityService
		{
			get { return m_objEntityService; }
		}

		/// <summary>
		/// Gets the statement this one refines, or null for the root.
		/// </summary>
		public EntityStatement Parent
		{
			get { return m_objParent; }
		}
	}
}
