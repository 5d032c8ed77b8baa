using System;


namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Event arguments used with <see cref="ActiveMenuItem.Click"/> event.
    /// </summary>
    public sealed class ActiveMenuItemClickEventArgs : EventArgs
    {
        /// <summary>
        /// Set only by the constructor and never null, so handlers can read Item without a null
        /// check.
        /// </summary>
        private ActiveMenuItem m_objItem;

        /// <summary>
        /// Initializes a new <see cref="ActiveMenuItemClickEventArgs"/>.
        /// </summary>
        /// <param name="objItem"><see cref="ActiveMenuItem"/> where the click happened.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="objItem"/> is <b>null</b>.
        /// </exception>
        public ActiveMenuItemClickEventArgs(ActiveMenuItem objItem)
        {
            // Rejecting null here means every raised click event names the item that was clicked.
            if (null == objItem)
                throw new ArgumentNullException("objItem");

            m_objItem = objItem;
        }

        /// <summary>
        /// Gets the <see cref="ActiveMenuItem"/> where the click happened.
        /// </summary>
        public ActiveMenuItem Item
        {
            get
            {
                return m_objItem;
            }
        }
    }
}
