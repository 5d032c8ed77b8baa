using System.Collections.Generic;

namespace Privivan.Collections
{
    /// <summary>
    /// An <see cref="IListBase"/> of items of type <typeparamref name="T"/>.
    /// </summary>
    public interface IListBase<T> : IListBase, IList<T>
    {
    }
}
