/*
 * Type converter for one-to-many relation properties in a property grid. It shows the relation as
 * text of the form ChildEntityName[count] and expands into the properties of the child collection.
 * Both the text and the expansion read the relation managers that EntityRelationConverter derives
 * from the descriptor context, and both use only the first of those managers.
 */
using System;
using System.ComponentModel;
using System.Globalization;

using Privivan.Globalization;
using Privivan.Reflection;

using GlobalizedString = Privivan.Globalization.GlobalizedString;

namespace Privivan.Ui.EntityModel
{
    public class EntityOneToManyRelationConverter : UIObject.ChildCollectionConverter
    {
        public EntityOneToManyRelationConverter() { }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return typeof(string).Equals(destinationType);
        }

        /// <summary>
        /// Needs at least one manager, because element 0 is read. The count is the number of
        /// managers, one per edited entity. A single entity whose relation's child entity is Order
        /// shows Order[1], and three entities edited together show Order[3].
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext objContext, CultureInfo objCulture, object value, Type objDestinationType)
        {
            EntityRelationManagerCollection relationManagers = EntityRelationConverter.GetRelationManagers(objContext);
            if (typeof(string).Equals(objDestinationType))
            {
                EntityRelationManager objManager = relationManagers[0];
                return String.Format("{0}[{1}]", objManager.Relation.ChildEntityName, relationManagers.Count);
            }
            return base.ConvertTo(objContext, objCulture, value, objDestinationType);
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext objContext, object value, Attribute[] attributes)
        {
            EntityOneToManyRelationManager objManagerFirst = (EntityOneToManyRelationManager)EntityRelationConverter.GetRelationManagers(objContext)[0];
            return base.GetProperties(objContext, objManagerFirst.Items.Children, attributes);
        }
    }
}
