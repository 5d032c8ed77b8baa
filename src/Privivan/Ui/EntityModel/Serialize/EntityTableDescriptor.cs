/*
 * XML-serializable snapshot of an entity table, written as a Table element. It holds the table's
 * id, name, proxy flag and an ordered list of entity descriptors. EntityStorageUtility fills it
 * from a live table, and EntityClipboardDescriptor extends it with clipboard header fields. The
 * XmlInclude attributes let the serializer handle the entity and collection types nested beneath
 * it.
 */
using System;
using System.Xml.Serialization;

namespace Privivan.Ui.EntityModel.Serialize
{
	[Serializable]
	[XmlRoot(ElementName = "Table")]
	[XmlInclude(typeof(EntityDescriptor))]
	[XmlInclude(typeof(EntityDescriptorCollection))]
	public class EntityTableDescriptor
	{
		//--------------------------------------------------------------------------------------------------------------
		// attributes
		//--------------------------------------------------------------------------------------------------------------
		private EntityDescriptorCollection m_objEntities;

		//--------------------------------------------------------------------------------------------------------------
		// constructors
		//--------------------------------------------------------------------------------------------------------------
		public EntityTableDescriptor()
		{
		}

		//--------------------------------------------------------------------------------------------------------------
		// properties
		//--------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Gets/Sets entity table id.
		/// </summary>
		public object EntityId { get; set; }

		/// <summary>
		/// Gets/Sets entity table name.
		/// </summary>
		public string EntityName { get; set; }

		/// <summary>
		/// Gets/Sets whether entity table is a proxy.
		/// </summary>
		public bool IsProxy { get; set; }

		/// <summary>
		///	Gets table entities.
		/// </summary>
		[XmlArray, XmlArrayItem(ElementName = "Entity", Type = typeof(EntityDescriptor))]
		public EntityDescriptorCollection Entities
		{
			get
			{
				// The list is created on first access, so the getter never returns null.
				// XmlSerializer and EntityStorageUtility both add entities through this getter
				// without a setter, and a table with no items serializes an empty Entities list.
				if (m_objEntities == null)
				{
					m_objEntities = new EntityDescriptorCollection();
				}
				return m_objEntities;
			}
		}
	}
}
