/*
 * A UI element for one culture's entry in a GlobalizedString, shown as a row with Language,
 * Neutral, Text and Include properties. The string comes from the parent, which must be a
 * GlobalizedStringWrapper. Entries are keyed by the ELocale obtained by casting the wrapped
 * culture's LCID. Reading Text returns null when no entry exists, writing Text creates the entry
 * on demand, and IncludeLanguage adds or removes the entry. Text and IncludeLanguage carry
 * RefreshProperties.All because changing one changes what the other reports.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;

using Privivan.ComponentModel;
using Privivan.Ui;

namespace Privivan.Globalization.Design
{
    internal class GlobalizedStringValueWrapper : UIElement, IUIObjectNameProvider
	{
        /// <summary>
        /// The culture this row stands for; it fixes the ELocale key used by every property.
        /// </summary>
        private CultureInfoWrapper m_objCulture;

        #region Construction
		public GlobalizedStringValueWrapper(CultureInfoWrapper objCulture) 
		{
			m_objCulture = objCulture;
        }
        #endregion

        #region Properties

        /// <summary>
        /// A single parent keeps the Parent cast in GlobalizedString unambiguous.
        /// </summary>
        public override bool SupportsMultipleParents
        {
            get
            {
                return false;
            }
        }

        public GlobalizedString GlobalizedString
        {
            get
            {
                // Throws InvalidCastException if the parent is not a GlobalizedStringWrapper, and
                // NullReferenceException if there is no parent.
                return ((GlobalizedStringWrapper)Parent).GlobalizedString;
            }
        }

        [Browsable(false)]
        CultureInfoWrapper Culture
        {
            get
            {
                return m_objCulture;
            }
        }

        [Browsable(true)]
        [LocalizableDisplayName(typeof(GlobalizedStringValueWrapper), "Language")]
        public string Language
        {
            get { return Culture.ToString(); }
        }

        [Browsable(true)]
        [LocalizableDisplayName(typeof(GlobalizedStringValueWrapper), "Neutral")]
        public bool IsNeutralLanguage
        {
            get
            {
                ICultureManager objCultureManager = CultureManagerUtility.GetRequiredCultureManager(this);
                ELocale eLanguage = (ELocale)Culture.LCID;
                // True when this row's culture has the same LCID as the culture manager's neutral
                // culture.
                return objCultureManager.NeutralCulture.LCID == (int)eLanguage;
            }
        }

        [Browsable(true)]
        [RefreshProperties(RefreshProperties.All)]
        [LocalizableDisplayName(typeof(GlobalizedStringValueWrapper), "Text")]
        public string Text
        {
            get
            {
                ELocale eLanguage = (ELocale)Culture.LCID;
                GlobalizedString objString = GlobalizedString;
                GlobalizedStringValue objValue = null;

                // Null, not an empty string, marks a culture that has no entry, which the Include
                // column shows as unchecked.
                if (!objString.Values.TryGetValue(eLanguage, out objValue))
                    return null;
                return objValue.Text;
            }
            set
            {
                ELocale eLanguage = (ELocale)Culture.LCID;
                GlobalizedString objString = GlobalizedString;
                // The first write for a culture creates its entry, which also turns
                // IncludeLanguage on.
                if (!objString.Values.Contains(eLanguage))
                    objString.Values.Add(new GlobalizedStringValue(eLanguage));
                objString.Values[eLanguage].Text = value;
            }
        }

        [Browsable(true)]
        [RefreshProperties(RefreshProperties.All)]
        [LocalizableDisplayName(typeof(GlobalizedStringValueWrapper), "Include")]
        public bool IncludeLanguage
        {
            get
            {
                ELocale eLanguage = (ELocale)Culture.LCID;
                return (GlobalizedString.Values.Contains(eLanguage));
            }
            set
            {
                ELocale eLanguage = (ELocale)Culture.LCID;
                GlobalizedString objString = GlobalizedString;
                if (value)
                {
                    // Assigning null through the Text setter creates an empty entry without
                    // overwriting existing text.
                    if (!objString.Values.Contains(eLanguage))
                        Text = null;
                }
                else
                {
                    // Removing the entry discards its text; turning Include back on yields a null
                    // text.
                    if (objString.Values.Contains(eLanguage))
                        objString.Values.Remove(eLanguage);
                }
            }
        }

        [Browsable(false)]
        public System.Drawing.Image Image
        {
            // No icon is shown for value rows.
            get { return null; }
        }

        public override bool SupportsChildren
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Only the culture reference is released; the string belongs to the parent wrapper.
        /// </summary>
        protected override void Dispose( bool bIsDisposing )
        {
            if ( !IsDisposed )
            {
                m_objCulture = null;
            }

            base.Dispose( bIsDisposing );
        }
        #endregion

        #region General
        /// <summary>
        /// The language name doubles as the display text.
        /// </summary>
        public override string ToString()
        {
            return Language;
        }

        /// <summary>
        /// Always succeeds with the language name and ignores the culture manager.
        /// </summary>
        public bool TryGetDisplayName(ICultureManager objCultureManager, out string strOutDisplayName)
        {
            strOutDisplayName = Language;
            return true;
        }

        public bool TryGetPluralDisplayName(ICultureManager objCultureManager, out string strOutDisplayName)
        {
            // The plural form is the same as the singular.
            return TryGetDisplayName(objCultureManager, out strOutDisplayName);
        }

        #endregion
    }
}
