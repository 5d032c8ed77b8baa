/*
 * Generic entry points for parsing localized enum text, sharing one EnumValueResourceParser per
 * enum type from a lock-guarded static cache.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Privivan.Resource
{
    public static class EnumValueResourceUtility
    {
        #region class members

        private static readonly object s_objEnumTypeLookupLock = new object();
        private static Dictionary<Type, EnumValueResourceParser> s_objEnumTypeLookup = null;

        #endregion class members

        #region methods

        public static bool TryParse<TEnum>(CultureInfo objCulture, string strEnumValue, out TEnum objOutEnumValue) where TEnum : unmanaged, Enum
        {
            // Stays default(TEnum), the zero value, whenever parsing fails.
            objOutEnumValue = default( TEnum );

            if (GetParser( typeof( TEnum ) ).TryParse( objCulture, strEnumValue, out object objEnumValue ))
            {
                // Unboxing succeeds because the parser yields values boxed as its EnumType, which
                // here is TEnum.
                objOutEnumValue = (TEnum) objEnumValue;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Any failure, including an unknown keyword, returns intDefaultValue.
        /// </summary>
        public static TEnum Parse<TEnum>(CultureInfo objCulture, string strEnumValue, TEnum intDefaultValue) where TEnum : unmanaged, Enum
        {
            return TryParse( objCulture, strEnumValue, out TEnum objOutEnumValue ) ? objOutEnumValue : intDefaultValue;
        }

        public static TEnum Parse<TEnum>(CultureInfo objCulture, string strEnumValue) where TEnum : unmanaged, Enum
        {
            // Falls back to whatever EnumUtility.GetDefaultValue gives for the type, rather than a
            // value supplied by the caller.
            return TryParse( objCulture, strEnumValue, out TEnum objOutEnumValue ) ? objOutEnumValue : (TEnum) EnumUtility.GetDefaultValue( typeof( TEnum ) );
        }

        /// <summary>
        /// The lock covers only the cache; parsing on the returned instance uses the parser's own
        /// lock.
        /// </summary>
        public static EnumValueResourceParser GetParser(Type objEnumType)
        {
            EnumValueResourceParser objParser = null;
            lock (s_objEnumTypeLookupLock)
            {
                if (s_objEnumTypeLookup == null)
                {
                    s_objEnumTypeLookup = new Dictionary<Type, EnumValueResourceParser>();
                }

                if (!s_objEnumTypeLookup.TryGetValue( objEnumType, out objParser ))
                {
                    objParser = new EnumValueResourceParser( objEnumType );

                    s_objEnumTypeLookup.Add( objEnumType, objParser );
                }
            }

            return objParser;
        }

        #endregion methods
    }
}
