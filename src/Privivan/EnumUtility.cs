using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace Privivan
{
    /// <summary>
    /// Helpers over enumeration types and their values: the members and their attributes, the
    /// default value, flags and conversion to and from the underlying type.
    /// </summary>
    public static class EnumUtility
    {
        /// <summary>
        /// The name of the member that stands for any value that can't be recognised.
        /// </summary>
        public const string UnknownValueName = "Unknown";

        #region Members

        /// <summary>
        /// The members of an enumeration, in declaration order.
        /// </summary>
        public static FieldInfo[] GetFields(Type objEnumType)
        {
            ValidateEnumType(objEnumType);
            return objEnumType.GetFields(BindingFlags.Public | BindingFlags.Static);
        }

        /// <summary>
        /// The values of the members that are not marked [Browsable(false)], in declaration order.
        /// </summary>
        public static object[] GetBrowsableValues(Type objEnumType)
        {
            var objValues = new List<object>();
            foreach (FieldInfo objField in GetFields(objEnumType))
            {
                var arrBrowsable = (BrowsableAttribute[])objField.GetCustomAttributes(typeof(BrowsableAttribute), false);
                if (arrBrowsable.Length > 0 && !arrBrowsable[0].Browsable)
                {
                    continue;
                }

                objValues.Add(objField.GetValue(null));
            }

            return objValues.ToArray();
        }

        /// <summary>
        /// True if the value is a value of an enumeration.
        /// </summary>
        public static bool IsEnumValue(object objValue)
        {
            return objValue != null && objValue.GetType().IsEnum;
        }

        /// <summary>
        /// True if the enumeration is marked [Flags].
        /// </summary>
        public static bool IsFlags(Type objEnumType)
        {
            ValidateEnumType(objEnumType);
            return objEnumType.IsDefined(typeof(FlagsAttribute), false);
        }

        /// <summary>
        /// The attributes of type <typeparamref name="T"/> on the member of an enumeration value;
        /// empty for a value that is not a member (e.g. a combination of flags).
        /// </summary>
        public static T[] GetCustomAttributesOfEnumValue<T>(object objValue) where T : Attribute
        {
            if (!IsEnumValue(objValue))
            {
                throw new ArgumentException("The value is not an enumeration value!", "objValue");
            }

            Type objEnumType = objValue.GetType();
            string strName = Enum.GetName(objEnumType, objValue);
            if (strName == null)
            {
                return new T[0];
            }

            FieldInfo objField = objEnumType.GetField(strName, BindingFlags.Public | BindingFlags.Static);
            return (T[])objField.GetCustomAttributes(typeof(T), false);
        }

        /// <summary>
        /// The first attribute of type <typeparamref name="T"/> on the member of an enumeration
        /// value, or null.
        /// </summary>
        public static T GetCustomAttributeOfEnumValue<T>(object objValue) where T : Attribute
        {
            T[] arrAttributes = GetCustomAttributesOfEnumValue<T>(objValue);
            return (arrAttributes.Length > 0) ? arrAttributes[0] : null;
        }

        #endregion

        #region Default and unknown values

        /// <summary>
        /// The value given by a [DefaultValue] on the enumeration type.
        /// </summary>
        public static bool TryGetDefaultValue(Type objEnumType, out object objOutValue)
        {
            ValidateEnumType(objEnumType);
            var arrDefaults = (DefaultValueAttribute[])objEnumType.GetCustomAttributes(typeof(DefaultValueAttribute), false);
            if (arrDefaults.Length > 0 && arrDefaults[0].Value != null)
            {
                objOutValue = ConvertToEnum(objEnumType, arrDefaults[0].Value);
                return true;
            }

            objOutValue = null;
            return false;
        }

        /// <summary>
        /// The value given by a [DefaultValue] on the enumeration type, else zero when a member
        /// has it, else the first member, else zero.
        /// </summary>
        public static object GetDefaultValue(Type objEnumType)
        {
            object objValue;
            if (TryGetDefaultValue(objEnumType, out objValue))
            {
                return objValue;
            }

            object objZero = Enum.ToObject(objEnumType, 0);
            if (Enum.IsDefined(objEnumType, objZero))
            {
                return objZero;
            }

            FieldInfo[] arrFields = GetFields(objEnumType);
            return (arrFields.Length > 0) ? arrFields[0].GetValue(null) : objZero;
        }

        /// <summary>
        /// The value of the member named <see cref="UnknownValueName"/>, if the enumeration has
        /// one.
        /// </summary>
        public static bool TryGetUnknownValue(Type objEnumType, out object objOutValue)
        {
            ValidateEnumType(objEnumType);
            FieldInfo objField = objEnumType.GetField(UnknownValueName, BindingFlags.Public | BindingFlags.Static);
            objOutValue = (objField != null) ? objField.GetValue(null) : null;
            return objField != null;
        }

        #endregion

        #region Conversion

        /// <summary>
        /// The enumeration value as a boxed value of its underlying type.
        /// </summary>
        public static object ConvertToBase(object objValue)
        {
            if (!IsEnumValue(objValue))
            {
                throw new ArgumentException("The value is not an enumeration value!", "objValue");
            }

            return Convert.ChangeType(objValue, Enum.GetUnderlyingType(objValue.GetType()), System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The value of an enumeration that a number (or an enumeration value) stands for.
        /// </summary>
        public static object ConvertToEnum(Type objEnumType, object objValue)
        {
            ValidateEnumType(objEnumType);
            return Enum.ToObject(objEnumType, objValue);
        }

        /// <summary>
        /// Parses member names (a list separated by commas for flags) or a number, ignoring case;
        /// false for any other text.
        /// </summary>
        public static bool TryParse(Type objEnumType, string strValue, out object objOutValue)
        {
            ValidateEnumType(objEnumType);
            objOutValue = null;
            if (string.IsNullOrWhiteSpace(strValue))
            {
                return false;
            }

            try
            {
                objOutValue = Enum.Parse(objEnumType, strValue, true);
                return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
            catch (OverflowException)
            {
                return false;
            }
        }

        #endregion

        #region Flags

        /// <summary>
        /// Sets or clears the bits of a flag in a flags value.
        /// </summary>
        public static void SetFlag<TEnum>(ref TEnum intValue, TEnum intFlag, bool bSet) where TEnum : struct, Enum
        {
            ulong ulngValue = ToUInt64(intValue);
            ulong ulngFlag = ToUInt64(intFlag);
            ulngValue = bSet ? (ulngValue | ulngFlag) : (ulngValue & ~ulngFlag);
            intValue = (TEnum)Enum.ToObject(typeof(TEnum), ulngValue);
        }

        #endregion

        #region Helpers

        private static ulong ToUInt64(object objEnumValue)
        {
            object objBase = ConvertToBase(objEnumValue);
            switch (Type.GetTypeCode(objBase.GetType()))
            {
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                    return unchecked((ulong)Convert.ToInt64(objBase, System.Globalization.CultureInfo.InvariantCulture));
                default:
                    return Convert.ToUInt64(objBase, System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        private static void ValidateEnumType(Type objEnumType)
        {
            if (objEnumType == null)
            {
                throw new ArgumentNullException("objEnumType");
            }

            if (!objEnumType.IsEnum)
            {
                throw new ArgumentException("The type is not an enumeration!", "objEnumType");
            }
        }

        #endregion
    }
}
