/*
 * Parses localized text back into values of one enum type. A CultureEntry per culture fills its
 * keyword table from FillLookup on first use and matches trimmed, lowercased input against it.
 * TryParse splits flags input on FlagsSeparator and ORs the parts together. TryParseSingle does
 * each lookup under the instance lock, which also covers building a culture's table.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Privivan.Collections;

namespace Privivan.Resource
{
    public class EnumValueResourceParser
    {
        #region member variables

        /// <summary>
        /// The per-culture dictionary is guarded by m_objLock, since GetParser hands one shared
        /// instance to every caller.
        /// </summary>
        private Dictionary<CultureInfo, CultureEntry> m_objKeywords; //lang : keyword : enumValue

        /// <summary>
        /// Held while a table is built, so the first parse for a culture makes concurrent parses on
        /// this instance wait for the resource reads.
        /// </summary>
        private readonly object m_objLock = new object();

        #endregion member variables

        #region constructors

        public EnumValueResourceParser(Type objEnumType)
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
        #endregion properties

        #region methods

        /// <summary>
        /// Example for a flags type with Read = 1 and Write = 2: "Read, Write" splits into "Read"
        /// and " Write", each is trimmed and found, and the result is 1 | 2 = 3. One unknown part,
        /// or an empty one as in "Read,", fails the whole parse and leaves the output null. A
        /// non-flags type hands even comma-containing text to TryParseSingle unsplit.
        /// </summary>
        public bool TryParse(CultureInfo objCulture, string strEnumValue, out object objOutEnumValue)
        {
            objOutEnumValue = null;

            if (EnumUtility.IsFlags( EnumType ) && strEnumValue.IndexOf( EnumValueResourceManager.FlagsSeparator ) >= 0)
            {
                string[] arrKeywords = strEnumValue.Split( new char[] { EnumValueResourceManager.FlagsSeparator } );

                long lngResult = 0;

                foreach (string strThisKeyword in arrKeywords)
                {
                    object objThisEnumValue;
                    if (!TryParseSingle( objCulture, strThisKeyword, out objThisEnumValue ))
                    {
                        return false;
                    }

                    lngResult |= Convert.ToInt64( objThisEnumValue );
                }

                // Converts the combined long back to a boxed value of EnumType.
                objOutEnumValue = Enum.ToObject( EnumType, lngResult );

                return true;
            }
            else
            {
                return TryParseSingle( objCulture, strEnumValue, out objOutEnumValue );
            }
        }

        public bool TryParseSingle(CultureInfo objCulture, string strEnumValue, out object objOutEnumValue)
        {
            objOutEnumValue = null;

            lock (m_objLock)
            {
                if (m_objKeywords == null)
                {
                    m_objKeywords = new Dictionary<CultureInfo, CultureEntry>();
                }

                CultureEntry objCultureEntry;
                // The culture entry is created without its table; TryGetValue fills it on the
                // first lookup.
                if (!m_objKeywords.TryGetValue( objCulture, out objCultureEntry ))
                {
                    objCultureEntry = new CultureEntry( EnumType, objCulture );

                    m_objKeywords.Add( objCulture, objCultureEntry );
                }

                return objCultureEntry.TryGetValue( strEnumValue, out objOutEnumValue );
            }
        }

        #endregion methods

        #region inner class 'CultureEntry'

        private class CultureEntry
        {
            #region member variables

            private Dictionary<string, object> m_objKeywords; 

            #endregion member variables

            #region constructors

            public CultureEntry(Type objEnumType, CultureInfo objCulture)
            {
                EnumType = objEnumType;
                Culture = objCulture;
            }

            #endregion constructors

            #region properties

            public Type EnumType
            {
                get;
                private set;
            }

            public CultureInfo Culture
            {
                get;
                private set;
            }

            #endregion properties

            #region methods

            /// <summary>
            /// Returns the supplied fallback when the text matches no keyword.
            /// </summary>
            public object GetValue(string strEnumValue, object intDefaultValue)
            {
                object objRetVal;

                if (TryGetValue( strEnumValue, out objRetVal ))
                {
                    return objRetVal;
                }

                return intDefaultValue;
            }

            public bool TryGetValue(string strEnumValue, out object objOutEnumValue)
            {
                objOutEnumValue = null;

                // Has no lock of its own; TryParseSingle calls it under the parser's lock.
                if (m_objKeywords == null)
                {
                    m_objKeywords = new Dictionary<string, object>();

                    EnumValueResourceManagerUtility.FillLookup( EnumType, Culture, m_objKeywords );
                }

                // Must normalize the same way as FillLookup, trimming and then lowercasing, or no
                // key could match. A null input throws here.
                strEnumValue = strEnumValue.Trim();
                strEnumValue = strEnumValue.ToLower();

                if (m_objKeywords.TryGetValue( strEnumValue, out objOutEnumValue ))
                {
                    return true;
                }

                return false;
            }

            #endregion methods
        }

    #endregion inner class 'CultureEntry'
    }
}
