/*
 * Order value for a property, held by the base OrderAttribute and compared through
 * OrderAttribute.Compare. The shared Default carries DefaultOrderValue, Int32.MaxValue, the
 * highest order a caller can give.
 */
using System;

namespace Privivan.ComponentModel
{
	[Serializable()]
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public sealed class CategoryOrderAttribute : OrderAttribute
	{
		///////////////////////////////////////////////////////////////
		//
		//------------------------------------------------------------

		public static readonly CategoryOrderAttribute Default = new CategoryOrderAttribute(DefaultOrderValue);




		///////////////////////////////////////////////////////////////
		//
		//------------------------------------------------------------

		public CategoryOrderAttribute(Int32 intOrder) : base(intOrder)
		{
		}
	}
}
