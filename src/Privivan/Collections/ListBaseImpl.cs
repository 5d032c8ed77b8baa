namespace Privivan.Collections
{
    /// <summary>
    /// A plain <see cref="ListBase{T}"/> whose disposal of the items is chosen at construction:
    /// with <c>bDisposeItems</c> true the list owns its items and disposes them when it is
    /// disposed.
    /// </summary>
    public class ListBaseImpl<T> : ListBase<T>
    {
        private readonly bool m_bDisposeItems;

        public ListBaseImpl(bool bDisposeItems)
        {
            m_bDisposeItems = bDisposeItems;
        }

        protected override bool DisposeItems
        {
            get { return m_bDisposeItems; }
        }
    }
}
