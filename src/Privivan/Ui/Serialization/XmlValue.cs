using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Privivan.Ui.Serialization
{
	/// <summary>
	/// Represents a XML serializable value.
	/// </summary>
	[DebuggerDisplay(@"{GetType().Name} ")]
	[Serializable]
	[XmlRoot(@"v")]
	[XmlType(TypeName = @"v")]
	[XmlInclude(typeof(XmlPrimitiveValue))]
	[XmlInclude(typeof(XmlObject))]
	[XmlInclude(typeof(XmlArrayObject))]
	[XmlInclude(typeof(XmlObjectReference))]
	[XmlInclude(typeof(XmlTypeReference))]
	public abstract class XmlValue
	{
		/// <summary>
		/// Gets a value indicating whether this instance should be written.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance should be written; otherwise, <c>false</c>.
		/// </value>
		[XmlIgnore]
		public abstract bool ShouldWrite { get; }

		/// <summary>
		/// Deserializes this instance to the data type of the specified item.
		/// </summary>
		/// <param name="objDocument">The document.</param>
		/// <param name="objContext">The serialization context.</param>
		/// <param name="intMode">The mode.</param>
		/// <returns>
		/// The desiarlized value.
		/// </returns>
		public abstract object Deserialize(XmlUIObjectDocument objDocument, IUISerializationContext objContext,
			EUISerializationAssignment intMode);
	}
}
