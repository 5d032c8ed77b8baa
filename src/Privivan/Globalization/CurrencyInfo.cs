using System.ComponentModel;
using System.Globalization;

namespace Privivan.Globalization
{
    /// <summary>
    /// Represents the currency information.
    /// </summary>
    [TypeConverter(typeof(CurrencyInfoConverter))]
    public class CurrencyInfo : IMultiEditCloneable, ICurrencyProvider, Privivan.Ui.IUIService
    {
        #region Fields

        /// <summary>
        /// Display currency name, set by <see cref="DisplayName"/>.
        /// </summary>
        private string m_strDisplayName;

        #endregion

        #region Constructors

        // CurrencyInfo -------------------------------------------------------

        /// <summary>
        /// Create a new Instance.
        /// </summary>
        /// <param name="strEnglishName">English name.</param>
        /// <param name="strNativeName">Native name.</param>
        /// <param name="strIsoCurrencySymbol">Iso currency string.</param>
        /// <param name="strCurrencySymbol">Currency symbol.</param>
        public CurrencyInfo(string strEnglishName, string strNativeName, string strIsoCurrencySymbol, string strCurrencySymbol)
        {
            // Values are set once here; the private setters keep instances unchanged afterwards,
            // which the cached shared list relies on.
            EnglishName = strEnglishName;
            NativeName = strNativeName;
            IsoCurrencySymbol = strIsoCurrencySymbol;
            CurrencySymbol = strCurrencySymbol;
        }

        #endregion

        #region Properties

        // DisplayName --------------------------------------------------------

        /// <summary>
        /// Get display currency name.
        /// </summary>
        public string DisplayName
        {
            // Built on first read and cached; because the names never change after construction,
            // the cache cannot go stale. Example: "Euro" and "EUR" give "Euro (EUR)".
            get
            {
                // An empty result is never stored, so this check only fails on the first read.
                if (string.IsNullOrEmpty(m_strDisplayName) == true)
                {
                    m_strDisplayName = EnglishName + " (" + IsoCurrencySymbol + ")";
                }
                return m_strDisplayName;
            }
        }

        // EnglishName --------------------------------------------------------

        /// <summary>
        /// Get English name.
        /// </summary>
        public string EnglishName { get; private set; }

        // NativeName --------------------------------------------------------

        /// <summary>
        /// Get Native name.
        /// </summary>
        public string NativeName { get; private set; }

        // IsoCurrencySymbol --------------------------------------------------

        /// <summary>
        /// Get ISO Currenc symbol.
        /// </summary>
        public string IsoCurrencySymbol { get; private set; }

        // CurrencySymbol -----------------------------------------------------

        /// <summary>
        /// Get Currency symbol.
        /// </summary>
        public string CurrencySymbol { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Overwrite to string method and return <see cref="DisplayName"/>.
        /// </summary>
        /// <returns>The <see cref="DisplayName"/>.</returns>
        public override string ToString()
        {
            // DisplayName always holds at least " ()", so in practice this first branch always
            // returns and the later fallbacks are not reached.
            if (string.IsNullOrEmpty(DisplayName) == false)
            {
                return DisplayName;
            }

            if (string.IsNullOrEmpty(EnglishName) == false)
            {
                return EnglishName;
            }

            if (string.IsNullOrEmpty(NativeName) == false)
            {
                return NativeName;
            }

            if (string.IsNullOrEmpty(IsoCurrencySymbol) == false)
            {
                return IsoCurrencySymbol;
            }

            if(string.IsNullOrEmpty(CurrencySymbol) == false)
            {
                return CurrencySymbol;
            }

            return base.ToString();
        }

        #endregion

        #region Interface Implementations


        // IMultiEditCloneable Members ----------------------------------------

        /// <summary>
        /// Get is clonable class.
        /// </summary>
        bool IMultiEditCloneable.IsMultiEditCloneable
        {
            // Reporting false keeps this instance out of multi-edit cloning, so edits share the
            // instance rather than copies.
            get { return false; }
        }

        // ICurrencyProvider Members ------------------------------------------

        /// <summary>
        /// Get currency symbol.
        /// </summary>
        /// <param name="objCulture">Behaviour culture.</param>
        /// <returns>The <see cref="CurrencySymbol"/>.</returns>
        string ICurrencyProvider.GetCurrencySymbol(CultureInfo objCulture)
        {
            // The culture argument is ignored; the currency's own symbol is returned for every
            // culture.
            return CurrencySymbol;
        }

        /// <summary>
        /// Get iso currency symbol.
        /// </summary>
        /// <param name="objCulture">Behaviour culture.</param>
        /// <returns>The <see cref="IsoCurrencySymbol"/>.</returns>
        string ICurrencyProvider.GetIsoCurrencySymbol(CultureInfo objCulture)
        {
            // The culture argument is ignored here as well.
            return IsoCurrencySymbol;
        }

        #endregion
    }
}
