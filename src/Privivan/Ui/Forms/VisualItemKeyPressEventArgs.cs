using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Deals with the KeyPress event of a visual item: the character of the key and the cursor
    /// to show once the key press has been handled.
    /// </summary>
    public class VisualItemKeyPressEventArgs : VisualItemPreKeyPressEventArgs
    {
        #region Construction
        /// <summary>
        /// Creates a new instance of the <see cref="VisualItemKeyPressEventArgs" /> class.
        /// </summary>
        /// <param name="strKeyChar">The unicode character of the key that was pressed.</param>
        /// <param name="objCursor">The cursor shown when the key was pressed.</param>
        /// <param name="bIsHandled">
        /// <see langword="true" /> if the event data should specify that it has been handled
        /// already; otherwise <see langword="false" />.
        /// </param>
        public VisualItemKeyPressEventArgs(char strKeyChar, Cursor objCursor, bool bIsHandled = false)
            : base(strKeyChar, bIsHandled)
        {
            Cursor = objCursor;
        }
        #endregion Construction

        #region Public Properties
        /// <summary>
        /// Gets or sets the cursor to display after the key press has been handled.
        /// </summary>
        public Cursor Cursor { get; set; }
        #endregion Public Properties
    }
}
