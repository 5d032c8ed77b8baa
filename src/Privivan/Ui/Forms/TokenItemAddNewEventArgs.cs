using System;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// A generic <see cref="EventArgs"/> that specifies a new <see cref="ITokenItem"/> having been added (and subsequently should be displayed inside
    /// a <see cref="TokenList"/>).
    /// </summary>
    public class TokenItemAddNewEventArgs
        : EventArgs
    {
        /// <summary>
        /// Initializes a new <see cref="TokenItemAddNewEventArgs"/> object with an <see cref="int"/> parameter to determine the <see cref="Index"/> property.
        /// </summary>
        /// <param name="intItemIndex">The index of the item in a collection.</param>
        public TokenItemAddNewEventArgs(int intItemIndex)
        {
            // The index is stored without any range check, so a negative or out-of-range value
            // passes through unchanged. It cannot change after construction, while NewItem stays
            // null unless a handler assigns it.
            Index = intItemIndex;
        }

        /// <summary>
        /// Gets the index of the item in a collection.
        /// </summary>
        /// <value>The index of the item in a collection.</value>
        public int Index { get; private set; }

        /// <summary>
        /// Gets or sets a new <see cref="ITokenItem"/> to be displayed inside a <see cref="TokenList"/>.
        /// </summary>
        /// <value>
        /// A new <see cref="ITokenItem"/> to be displayed inside a <see cref="TokenList"/>.
        /// </value>
        public ITokenItem NewItem { get; set; }
    }
}
