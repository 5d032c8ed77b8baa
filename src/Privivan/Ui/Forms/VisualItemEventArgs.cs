using System;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Serves as the base class for event data classes of the events
    /// that can be fired by a <see cref="VisualItem" />.
    /// </summary>
    public class VisualItemEventArgs : EventArgs
    {
        #region Public Constants
        /// <summary>
        /// The default value for <see cref="Handled" />.
        /// </summary>
        public const bool DefaultIsHandled = false;
        #endregion Public Constants

        #region Construction
        /// <summary>
        /// Creates a new instance of the <see cref="VisualItemEventArgs" /> class.
        /// </summary>
        /// <param name="bIsHandled">
        /// <see langword="true" /> if the event data should
        /// specifiy that it has been handled already; otherwise
        /// <see langword="false" />.
        /// </param>
        public VisualItemEventArgs(bool bIsHandled = false)
        {
            // Handled usually starts false. A caller can pass true so that later handlers see the
            // event as already handled.
            Handled = bIsHandled;
        }
        #endregion Construction

        #region Public Properties
        /// <summary>
        /// Gets or sets a value indicating whether this instance
        /// is handled aka. if an event delegate has already
        /// handled this event.
        /// </summary>
        public bool Handled { get; set; }
        #endregion Public Properties
    }
}
