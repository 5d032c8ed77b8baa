namespace Privivan.Collections
{
    /// <summary>
    /// Compares two unmanaged items through their pointers, like <see cref="System.Collections.Generic.IComparer{T}"/>:
    /// less than zero when <paramref name="pX"/> sorts first, zero when equal, greater than zero
    /// when <paramref name="pY"/> sorts first.
    /// </summary>
    public unsafe interface IUnsafeComparer<T>
        where T : unmanaged
    {
        int Compare(T* pX, T* pY);
    }
}
