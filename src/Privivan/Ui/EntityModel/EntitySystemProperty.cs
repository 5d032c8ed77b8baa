using System;

namespace Privivan.Ui.EntityModel
{
	/// <summary>
	/// A column the entity model keeps for itself (such as the key or the columns of a stored
	/// file) rather than one the user edits; <see cref="EntityProperty.IsSystem"/> is true for it.
	/// </summary>
	public class EntitySystemProperty : EntityProperty
	{
		public EntitySystemProperty()
		{
		}

		public override EEntityPropertyType EntityPropertyType
		{
			get { return EEntityPropertyType.System; }
		}
	}
}
