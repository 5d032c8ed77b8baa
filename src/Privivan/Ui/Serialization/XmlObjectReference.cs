/*
 * Points from a value slot to an entry in the document's object table by index, so one object can
 * be shared by several slots. Deserializing returns the object the entry has already built, or
 * builds it on first use.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;
using Privivan.Collections;

namespace Privivan.Ui.Serialization
{
	[Serializable()]
	[XmlRoot (ElementName = "oR")]
	[XmlType (TypeName = "oR")]
	[DebuggerDisplay("{GetType().Name}, Index = {Index}")]
	[XmlInclude (typeof (XmlListObject))]
	public sealed class XmlObjectReference : XmlValue
	{
		#region Construction

		public XmlObjectReference()
		{
		}

		public XmlObjectReference (int intIndex)
		{
			Index = intIndex;
		}

		#endregion

		#region Index

		[XmlAttribute (AttributeName = "i")]
		public int Index
		{
			get;
			set;
		}

		[XmlIgnore]
		public bool IndexSpecified
		{
			// Index 0 is left out of the XML and reads back as the default 0, so it still names
			// the first entry.
			get {return (Index != 0); }
		}

		#endregion

		#region Serialization

		[XmlIgnore]
		public override bool ShouldWrite
		{
			// Always written, even for index 0, so a reference element is never dropped.
			get {return true; }
		}

		#endregion

		#region Deserialization

		public override object Deserialize (
			XmlUIObjectDocument objDocument,
			IUISerializationContext objContext,
			EUISerializationAssignment intMode)
		{
			if (objDocument.Objects.IsIndexInBounds (Index) == false)
			{
				throw new ArgumentException (String.Format ("Object with index '{0}' does not exist!", Index));
			}

			XmlObject objXmlObject = objDocument.Objects [Index];
			object objItem = objXmlObject.SourceObject;
			if (objItem == null)
			{
				objItem = objXmlObject.Deserialize (objDocument, objContext, intMode);
			}

			return objItem;
		}

		#endregion
	}
}
