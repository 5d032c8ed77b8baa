/*
 * Keeps one EnumValueResourceManager per enum type in a static dictionary. It uses that manager to
 * turn values into text and to build the lowercase text-to-value table that
 * EnumValueResourceParser matches input against.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Resources;
using Privivan.Collections;

namespace Privivan.Resource
{
    public static class EnumValueResourceManagerUtility
    {
        #region class members

        /// <summary>
        /// Guards only the creation of and access to the cache; calls on the returned manager run
        /// outside it.
        /// </summary>
        private static readonly object s_objResourceLookupLock = new object();
        private static Dictionary<Type, EnumValueResourceManager> s_objResourceLookup = null;

        #endregion class members

        private static EnumValueResourceManager GetEnumValueResourceManager(Type objEnumType)
        {
            lock (s_objResourceLookupLock)
            {
                if (s_objResourceLookup == null)
                {
                    s_objResourceLookup = new Dictionary<Type, EnumValueResourceManager>();
                }

                EnumValueResourceManager objEnumValueResourceManager;
                if (!s_objResourceLookup.TryGetValue( objEnumType, out objEnumValueResourceManager ))
                {
                    objEnumValueResourceManager = new EnumValueResourceManager( objEnumType );
                    s_objResourceLookup.Add( objEnumType, objEnumValueResourceManager );
                }

                return objEnumValueResourceManager;
            }
        }

        /// <summary>
        /// The manager is picked by the value's runtime type, so a boxed enum is needed: an
        /// underlying integer would get a manager for the integer type, and a null value throws.
        /// </summary>
        public static string GetString(Object objEnumValue, CultureInfo objCulture, EStringResourceOptions intOptions)
        {
            return
                GetEnumValueResourceManager( objEnumValue.GetType() ).GetString(
                    objEnumValue, objCulture, intOptions
                );
        }

        /// <summary>
        /// Every resource of every browsable value becomes a key, not just Default, so plural and
        /// friendly forms parse too. Null or whitespace strings are skipped. Keys are trimmed and
        /// lowercased with the current culture, matching the normalization in
        /// CultureEntry.TryGetValue.
        /// </summary>
        public static void FillLookup(Type objEnumType, CultureInfo objCulture, Dictionary<string, object> objLookup)
        {
            EnumValueResourceManager objEnumValueResourceManager = GetEnumValueResourceManager( objEnumType );

            foreach (Object objEnumValue in EnumUtility.GetBrowsableValues( objEnumType ))
            {
                EnumValueResourceManager.ValueEntry objEntry = objEnumValueResourceManager.GetValueEntry( objEnumValue );

                for (int i = 0; i < objEntry.Resources.Count; i++)
                {
                    string strResource = objEntry.Resources[i].GetString( objCulture );

                    if (!string.IsNullOrWhiteSpace( strResource ))
                    {
                        strResource = strResource.Trim();
                        strResource = strResource.ToLower();

                        DictionaryUtility.AddIfNotExists( objLookup, strResource, objEnumValue );
                    }
                }
            }
        }
    }
}
