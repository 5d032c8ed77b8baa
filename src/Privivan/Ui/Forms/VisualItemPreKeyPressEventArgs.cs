using System.Windows.Forms;
using Privivan.Globalization;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Deals with the preview level of the KeyDown, KeyPress, and KeyUp
    /// events of a <see cref="VisualItem" />.
    /// <para>
    /// These events are only raised for elements actually (see
    /// <see cref="VisualItem.MouseInClient" />) under the mouse cursor.
    /// </para>
    /// </summary>
    public class VisualItemPreKeyPressEventArgs : VisualItemEventArgs
    {
        #region Construction
        /// <summary>
        /// Creates a new instance of the <see cref="VisualItemPreKeyPressEventArgs" /> class.
        /// </summary>
        /// <param name="strKeyChar">
        /// The unicode character code of the character to check.
        /// </param>
        /// <param name="bIsHandled">
        /// <see langword="true" /> if the event data should
        /// specifiy that it has been handled already; otherwise
        /// <see langword="false" />.
        /// </param>
        public VisualItemPreKeyPressEventArgs(char strKeyChar, bool bIsHandled = false) : base(bIsHandled)
        {
            // The key character is settable, so a handler can change which character is processed
            // next.
            KeyChar = strKeyChar;
        }
        #endregion Construction

        #region Public Properties
        /// <summary>
        /// Gets the unicode character code of the key that was pressed.
        /// </summary>
        public char KeyChar { get; set; }
        #endregion Public Properties
    }
}
