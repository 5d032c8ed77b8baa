using System;

namespace Privivan.Collections
{
    /// <summary>
    /// A list base that is told at construction whether it owns its items, that is, whether
    /// removing an item (and clearing the list when it is disposed) disposes the item.
    /// </summary>
    [Serializable]
    public class ListBaseImpl<T> : ListBase<T>
    {
        private readonly bool m_bDisposeItems;

        public ListBaseImpl(bool bDisposeItems)
        {
            m_bDisposeItems = bDisposeItems;
        }

        /// <summary>Whether removed items are disposed, as given at construction.</summary>
        protected override bool DisposeItems => m_bDisposeItems;
    }
}
