using System;

namespace Privivan.Reflection
{
	/// <summary>
	/// Questions about types.
	/// </summary>
	public static class TypeUtility
	{
		/// <summary>
		/// Whether values of the type are numbers: the integer types, Single, Double and Decimal,
		/// also as Nullable&lt;T&gt;. An enum counts as its underlying integer type does.
		/// </summary>
		public static bool IsNumericType(Type objType)
		{
			Type objValueType = Nullable.GetUnderlyingType(objType) ?? objType;

			switch (Type.GetTypeCode(objValueType))
			{
				case TypeCode.SByte:
				case TypeCode.Byte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
					return true;
				default:
					return false;
			}
		}
	}
}
