/*
 * Serialized form of a one-to-many relation property. It holds the related entities as a nested
 * array of Entity elements, alongside the relation name and the property id and name inherited
 * from its bases.
 */
using System;
using System.Xml.Serialization;

namespace Privivan.Ui.EntityModel.Serialize
{
	[Serializable, XmlRoot(ElementName = "OneToManyProperty")]
	public class EntityOneToManyRelationPropertyDescriptor : EntityRelationPropertyDescriptor
	{
		//--------------------------------------------------------------------------------------------------------------
		// attributes
		//--------------------------------------------------------------------------------------------------------------
		private EntityDescriptorCollection m_objEntities;

		//--------------------------------------------------------------------------------------------------------------
		// constructors
		//--------------------------------------------------------------------------------------------------------------
		public EntityOneToManyRelationPropertyDescriptor()
		{
		}

		//--------------------------------------------------------------------------------------------------------------
		// properties
		//--------------------------------------------------------------------------------------------------------------
		/// <summary>
		///	Gets entities.
		/// </summary>
		[XmlArray, XmlArrayItem(ElementName = "Entity", Type = typeof(EntityDescriptor))]
		public EntityDescriptorCollection Entities
		{
			get
			{
				// The list is created on first use, so callers and XmlSerializer can Add without a
				// null check. A relation with no entities still yields an empty list rather than
				// null.
				if (m_objEntities == null)
				{
					m_objEntities = new EntityDescriptorCollection();
				}
				return m_objEntities;
			}
		}

		/// <summary>
		/// The kind is computed from the class and kept out of the XML, so it is neither written
		/// nor needs a setter when read back.
		/// </summary>
		[XmlIgnore]
		public override EEntityPropertyType EntityPropertyType => EEntityPropertyType.OneToManyRelation;
	}
}
