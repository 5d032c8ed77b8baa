using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Privivan.Ui.Serialization
{
	/// <summary>
	/// Represents a value of an XML type reference.
	/// </summary>
	[DebuggerDisplay(@"{GetType().Name}, Index = {Index}")]
	[Serializable]
	[XmlRoot(ElementName = @"tR")]
	[XmlType(TypeName = @"tR")]
	public sealed class XmlTypeReference
		: XmlValue
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="XmlTypeReference"/> class.
		/// </summary>
		public XmlTypeReference()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="XmlTypeReference"/> class.
		/// </summary>
		/// <param name="intIndex">The index of the reference.</param>
		public XmlTypeReference(int intIndex)
		{
			Index = intIndex;
		}

		/// <summary>
		/// Gets or sets the index of the reference.
		/// </summary>
		/// <value>
		/// The index.
		/// </value>
		[XmlAttribute(AttributeName = @"i")]
		public int Index { get; set; }

		/// <summary>
		/// Gets a value indicating whether the <see cref="Index"/> is not zero.
		/// </summary>
		/// <value>
		/// <c>true</c> if <see cref="Index"/> is not zero; otherwise, <c>false</c>.
		/// </value>
		[XmlIgnore]
		public bool IndexSpecified
		{
			// XmlSerializer omits the "i" attribute when this is false, so index 0 is never
			// written. When the attribute is missing on reading, Index keeps its default of 0, so
			// zero still round-trips.
			get { return Index != 0; }
		}

		/// <inheritdoc />
		[XmlIgnore]
		public override bool ShouldWrite
		{
			// Always written, even at index 0, because the element itself marks the value as a
			// type reference.
			get { return true; }
		}

		/// <inheritdoc />
		public override object Deserialize(XmlUIObjectDocument objDocument, IUISerializationContext objContext,
			EUISerializationAssignment intMode)
		{
			// Resolved through the document's type lookup; this class does no range check on the
			// index.
			return objDocument.GetTypeFromAssembly(Index);
		}
	}
}
