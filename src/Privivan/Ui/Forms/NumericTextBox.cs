using System;
using System.ComponentModel;
using System.Windows.Forms;

using Privivan.Globalization;
using Privivan.Text;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Specialized <see cref="TextBox"/> that only accepts 
    /// numeric input.
    /// </summary>
    [DefaultProperty("Value")]
    public class NumericTextBox : CueBannerTextBox
    {
        public const double DefaultValue = 0;
        public const double DefaultMinimumValue = 0;
        public const double DefaultMaximumValue = 100;
        public const bool DefaultSupportsDecimals = true;
        public const bool DefaultSupportsNegativeSign = false;

        #region Fields

        private double m_dblValue;
        private double m_dblMaximumValue = DefaultMaximumValue;
        private double m_dblMinimumValue;
        private bool m_bSupportsDecimals = DefaultSupportsDecimals;
        private ICultureManager m_objCultureManager;
        private bool m_bSupportsNegativeSign = DefaultSupportsNegativeSign;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="NumericTextBox"/> class.
        /// </summary>
        public NumericTextBox() : base()
        {
            // Writes the initial value into the text so the box never starts empty.
            UpdateText(Value);
            // The base setter is used because this class's CausesValidation setter always throws.
            base.CausesValidation = true;
        }

        #endregion

        #region OnTextChanged / OnKeyPress / OnValidating

        /// <summary>
        /// Called when text changed.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnTextChanged(EventArgs e)
        {
            // The value is refreshed before the base event is raised, so TextChanged handlers see
            // the parsed value.
            UpdateValue();
            base.OnTextChanged(e);
        }

        /// <summary>
        /// Called when key is pressed.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Rejected characters are marked handled so they never reach the text; the check uses
            // the caret position and the current culture.
            e.Handled = !Char.IsControl(e.KeyChar) && !IsDigit(Text, e.KeyChar, SupportedNumberStyles, SelectionStart, CurrentCulture);
            base.OnKeyPress(e);
        }

        #endregion

        #region Hided members

        /// <summary>
        /// Not supported property. Throws exception.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        new public bool CausesValidation
        {
            get { return base.CausesValidation; }
            // Validation must stay on because OnValidating restores the text when the input is
            // invalid.
            set { throw (new NotSupportedException()); }
        }

        /// <summary>
        /// Not supported property. Throws exception.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override String Text
        {
            get { return (base.Text); }
            // Text can only be changed through Value or typing, so the text and Value cannot be
            // set out of step.
            set { throw (new NotSupportedException()); }
        }

        #endregion

        #region Value

        /// <summary>
        /// Gets or sets <see cref="NumericTextBox"/> value.
        /// </summary>
        [DefaultValue(DefaultValue)]
        public double Value
        {
            get { return m_dblValue; }
            set 
            {
                // The text is rewritten only on an actual change, which keeps the caret from
                // jumping while the same value is reassigned.
                if (value != m_dblValue)
                {
                    m_dblValue = value;
                    UpdateText(value);
                }
            }
        }
        
        #endregion

        #region MinimumValue

        /// <summary>
        /// Gets or sets minimum value for the <see cref="NumericTextBox"/> value.
        /// The default value is '<see cref="DefaultMinimumValue"/>'.
        /// </summary>
        [DefaultValue(DefaultMinimumValue)]
        public double MinimumValue
        {
            get { return m_dblMinimumValue; }
            set 
            {
                if (value != m_dblMinimumValue)
                {
                    m_dblMinimumValue = value;
                    // Lowering the range never moves Value; raising the minimum above Value pulls
                    // Value up to it. Example: Value 5 with a new minimum 10 gives Value 10.
                    if (Value < value)
                    {
                        Value = value;
                    }
                }
            }
        }

        #endregion

        #region MaximumValue

        /// <summary>
        /// Gets or sets maximum value for the <see cref="NumericTextBox"/> value.
        /// The default value is '<see cref="DefaultMaximumValue"/>'.
        /// </summary>
        [DefaultValue(DefaultMaximumValue)]
        public double MaximumValue
        {
            get { return m_dblMaximumValue; }
            set 
            {
                if (value != m_dblMaximumValue)
                {
                    m_dblMaximumValue = value;
                    // Lowering the maximum below Value clamps Value down to it. Example: Value 80
                    // with a new maximum 50 gives Value 50.
                    if (Value > value)
                    {
                        Value = value;
                    }
                }
            }
        }
        #endregion

        #region UpdateValue / OnValidating

        /// <summary>
        /// Updates <see cref="Value"/> property by parsing
        /// the text if succesfull.
        /// </summary>
        protected void UpdateValue()
        {
            double dblNewValue;
            // Text that fails to parse or lies outside the range leaves Value unchanged; the field
            // is set directly to avoid rewriting the text while the user types.
            if (TryParseText(Text, SupportedNumberStyles, MinimumValue, MaximumValue, CurrentCulture, out dblNewValue))
            {
                m_dblValue = dblNewValue;
            }
        }

        /// <summary>
        /// Called when validation is made.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
        {
            double dblNewValue;
            base.OnValidating(e);
            if (!TryParseText(Text, SupportedNumberStyles, MinimumValue, MaximumValue, CurrentCulture, out dblNewValue))
            {
                // On leaving, invalid or out-of-range text is replaced by the last valid Value.
                UpdateText(Value);
            }
        }

        protected System.Globalization.NumberStyles SupportedNumberStyles
        {
            get {

                // Leading whitespace, thousands separators and exponents are never accepted; the
                // decimal point and sign are enabled by the properties below.
                System.Globalization.NumberStyles objNumberStyles = System.Globalization.NumberStyles.AllowTrailingWhite;
                
                if (SupportsDecimals)
                {
                    objNumberStyles |= System.Globalization.NumberStyles.AllowDecimalPoint;
                }
                if (SupportsNegativeSign)
                {
                    objNumberStyles |= System.Globalization.NumberStyles.AllowLeadingSign;
                }
                return (objNumberStyles);

            }
        }

        #endregion

        #region UpdateText

        /// <summary>
        /// Updates <paramref name="dblValue"/> to the <see cref="NumericTextBox"/>
        /// text.
        /// </summary>
        protected void UpdateText(double dblValue)
        {
            System.Globalization.CultureInfo objCulture = CurrentCulture;
            // Formatted in the same culture used for parsing so the text round-trips.
            base.Text = dblValue.ToString(objCulture);
        }
        
        #endregion

        #region SupportsDecimals

        /// <summary>
        /// Gets or sets whether the <see cref="NumericTextBox"/> can contain a decimal point.
        /// Default value is <see cref="DefaultSupportsDecimals"/>.
        /// </summary>
        [DefaultValue(DefaultSupportsDecimals)]
        [DisplayName("Supports Decimals")]
        public bool SupportsDecimals
        {
            get { return m_bSupportsDecimals; }
            set 
            {
                if (value != m_bSupportsDecimals)
                {
                    m_bSupportsDecimals = value;
                    // The current text is re-parsed under the new styles; if it no longer parses,
                    // Value keeps its previous number.
                    UpdateValue();
                }
            }
        }

        #endregion

        #region SupportsNegativeSign

        /// <summary>
        /// Gets or sets whether the <see cref="NumericTextBox"/> can contain a negative symbol sign.
        /// Default value is <see cref="DefaultSupportsNegativeSign"/>.
        /// </summary>
        [DefaultValue(DefaultSupportsNegativeSign)]
        [DisplayName("Supports Negative Sign")]
        public bool SupportsNegativeSign
        {
            get { return m_bSupportsNegativeSign; }
            set
            {
                if (value != m_bSupportsNegativeSign)
                {
                    m_bSupportsNegativeSign = value;
                    UpdateValue();
                }
            }
        }
        #endregion

        #region CultureManager

        /// <summary>
        /// Gets or sets <see cref="ICultureManager"/>, to which this instance of
        /// <see cref="NumericTextBox"/> registers and listens when Culture has changed,
        /// and then updates it's contents accordingly.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ICultureManager CultureManager
        {
            get { return m_objCultureManager; }
            set
            {
                if (value != m_objCultureManager)
                {
                    if (m_objCultureManager != null)
                    {
                        // Detaches from the old manager before switching so it no longer triggers
                        // updates on this box.
                        m_objCultureManager.CurrentCultureChanged -= CultureManager_CurrentCultureChanged;
                    }

                    m_objCultureManager = value;

                    if (m_objCultureManager != null)
                    {
                        m_objCultureManager.CurrentCultureChanged += CultureManager_CurrentCultureChanged;
                    }
                }
            }
        }

        private void CultureManager_CurrentCultureChanged(object sender, CultureChangedEventArgs e)
        {
            // Reformats the current Value with the new culture's separators.
            UpdateText(Value);
        }

        protected System.Globalization.CultureInfo CurrentCulture
        {
            get
            {
                //Ownership
                if (CultureManager != null)
                {
                    // A manager that returns a null culture falls back to the thread culture.
                    System.Globalization.CultureInfo objCulture = CultureManager.CurrentCulture;
                    if (objCulture != null)
                    {
                        return objCulture;
                    }
                }

                //Return Current Thread Culture or Instance
                return (System.Globalization.CultureInfo.CurrentCulture);
            }
        }

        #endregion

        #region STATIC

        #region TryParseText
        
        /// <summary>
        /// Tries to parse a <paramref name="strText"/> into <paramref name="dblOutValue"/>.
        /// These parameters <paramref name="dblMinimumValue"/>, 
        /// <paramref name="dblMaximumValue"/> and <paramref name="intSupportedNumberStyles"/> 
        /// are used.
        /// </summary>
        /// <param name="strText">String of characters to be parsed.</param>
        /// <param name="intSupportedNumberStyles">Specifies the supported flags.</param>
        /// <param name="dblMinimumValue">Minium allowed <paramref name="strText"/> value.</param>
        /// <param name="dblMaximumValue">Maximum allowed <paramref name="strText"/> value.</param>
        /// <param name="objCulture">Culture info.</param>
        /// <param name="dblOutValue">Returned value if parsing is succesfull.</param>
        /// <returns>
        /// Returns true if parsing succeeds, false otherwise. If failed, 
        /// <paramref name="dblOutValue"/> is set to zero.</returns>
        public static bool TryParseText
            (String strText,
            System.Globalization.NumberStyles intSupportedNumberStyles,
            double dblMinimumValue, double dblMaximumValue,
            System.Globalization.CultureInfo objCulture, 
            out double dblOutValue)

        {
            // Null or empty text always fails, so clearing the box never changes Value.
            if (!String.IsNullOrEmpty(strText))
            {
                if (Double.TryParse(strText, intSupportedNumberStyles, objCulture, out dblOutValue))
                {
                    // Both bounds are inclusive; a parsed number outside them fails and the out
                    // value is reset to zero.
                    if (dblOutValue >= dblMinimumValue && dblOutValue <= dblMaximumValue)
                    {
                        return (true);
                    }
                }
            }
            dblOutValue = 0;
            return (false);
        }

        #endregion

        #region GetNumberDecimalSeparator / GetNumberNegativeSign / GetNumberPositiveSign

        /// <summary>
        /// Gets the decimal separator from <paramref name="objCulture"/>.
        /// </summary>
        /// <param name="objCulture"><see cref="System.Globalization.CultureInfo"/>
        /// to use for getting the decimal separator.</param>
        /// <returns>
        /// The decimal separator.
        /// E.g. in English if you type 123.45 the 
        /// . (dot) is the number decimal separator.
        /// </returns>
        public static string GetNumberDecimalSeparator(System.Globalization.CultureInfo objCulture)
        {
            return (objCulture.NumberFormat.NumberDecimalSeparator);
        }

        /// <summary>
        /// Gets the negative sign from <paramref name="objCulture"/>.
        /// </summary>
        /// <param name="objCulture"><see cref="System.Globalization.CultureInfo"/>
        /// to use for getting the number negative sign.</param>
        /// <returns>The number negative symbol character(s).</returns>
        public static string GetNumberNegativeSign(System.Globalization.CultureInfo objCulture)
        {
            return (objCulture.NumberFormat.NegativeSign);
        }

        /// <summary>
        /// Gets the positive sign from <paramref name="objCulture"/>.
        /// </summary>
        /// <param name="objCulture"><see cref="System.Globalization.CultureInfo"/>
        /// to use for getting the number positive sign.</param>
        /// <returns>The number positive symbol character(s).</returns>
        public static string GetNumberPositiveSign(System.Globalization.CultureInfo objCulture)
        {
            return (objCulture.NumberFormat.PositiveSign);
        }

        #endregion

        #region HasNumberDecimalSeparator / HasNumberNegativeSign / HasNumberPositiveSign

        /// <summary>
        /// Checks whether <paramref name="strText"/> contains a number 
        /// decimal separator of <paramref name="objCulture"/>.
        /// </summary>
        /// <param name="strText">The string of characters to be checked.</param>
        /// <param name="objCulture">The <see cref="System.Globalization.CultureInfo"/>
        /// whose number decimal separator is searched for in the <paramref name="strText"/>.</param>
        /// <returns>True if number decimal separator is found.</returns>
        public static bool HasNumberDecimalSeparator(String strText, System.Globalization.CultureInfo objCulture)
        {
            if (strText != null && strText.Length > 0)
            {
                string strNumberDecimalSeparator = GetNumberDecimalSeparator(objCulture);
                return (strText.Contains(strNumberDecimalSeparator));
            }
            return (false);
        }

        /// <summary>
        /// Checks whether <paramref name="strText"/> contains a number 
        /// negative sign of <paramref name="objCulture"/>.
        /// </summary>
        /// <param name="strText">The string of characters to be checked.</param>
        /// <param name="objCulture">The <see cref="System.Globalization.CultureInfo"/>
        /// whose number negative sign is searched for in the <paramref name="strText"/>.</param>
        /// <returns>True if number negative sign is found.</returns>
        public static bool HasNumberNegativeSign(string strText, System.Globalization.CultureInfo objCulture)
        {
            if (strText != null && strText.Length > 0)
            {
                string strNumberNegativeSign = GetNumberNegativeSign(objCulture);
                return (strText.Contains(strNumberNegativeSign));
            }
            return (false);
        }

        /// <summary>
        /// Checks whether <paramref name="strText"/> contains a number 
        /// positive sign of <paramref name="objCulture"/>.
        /// </summary>
        /// <param name="strText">The string of characters to be checked.</param>
        /// <param name="objCulture">The <see cref="System.Globalization.CultureInfo"/>
        /// whose number positive sign is searched for in the <paramref name="strText"/>.</param>
        /// <returns>True if number positive sign is found.</returns>
        public static bool HasNumberPositiveSign(string strText, System.Globalization.CultureInfo objCulture)
        {
            if (strText != null && strText.Length > 0)
            {
                string strNumberPositiveSign = GetNumberPositiveSign(objCulture);
                return (strText.Contains(strNumberPositiveSign));
            }
            return (false);
        }

        #endregion

        #region IsDigit

        /// <summary>
        /// Checks whether <paramref name="intChar"/> is a supported number character (digit).
        /// </summary>
        /// <param name="strText">Text that the char should fit to.</param>
        /// <param name="intChar">Char to validate as a number character (digit).</param>
        /// <param name="intSupportedNumberStyles">Supported number styles.</param>
        /// <param name="intCaretIndex">Sentence caret position where the check is to be done.</param>
        /// <param name="objCulture">Culture info</param>
        /// <returns></returns>
        public static bool IsDigit(
            String strText, 
            char intChar, 
            System.Globalization.NumberStyles intSupportedNumberStyles,
            int intCaretIndex,
            System.Globalization.CultureInfo objCulture)
        {
            // Backspace is always allowed so input can be deleted.
            if (intChar == 8) // Backspace character.
            {
                return (true);
            }

            // WIN: Language Independant 0-9
            if (StringUtility.IsDigit(intChar))
            {
                return (true);
            }

            string strChar = intChar.ToString();

            if ((intSupportedNumberStyles & System.Globalization.NumberStyles.AllowDecimalPoint) == System.Globalization.NumberStyles.AllowDecimalPoint)
            {
                // Only one decimal separator is allowed in the text. A separator longer than one
                // character can never match a single key.
                if (strChar == GetNumberDecimalSeparator(objCulture) && !HasNumberDecimalSeparator(strText, objCulture))
                {
                    return (true);
                }
            }

            if ((intSupportedNumberStyles & System.Globalization.NumberStyles.AllowLeadingSign) == System.Globalization.NumberStyles.AllowLeadingSign)
            {
                // A sign is accepted only at the start of the text and only if no sign is present
                // yet.
                if (intCaretIndex == 0 && !HasNumberNegativeSign(strText, objCulture) && !HasNumberPositiveSign(strText, objCulture))
                {
                    if (strChar == GetNumberNegativeSign(objCulture) 
                        || strChar == GetNumberPositiveSign(objCulture))
                        {
                            return (true);
                        }
                }
            }
            return (false);
        }
        #endregion

        #endregion

        #region IDisposable Members

        protected override void Dispose(bool bIsDisposing)
        {
            // Check to see if Dispose has already been called.
            if(!IsDisposed)
            {
                // If disposing equals true, dispose all managed 
                // and unmanaged resources.
                if(bIsDisposing)
                {
                    // Dispose managed resources.
                    if (m_objCultureManager != null)
                    {
                        // Detaching the handler prevents the culture manager from keeping this
                        // disposed box alive.
                        m_objCultureManager.CurrentCultureChanged -= new CultureChangedEventHandler(CultureManager_CurrentCultureChanged);
                        m_objCultureManager = null;
                    }
                }
            }
            base.Dispose (bIsDisposing);
        }

        #endregion
    }
}
