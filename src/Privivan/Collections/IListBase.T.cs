using System;
using System.Collections.Generic;

namespace Privivan.Collections
{
    /// <summary>
    /// A typed list that reports each change of its items (see <see cref="IListBase"/>).
    /// </summary>
    public interface IListBase<T> : IListBase, IList<T>
    {
    }
}
