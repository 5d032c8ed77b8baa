using System;

namespace Privivan.Collections
{
    /// <summary>
    /// An item of a <see cref="NamedListBase{T}"/>: it has a name and tells before the name
    /// changes, so the list can drop its name index.
    /// </summary>
    public interface INamedListBaseItem
    {
        /// <summary>
        /// Occurs when the name is about to change.
        /// </summary>
        event EventHandler NameChanging;

        /// <summary>
        /// Gets the name of the item.
        /// </summary>
        string Name { get; }
    }
}
