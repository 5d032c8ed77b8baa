/*
 * Extension methods that read a typed value from a registry key. TryGetValue asks for the named
 * value with a private sentinel as the default, so a missing name can be told apart from a stored
 * value. A value already of the requested type is returned as it is, and a string is parsed for
 * int, bool, DateTime and enum types. GetValue wraps this and falls back to the caller's default
 * when the read fails.
 */
using System;
using Microsoft.Win32;

namespace Privivan.Ui.Forms
{
    public static class RegistryUtility
    {
        private static readonly object UndefinedValue = new object();

        public static bool TryGetValue<T>(this RegistryKey objKey, string strFieldName, out T objOutValue)
        {
            // The sentinel is a private object that nothing else can hold, so only a missing name
            // returns it.
            object objRawValue = objKey.GetValue(strFieldName, UndefinedValue);

            if (object.Equals(objRawValue, UndefinedValue))
            {
                objOutValue = default(T);
                return false;
            }

            Type objReturnType = typeof(T);

            // A stored value whose type differs from T is converted from its string form only. A
            // non-string value leaves strRawValue null, and each parse below then fails.
            if (!objReturnType.IsInstanceOfType(objRawValue))
            {
                string strRawValue = objRawValue as string;

                // A string target reaches this point only when the stored value is not a string,
                // such as a DWORD or multi-string value, and it is reported as not found.
                if (typeof(string) == objReturnType)
                {
                    objOutValue = default(T);

                    return false;
                }

                if (typeof(int) == objReturnType)
                {
                    int intValue;
                    if (!int.TryParse(strRawValue, out intValue))
                    {
                        objOutValue = default(T);
                        return false;
                    }

                    objOutValue = (T) (object) intValue;

                    return true;
                }

                if (typeof(bool) == objReturnType)
                {
                    // Only the string "1", ignoring surrounding spaces, reads as true. Any other
                    // string returns true from this method but with a value of false.
                    if (strRawValue == null)
                    {
                        objOutValue = default(T);
                        return false;
                    }

                    bool bValue = strRawValue.Trim() == "1";

                    objOutValue = (T) (object) bValue;

                    return true;
                }

                if (typeof(DateTime?) == objReturnType || typeof(DateTime) == objReturnType)
                {
                    DateTime dtValue;
                    // Parsing uses the invariant culture and treats a time with no zone
                    // information as local.
                    if (!DateTime.TryParse(strRawValue, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeLocal, out dtValue))
                    {
                        objOutValue = default(T);
                        return false;
                    }

                    objOutValue = (T) (object) dtValue;

                    return true;
                }

                if (objReturnType.IsEnum)
                {
                    object objEnumValue;

                    if (!EnumUtility.TryParse(typeof(T), strRawValue, out objEnumValue))
                    {
                        objOutValue = default(T);
                        return false;
                    }

                    objOutValue = (T) objEnumValue;

                    return true;
                }

                // A requested type outside these cases throws, but only when a value exists and is
                // not already of that type.
                throw new ArgumentOutOfRangeException("T");
            }
            else
            {
                objOutValue = (T) objRawValue;

                return true;
            }
        }

        /// <summary>
        /// Returns objDefaultValue for a missing or unparsable value, and does not catch
        /// ArgumentOutOfRangeException from TryGetValue. A stored string "42" read as int gives 42,
        /// while "abc" gives the default.
        /// </summary>
        public static T GetValue<T>(this RegistryKey objKey, string strFieldName, T objDefaultValue)
        {
            T objValue;

            if (TryGetValue(objKey, strFieldName, out objValue))
                return objValue;

            return objDefaultValue;
        }
    }
}
