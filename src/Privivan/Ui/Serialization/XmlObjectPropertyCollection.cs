/*
 * A list of property records whose ShouldWrite turns true as soon as one entry has something to
 * write. An empty list, or one whose entries are all empty, reports false.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Privivan.Collections;
using Privivan.ComponentModel;
using Privivan.Ui.Serialization;
using System.Diagnostics;

namespace Privivan.Ui.Serialization
{
	[Serializable ()]
	[DebuggerDisplay ("{GetType().Name}, Count={Count}")]
	public sealed class XmlObjectPropertyCollection : List<XmlObjectProperty>
	{
		public XmlObjectPropertyCollection ()
		{
		}

		public XmlObjectPropertyCollection (int intCapacity) : base (intCapacity)
		{
		}

		[XmlIgnore()]
		public bool ShouldWrite
		{
			get
			{
				for (int intIndex=0; intIndex<this.Count; intIndex++)
				{
					if (this[intIndex].ShouldWrite)
					{
						return true;
					}
				}

				return false;
				
			}
		}

	}
}
