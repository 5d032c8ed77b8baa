/*
 * Marks a member with a string resource entry, read by name and culture through the resource
 * manager the base attribute supplies. Several may sit on one member, so the Plural and
 * FriendlyName flags let each name a different form.
 */
using System;
using System.Globalization;
using System.Resources;
using Privivan;

namespace Privivan.Resource
{
    [Serializable]
    [AttributeUsage( AttributeTargets.All, AllowMultiple = true, Inherited = true )]
    public class StringResourceAttribute : ResourceAttribute
    {
        public StringResourceAttribute(Type objType, string strResourceName)
            : base( objType, strResourceName )
        {
        }

        /// <summary>
        /// Both flags are false unless set as named arguments, and one attribute may set both.
        /// </summary>
        public bool Plural
        {
            get;
            set;
        }

        public bool FriendlyName
        {
            get;
            set;
        }
        
        /// <summary>
        /// The resource manager comes from the cache in UIResourceManager, keyed by the attribute's
        /// type.
        /// </summary>
        public string GetString(string strResourceName, CultureInfo objCulture)
        {
            return GetResourceManager().GetString( strResourceName, objCulture );
        }

        public string GetString(CultureInfo objCulture)
        {
            // Reads this attribute's own entry. The overload above lets the same manager serve any
            // other name.
            return GetString( ResourceName, objCulture );
        }
    }
}
