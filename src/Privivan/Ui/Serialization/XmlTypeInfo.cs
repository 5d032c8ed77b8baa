/*
 * Describes one entry of the document's type table: a type's full name and an index into an
 * assembly table, plus the resolved Type, which is kept only in memory. The collection finds
 * entries by that resolved Type, so an entry whose TypeObject is unset never matches a non-null
 * type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Privivan.Ui.Serialization
{
	[Serializable()]
	[XmlRoot (ElementName = "t")]
	[XmlType (TypeName = "t")]
	[DebuggerDisplay("{GetType().Name}, FullName = {FullName}, AssemblyIndex = {AssemblyIndex}")]
	public sealed class XmlTypeInfo
	{
		#region Construction

		public XmlTypeInfo()
		{
		}

		#endregion

		#region FullName

		[XmlAttribute (AttributeName = "n")]
		public string FullName
		{
			get;
			set;
		}

		[XmlIgnore]
		public bool FullNameSpecified
		{
			get {return (FullName != null && FullName.Length > 0); }
		}

		#endregion

		#region AssemblyIndex

		[XmlAttribute (AttributeName = "a")]
		public int AssemblyIndex
		{
			get;
			set;
		}

		[XmlIgnore]
		public bool AssemblyIndexSpecified
		{
			// Assembly index 0 is omitted and reads back as 0.
			get {return (this.AssemblyIndex != 0); }
		}

		#endregion

		#region Type

		/// <summary>
		/// Not written to XML. The lookups below compare it with Type equality, so it must be
		/// filled in before lookups can succeed.
		/// </summary>
		[XmlIgnore]
		public Type TypeObject
		{
			get;
			set;
		}

		#endregion

		#region Serialization

		[XmlIgnore]
		public bool ShouldWrite
		{
			get {return (this.FullNameSpecified || this.AssemblyIndexSpecified); }
		}

		#endregion
	}

	public sealed class XmlTypeInfoCollection : List<XmlTypeInfo>
	{
		#region Construction

		public  XmlTypeInfoCollection()
		{
		}

		public XmlTypeInfoCollection (Int32 intCapacity) : base (intCapacity)
		{
		}

		#endregion

		#region Collection

		/// <summary>
		/// Returns the position of the first entry whose TypeObject equals the type, or -1 when
		/// none does; Contains and TryGetItem apply the same test.
		/// </summary>
		public Int32 IndexOf (Type objType)
		{
			for (Int32 intItemIndex = 0; intItemIndex < this.Count; intItemIndex ++)
			{
				XmlTypeInfo objFoundXmlType = this [intItemIndex];
				if (objFoundXmlType.TypeObject == objType)
				{
					return intItemIndex;
				}
			}
			return -1;
		}

		public bool Contains (Type objType)
		{
			for (Int32 intItemIndex = 0; intItemIndex < this.Count; intItemIndex ++)
			{
				XmlTypeInfo objFoundXmlType = this [intItemIndex];
				if (objFoundXmlType.TypeObject == objType)
				{
					return true;
				}
			}
			return false;
		}

		public bool TryGetItem (Type objType, out XmlTypeInfo objOutXmlType)
		{
			for (Int32 intItemIndex = 0; intItemIndex < this.Count; intItemIndex ++)
			{
				objOutXmlType = this [intItemIndex];
				if (objOutXmlType.TypeObject == objType)
				{
					return true;
				}
			}
			objOutXmlType = null;
			return false;
		}

		#endregion
	}
}
