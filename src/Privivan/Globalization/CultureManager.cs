using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Privivan.Collections;
using Privivan.ComponentModel;
using Privivan.Ui;

namespace Privivan.Globalization
{
    /// <summary>
    /// Manages all aspects of localization for an application.
    /// </summary>
    public class CultureManager : DisposableObject, ICultureManager
    {
        /// <summary>
        /// Null means no explicit culture is set; the getter then falls back.
        /// </summary>
        private CultureInfo m_objCurrentCulture;
        private CultureInfo m_objNeutralCulture;
        private CultureInfoCollection m_objSupportedCultures;

        /// <summary>
        /// Raised if the current culture changes
        /// </summary>
        [field: NonSerialized]
        public event CultureChangedEventHandler CurrentCultureChanged;

        [field: NonSerialized]
        public event CultureChangedEventHandler NeutralCultureChanged;

        [field: NonSerialized]
        public event EventHandler SupportedCulturesChanged;

        public CultureManager()
        {
        }

        /// <summary>
        /// Currently applied locale.
        /// </summary>
        [TypeConverter(typeof(CultureManagerCultureInfoConverter))]
        public CultureInfo CurrentCulture
        {
            get
            {
                // Fallback order: the explicit culture, the first supported culture, then the
                // thread culture.
                if (m_objCurrentCulture != null)
                {
                    return m_objCurrentCulture;
                }

                if (SupportedCultures.Count > 0)
                {
                    return SupportedCultures[0];
                }

                // Fallback: use the thread's current culture
                return CultureInfo.CurrentCulture;
            }
            set
            {
                // Compares with the stored field, not the getter, so setting a value equal to the
                // current fallback still raises the event.
                if (value != m_objCurrentCulture)
                {
                    m_objCurrentCulture = value;
                    // A null value throws in CultureChangedEventArgs after the field has already
                    // been cleared.
                    OnCurrentCultureChanged(new CultureChangedEventArgs(value));
                }
            }
        }

        /// <summary>
        /// Fires event to notify subscribers of change of the current UI locale.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnCurrentCultureChanged(CultureChangedEventArgs e)
        {
            // Handlers are read twice, so one removed between the check and the call can cause a
            // NullReferenceException.
            if (CurrentCultureChanged != null)
            {
                CurrentCultureChanged(this, e);
            }
        }

        /// <summary>
        /// Current culture or null if we are using the executing assembly's culture.
        /// </summary>
        [TypeConverter(typeof(CultureManagerCultureInfoConverter))]
        public CultureInfo NeutralCulture
        {
            // May be null; it has no fallback, unlike CurrentCulture.
            get { return m_objNeutralCulture; }
            set
            {
                if (value != m_objNeutralCulture)
                {
                    m_objNeutralCulture = value;
                    // As with CurrentCulture, assigning null stores it and then throws while
                    // building the event data.
                    OnNeutralLocaleChanged(new CultureChangedEventArgs(value));
                }
            }
        }

        /// <summary>
        /// Fires event to notify subscribers of change of the neutral (inputted) locale language.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnNeutralLocaleChanged(CultureChangedEventArgs e)
        {
            if (NeutralCultureChanged != null)
            {
                NeutralCultureChanged(this, e);
            }
        }

        /// <summary>
        /// Created on first access, so it is never null, even after Dispose clears it.
        /// </summary>
        public CultureInfoCollection SupportedCultures
        {
            get
            {
                if (m_objSupportedCultures == null)
                {
                    m_objSupportedCultures = new CultureInfoCollection();
                }
                return m_objSupportedCultures;
            }
        }

        protected virtual void OnSupportedCulturesChanged(EventArgs e)
        {
            if (SupportedCulturesChanged != null)
            {
                SupportedCulturesChanged(this, e);
            }
        }
        
        /// <summary>
        /// Adds the culture of every installed keyboard layout; TryAdd keeps cultures already
        /// present from being added twice.
        /// </summary>
        public void InitializeInstalledInputLanguages()
        {
            var objInstalledInputLanguages = InputLanguage.InstalledInputLanguages;
            if (null != objInstalledInputLanguages)
            {
                for (int iIndex = 0; iIndex < objInstalledInputLanguages.Count; iIndex++)
                {
                    var objInputLanguage = objInstalledInputLanguages[iIndex];
                    var objCulture = objInputLanguage.Culture;
                    // SupportedCulturesChanged is not raised here.
                    CollectionUtility.TryAdd<CultureInfo>(SupportedCultures, objCulture);
                }
            }
        }
        #region IDisposable

        /// <summary>
        /// Clean up resources.
        /// </summary>
        /// <param name="bIsDisposing">set to true if called from Dispose, false if called from the finalizer</param>
        protected override void Dispose(bool bIsDisposing)
        {
            // to be called multiple times
            if (!IsDisposed)
            {
                // References and handlers are cleared only on explicit disposal, not from the
                // finalizer.
                if (bIsDisposing)
                {
                    // Dispose of managed resources here
                    m_objSupportedCultures = null;
                    m_objCurrentCulture = null;
                    m_objNeutralCulture = null;

                    // Eat up the rest of the event-subscribers
                    this.NeutralCultureChanged = null;
                    // Clearing subscribers stops listeners from being kept alive by this manager.
                    this.CurrentCultureChanged = null;
                    this.SupportedCulturesChanged = null;
                }

                // Dispose of unmanaged resources if any, then call parent's Dispose()
            }

            // The base call runs on every pass, whether already disposed or not.
            base.Dispose(bIsDisposing);
        }

        #endregion

    }
}
