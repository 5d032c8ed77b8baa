/*
 * Order value for a property, shaped like the category and enum variants. The number is kept by
 * OrderAttribute, and Default carries DefaultOrderValue, Int32.MaxValue.
 */
using System;

namespace Privivan.ComponentModel
{
	[Serializable()]
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public sealed class PropertyOrderAttribute : OrderAttribute
	{
		///////////////////////////////////////////////////////////////
		//
		//------------------------------------------------------------

		public static readonly PropertyOrderAttribute Default = new PropertyOrderAttribute(DefaultOrderValue);




		///////////////////////////////////////////////////////////////
		//
		//------------------------------------------------------------

		public PropertyOrderAttribute(Int32 intOrder) : base(intOrder)
		{ 
		}
	}
}
