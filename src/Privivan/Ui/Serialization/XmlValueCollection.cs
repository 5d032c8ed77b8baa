using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Privivan.Ui.Serialization
{
	/// <summary>
	/// Represents a collection of XML serializable values.
	/// </summary>
	[DebuggerDisplay(@"{GetType().Name}, Count={Count}")]
	[Serializable]
	public sealed class XmlValueCollection
		: List<XmlValue>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="XmlValueCollection"/> class.
		/// </summary>
		public XmlValueCollection()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="XmlValueCollection"/> class.
		/// </summary>
		/// <param name="intCapacity">The intial capacity.</param>
		public XmlValueCollection(int intCapacity)
			: base(intCapacity)
		{
		}
	}
}
