using System;
using System.Xml.Serialization;

namespace Privivan.Ui.EntityModel.Serialize
{
	/// <summary>
	/// Stores a link as the referenced parent id plus the child's in-memory UniqueId.
	/// </summary>
	[Serializable, XmlRoot(ElementName = "OneToOneProperty")]
	public class EntityOneToOneRelationPropertyDescriptor : EntityRelationPropertyDescriptor
	{
		//--------------------------------------------------------------------------------------------------------------
		// constructors
		//--------------------------------------------------------------------------------------------------------------
		public EntityOneToOneRelationPropertyDescriptor()
		{
		}

		//--------------------------------------------------------------------------------------------------------------
		// properties
		//--------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Gets/Sets one to one reference entity id value.
		/// </summary>
		public object ReferenceItemId { get; set; }

		/// <summary>
		/// Gets/Sets one to one reference entity unique id value.
		/// </summary>
		public long ReferenceItemUniqueId { get; set; }

		/// <summary>
		/// The value comes from the type, so it is not written to the XML.
		/// </summary>
		[XmlIgnore]
		public override EEntityPropertyType EntityPropertyType => EEntityPropertyType.OneToOneRelation;
	}
}
