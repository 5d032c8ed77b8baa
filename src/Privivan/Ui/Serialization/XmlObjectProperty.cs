/*
 * Represents one named property value in the XML form of an object. The name goes in attribute n,
 * and the value is a child element whose name depends on the value's runtime type. Attribute oi
 * marks properties written as object ids. ShouldWrite reports whether any of these parts would be
 * written at all.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;
using Privivan.Collections;
using Privivan.ComponentModel;
using Privivan.Ui.Serialization;

namespace Privivan.Ui.Serialization
{
	[Serializable ()]
	[XmlRoot (ElementName = "p")]
	[XmlType (TypeName = "p")]
	[XmlInclude (typeof (XmlObject))]
	[XmlInclude (typeof (XmlListObject))]
	[XmlInclude (typeof (XmlObjectReference))]
	[XmlInclude (typeof (XmlTypeReference))]
	[DebuggerDisplay ("{GetType().Name}, PropertyName = {PropertyName}, Value = {Value}")]
	public sealed class XmlObjectProperty
	{
		public XmlObjectProperty ()
		{
		}

		[XmlAttribute (AttributeName = "n")]
		public string PropertyName
		{
			get;
			set;
		}

		[XmlIgnore()]
		public bool PropertyNameSpecified
		{
			get { return !String.IsNullOrEmpty (this.PropertyName); }
		}

		/// <summary>
		/// Each XmlValue subtype stored here needs its own entry, because XmlSerializer picks the
		/// element name by the value's exact type. An XmlArrayObject, for example, is written as a
		/// rather than arr.
		/// </summary>
		[XmlElement (ElementName = "s", Type=typeof(XmlObject))]
		[XmlElement (ElementName = "a", Type=typeof(XmlArrayObject))]
		[XmlElement (ElementName = "l", Type=typeof(XmlListObject))]
		[XmlElement (ElementName = "z", Type=typeof(XmlSerializableObject))]
		[XmlElement (ElementName = "i", Type=typeof(XmlImageObject))]
		[XmlElement (ElementName = "p", Type=typeof(XmlPrimitiveValue))]
		[XmlElement (ElementName = "o", Type=typeof(XmlObjectReference))]
		[XmlElement (ElementName = "t", Type=typeof(XmlTypeReference))]
		public XmlValue Value
		{
			get;
			set;
		}

		[XmlIgnore()]
		public bool ValueSpecified
		{
			get { return this.Value != null; }
		}

		[XmlAttribute (AttributeName = "oi")]
		public bool IsObjectId
		{
			get;
			set;
		}

		[XmlIgnore()]
		public bool IsObjectIdSpecified
		{
			get { return IsObjectId; }
		}
		
		[XmlIgnore()]
		public bool ShouldWrite
		{
			get { return PropertyNameSpecified || ValueSpecified || IsObjectIdSpecified; }
		}

	}
}
