using System;
using System.Xml.Serialization;
using System.ComponentModel;

namespace Privivan.Ui.EntityModel
{
	/// <summary>Describes the property name which is to be flattened by the associated wrapper descriptor.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public class FlattenPropertyAttribute : Attribute
	{
		///<summary>Constructor</summary>
		public FlattenPropertyAttribute(string strPropertyName)
		{
			// The name is stored as given; nothing checks that it is non-empty.
			this.PropertyName = strPropertyName;
		}

		public string PropertyName
		{
			get;
			private set;
		}

		public static string GetPropertyName(Type objType)
		{
			// Uses TypeDescriptor, so attributes inherited from a base class are found. A type
			// without the attribute makes the indexer return null, and PropertyName then throws.
			FlattenPropertyAttribute objFlatteAttribute = (FlattenPropertyAttribute)TypeDescriptor.GetAttributes(objType)[typeof(FlattenPropertyAttribute)];
			return objFlatteAttribute.PropertyName;
		}
	}
}
