/*
 * Builds an XML-serializable snapshot of an entity table: the table id, name and proxy flag, then
 * one descriptor per item in item order. Only writable Normal properties are captured, by value. A
 * writable one-to-one relation is captured only when its child relation is unidirectional and a
 * referenced entity is set. It is stored as the parent property value from the relation manager
 * plus the referenced entity's UniqueId. Other property kinds are left out.
 */
namespace Privivan.Ui.EntityModel.Serialize
{
	public static class EntityStorageUtility
	{
		/// <summary>
		/// Creates an entity table descriptor from an entity table.
		/// </summary>
		public static EntityTableDescriptor CreateEntityTableDescriptor(EntityTable objEntityTable)
		{
			// A null table throws NullReferenceException on the first member access.
			EntityTableDescriptor objDescriptor = new EntityTableDescriptor() { EntityId = objEntityTable.EntityId, EntityName = objEntityTable.EntityName, IsProxy = objEntityTable.IsProxy };
			for (int i = 0; i < objEntityTable.Items.Count; i++)
			{
				EntityDescriptor objEntityDescriptor = EntityStorageUtility.CreateEntityDescriptor(objEntityTable.Items[i]);
				objDescriptor.Entities.Add(objEntityDescriptor);
			}
			return objDescriptor;
		}

		/// <summary>
		/// Creates an entity descriptor from an entity.
		/// </summary>
		private static EntityDescriptor CreateEntityDescriptor(Entity objEntity)
		{
			EntityDescriptor objEntityDescriptor = new EntityDescriptor();
			for (int i = 0; i < objEntity.Properties.Count; i++)
			{
				// The cast throws InvalidCastException if an entry in Properties is not an
				// EntityProperty.
				EntityProperty objProperty = (EntityProperty)objEntity.Properties[i];
				switch (objProperty.EntityPropertyType)
				{
					case EEntityPropertyType.Normal:
						{
							// Continue here and break in the one-to-one case have the same effect,
							// because nothing follows the switch in the loop body.
							if (objProperty.IsReadOnly == true)
								continue;
							object objPropertyValue = objProperty.GetValue(objEntity);
							EntityNormalPropertyDescriptor objNormalProperty = new EntityNormalPropertyDescriptor() { PropertyId = objProperty.Id };
							objNormalProperty.Value = objPropertyValue;
							objEntityDescriptor.Properties.Add(objNormalProperty);
							break;
						}
					case EEntityPropertyType.OneToOneRelation:
						{
							if (objProperty.IsReadOnly == true)
								break;

							EntityOneToOneRelationProperty objOneToOneRelationProperty = (EntityOneToOneRelationProperty)objProperty;
							if (objOneToOneRelationProperty.ChildRelation.IsUniDirectional == true)
							{
								Entity objReferenceValue = (Entity)objProperty.GetValue(objEntity);
								if (objReferenceValue != null)
								{
									// The referenced entity is not copied. It is recorded by the
									// key value the relation manager reports and by its UniqueId,
									// for example an id of 42 plus that entity's UniqueId.
									object objParentItemId = objOneToOneRelationProperty.GetRelationManager<EntityOneToOneRelationManager>(objEntity).GetParentPropertyValue();
									EntityOneToOneRelationPropertyDescriptor objOneToOneReferenceProperty = new EntityOneToOneRelationPropertyDescriptor() { PropertyId = objProperty.Id, ReferenceItemId = objParentItemId, ReferenceItemUniqueId = objReferenceValue.UniqueId };
									objEntityDescriptor.Properties.Add(objOneToOneReferenceProperty);
								}
							}
							break;
						}
				}
			}
			return objEntityDescriptor;
		}
	}
}
