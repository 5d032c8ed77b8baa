namespace Privivan.Collections
{
    /// <summary>
    /// The kind of change reported by <see cref="ListBase{T}.ListChanging"/> and
    /// <see cref="ListBase{T}.ListChanged"/>.
    /// </summary>
    public enum EListBaseChangedType
    {
        /// <summary>
        /// An item is inserted; NewIndex is its position.
        /// </summary>
        Insert,

        /// <summary>
        /// An item is removed; NewIndex is the position it had.
        /// </summary>
        Remove,

        /// <summary>
        /// An item is moved from OldIndex to NewIndex.
        /// </summary>
        Move,
    }
}
