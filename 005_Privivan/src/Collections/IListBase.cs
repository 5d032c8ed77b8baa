using System.Collections;

namespace Privivan.Collections
{
    /// <summary>
    /// A list that reports its changes before and after they happen, and counts them in
    /// <see cref="Version"/>.
    /// </summary>
    public interface IListBase : IList
    {
        /// <summary>
        /// Occurs before an item is inserted, removed or moved.
        /// </summary>
        event ListBaseChangingEventHandler ListChanging;

        /// <summary>
        /// Occurs after an item was inserted, removed or moved.
        /// </summary>
        event ListBaseChangedEventHandler ListChanged;

        /// <summary>
        /// Gets a number that changes with every change of the list.
        /// </summary>
        int Version { get; }
    }
}
