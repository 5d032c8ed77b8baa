using System;
using Microsoft.Win32;

namespace Privivan.Ui.Forms
{
    public static class RegistryUtility
    {
        /// <summary>
        /// A private sentinel separates a missing value from any value actually stored, including
        /// null.
        /// </summary>
        private static readonly object UndefinedValue = new object();

        public static bool TryGetValue<T>(this RegistryKey objKey, string strFieldName, out T objOutValue)
        {
            object objTemp = objKey.GetValue(strFieldName, UndefinedValue);

            if (object.Equals(objTemp, UndefinedValue))
            {
                objOutValue = default(T);
                return false;
            }

            Type objReturnType = typeof(T);

            // A stored value whose type differs from T is converted from its string form only. A
            // non-string value leaves strTemp null, and each parse below then fails.
            if (!objReturnType.IsInstanceOfType(objTemp))
            {
                string strTemp = objTemp as string;

                if (typeof(string) == objReturnType)
                {
                    objOutValue = default(T);

                    return false;
                }

                if (typeof(int) == objReturnType)
                {
                    int intTemp;
                    if (!int.TryParse(strTemp, out intTemp))
                    {
                        objOutValue = default(T);
                        return false;
                    }

                    objOutValue = (T) (object) intTemp;

                    return true;
                }

                if (typeof(bool) == objReturnType)
                {
                    // Only the string "1", ignoring surrounding spaces, reads as true. Any other
                    // string returns true from this method but with a value of false.
                    if (strTemp == null)
                    {
                        objOutValue = default(T);
                        return false;
                    }

                    bool bTemp = strTemp.Trim() == "1";

                    objOutValue = (T) (object) bTemp;

                    return true;
                }

                if (typeof(DateTime?) == objReturnType || typeof(DateTime) == objReturnType)
                {
                    DateTime dtTemp;
                    // Dates are parsed with the invariant culture, and a value without a time zone
                    // is taken as local time.
                    if (!DateTime.TryParse(strTemp, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeLocal, out dtTemp))
                    {
                        objOutValue = default(T);
                        return false;
                    }

                    objOutValue = (T) (object) dtTemp;

                    return true;
                }

                if (objReturnType.IsEnum)
                {
                    object objTemp2;

                    if (!EnumUtility.TryParse(typeof(T), strTemp, out objTemp2))
                    {
                        objOutValue = default(T);
                        return false;
                    }

                    objOutValue = (T) objTemp2;

                    return true;
                }

                // Any other target type that is not already stored as that type throws instead of
                // returning false.
                throw new ArgumentOutOfRangeException("T");
            }
            else
            {
                objOutValue = (T) objTemp;

                return true;
            }
        }

        /// <summary>
        /// Falls back to the default when the value is missing or fails to convert. Unsupported
        /// types still throw.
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
