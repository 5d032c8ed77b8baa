/*
 * Holds the document's serialized objects, which references address by index. TryGetItem scans
 * linearly for the entry built from a given live object, comparing SourceObject by reference
 * identity.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Privivan.Ui.Serialization
{
	[Serializable()]
	[DebuggerDisplay("{GetType().Name}, Count={Count}")]
	public sealed class XmlObjectCollection : List<XmlObject>
	{
		#region Construction

		public XmlObjectCollection ()
		{
		}

		public XmlObjectCollection (Int32 intCapacity) : base (intCapacity)
		{
		}

		#endregion

		#region Collection

		public bool TryGetItem (object objUIObject, out XmlObject objOutItem)
		{
			for (int i = 0; i < Count; i ++)
			{
				objOutItem = this [i];
				if (objOutItem.SourceObject == objUIObject)
				{
					return true;
				}
			}
			objOutItem = null;
			return false;
		}

		#endregion
	}
}
