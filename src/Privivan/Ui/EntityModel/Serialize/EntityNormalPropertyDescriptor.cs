/*
 * Serialized value of a plain entity property, kept as an untyped object. The GlobalizedString
 * XmlInclude lets XmlSerializer write and read that type when it is the stored value.
 */
using System;
using System.Xml.Serialization;

namespace Privivan.Ui.EntityModel.Serialize
{
	[Serializable]
	[XmlRoot(ElementName = "NormalProperty")]
	[XmlInclude(typeof(Privivan.Globalization.GlobalizedString))]
	public class EntityNormalPropertyDescriptor : EntityPropertyDescriptor
	{
		//--------------------------------------------------------------------------------------------------------------
		// constructors
		//--------------------------------------------------------------------------------------------------------------
		public EntityNormalPropertyDescriptor()
		{
		}

		//--------------------------------------------------------------------------------------------------------------
		// properties
		//--------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Gets/Sets property value.
		/// </summary>
		public object Value { get; set; }

		/// <summary>
		/// The kind is fixed by the class and excluded from the XML. The element's concrete type
		/// restores it on read, so no setter is needed.
		/// </summary>
		[XmlIgnore]
		public override EEntityPropertyType EntityPropertyType => EEntityPropertyType.Normal;
	}
}
