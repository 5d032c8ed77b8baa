/*
 * Renders enum values of one type as localized text read from the ResourceManagers named by
 * StringResourceAttribute entries. GetValueEntry builds and caches one ValueEntry per value,
 * holding every attached resource plus the ones flagged as Default, Plural or FriendlyName.
 * ValueEntry.GetString picks among them by option. For a flags type, GetString splits the value
 * into matching browsable members and joins their strings with FlagsSeparator, which
 * EnumValueResourceParser uses to split text back.
 */
using System;
using System.Globalization;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
using System.Resources;
using Privivan.Collections;

namespace Privivan.Resource
{
    public sealed class EnumValueResourceManager
    {
        #region class members
        
        /// <summary>
        /// Shared with EnumValueResourceParser, which splits input on this character, so rendered
        /// and parsed flag lists use the same format.
        /// </summary>
        public const char FlagsSeparator = ',';

        #endregion class members

        #region member variables

        /// <summary>
        /// Created lazily by Lookup and keyed by boxed enum value, which compares by type and
        /// value.
        /// </summary>
        private Dictionary<Object, ValueEntry> m_objLookup;

        #endregion member variables

        #region constructors

        public EnumValueResourceManager(Type objEnumType)
        {
            EnumType = objEnumType;
        }

        #endregion constructors

        #region properties

        public Type EnumType
        {
            get;
            private set;
        }

        private Dictionary<Object, ValueEntry> Lookup 
        {
            get
            {
                if (m_objLookup == null)
                {
                    m_objLookup = new Dictionary<object, ValueEntry>();
                }

                return m_objLookup;
            }
        }

        #endregion properties

        #region methods

        /// <summary>
        /// Attributes come from the value's own field first and otherwise from the enum type. One
        /// attribute may fill several roles, and a later attribute overwrites an earlier one in the
        /// same role. Every attribute also lands in Resources, which FillLookup turns into parse
        /// keywords. GetResourceAttributes throws when none is found; nothing is cached then, so
        /// the next call searches again.
        /// </summary>
        public ValueEntry GetValueEntry(Object objEnumValue)
        {
            ValueEntry objValueEntry;
            if (!Lookup.TryGetValue( objEnumValue, out objValueEntry ))
            {
                objValueEntry = new ValueEntry( objEnumValue );

                StringResourceAttribute[] objResourceAttributes = ResourceAttribute.GetResourceAttributes<StringResourceAttribute>( objEnumValue );

                if (objResourceAttributes != null && objResourceAttributes.Length > 0)
                {
                    for (int i = 0; i < objResourceAttributes.Length; i++)
                    {
                        StringResourceAttribute objResourceAttribute = objResourceAttributes[i];
                            
                        ValueEntryResource objEnumValueEntryResource = new ValueEntryResource( objResourceAttribute.GetResourceManager(), objResourceAttribute.ResourceName );

                        if (objResourceAttribute.Default)
                        {
                            objValueEntry.Default = objEnumValueEntryResource;
                        }

                        if (objResourceAttribute.Plural)
                        {
                            objValueEntry.Plural = objEnumValueEntryResource;
                        }

                        if (objResourceAttribute.FriendlyName)
                        {
                            objValueEntry.FriendlyName = objEnumValueEntryResource;
                        }

                        // Added whatever its roles, so even an attribute that marks none of them
                        // still yields a parse keyword.
                        objValueEntry.Resources.Add( objEnumValueEntryResource );
                    }
                }

                Lookup.Add( objEnumValue, objValueEntry );
            }

            return objValueEntry;
        }

        public string GetString(Object objEnumValue, CultureInfo objCulture, EStringResourceOptions intOptions)
        {
            // Example with None = 0, Read = 1, Write = 2: value 3 matches Read and Write and gives
            // their two strings joined by a comma, while value 0 matches only None. A composite
            // member such as ReadWrite = 3 would also match 3 and be appended. Bits covered by no
            // returned member produce no text.
            if (EnumUtility.IsFlags( EnumType ))
            {
                StringBuilder objBuilder = new StringBuilder();
                // Widened to long so members of any underlying integer type can be masked alike.
                long lngEnumValue = Convert.ToInt64( objEnumValue );

                foreach (Object objThisEnumValue in EnumUtility.GetBrowsableValues( EnumType ))
                {
                    long lngThisEnumValue = Convert.ToInt64( objThisEnumValue );

                    // A zero-valued member is included only when the value itself is empty.
                    if ((lngEnumValue & lngThisEnumValue) == lngThisEnumValue && (lngThisEnumValue != 0 || lngEnumValue == 0))
                    {
                        string strEnumValue =
                            GetStringSingle(
                                objThisEnumValue, objCulture, intOptions
                            );

                        // The separator goes only between items, with no spaces, e.g.
                        // "Read,Write".
                        if (objBuilder.Length > 0)
                        {
                            objBuilder.Append( FlagsSeparator.ToString() );
                        }

                        objBuilder.Append( strEnumValue );
                    }
                }

                return objBuilder.ToString();
            }
            else
            {
                return GetStringSingle( objEnumValue, objCulture, intOptions );
            }
        }

        /// <summary>
        /// Skips the flags split, so a combined flags value is looked up as a single cache entry.
        /// </summary>
        public string GetStringSingle(Object objEnumValue, CultureInfo objCulture, EStringResourceOptions intOptions)
        {
            ValueEntry objEntry = GetValueEntry( objEnumValue );

            return objEntry.GetString( objCulture, intOptions );
        }

        #endregion methods

        #region inner class 'ValueEntry'

        /// <summary>
        /// Per-value record of attached resources; each role property stays null unless an
        /// attribute set that role.
        /// </summary>
        public class ValueEntry
        {
            #region member variables

            private List<ValueEntryResource> m_objResources;

            #endregion member variables

            #region constructors

            public ValueEntry(object objEnumValue)
            {
                EnumValue = objEnumValue;
            }

            #endregion constructors

            #region properties

            public List<ValueEntryResource> Resources
            {
                get
                {
                    if (m_objResources == null)
                    {
                        m_objResources = new List<ValueEntryResource>();
                    }

                    return m_objResources;
                }
            }

            public Object EnumValue
            {
                get;
                private set;
            }

            public ValueEntryResource Default 
            { 
                get; 
                set; 
            }

            public ValueEntryResource Plural 
            { 
                get; 
                set; 
            }

            public ValueEntryResource FriendlyName 
            { 
                get; 
                set; 
            }

            #endregion properties

            #region methods

            /// <summary>
            /// Plural is checked before FriendlyName, so options with both bits set give the plural
            /// text. A missing Plural or FriendlyName resource falls back to Default. If Default is
            /// also unset, the call dereferences null and throws NullReferenceException.
            /// </summary>
            public string GetString(CultureInfo objCulture, EStringResourceOptions intOptions)
            {
                if (intOptions.HasFlag( EStringResourceOptions.Plural ))
                {
                    return (Plural ?? Default).GetString( objCulture );
                }
                else if (intOptions.HasFlag( EStringResourceOptions.FriendlyName ))
                {
                    return (FriendlyName ?? Default).GetString( objCulture );
                }
                else
                {
                    return Default.GetString( objCulture );
                }
            }

            #endregion methods
        }

        #endregion inner class 'ValueEntry'

        #region inner class 'ValueEntryResource'

        /// <summary>
        /// The debugger display calls ToString, so inspecting an instance reads the resource in the
        /// current culture.
        /// </summary>
        [DebuggerDisplay( "{GetType().Name}, Value = {ToString()}, ResourceName = {ResourceName}" )]
        public sealed class ValueEntryResource
        {
            #region constructors

            public ValueEntryResource(ResourceManager objResourceManager, string strResourceName)
            {
                ResourceManager = objResourceManager;
                ResourceName = strResourceName;
            }

            #endregion constructors

            #region properties

            public ResourceManager ResourceManager
            {
                get;
                private set;
            }

            public string ResourceName
            {
                get;
                private set;
            }

            #endregion properties

            #region methods

            /// <summary>
            /// ResourceManager.GetString returns null when the name is not found in the culture or
            /// its fallbacks.
            /// </summary>
            private string GetStringInternal(string strResourceName, CultureInfo objCulture)
            {
                return ResourceManager.GetString( strResourceName, objCulture );
            }

            public string GetString(CultureInfo objCulture)
            {
                return GetStringInternal( ResourceName, objCulture );
            }

            /// <summary>
            /// Uses CurrentCulture, not the CurrentUICulture that UIResourceManager's overloads
            /// default to.
            /// </summary>
            public override string ToString()
            {
                return GetString( CultureInfo.CurrentCulture );
            }

            #endregion methods
        }

        #endregion inner class 'ValueEntryResource'
    }
}
