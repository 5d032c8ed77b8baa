using System;

namespace Privivan.Ui.EntityModel
{
	/// <summary>
	/// A statement that the entity service can run (<see cref="IEntityService.Query(EntityQuery, UIManager, bool, EntityTablePredicate)"/>):
	/// it selects the entities of one table, refined by the statements made under it.
	/// </summary>
	public abstract class EntityQuery : EntityStatement
	{
		protected EntityQuery(IEntityService objEntityService, EntityStatement objParent)
			: base(objEntityService, objParent)
		{
		}
	}
}
