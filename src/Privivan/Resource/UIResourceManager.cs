/*
 * Supplies one cached ResourceManager per type through the indexer of the shared Current instance,
 * with typed getters for strings, objects, images and cursors built on top. A class maps to the
 * resource base name equal to its full name in its own assembly. A struct or enum maps to the
 * first manifest resource whose name fits the type. The cache and the singleton share one static
 * lock, and overloads without a culture use CurrentUICulture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Reflection;
using System.Resources;
using Privivan;
using Privivan.Windows.Win32;
using System.Drawing;
using System.Windows.Forms;
using Privivan.Collections;
using Privivan.Drawing;

namespace Privivan.Resource
{
    public class UIResourceManager
    {
        #region member variables

        /// <summary>
        /// Created lazily by Current. The class also has an implicit public constructor, but every
        /// instance shares the static cache below.
        /// </summary>
        private static UIResourceManager s_objCurrent = null;
        private static readonly object s_objLock = new object();
        /// <summary>
        /// Maps each type to its ResourceManager; created on first indexer use and only touched
        /// under s_objLock.
        /// </summary>
        private static Dictionary<Type, ResourceManager> s_objLookup = null;

        #endregion member variables

        #region constants

        /// <summary>
        /// Removed from a manifest name to give the base name that ResourceManager expects.
        /// </summary>
        private const string RESOURCES_EXTENSION = ".resources";

        #endregion constants

        #region typed properties

        /// <summary>
        /// Only successful resolutions are cached, so a type that throws below is searched again on
        /// the next request. The lock is held while manifest names are scanned, so concurrent first
        /// requests wait.
        /// </summary>
        public ResourceManager this[Type objType]
        {
            get
            {
                ResourceManager objResourceManager = null;

                lock (s_objLock)
                {
                    if (s_objLookup == null)
                    {
                        s_objLookup = new Dictionary<Type, ResourceManager>();
                    }

                    if (!s_objLookup.TryGetValue( objType, out objResourceManager ))
                    {
                        // Example: class Privivan.Foo.Bar gets base name Privivan.Foo.Bar, so
                        // ResourceManager later looks for Privivan.Foo.Bar.resources in that
                        // assembly. Constructing the manager does not check that the resource
                        // exists, so a missing one surfaces only when a value is read.
                        if (objType.IsClass)
                        {
                            string strBaseName = objType.FullName;
                            Assembly objResourceAssembly = objType.Assembly;

                            objResourceManager =
                                new ResourceManager(
                                    strBaseName,
                                    objResourceAssembly
                                );

                            s_objLookup.Add( objType, objResourceManager );

                            return objResourceManager;
                        }
                        // A struct or enum is found by matching the manifest names: an entry must
                        // start with the assembly name and end with ".Name.resources", or with
                        // "+Name.resources" for a nested type.
                        if (objType.IsValueType)
                        {
                            // 'Privivan.Win32.User32+BoolEx.resources' oder 'User32+BoolEx.resources' => 'Privivan.Win32.User32+BoolEx'
                            StringBuilder objTypeNameBuilder = new StringBuilder();
                            // Type.Delimiter is '.', so a top-level enum Colors gives the suffix
                            // ".Colors.resources", while a nested type uses '+' as in its full
                            // name.
                            objTypeNameBuilder.Append( objType.IsNested ? '+' : Type.Delimiter );
                            objTypeNameBuilder.Append( objType.Name );
                            objTypeNameBuilder.Append( RESOURCES_EXTENSION );
                            string strRessourceSuffix = objTypeNameBuilder.ToString();

                            Assembly objResourceAssembly = objType.Assembly;
                            // The simple assembly name, without version or culture, which the
                            // manifest entry must start with.
                            string strAssemblyName = objResourceAssembly.GetName().Name; //"Privivan.Win32"

                            // Manifest names are checked in the order the assembly returns them,
                            // and the first match wins.
                            foreach (string strEntry in objResourceAssembly.GetManifestResourceNames())
                            {
                                if (!string.IsNullOrEmpty( strEntry ) &&
                                    strEntry.StartsWith( strAssemblyName ) &&
                                    strEntry.EndsWith( strRessourceSuffix )
                                )
                                {
                                    // Drops the 10-character ".resources" extension to leave the
                                    // base name.
                                    int iLength = strEntry.Length - RESOURCES_EXTENSION.Length;

                                    objResourceManager =
                                        new ResourceManager(
                                            strEntry.Substring( 0, iLength ),
                                            objResourceAssembly
                                        );

                                    s_objLookup.Add( objType, objResourceManager );

                                    return objResourceManager;
                                }
                            }

                            // No entry matched, so nothing is cached and the exception names the
                            // type.
                            throw new ArgumentException(
                                string.Format(
                                    "Unable to find the resource file for the STRUCT '{0}'!",
                                    objType.FullName
                                ),
                                nameof( objType )
                            );
                        }
                        else
                        {
                            // Types that are neither classes nor value types, such as interfaces,
                            // are rejected.
                            throw new ArgumentOutOfRangeException( nameof( objType ) );
                        }
                    }
                }

                // Reached only on a cache hit; newly created managers are returned from inside
                // their branch.
                return objResourceManager;
            }
        }

        public static ResourceManager GetCurrent<T>() where T : class
        {
            return Current[typeof( T )];
        }

        public static string GetString(Type objType, string strResourceName)
        {
            return GetString( objType, strResourceName, CultureInfo.CurrentUICulture );
        }

        public static string GetString<T>(string strResourceName) where T : class
        {
            return GetString( typeof( T ), strResourceName );
        }

        public static string GetString(Type objType, string strResourceName, CultureInfo objCulture)
        {
            ResourceManager objResourceManager = Current[objType];

            // ResourceManager.GetString returns null when the name is missing for the culture and
            // its fallbacks. It throws when the value it finds is not a string.
            return objResourceManager.GetString( strResourceName, objCulture );
        }

        public static string GetString<T>(string strResourceName, CultureInfo objCulture) where T : class
        {
            return GetString( typeof( T ), strResourceName, objCulture );
        }

        public static object GetObject(Type objType, string strResourceName)
        {
            return GetObject( objType, strResourceName, CultureInfo.CurrentUICulture );
        }

        public static object GetObject<T>(string strResourceName) where T : class
        {
            return GetObject( typeof( T ), strResourceName );
        }

        public static object GetObject(Type objType, string strResourceName, CultureInfo objCulture)
        {
            ResourceManager objResourceManager = Current[objType];

            return objResourceManager.GetObject( strResourceName, objCulture );
        }

        public static object GetObject<T>(string strResourceName, CultureInfo objCulture) where T : class
        {
            return GetObject( typeof( T ), strResourceName, objCulture );
        }

        public static Image GetImage(Type objType, string strResourceName)
        {
            return GetImage( objType, strResourceName, CultureInfo.CurrentUICulture );
        }

        /// <summary>
        /// Has no class constraint, unlike GetString&lt;T&gt;, so struct and enum types go through
        /// the value-type branch of the indexer.
        /// </summary>
        public static Image GetImage<T>(string strResourceName)
        {
            return GetImage( typeof( T ), strResourceName );
        }

        public static Image GetImage(Type objType, string strResourceName, CultureInfo objCulture)
        {
            // Yields null when the resource is missing or is not an Image.
            return GetObject( objType, strResourceName, objCulture ) as Image;
        }

        public static Image GetImage<T>(string strResourceName, CultureInfo objCulture) where T : class
        {
            return GetImage( typeof( T ), strResourceName, objCulture );
        }

        public static Cursor GetCursor(Type objType, string strResourceName)
        {
            return GetCursor( objType, strResourceName, CultureInfo.CurrentUICulture );
        }

        public static Cursor GetCursor<T>(string strResourceName)
        {
            return GetCursor( typeof( T ), strResourceName );
        }

        public static Cursor GetCursor(Type objType, string strResourceName, CultureInfo objCulture)
        {
            // Cursors are stored as byte arrays; anything else, or an empty array, is rejected
            // with ArgumentException.
            byte[] arrData = GetObject( objType, strResourceName, objCulture ) as byte[];
            if (arrData == null || arrData.Length == 0)
            {
                throw new ArgumentException(
                    string.Format(
                        "The resource '{0}' is not an Cursor! Byte array is empty.",
                        strResourceName
                    ),
                    nameof( strResourceName )
                );
            }
            else
            {
                // Any failure while creating the cursor is rethrown as ArgumentException, with the
                // original as the inner exception.
                try
                {
                    return NativeMethods.LoadCursor( arrData, 0 );
                }
                catch (Exception objException)
                {
                    throw new ArgumentException(
                        string.Format(
                            "The resource '{0}' is not an Cursor!\r\nCannot create cursor from byte array.",
                            strResourceName
                        )
                        , nameof( strResourceName )
                        , objException
                    );
                }
            }
        }

        public static Cursor GetCursor<T>(string strResourceName, CultureInfo objCulture) where T : class
        {
            return GetCursor( typeof( T ), strResourceName, objCulture );
        }

        #endregion typed properties

        #region properties

        /// <summary>
        /// Takes the same lock as the indexer; Current[...] acquires it twice in sequence, never
        /// nested.
        /// </summary>
        public static UIResourceManager Current
        {
            get
            {
                lock (s_objLock)
                {
                    if (s_objCurrent == null)
                    {
                        s_objCurrent = new UIResourceManager();
                    }

                    return s_objCurrent;
                }
            }
        }

        #endregion properties
    }
}
