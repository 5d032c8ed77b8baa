/*
 * Edits a double Value, clamped between MinimumValue and MaximumValue, shown as text in the
 * culture of an optional culture manager or else the thread's current culture. Keystrokes are
 * filtered by NumericTextBox.IsDigit using number styles built from SupportsDecimals and
 * SupportsNegativeSign. Each text change that parses updates the stored value without rewriting
 * the text, and validation restores the text of the last good value when the text fails to parse.
 * Setting Value from code clamps it and rewrites the text. Return raises ReturnPressed when
 * AcceptsReturn is on, and SelectAllOnFocus selects the whole text once per focus.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Privivan.Globalization;

namespace Privivan.Ui.Forms;

// ** ToolStripNumericTextBox

[ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ToolStrip | ToolStripItemDesignerAvailability.ContextMenuStrip | ToolStripItemDesignerAvailability.StatusStrip)]
[DefaultEvent("ReturnPressed")]
public class ToolStripNumericTextBox : ToolStripTextBox
{
    #region Constants and Fields

    /// <summary>
    /// Matches the DefaultValue(false) attribute and the field's initial value for
    /// SelectAllOnFocus.
    /// </summary>
    public const bool DefaultSelectAllOnFocus = false;

    /// <summary>
    /// The last accepted number. The Value setter writes it clamped and rewrites the text, while
    /// UpdateValue writes it from parsed text and leaves the text as typed.
    /// </summary>
    private double m_dblValue;
    /// <summary>
    /// The default range is 0 to 100.
    /// </summary>
    private double m_dblMinimumValue = 0;
    private double m_dblMaximumValue = 100;

    private bool m_bSupportsDecimals = true;
    private bool m_bSupportsNegativeSign = false;

    private ICultureManager m_objCultureManager;

    // Select all state
    private bool m_bSelectAllOnFocus;
    /// <summary>
    /// Set once the whole text has been selected during a focus and cleared when focus is lost, so
    /// selection happens at most once per focus.
    /// </summary>
    private bool m_bSelectAllCompleted = false;

    #endregion

    #region Construction

    public ToolStripNumericTextBox()
    {
        // Shows the default value 0 in the culture found at construction, which is the thread
        // culture since no manager is assigned yet.
        UpdateText(Value);

        // Validation has to stay on for OnValidating to restore bad text. The public
        // CausesValidation property hides this setting and refuses changes.
        base.CausesValidation = true;
    }

    #endregion

    #region SelectAllOnFocus

    [DefaultValue(false)]
    public bool SelectAllOnFocus
    {
        get { return m_bSelectAllOnFocus; }
        set { m_bSelectAllOnFocus = value; }
    }

    private void PerformSelectAll()
    {
        if (SelectAllOnFocus)
        {
            if (!m_bSelectAllCompleted)
            {
                m_bSelectAllCompleted = true;
                this.SelectAll();
            }
        }
    }

    protected override void OnGotFocus(EventArgs e)
    {
        // Focus that arrives by keyboard, with no mouse button held, selects at once. Focus from a
        // click waits for OnMouseUp, after the click has placed the caret.
        if (Control.MouseButtons == MouseButtons.None)
        {
            PerformSelectAll();
        }
        base.OnGotFocus(e);
    }

    protected override void OnLostFocus(EventArgs e)
    {
        m_bSelectAllCompleted = false;
        base.OnLostFocus(e);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        // The first mouse-up after focus selects all. The completed flag keeps later clicks in the
        // same focus from doing it again.
        PerformSelectAll();
        base.OnMouseUp(e);
    }

    #endregion

    #region Subscribe handlers

    protected override void OnSubscribeControlEvents(Control control)
    {
        base.OnSubscribeControlEvents(control);
        TextBox objTextBox = TextBox;
        if (objTextBox != null)
        {
            // These handlers are attached to the hosted TextBox and are detached again in
            // OnUnsubscribeControlEvents, before base runs.
            objTextBox.TextChanged += Textbox_TextChanged;
            objTextBox.KeyPress += Textbox_KeyPress;
        }
    }

    protected override void OnUnsubscribeControlEvents(Control control)
    {
        TextBox objTextBox = TextBox;
        if (objTextBox != null)
        {
            objTextBox.TextChanged -= Textbox_TextChanged;
            objTextBox.KeyPress -= Textbox_KeyPress;
        }
        base.OnUnsubscribeControlEvents(control);
    }

    #endregion

    #region OnReturnPressed     

    [field: NonSerialized]
    public event KeyEventHandler ReturnPressed;

    protected virtual void OnReturnPressed(KeyEventArgs e)
    {
        ReturnPressed?.Invoke(this, e);
    }

    protected override bool ProcessDialogKey(Keys intKeyData)
    {
        // Masking off the modifiers lets Return match while Shift or Control is held. The full key
        // data is still passed in the event arguments.
        Keys intKeyCode = intKeyData & Keys.KeyCode;
        if (intKeyCode == Keys.Return && AcceptsReturn)
        {
            KeyEventArgs e = new KeyEventArgs(intKeyData);
            OnReturnPressed(e);
            // The key is consumed only if a handler sets Handled. Otherwise normal dialog-key
            // processing continues.
            if (e.Handled)
            {
                return true;
            }
        }
        return base.ProcessDialogKey(intKeyData);
    }

    #endregion

    #region Handle modifications

    private void Textbox_KeyPress(object sender, KeyPressEventArgs e)
    {
        // Control characters, such as the copy, cut, paste and undo shortcuts, pass. Any other
        // keystroke is rejected unless it gives valid input for the enabled styles at the caret,
        // using the same culture as parsing and display.
        e.Handled = !Char.IsControl(e.KeyChar) && !NumericTextBox.IsDigit(Text, e.KeyChar, SupportedNumberStyles, SelectionStart, CurrentCulture);
    }

    private void Textbox_TextChanged(object sender, EventArgs e)
    {
        // Runs for typed edits and for UpdateText alike, because both change the hosted TextBox
        // text.
        UpdateValue();
    }

    #endregion

    protected override void OnValidating(CancelEventArgs e)
    {
        base.OnValidating(e);
        // The parsed number is discarded here, since the call only tests the text. When parsing
        // fails, the text is rewritten from the stored Value, and validation is not cancelled.
        if (!NumericTextBox.TryParseText(Text, SupportedNumberStyles, MinimumValue, MaximumValue, CurrentCulture, out double dblValue))
        {
            UpdateText(this.Value);
        }
    }

    #region Behavior

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public new bool CausesValidation
    {
        get { return base.CausesValidation; }
        // Validation is always on. Any attempt to change it throws.
        set { throw new NotSupportedException(); }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override string Text
    {
        get { return base.Text; }
        // Text cannot be set from outside. Callers set Value, and internal code writes base.Text
        // through UpdateText.
        set { throw new NotSupportedException(); }
    }

    #region Number

    [DefaultValue(0.0)]
    public double Value
    {
        get { return m_dblValue; }
        set
        {
            // Example with the default range 0 to 100: setting 150 stores 100 and shows "100", and
            // setting -5 stores 0.
            if (value < MinimumValue)
            {
                value = MinimumValue;
            }
            else if (value > MaximumValue)
            {
                value = MaximumValue;
            }
            // A value equal to the stored one after clamping skips the text rewrite, so text the
            // user typed stays as it is.
            if (value != m_dblValue)
            {
                m_dblValue = value;
                UpdateText(value);
            }
        }
    }

    [DefaultValue(0.0)]
    public double MinimumValue
    {
        get { return m_dblMinimumValue; }
        set
        {
            if (value != m_dblMinimumValue)
            {
                m_dblMinimumValue = value;
                // Raising the minimum above the current value pulls Value up through its setter,
                // which also rewrites the text. The bounds are not checked against each other.
                if (Value < value)
                {
                    Value = value;
                }
            }
        }
    }

    [DefaultValue(100.0)]
    public double MaximumValue
    {
        get { return m_dblMaximumValue; }
        set
        {
            if (value != m_dblMaximumValue)
            {
                m_dblMaximumValue = value;
                if (Value > value)
                {
                    // Lowering the maximum below the current value pulls Value down the same way.
                    Value = value;
                }
            }
        }
    }

    protected void UpdateValue()
    {
        if (NumericTextBox.TryParseText(Text, SupportedNumberStyles, MinimumValue, MaximumValue, CurrentCulture,
            out double dblValue))
        {
            // Only text that parses updates the stored number. Partial or invalid input keeps the
            // previous value and is not rewritten here, so typing can continue.
            m_dblValue = dblValue;
        }
    }

    protected NumberStyles SupportedNumberStyles
    {
        get
        {
            // Trailing white space is always allowed, and the decimal point and leading sign are
            // added by their flags. With the defaults the result is AllowTrailingWhite |
            // AllowDecimalPoint.
            NumberStyles intStyles = NumberStyles.AllowTrailingWhite;
            if (SupportsDecimals)
            {
                intStyles |= NumberStyles.AllowDecimalPoint;
            }
            if (SupportsNegativeSign)
            {
                intStyles |= NumberStyles.AllowLeadingSign;
            }
            return intStyles;
        }
    }

    protected void UpdateText(double dblValue)
    {
        CultureInfo objCultureInfo = this.CurrentCulture;
        // Writing base.Text bypasses the overriding setter that throws. The resulting TextChanged
        // re-parses the text through UpdateValue.
        base.Text = dblValue.ToString(objCultureInfo);
    }

    [DisplayName("Supports Decimals")]
    [DefaultValue(true)]
    public bool SupportsDecimals
    {
        get { return m_bSupportsDecimals; }
        set
        {
            if (value != m_bSupportsDecimals)
            {
                m_bSupportsDecimals = value;
                // Changing the allowed styles re-parses the current text under the new rules. The
                // text itself is not rewritten.
                UpdateValue();
            }
        }
    }

    [DisplayName("Supports Negative Sign")]
    [DefaultValue(false)]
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

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public ICultureManager CultureManager
    {
        get { return m_objCultureManager; }
        set
        {
            // The old subscription is removed before the field is replaced, so no handler stays
            // attached to the previous manager.
            if (value != m_objCultureManager)
            {
                if (m_objCultureManager != null)
                {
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
        // A culture change reformats the current value, so decimal separators follow the new
        // culture.
        UpdateText(Value);
    }

    protected CultureInfo CurrentCulture
    {
        get
        {
            // Falls back to CultureInfo.CurrentCulture when there is no manager or the manager
            // reports a null culture.
            ICultureManager objCultureManager = CultureManager;
            if (objCultureManager != null)
            {
                CultureInfo objCultureInfo = objCultureManager.CurrentCulture;
                if (objCultureInfo != null)
                {
                    return objCultureInfo;
                }
            }
            return CultureInfo.CurrentCulture;
        }
    }

    #endregion

    #endregion

    #region Disposal

    protected override void Dispose(bool bIsDisposing)
    {
        if (!IsDisposed)
        {
            if (bIsDisposing)
            {
                if (m_objCultureManager != null)
                {
                    m_objCultureManager.CurrentCultureChanged -= CultureManager_CurrentCultureChanged;
                    m_objCultureManager = null;
                }
                // Drops ReturnPressed subscribers so the item no longer holds references to them.
                ReturnPressed = null;
            }
        }
        base.Dispose(bIsDisposing);
    }

    #endregion
}
