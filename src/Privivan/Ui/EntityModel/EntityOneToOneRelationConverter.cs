/*
 * Type converter for one-to-one relation properties, built on DataBindingConverter for Entity
 * values. The display property, the list of choices and the change check all come from the
 * ParentEntityProperty of the relations behind the context, as EntityRelationConverter resolves
 * them. When several objects are edited together, the choices are narrowed to the entities that
 * every relation offers. The entity service and the UI manager come from the context through
 * TypeDescriptorContextUtility.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;

using Privivan.ComponentModel;
using Privivan.Reflection;

using GlobalizedString = Privivan.Globalization.GlobalizedString;

namespace Privivan.Ui.EntityModel
{
    public class EntityOneToOneRelationConverter : DataBindingConverter
    {
        public EntityOneToOneRelationConverter()
            : base(typeof(Entity))
        { }

        /// <summary>
        /// Uses only the relation of the first manager. Returns null when that relation's parent
        /// entity property yields no display property for the entity service.
        /// </summary>
        protected override PropertyDescriptor GetDisplayProperty(ITypeDescriptorContext objContext, PropertyDescriptorCollection objProperties)
        {
            EntityOneToOneRelation objRelation = (EntityOneToOneRelation)EntityRelationConverter.GetRelationManagers(objContext)[0].Relation;
            IEntityService objEntityService = GetEntityService(objContext);

            EntityProperty objDisplayProperty = objRelation.ParentEntityProperty.GetStandardValueDisplayProperty(objEntityService);
            if (objDisplayProperty != null)
            {
                return objDisplayProperty.GetPropertyDescriptor();
            }
            
            return null;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Because of the cast, a converted value that is not a UIObject raises
        /// InvalidCastException, while a null result passes through.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext objContext, CultureInfo objCulture, object value)
        {
            return (UIObject)base.ConvertFrom(objContext, objCulture, value);
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Ignores the context and the attributes and expands the selected entity by its own
        /// TypeDescriptor properties. A null component throws.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, Object objComponent, Attribute[] attributes)
        {
            if (objComponent == null)
            {
                throw new System.ArgumentNullException("objComponent");
            }

            return TypeDescriptor.GetProperties(objComponent);
        }

        /// <summary>
        /// The list always starts with null as an empty choice, followed by the filtered entities
        /// in their order. When no filtered list exists, only null is added.
        /// </summary>
        protected override void FillStandardValues(ITypeDescriptorContext objContext, IList objStandardValues)
        {
            objStandardValues.Add(null);
            IList<Entity> objEntities = this.GetStandardValuesInternal(objContext);
            if (objEntities != null)
            {
                for (int i = 0; i < objEntities.Count; i++)
                {
                    Entity objEntity = objEntities[i];
                    objStandardValues.Add(objEntity);
                }
            }
        }

        /// <summary>
        /// Returns null when there is no manager or when the first relation does not use standard
        /// values. Otherwise it returns those entities of the first relation that every other
        /// relation also offers.
        /// </summary>
        private IList<Entity> GetStandardValuesInternal(ITypeDescriptorContext objContext)
        {
            EntityRelationManagerCollection objManagers = EntityRelationConverter.GetRelationManagers(objContext);
            if (objManagers.Count > 0)
            {
                EntityOneToOneRelation objRelation = (EntityOneToOneRelation)objManagers[0].Relation;
                if (objRelation.ParentEntityProperty.UseStandardValues)
                {
                    IEntityService objEntityService = GetEntityService(objContext);
                    Privivan.Ui.UIManager objUIManager = GetUIManager(objContext);
                    IList<Entity> objEntities = objRelation.ParentEntityProperty.GetStandardValues(objUIManager, objEntityService);
                    List<Entity> objTargetEntities = new List<Entity>(objEntities.Count);
                    for (int i = 0; i < objEntities.Count; i++)
                    {
                        Entity objEntity = objEntities[i];
                        bool bAdd = true;

                        // Manager 0 supplied the candidates, so checking starts at 1. Example:
                        // lists {X, Y, Z}, {Y, Z} and {Z} for three edited objects leave only Z.
                        // If any other relation does not use standard values, no candidate passes
                        // and the result is an empty list, not null.
                        for (int iManager = 1; iManager < objManagers.Count; iManager++)
                        {
                            EntityOneToOneRelation objRelationNext = (EntityOneToOneRelation)objManagers[iManager].Relation;
                            if (!objRelationNext.ParentEntityProperty.UseStandardValues)
                            {
                                bAdd = false;
                                break;
                            }
                            else
                            {
                                // The other relation's list is fetched again for each candidate
                                // entity.
                                if (!objRelationNext.ParentEntityProperty.GetStandardValues(objUIManager, objEntityService).Contains(objEntity))
                                {
                                    bAdd = false;
                                    break;
                                }
                            }
                        }

                        if (bAdd)
                        {
                            objTargetEntities.Add(objEntity);
                        }
                    }

                    return objTargetEntities;
                }
            }
            return null;
        }

        /// <summary>
        /// Supported exactly when the filtered list is non-null, so an empty intersection still
        /// counts as supported.
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext objContext)
        {
            return this.GetStandardValuesInternal(objContext) != null;
        }

        /// <summary>
        /// Follows the same first-relation rule as the standard values: false when there are no
        /// managers or when the first relation does not use standard values.
        /// </summary>
        protected override bool GetStandardValuesChanged(ITypeDescriptorContext objContext)
        {
            EntityRelationManagerCollection objManagers = EntityRelationConverter.GetRelationManagers(objContext);
            if (objManagers.Count > 0)
            {
                EntityOneToOneRelation objRelation = (EntityOneToOneRelation)objManagers[0].Relation;
                if (objRelation.ParentEntityProperty.UseStandardValues)
                {
                    return objRelation.ParentEntityProperty.HasStandardValuesChanged(this.GetEntityService(objContext));
                }
            }
            return false;
        }

        /// <summary>
        /// Marked Conditional on DEBUG, so calls to this method are compiled out of other builds
        /// and the checks run only in DEBUG.
        /// </summary>
        [Conditional("DEBUG")]
        protected void ValidateContext(ITypeDescriptorContext objContext)
        {
            if (objContext == null)
            {
                throw new System.ArgumentNullException("objContext");
            }

            if (objContext.Instance == null)
            {
                throw new ArgumentException("Missing instance!", "objContext");
            }

            if (objContext.PropertyDescriptor == null)
            {
                throw new ArgumentException("Missing property descriptor!", "objContext");
            }
        }

        /// <summary>
        /// Null when the instance is not a UIObject.
        /// </summary>
        protected UIObject GetEntity(ITypeDescriptorContext objContext)
        {
            return objContext.Instance as UIObject;
        }

        /// <summary>
        /// Both service getters cast the result of GetUIService to the requested type.
        /// </summary>
        protected IEntityService GetEntityService(ITypeDescriptorContext objContext)
        {
            return (IEntityService)Privivan.Reflection.TypeDescriptorContextUtility.GetUIService(objContext, typeof(IEntityService));
        }

        protected UIManager GetUIManager(ITypeDescriptorContext objContext)
        {
            return (UIManager)Privivan.Reflection.TypeDescriptorContextUtility.GetUIService(objContext, typeof(UIManager));
        }
    }
}
