/*
 * Turns a descriptor context into the relation managers of the property being edited, so relation
 * converters work both on one entity and on several edited together. Each edited object is
 * resolved to an entity plus a property descriptor, either directly or through an EntityWrapper.
 * The descriptor's dynamic relation property then supplies the manager.
 */
using System;
using System.ComponentModel;

using Privivan.Reflection;

namespace Privivan.Ui.EntityModel
{
    public static class EntityRelationConverter
    {
        /// <summary>
        /// The managers of the property the context describes: one for each object edited
        /// together when the instance is a <see cref="UIMultiEditManager"/> (paired with that
        /// object's own property), otherwise the one of the single instance.
        /// </summary>
        public static EntityRelationManagerCollection GetRelationManagers(ITypeDescriptorContext objContext)
        {
            UIMultiEditManager objMultiEditManager = objContext.Instance as UIMultiEditManager;
            if (objMultiEditManager != null)
            {
                // The overload below pairs Properties with Components by index, so Properties must
                // hold at least as many entries as there are components.
                UIMultiEditManager.UIMultiEditManagerPropertyDescriptor objProperty = (UIMultiEditManager.UIMultiEditManagerPropertyDescriptor)objContext.PropertyDescriptor;
                object[] arrComponents = new object[objMultiEditManager.Components.Count];
                for (int i = 0; i < arrComponents.Length; i++)
                {
                    arrComponents[i] = objMultiEditManager.Components[i];
                }
                return GetRelationManagers(arrComponents, objProperty.Properties);
            }
            return GetRelationManagers(new object[] { objContext.Instance }, new PropertyDescriptor[] { objContext.PropertyDescriptor });
        }

        /// <summary>
        /// Components that are neither an Entity nor an EntityWrapper are skipped, so the result
        /// can be shorter than arrComponents and its indexes need not match. Example: [entity,
        /// string, entity] gives two managers.
        /// </summary>
        public static EntityRelationManagerCollection GetRelationManagers(object[] arrComponents, PropertyDescriptor[] arrProperties)
        {
            EntityRelationManagerCollection objManagers = new EntityRelationManagerCollection();
            for (int i = 0; i < arrComponents.Length; i++)
            {
                object objComponent = arrComponents[i];
                Entity objEntity = objComponent as Entity;
                if (objEntity != null)
                {
                    EntityRelationManager objManager = GetRelationManager(objEntity, arrProperties[i]);
                    objManagers.Add(objManager);
                }
                else
                {
                    EntityWrapper objTargetEntityWrapper = objComponent as EntityWrapper;
                    if (objTargetEntityWrapper != null)
                    {
                        // For a wrapper, the descriptor must be an
                        // EntityWrapperItemPropertyDescriptor. It maps the wrapper to the entity
                        // it wraps and to that entity's own descriptor, and the manager is taken
                        // from that pair.
                        EntityWrapperItemPropertyDescriptor objWrapperPd = (EntityWrapperItemPropertyDescriptor)arrProperties[i];
                        Entity objTargetEntity = objWrapperPd.GetTargetEntity(objTargetEntityWrapper);
                        PropertyDescriptor objTargetEntityPd = objWrapperPd.GetTargetEntityPropertyDescriptor(objTargetEntityWrapper);
                        EntityRelationManager objManager = GetRelationManager(objTargetEntity, objTargetEntityPd);

                        objManagers.Add(objManager);
                    }
                }
            }
            return objManagers;
        }

        /// <summary>
        /// Casts the descriptor to DynamicPropertyDescriptor, and its dynamic property for this
        /// entity to EntityRelationProperty. A null manager raises ApplicationException naming the
        /// property, so the collection never receives a null element.
        /// </summary>
        private static EntityRelationManager GetRelationManager(Entity objEntity, PropertyDescriptor objProperty)
        {
            EntityRelationProperty objRelationProperty = (EntityRelationProperty)((DynamicPropertyDescriptor)objProperty).GetDynamicProperty(objEntity);
            EntityRelationManager objManger = objRelationProperty.GetRelationManager<EntityRelationManager>(objEntity);
            if (objManger == null)
            {
                throw new System.ApplicationException("The relation manager of the property '" + objRelationProperty.Name + "' is null!");
            }
            return objManger;
        }
    }
}
