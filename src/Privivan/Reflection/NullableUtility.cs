using System;

namespace Privivan.Reflection
{
    /// <summary>
    /// Questions about "no value": which types can hold null, and which values count as empty.
    /// </summary>
    public static class NullableUtility
    {
        /// <summary>
        /// True when a variable of the type can hold null: a reference type or a Nullable&lt;T&gt;.
        /// </summary>
        public static bool IsNullable(Type objType)
        {
            return !objType.IsValueType || IsNullableValueType(objType);
        }

        /// <summary>
        /// True for Nullable&lt;T&gt; only.
        /// </summary>
        public static bool IsNullableValueType(Type objType)
        {
            return Nullable.GetUnderlyingType(objType) != null;
        }

        /// <summary>
        /// True for null, an empty string and a string of blanks.
        /// </summary>
        public static bool IsNullString(string strValue)
        {
            return string.IsNullOrWhiteSpace(strValue);
        }

        /// <summary>
        /// True for null and for a number that is zero.
        /// </summary>
        public static bool IsNullOrZero(object objValue)
        {
            if (objValue == null)
                return true;

            switch (Convert.GetTypeCode(objValue))
            {
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return Convert.ToDecimal(objValue, System.Globalization.CultureInfo.InvariantCulture) == 0m;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The zero of a number type, or of the number type under a Nullable&lt;T&gt;.
        /// </summary>
        public static object GetZero(Type objType)
        {
            Type objNumberType = Nullable.GetUnderlyingType(objType) ?? objType;

            return Convert.ChangeType(0, objNumberType, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
