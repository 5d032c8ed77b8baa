/*
 * Abstract root of serialized entity properties, carrying an id, a name and a type name. The
 * XmlInclude attributes let XmlSerializer write and read the normal and relation subclasses
 * wherever this base is the declared type.
 */
using System;
using System.Xml.Serialization;

namespace Privivan.Ui.EntityModel.Serialize
{
	[Serializable]
	[XmlRoot(ElementName = "Property")]
	[XmlInclude(typeof(EntityNormalPropertyDescriptor))]
	[XmlInclude(typeof(EntityRelationPropertyDescriptor))]
	public abstract class EntityPropertyDescriptor
	{
		//--------------------------------------------------------------------------------------------------------------
		// constructors
		//--------------------------------------------------------------------------------------------------------------
		protected EntityPropertyDescriptor()
		{
		}

		//--------------------------------------------------------------------------------------------------------------
		// properties
		//--------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Gets/Sets property id.
		/// </summary>
		public object PropertyId { get; set; }

		/// <summary>
		/// Gets/Sets property name.
		/// </summary>
		public string PropertyName { get; set; }

		/// <summary>
		/// Gets/Sets property type name.
		/// </summary>
		public string PropertyTypeName { get; set; }

		/// <summary>
		/// Each subclass reports a fixed kind. XmlIgnore keeps the kind out of the XML because the
		/// element's concrete type already determines it.
		/// </summary>
		[XmlIgnore]
		public abstract EEntityPropertyType EntityPropertyType { get; }
	}
}
