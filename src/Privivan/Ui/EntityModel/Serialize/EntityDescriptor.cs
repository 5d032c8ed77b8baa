/*
 * XML-serializable snapshot of one entity as a list of property descriptors. The XmlInclude
 * attributes let the serializer handle EntityPropertyDescriptor and EntityReferenceDescriptor
 * where this type or its property list is declared.
 */
using System;
using System.Xml.Serialization;

namespace Privivan.Ui.EntityModel.Serialize
{
	[Serializable, XmlRoot(ElementName = "Entity")]
	[XmlInclude(typeof(EntityPropertyDescriptor))]
	[XmlInclude(typeof(EntityReferenceDescriptor))]
	public class EntityDescriptor
	{

		//--------------------------------------------------------------------------------------------------------------
		// attributes
		//--------------------------------------------------------------------------------------------------------------
		private EntityPropertyDescriptorCollection m_objProperties;

		//--------------------------------------------------------------------------------------------------------------
		// constructors
		//--------------------------------------------------------------------------------------------------------------
		public EntityDescriptor()
		{
		}

		//--------------------------------------------------------------------------------------------------------------
		// properties
		//--------------------------------------------------------------------------------------------------------------
		/// <summary>
		///	Gets entity table properties.
		/// </summary>
		[XmlArray, XmlArrayItem(ElementName = "Property", Type = typeof(EntityPropertyDescriptor))]
		public EntityPropertyDescriptorCollection Properties
		{
			get
			{
				// The list is created on first access, so the getter never returns null.
				// XmlSerializer fills a get-only collection by calling Add on the instance the
				// getter returns, so deserialization works without a setter.
				if (m_objProperties == null)
				{
					m_objProperties = new EntityPropertyDescriptorCollection();
				}
				return m_objProperties;
			}
		}
	}
}
