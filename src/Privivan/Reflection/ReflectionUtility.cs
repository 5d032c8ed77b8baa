using System;
using System.Collections;
using System.ComponentModel;

namespace Privivan.Reflection
{
    /// <summary>
    /// Default values of types.
    /// </summary>
    public static class ReflectionUtility
    {
        /// <summary>
        /// The value a field of the type starts with: a zeroed value type, or null.
        /// </summary>
        public static object GetDefaultValueFromType(Type objType)
        {
            if (objType.IsValueType && Nullable.GetUnderlyingType(objType) == null)
                return Activator.CreateInstance(objType);

            return null;
        }

        /// <summary>
        /// The default of the type; for a type that can hold null whose converter allows only its
        /// standard values, the first of those values instead.
        /// </summary>
        public static object GetDefaultValue(Type objType, ITypeDescriptorContext objContext, TypeConverter objConverter)
        {
            object objValue = GetDefaultValueFromType(objType);

            if (objValue == null && objConverter != null
                && objConverter.GetStandardValuesSupported(objContext)
                && objConverter.GetStandardValuesExclusive(objContext))
            {
                ICollection objStandardValues = objConverter.GetStandardValues(objContext);

                if (objStandardValues != null)
                {
                    foreach (object objStandardValue in objStandardValues)
                        return objStandardValue;
                }
            }

            return objValue;
        }
    }
}
