/*
 * Base for attributes carrying an integer Order, with a static Compare that ranks two attributes,
 * nulls included. Derived attributes restate AttributeUsage for their own targets.
 */
using System;
using Privivan.Collections;

namespace Privivan.ComponentModel
{
	[Serializable()]
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public abstract class OrderAttribute : Attribute
	{
		///////////////////////////////////////////////////////////////
		//
		//------------------------------------------------------------

		public const Int32 DefaultOrderValue = Int32.MaxValue;




		///////////////////////////////////////////////////////////////
		//
		//------------------------------------------------------------

		protected OrderAttribute(Int32 intOrder)
		{
			this.Order = intOrder;
		}

		public Int32 Order { get; private set; }




		///////////////////////////////////////////////////////////////
		//
		//------------------------------------------------------------

		public static ECompareResult Compare(OrderAttribute x, OrderAttribute y)
		{
			// The same instance, or two nulls, is Equal. A null x gives Smallest1 and a null y
			// gives Smallest2, whatever the other's Order, and two attributes otherwise compare by
			// Order through CompareUtility.
			if (object.ReferenceEquals(x, y) == true)
			{
				return ECompareResult.Equal;
			}

			if (x == null)
			{
				return ECompareResult.Smallest1;
			}

			if (y == null)
			{
				return ECompareResult.Smallest2;
			}

			var intOrderX = x != null ? x.Order : DefaultOrderValue;
			var intOrderY = y != null ? y.Order : DefaultOrderValue;

			return CompareUtility.Compare(intOrderX, intOrderY);
		}
	}
}
