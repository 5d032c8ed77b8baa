/*
 * Stores an image as its encoded bytes. Serialize writes the image to a memory stream, adds the
 * record to the document's shared Objects list and returns a reference holding its index there.
 * Deserialize decodes the bytes into a new Image, or returns null when no bytes were stored.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;

namespace Privivan.Ui.Serialization
{
	[Serializable ()]
	[XmlRoot (ElementName = "i")]
	[XmlType (TypeName = "i")]
	[DebuggerDisplay ("{GetType().Name}, DataTypeIndex = {DataTypeIndex}, Constructor={Constructor}, Data.Length={Data.Length}")]
	public sealed class XmlImageObject : XmlObject
	{
		public XmlImageObject ()
		{
		}

		[XmlElement (ElementName = "d")]
		public byte[] Data
		{
			get;
			set;
		}

		[XmlIgnore()]
		public bool DataSpecified
		{
			get { return this.Data != null && this.Data.Length > 0; }
		}

		[XmlIgnore()]
		public override bool ShouldWrite
		{
			get { return base.ShouldWrite || DataSpecified; }
		}

		public static XmlObjectReference Serialize (XmlUIObjectDocument objDocument, IUISerializationContext objContext, Image objImage)
		{
			XmlImageObject objResult = new XmlImageObject ();

			objResult.SourceObject = objImage;

			using (MemoryStream objStream = new MemoryStream ())
			{
				Privivan.Drawing.ImageUtility.Save (objImage, objStream);

				objStream.Position = 0;

				objResult.Data = objStream.ToArray ();
			}

			objDocument.Objects.Add (objResult);

			XmlObjectReference objReference = new XmlObjectReference ();
			objReference.Index = objDocument.Objects.IndexOf (objResult);
			return objReference;
		}

		public override object Deserialize (XmlUIObjectDocument objDocument, IUISerializationContext objContext, EUISerializationAssignment intMode)
		{
			if (DataSpecified)
			{
				// The MemoryStream is not disposed, because an Image created by FromStream needs
				// its stream to stay open for as long as the image is used.
				Image objImage = Image.FromStream (new MemoryStream (Data));

				this.SourceObject = objImage;

				return objImage;
			}

			return null;
		}
	}
}
