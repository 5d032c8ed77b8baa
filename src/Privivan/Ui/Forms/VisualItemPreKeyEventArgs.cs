using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Deals with the preview level of the key events of a <see cref="VisualItem" />: the key
    /// with its modifiers, before the item handles it.
    /// </summary>
    public class VisualItemPreKeyEventArgs : VisualItemEventArgs
    {
        #region Construction
        /// <summary>
        /// Creates a new instance of the <see cref="VisualItemPreKeyEventArgs" /> class.
        /// </summary>
        /// <param name="intKeyData">The key code combined with the modifier keys.</param>
        /// <param name="bIsHandled">
        /// <see langword="true" /> if the event data should specifiy that it has been handled
        /// already; otherwise <see langword="false" />.
        /// </param>
        public VisualItemPreKeyEventArgs(Keys intKeyData, bool bIsHandled = false) : base(bIsHandled)
        {
            KeyData = intKeyData;
        }
        #endregion Construction

        #region Public Properties
        /// <summary>
        /// Gets the key code combined with the modifier keys (Shift, Control, Alt).
        /// </summary>
        public Keys KeyData { get; private set; }
        #endregion Public Properties
    }
}
