using System;
using System.Xml.Serialization;

namespace Privivan.Ui.EntityModel.Serialize
{
	/// <summary>
	/// It identifies a referenced record by table, property and ids rather than by carrying its
	/// field values.
	/// </summary>
	[Serializable, XmlRoot(ElementName = "EntityReference")]
	public class EntityReferenceDescriptor : EntityDescriptor
	{
		//--------------------------------------------------------------------------------------------------------------
		// constructors
		//--------------------------------------------------------------------------------------------------------------
		public EntityReferenceDescriptor()
		{
		}

		//--------------------------------------------------------------------------------------------------------------
		// properties
		//--------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Gets/Sets entity table id.
		/// </summary>
		public object TableId { get; set; }

		/// <summary>
		/// Gets/Sets entity property id.
		/// </summary>
		public object PropertyId { get; set; }

		/// <summary>
		/// Gets/Sets one to one reference entity id value.
		/// </summary>
		public object ReferenceItemId { get; set; }

		/// <summary>
		/// Gets/Sets one to one reference entity unique id value.
		/// </summary>
		public long ReferenceItemUniqueId { get; set; }
	}
}
