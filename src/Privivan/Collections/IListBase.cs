using System;
using System.Collections;

namespace Privivan.Collections
{
    /// <summary>
    /// A list that reports each change of its items: ListChanging before the change, ListChanged
    /// after it (see <see cref="ListBase{T}"/>).
    /// </summary>
    public interface IListBase : IList
    {
        /// <summary>
        /// Occurs before an item is inserted, removed, moved or set.
        /// </summary>
        event ListBaseChangingEventHandler ListChanging;

        /// <summary>
        /// Occurs after an item was inserted, removed, moved or set.
        /// </summary>
        event ListBaseChangedEventHandler ListChanged;
    }
}
