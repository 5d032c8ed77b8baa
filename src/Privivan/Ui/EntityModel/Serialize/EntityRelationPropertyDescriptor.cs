/*
 * Abstract base for serialized relation properties, adding a relation name. XmlInclude lets the
 * serializer resolve the one-to-one and one-to-many subclasses.
 */
using System;
using System.Xml.Serialization;

namespace Privivan.Ui.EntityModel.Serialize
{
	[Serializable]
	[XmlRoot(ElementName = "RelationProperty")]
	[XmlInclude(typeof(EntityOneToOneRelationPropertyDescriptor))]
	[XmlInclude(typeof(EntityOneToManyRelationPropertyDescriptor))]
	public abstract class EntityRelationPropertyDescriptor : EntityPropertyDescriptor
	{
		protected EntityRelationPropertyDescriptor()
		{
		}

		/// <summary>
		/// Gets/Sets relation name.
		/// </summary>
		public string RelationName { get; set; }
	}
}
