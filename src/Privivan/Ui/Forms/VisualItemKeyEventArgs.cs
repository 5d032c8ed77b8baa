using Privivan.Globalization;

using System;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Deals with the KeyDown, KeyPress, and KeyUp events of a
    /// <see cref="VisualItem" />.
    /// <para>
    /// These events are only raised for elements actually (see
    /// <see cref="VisualItem.MouseInClient" />) under the mouse cursor.
    /// </para>
    /// </summary>
    public class VisualItemKeyEventArgs : VisualItemPreKeyEventArgs
    {
        #region Private Fields
        // Fields
        private bool m_bSuppressKeyPress;
        #endregion Private Fields

        #region Construction
        /// <summary>
        /// The suppress flag is stored directly, so at construction it does not change the Handled
        /// value that was passed in.
        /// </summary>
        public VisualItemKeyEventArgs(Keys intKeyData, Cursor objCursor,
            bool bShouldSuppressKeyPress, bool bIsHandled = false) : base(intKeyData, bIsHandled)
        {
            Cursor = objCursor;
            m_bSuppressKeyPress = bShouldSuppressKeyPress;
        }

        #endregion Construction

        #region Public Properties
        /// <summary>
        /// Gets the cursor to display after the key event has been handled.
        /// </summary>
        public Cursor Cursor { get; set; }

        /// <summary>
        /// Gets a value indicating whether the ALT key was pressed.
        /// </summary>
        public bool Alt
        {
            // These tests need the exact modifier bit; other bits in KeyData do not affect them.
            get { return (KeyData & Keys.Alt) == Keys.Alt; }
        }

        /// <summary>
        /// Gets a value indicating whether the CTRL key was pressed.
        /// </summary>
        public bool Control
        {
            get { return (KeyData & Keys.Control) == Keys.Control; }
        }

        /// <summary>
        /// Gets the key code for the key that was pressed.
        /// </summary>
        public Keys KeyCode
        {
            get
            {
                Keys intKeyCode = KeyData & Keys.KeyCode;
                // A masked code that is not a named member of Keys is reported as None rather than
                // as a raw number.
                if (!Enum.IsDefined(typeof(Keys), (int)intKeyCode))
                {
                    return Keys.None;
                }
                return intKeyCode;
            }
        }

        /// <summary>
        /// Gets the keyboard value for the key that was pressed.
        /// </summary>
        public int KeyValue
        {
            // This keeps the low 16 bits, which removes the modifier flags. For example, Control|A
            // (0x20041) gives 0x41.
            get { return ((int)KeyData) & 0xFFFF; }
        }

        /// <summary>
        /// Gets a value indicating which modifier keys (CTRL, SHIFT, and/or ALT)
        /// were pressed.
        /// </summary>
        public Keys Modifiers
        {
            get { return (KeyData & Keys.Modifiers); }
        }

        /// <summary>
        /// Gets a value indicating whether the SHIFT key was pressed.
        /// </summary>
        public bool Shift
        {
            get { return (KeyData & Keys.Shift) == Keys.Shift; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the key event should
        /// be passed on.
        /// </summary>
        /// <remarks>
        /// If <see langword="true" /> an equivalent <see cref="KeyPress" />
        /// event that will be raised after the either the <see cref="VisualItem.KeyDown" />
        /// or <see cref="VisualItem.KeyPress" /> event are suppressed.
        /// <para>
        /// Set the <see langword="Handled" /> property to <see langword="true" />
        /// to indicate that you have handled the key event and do not want
        /// the focused <see cref="VisualItem" /> to receive it. Setting this
        /// property also sets the <see cref="Handled" /> property to the same value.
        /// </para>
        /// <para>
        /// Setting <see cref="SuppressKeyPress" /> to <see langword="false" />
        /// also sets <see cref="Handled" /> to <see langword="false" />.
        /// </para>
        /// </remarks>
        public bool SuppressKeyPress
        {
            get { return m_bSuppressKeyPress; }
            set
            {
                m_bSuppressKeyPress = value;
                // Setting the flag changes Handled to the same value, so setting it to false also
                // clears an earlier Handled = true.
                Handled = value;
            }
        }
        #endregion Public Properties
    }
}
