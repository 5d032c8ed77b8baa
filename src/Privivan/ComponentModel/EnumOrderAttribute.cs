/*
 * Order value for enum fields, the only target its own AttributeUsage allows. The number is held
 * by OrderAttribute, and Default carries DefaultOrderValue, Int32.MaxValue.
 */
using System;

namespace Privivan.ComponentModel
{
	[Serializable()]
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
	public sealed class EnumOrderAttribute : OrderAttribute
	{
		///////////////////////////////////////////////////////////////
		//
		//------------------------------------------------------------

		public static readonly EnumOrderAttribute Default = new EnumOrderAttribute(DefaultOrderValue);




		///////////////////////////////////////////////////////////////
		//
		//------------------------------------------------------------

		public EnumOrderAttribute(Int32 intOrder) : base(intOrder)
		{ 
		}
	}
}
