using System;

namespace Privivan.Collections
{
    /// <summary>
    /// A list base that is told at construction whether it owns its items, that is, whether it
    /// disposes them when it is cleared in its own disposal.
    /// </summary>
    [Serializable]
    public class ListBaseImpl<T> : ListBase<T>
    {
        private readonly bool m_bDisposeItems;

        public ListBaseImpl(bool bDisposeItems)
        {
            m_bDisposeItems = bDisposeItems;
        }

        /// <summary>Whether the items are disposed with the list, as given at construction.</summary>
        protected override bool DisposeItems => m_bDisposeItems;
    }
}
