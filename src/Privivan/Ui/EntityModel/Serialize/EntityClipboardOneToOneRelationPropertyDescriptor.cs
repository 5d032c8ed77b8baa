using System;
using System.Xml.Serialization;

namespace Privivan.Ui.EntityModel.Serialize
{
	/// <summary>
	/// It uses the same XML element name as EntityOneToOneRelationPropertyDescriptor but derives
	/// from it, adding the table, copy policy and nested entity payload.
	/// </summary>
	[Serializable, XmlRoot(ElementName = "OneToOneProperty")]
	public class EntityClipboardOneToOneRelationPropertyDescriptor : EntityOneToOneRelationPropertyDescriptor
	{
		//--------------------------------------------------------------------------------------------------------------
		// constructors
		//--------------------------------------------------------------------------------------------------------------
		public EntityClipboardOneToOneRelationPropertyDescriptor()
		{
		}

		//--------------------------------------------------------------------------------------------------------------
		// properties
		//--------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Gets/Sets one to one entity relation to be copied.
		/// </summary>
		public object TableId { get; set; }

		/// <summary>
		/// Gets/Sets entity relation copy policy.
		/// </summary>
		public EEntityRelationCopyPolicy CopyPolicy { get; set; }

		/// <summary>
		/// Gets/Sets the entity table to be copied.
		/// </summary>
		public EntityDescriptor Entity { get; set; }

		/// <summary>
		/// This is computed from the type, so it is excluded from XML; after deserializing, the
		/// concrete class decides its value.
		/// </summary>
		[XmlIgnore]
		public override EEntityPropertyType EntityPropertyType => EEntityPropertyType.OneToOneRelation;
	}
}
