using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;
using Privivan.Ui;

namespace Privivan.Ui.Serialization
{
	[XmlRoot(ElementName = "as")]
	[XmlType(TypeName = "as")]
	[System.Diagnostics.DebuggerDisplay("{GetType().Name}, FullName = {FullName}")]
	public sealed class XmlAssemblyInfo
	{
		public XmlAssemblyInfo()
		{
		}
		[XmlIgnore()]
		public Assembly AssemblyObject { get; set; }

		[XmlAttribute(AttributeName = "f")]
		public string FullName { get; set; }
	}

	public sealed class XmlAssemblyInfoCollection : List<XmlAssemblyInfo>
	{
		public XmlAssemblyInfoCollection()
		{
		}

		public XmlAssemblyInfoCollection(int intCapacity)
			: base(intCapacity)
		{
		}

		public int IndexOf(Assembly objAssembly)
		{
			for (Int32 intIndex = 0; intIndex < Count; intIndex++)
			{
				if (this[intIndex].AssemblyObject == objAssembly)
				{
					return intIndex;
				}
			}

			return -1;
		}

		public Boolean Contains(Assembly objAssembly)
		{
			for (Int32 intIndex = 0; intIndex < Count; intIndex++)
			{
				if (this[intIndex].AssemblyObject == objAssembly)
				{
					return true;
				}
			}

			return false;
		}

		public Boolean TryGetItem(Assembly objAssembly, out XmlAssemblyInfo objOutXmlAssembly)
		{
			for (Int32 intIndex = 0; intIndex < Count; intIndex++)
			{
				objOutXmlAssembly = this[intIndex];

				if (objOutXmlAssembly.AssemblyObject == objAssembly)
				{
					return true;
				}
			}

			objOutXmlAssembly = null;
			return false;
		}
	}
}
